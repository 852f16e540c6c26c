/*
 * Simulates and draws a pool of 2D particles on the CPU as a sprite. A fixed array of Particle
 * slots is allocated up front. Each frame, Update spawns new particles at a set rate, ages and
 * moves each living one, and bakes it into a Poly quad at the front of PolyStore. The AppendToVBO
 * methods then copy only the quads baked by the latest Update into caller-provided colour, texture
 * coordinate, vertex and index buffers. Settings come either from the code constructor plus
 * properties, or from layout XML: XMLToParsedPackage turns elements into keyed tuples, and the
 * ParsedPackage constructor reads the same keys back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Kraken.Core.Assets;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.ErrorManagement;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.Graphics.Interfaces;
using OpenTK;
using Half = OpenTK.Half;

namespace Kraken.Core.Graphics.Sprites.Effects
{
    /// <summary>
    /// Particle slots are reused: a dead slot (Age 0) is the next one AddParticle fills, and the
    /// number of particles never grows past the array size fixed in a constructor.
    /// </summary>
    public class CpuParticleSystem : Sprite
    {
        /// <summary>
        /// Hides Sprite's constant; XMLToParsedPackage stamps it onto the package Type so the
        /// package is tagged as a particle system rather than a plain sprite.
        /// </summary>
        internal new const string PARSEDPACKAGENAME = "CpuParticleSystem";

        /// <summary>
        /// Shared by every instance, so spawn positions, velocities, colours, scales and sprite
        /// picks of all systems draw from one sequence.
        /// </summary>
        protected static readonly Random _Random = new Random();
        protected float _AnimationSpeed;
        protected AnimationMode _AnimMode;

        /// <summary>
        /// How many entries at the start of PolyStore hold quads baked by the last Update; the
        /// Append methods and QuadValue read only that many.
        /// </summary>
        protected int _BakedQuadCount;
        /// <summary>
        /// Transparent white, while the start colour is opaque white, so a LERP or LERP_ALPHA
        /// system fades particles out unless told otherwise; the package constructor overwrites
        /// both.
        /// </summary>
        protected Colour _ColourEnd = new Colour(1f, 1f, 1f, 0f);
        protected ColourChangeMode _ColourMode = ColourChangeMode.RANDOM;
        /// <summary>
        /// RANDOM by default, so each particle gets one fixed random blend between the start and
        /// end colours.
        /// </summary>
        protected Colour _ColourStart = Graphics.Colour.White;
        protected bool _IsEnabled;
        protected bool _IsOneShot;
        protected Vector2 _LinearDrag = Vector2.Zero;
        /// <summary>
        /// Incremented in SetParticleAttributes and decremented when a particle's Age runs out;
        /// Update skips all ageing and baking while it is zero or less.
        /// </summary>
        protected int _LivingCount;

        /// <summary>
        /// Fixed for the object's life; both particle arrays are sized from it in the constructors.
        /// </summary>
        protected readonly int _MaximumParticles;
        protected int _NumberParticlesToAdd = 1;
        /// <summary>
        /// Number of sprites on the texture page; SetTexturePage keeps it at least 1. It is the
        /// range for DISTRIBUTION picks and the cycle length for SEQUENCE.
        /// </summary>
        protected int _NumTexturePageSprites;
        /// <summary>
        /// Lifespan in seconds: Update subtracts 1 / _ParticleAge per second from each particle's
        /// Age, which starts at 1.
        /// </summary>
        protected float _ParticleAge;
        protected Particle[] _Particles;
        /// <summary>
        /// Set by AddParticle while emitting is on, even if no slot was free; with one-shot on, it
        /// makes Update switch emitting off.
        /// </summary>
        protected bool _ParticlesAdded;
        /// <summary>
        /// Target rectangle of one window, from SetLimitToScreen; when null, the system draws for
        /// any bounds.
        /// </summary>
        protected Rect _RenderScreenLimiter;
        protected ScaleChangeMode _ScaleMode;
        protected Vector2 _ScaleStart = Vector2.One;
        protected Vector2 _ScaleEnd = Vector2.One;
        /// <summary>
        /// Seconds accumulated toward the next spawn burst, carrying fractional time between frames
        /// so the rate holds at any frame rate.
        /// </summary>
        protected double _SpawnCounterRemainder;
        /// <summary>
        /// Spawn position offsets from the system's X, Y; each axis picks uniformly between lower
        /// and upper.
        /// </summary>
        protected Vector2 _SpawnPositionLower = Vector2.Zero;
        protected Vector2 _SpawnPositionUpper = Vector2.Zero;
        /// <summary>
        /// Particles per second; Update spawns NumberOfParticleToAdd at a time, every
        /// NumberOfParticleToAdd / rate seconds.
        /// </summary>
        protected float _SpawnRate;
        protected Vector2 _SpawnVelocityLower = Vector2.Zero;
        protected Vector2 _SpawnVelocityUpper = Vector2.Zero;
        /// <summary>
        /// Fraction of the texture that one page sprite spans. When both are 1, the whole texture
        /// is one sprite, and Update uses the texture's UVs unchanged.
        /// </summary>
        protected float _TexturePageHeightProportion = 1f;
        protected float _TexturePageWidthProportion = 1f;
        /// <summary>
        /// Grid size of the texture page. Update divides the texture size by these to get each
        /// quad's size, and uses the row count to find a sprite's column.
        /// </summary>
        protected int _TextureNumColumns;
        protected int _TextureNumRows;
        protected bool _UniformScale;
        /// <summary>
        /// Baked quads, one slot per possible particle. They are compacted, so living particles
        /// fill the front in slot order rather than sitting at their _Particles index.
        /// </summary>
        internal Poly[] PolyStore;

        protected struct Particle
        {
            /// <summary>
            /// Normalised remaining life: 1 at spawn, counting down to 0, which marks the slot dead
            /// and free. Also the weight in the colour and scale lerps.
            /// </summary>
            public float Age;

            public Colour Colour;
            /// <summary>
            /// Elapsed time since spawn, reset in SetParticleAttributes and used only to pick the
            /// SEQUENCE frame.
            /// </summary>
            public TimeSpan Lifetime;
            public float Rotation;
            public Vector2 Scale;
            public Vector3 ScaleOrigin;
            /// <summary>
            /// Index of the particle's sprite on the texture page, counted down each column first
            /// (see Update).
            /// </summary>
            public int TexID;
            /// <summary>
            /// Velocity in units per second, integrated into X and Y on each update.
            /// </summary>
            public float VelocityX;
            public float VelocityY;
            public float X;
            public float Y;

            /// <summary>
            /// Update sets Age to exactly 0 on death, so this test and Update's Age == 0 check
            /// agree on which slots are dead.
            /// </summary>
            public bool IsAlive()
            {
                return Age > 0;
            }
        }

        /// <summary>
        /// DISTRIBUTION picks a random sprite per particle at spawn. SEQUENCE steps through the
        /// sprites over a particle's life at AnimationSpeed frames per second. NONE keeps sprite 0.
        /// </summary>
        public enum AnimationMode
        {
            NONE,
            DISTRIBUTION,
            SEQUENCE
        }

        /// <summary>
        /// LERP blends the full colour from start to end over a particle's life, LERP_ALPHA blends
        /// only its alpha, RANDOM picks one fixed blend at spawn, and NONE keeps the start colour.
        /// </summary>
        public enum ColourChangeMode
        {
            NONE,
            LERP,
            LERP_ALPHA,
            RANDOM
        }

        /// <summary>
        /// LERP blends the scale from start to end over a particle's life, RANDOM picks one fixed
        /// blend at spawn, and NONE keeps the start scale.
        /// </summary>
        public enum ScaleChangeMode
        {
            NONE,
            LERP,
            RANDOM
        }

        /// <summary>
        /// Width of the whole texture, not of one page sprite.
        /// </summary>
        public virtual float ParticleSize => Texture.Width;

        public int MaximumParticles
        {
            get { return _MaximumParticles; }
        }

        public bool AnyParticlesAlive
        {
            // Scans every slot rather than using the living count.
            get { return _Particles.Any(s => s.IsAlive()); }
        }

        public Vector2 SpawnPositionUpper
        {
            get { return _SpawnPositionUpper; }
            set { _SpawnPositionUpper = value; }
        }

        public Vector2 SpawnPositionLower
        {
            get { return _SpawnPositionLower; }
            set { _SpawnPositionLower = value; }
        }

        /// <summary>
        /// Setting a texture goes through SetTexture, which resets the page to a single sprite
        /// covering the whole texture.
        /// </summary>
        public override Texture Texture
        {
            get { return base.Texture; }
            set { SetTexture(value); }
        }

        /// <summary>
        /// Sets start and end scale to the same uniform value, so the LERP and RANDOM scale modes
        /// then give a constant scale.
        /// </summary>
        public override float Scale
        {
            set { _ScaleStart = _ScaleEnd = new Vector2(value, value); }
        }

        public virtual Colour StartColour
        {
            get { return _ColourStart; }
            set { _ColourStart = value; }
        }

        public virtual Colour EndColour
        {
            get { return _ColourEnd; }
            set { _ColourEnd = value; }
        }

        public virtual ColourChangeMode ColourMode
        {
            get { return _ColourMode; }
            set { _ColourMode = value; }
        }

        public virtual float SpawnRate
        {
            get { return _SpawnRate; }
            // The warning fires below 1. With one particle per burst, a rate of 0.5 gives one
            // particle every 2 seconds; a rate of 0 or less turns spawning off in Update.
            set
            {
                _SpawnRate = value;
                if (_SpawnRate < 1)
                    Logger.Log(Logger.LogType.WARNING, "Emit rate is very small - this is highly unrecommended!");
            }
        }

        /// <summary>
        /// Gate checked by AddParticle; turning it off stops new particles while existing ones live
        /// out their lifespan.
        /// </summary>
        public virtual bool Emitting
        {
            set { _IsEnabled = value; }
            get { return _IsEnabled; }
        }

        public virtual bool OneShot
        {
            // Clearing _ParticlesAdded lets a one-shot system fire again: the next time particles
            // are added, Update switches emitting off after that frame.
            set
            {
                _IsOneShot = value;
                _ParticlesAdded = false;
            }
            get { return _IsOneShot; }
        }

        public virtual AnimationMode AnimMode
        {
            set { _AnimMode = value; }
            get { return _AnimMode; }
        }

        public virtual ScaleChangeMode ScaleMode
        {
            set { _ScaleMode = value; }
            get { return _ScaleMode; }
        }

        public virtual Vector2 StartScale
        {
            set { _ScaleStart = value; }
            get { return _ScaleStart; }
        }

        public virtual Vector2 EndScale
        {
            set { _ScaleEnd = value; }
            get { return _ScaleEnd; }
        }

        public virtual bool UniformScale
        {
            set { _UniformScale = value; }
            get { return _UniformScale; }
        }

        public virtual int NumberOfParticleToAdd
        {
            set { _NumberParticlesToAdd = value; }
            get { return _NumberParticlesToAdd; }
        }

        /// <summary>
        /// Packed as (lowerX, lowerY, upperX, upperY). The setter reorders the components into
        /// SetVelocityRange's argument order, so the getter returns what was set.
        /// </summary>
        public virtual Vector4 VelocityRange
        {
            set { SetVelocityRange(value.X, value.Z, value.Y, value.W); }
            get { return new Vector4(_SpawnVelocityLower.X, _SpawnVelocityLower.Y, _SpawnVelocityUpper.X, _SpawnVelocityUpper.Y); }
        }

        /// <summary>
        /// Added to each particle's velocity every second, so it acts as a constant acceleration; a
        /// value opposite to the motion slows particles.
        /// </summary>
        public virtual Vector2 LinearDrag
        {
            set { _LinearDrag = value; }
            get { return _LinearDrag; }
        }

        /// <summary>
        /// Packed as two corners (lowerX, lowerY, upperX, upperY) relative to the system position,
        /// not as X, Y, width and height.
        /// </summary>
        public virtual Vector4 SpawnRange
        {
            set { SetSpawnRange(value); }
            get { return new Vector4(_SpawnPositionLower.X, _SpawnPositionLower.Y, _SpawnPositionUpper.X, _SpawnPositionUpper.Y); }
        }

        public virtual float ParticleAge
        {
            set { _ParticleAge = value; }
            get { return _ParticleAge; }
        }

        /// <summary>
        /// Frames per second for SEQUENCE; UpdateParticle takes its reciprocal as the time per
        /// frame.
        /// </summary>
        public virtual float AnimationSpeed
        {
            set { _AnimationSpeed = value; }
            get { return _AnimationSpeed; }
        }

        /// <summary>
        /// Builds an idle system with a white pixel texture. Emitting stays off until Emitting is
        /// set, and every slot starts dead with a transparent poly. ParticleAge starts at 0, so it
        /// must be set for particles to last beyond their first update. Texture is assigned through
        /// the property, which already sets up a one-sprite page, so the row and column counts set
        /// afterwards match it.
        /// </summary>
        public CpuParticleSystem(int maximumParticles, int particlesToEmitPerSec = 10, int zOffset = 65535) : base()
        {
            _MaximumParticles = maximumParticles;

            _Particles = new Particle[_MaximumParticles];

            PolyStore = new Poly[_MaximumParticles];

            // The same white pixel texture goes on every poly and becomes the system texture.
            Texture texture = TextureManager.GetTexture("System/WhitePixel", true);

            for (int i = 0; i < _Particles.Length; i++)
            {
                // Zero alpha keeps an unused slot invisible; Age already defaults to 0, so every
                // slot starts dead.
                _Particles[i].Colour.A = 0;
                PolyStore[i] = new Poly() {Tex = texture};
            }

            _SpawnRate = particlesToEmitPerSec;
            Z = zOffset;

            _IsEnabled = false;
            _IsOneShot = false;
            _ParticlesAdded = false;
            _AnimMode = AnimationMode.NONE;
            Texture = texture;
            _TextureNumColumns = 1;
            _TextureNumRows = 1;

            UpdateResume();
        }

        /// <summary>
        /// Reads the child elements of a particle-system layout node on top of what Sprite's parser
        /// collects, storing each setting as a short-keyed tuple. The ParsedPackage constructor
        /// switches on these exact keys, so a key changed here must change there too. Element names
        /// are matched case-insensitively, and unknown ones are skipped.
        /// </summary>
        public static new ParsedPackage XMLToParsedPackage(XElement node)
        {
            ParsedPackage tempPackage = Sprite.XMLToParsedPackage(node);
            List<Tuple<string, object>> values = new List<Tuple<string, object>>();
            foreach (XElement subNode in node.Elements())
            {
                switch (subNode.Name.ToString().ToLowerInvariant())
                {
                    case "texturepage":
                        // Each required attribute is checked first, so a missing one raises
                        // BadLayoutXML naming it.
                        if (!subNode.Attributes().Any())
                            throw new BadLayoutXML("TexturePage needs attributes for the TextureName and SpriteHeight");
                        if (subNode.Attribute("NumSprites") == null)
                            throw new BadLayoutXML("NumSprites missing for the TexturePage of the particle system");
                        if (subNode.Attribute("TextureName") == null)
                            throw new BadLayoutXML("TextureName missing for the TexturePage of the particle system");
                        if (subNode.Attribute("NumRows") == null)
                            throw new BadLayoutXML("NumRows missing for the TexturePage of the particle system");
                        if (subNode.Attribute("NumColumns") == null)
                            throw new BadLayoutXML("NumColumns missing for the TexturePage of the particle system");
                        if (subNode.Attribute("SpriteWidth") == null)
                            throw new BadLayoutXML("SpriteWidth missing for the TexturePage of the particle system");
                        if (subNode.Attribute("SpriteHeight") == null)
                            throw new BadLayoutXML("SpriteHeight missing for the TexturePage of the particle system");
                        // Sprite counts and sizes are stored as ints; a SpriteWidth or
                        // SpriteHeight of 0 later means the whole texture in SetTexturePage.
                        values.Add(new Tuple<string, object>("TPTexName", subNode.Attribute("TextureName").Value));
                        values.Add(new Tuple<string, object>("TPSHeight",
                            int.Parse(subNode.Attribute("SpriteHeight").Value, CultureInfo.InvariantCulture.NumberFormat)));
                        values.Add(new Tuple<string, object>("TPSWidth",
                            int.Parse(subNode.Attribute("SpriteWidth").Value, CultureInfo.InvariantCulture.NumberFormat)));
                        values.Add(new Tuple<string, object>("TPNumColumns",
                            int.Parse(subNode.Attribute("NumColumns").Value, CultureInfo.InvariantCulture.NumberFormat)));
                        values.Add(new Tuple<string, object>("TPNumRows",
                            int.Parse(subNode.Attribute("NumRows").Value, CultureInfo.InvariantCulture.NumberFormat)));
                        values.Add(new Tuple<string, object>("TPNumSprites",
                            int.Parse(subNode.Attribute("NumSprites").Value, CultureInfo.InvariantCulture.NumberFormat)));
                        break;
                    case "maximumparticles":
                        values.Add(new Tuple<string, object>("MaxPart", int.Parse(subNode.Value)));
                        break;
                    case "colourrange":
                        // Both colours must appear somewhere under ColourRange; Descendants also
                        // finds them when they are nested deeper.
                        if (!subNode.Descendants().Any(s => s.Name.ToString().ToLowerInvariant() == "startcolour") ||
                            !subNode.Descendants().Any(s => s.Name.ToString().ToLowerInvariant() == "endcolour"))
                            throw new BadLayoutXML("ColourRange needs a StartColour and EndColour!");
                        else
                            foreach (XElement subsubNode in subNode.Descendants())
                                switch (subsubNode.Name.ToString().ToLowerInvariant())
                                {
                                    // Each channel is a float, normally 0 to 1, since
                                    // AppendToVBO_C multiplies it by 255.
                                    case "startcolour":
                                        if (!subsubNode.Attributes().Any())
                                            throw new BadLayoutXML("StartColour needs R, G, B, A attributes");
                                        else
                                        {
                                            values.Add(new Tuple<string, object>("SColourR",
                                                float.Parse(subsubNode.Attribute("R").Value,
                                                    CultureInfo.InvariantCulture.NumberFormat)));
                                            values.Add(new Tuple<string, object>("SColourG",
                                                float.Parse(subsubNode.Attribute("G").Value,
                                                    CultureInfo.InvariantCulture.NumberFormat)));
                                            values.Add(new Tuple<string, object>("SColourB",
                                                float.Parse(subsubNode.Attribute("B").Value,
                                                    CultureInfo.InvariantCulture.NumberFormat)));
                                            values.Add(new Tuple<string, object>("SColourA",
                                                float.Parse(subsubNode.Attribute("A").Value,
                                                    CultureInfo.InvariantCulture.NumberFormat)));
                                        }
                                        break;
                                    case "endcolour":
                                        if (!subsubNode.Attributes().Any())
                                            throw new BadLayoutXML("EndColour needs R, G, B, A attributes");
                                        else
                                        {
                                            values.Add(new Tuple<string, object>("EColourR",
                                                float.Parse(subsubNode.Attribute("R").Value,
                                                    CultureInfo.InvariantCulture.NumberFormat)));
                                            values.Add(new Tuple<string, object>("EColourG",
                                                float.Parse(subsubNode.Attribute("G").Value,
                                                    CultureInfo.InvariantCulture.NumberFormat)));
                                            values.Add(new Tuple<string, object>("EColourB",
                                                float.Parse(subsubNode.Attribute("B").Value,
                                                    CultureInfo.InvariantCulture.NumberFormat)));
                                            values.Add(new Tuple<string, object>("EColourA",
                                                float.Parse(subsubNode.Attribute("A").Value,
                                                    CultureInfo.InvariantCulture.NumberFormat)));
                                        }
                                        break;
                                }
                        break;
                    case "colourmode":
                        // Enums are parsed by member name, which Enum.Parse matches
                        // case-sensitively, and stored as short. The package constructor unboxes
                        // through short, so both sides must keep that type.
                        values.Add(new Tuple<string, object>("CMode",
                            (short) (ColourChangeMode) Enum.Parse(typeof(ColourChangeMode), subNode.Value)));
                        break;
                    case "spawnrate":
                        // Parsed as an int, so a fractional spawn rate cannot come from XML even
                        // though the field is a float.
                        values.Add(new Tuple<string, object>("SpawnRate", int.Parse(subNode.Value)));
                        break;
                    case "isenabled":
                        values.Add(new Tuple<string, object>("Enabled", bool.Parse(subNode.Value)));
                        break;
                    case "isoneshot":
                        values.Add(new Tuple<string, object>("1Shot", bool.Parse(subNode.Value)));
                        break;
                    case "animationmode":
                        values.Add(new Tuple<string, object>("AnimMode",
                            (short) (AnimationMode) Enum.Parse(typeof(AnimationMode), subNode.Value)));
                        break;
                    case "particlestoadd":
                        values.Add(new Tuple<string, object>("PartCount", int.Parse(subNode.Value)));
                        break;
                    case "velocityrange":
                        // Upper and lower bounds per axis; each particle's starting velocity is
                        // drawn uniformly between them.
                        if (!subNode.Attributes().Any())
                            throw new BadLayoutXML("VelocityRange needs UpperX, LowerX, UpperY, LowerY attributes");
                        values.Add(new Tuple<string, object>("VRNGUX",
                            float.Parse(subNode.Attribute("UpperX").Value, CultureInfo.InvariantCulture.NumberFormat)));
                        values.Add(new Tuple<string, object>("VRNGLX",
                            float.Parse(subNode.Attribute("LowerX").Value, CultureInfo.InvariantCulture.NumberFormat)));
                        values.Add(new Tuple<string, object>("VRNGUY",
                            float.Parse(subNode.Attribute("UpperY").Value, CultureInfo.InvariantCulture.NumberFormat)));
                        values.Add(new Tuple<string, object>("VRNGLY",
                            float.Parse(subNode.Attribute("LowerY").Value, CultureInfo.InvariantCulture.NumberFormat)));
                        break;
                    case "lineardrag":
                        if (!subNode.Attributes().Any())
                            throw new BadLayoutXML("LinearDrag needs X, Y attributes");
                        values.Add(new Tuple<string, object>("LDRAGX",
                            float.Parse(subNode.Attribute("X").Value, CultureInfo.InvariantCulture.NumberFormat)));
                        values.Add(new Tuple<string, object>("LDRAGY",
                            float.Parse(subNode.Attribute("Y").Value, CultureInfo.InvariantCulture.NumberFormat)));
                        break;
                    // Given as a rectangle in X, Y, Width and Height; the package constructor
                    // converts it into corner offsets through SetSpawnRange(Rect).
                    case "spawnrange":
                        if (!subNode.Attributes().Any())
                            throw new BadLayoutXML("SpawnRange needs X, Y, Width and Height float attributes");
                        values.Add(new Tuple<string, object>("SRNGX",
                            float.Parse(subNode.Attribute("X").Value, CultureInfo.InvariantCulture.NumberFormat)));
                        values.Add(new Tuple<string, object>("SRNGY",
                            float.Parse(subNode.Attribute("Y").Value, CultureInfo.InvariantCulture.NumberFormat)));
                        values.Add(new Tuple<string, object>("SRNGWidth",
                            float.Parse(subNode.Attribute("Width").Value, CultureInfo.InvariantCulture.NumberFormat)));
                        values.Add(new Tuple<string, object>("SRNGHeight",
                            float.Parse(subNode.Attribute("Height").Value, CultureInfo.InvariantCulture.NumberFormat)));
                        break;
                    case "particleage":
                        values.Add(new Tuple<string, object>("PAge",
                            float.Parse(subNode.Value, CultureInfo.InvariantCulture.NumberFormat)));
                        break;
                    case "animationspeed":
                        values.Add(new Tuple<string, object>("ASpeed",
                            float.Parse(subNode.Value, CultureInfo.InvariantCulture.NumberFormat)));
                        break;
                    // Lower becomes the start scale and Upper the end scale; how they are used
                    // depends on ScaleMode.
                    case "scalerange":
                        if (!subNode.Attributes().Any())
                            throw new BadLayoutXML("ScaleRange needs Lower and Upper float attributes");
                        values.Add(new Tuple<string, object>("SCLowerX",
                            float.Parse(subNode.Attribute("LowerX").Value, CultureInfo.InvariantCulture.NumberFormat)));
                        values.Add(new Tuple<string, object>("SCLowerY",
                            float.Parse(subNode.Attribute("LowerY").Value, CultureInfo.InvariantCulture.NumberFormat)));
                        values.Add(new Tuple<string, object>("SCUpperX",
                            float.Parse(subNode.Attribute("UpperX").Value, CultureInfo.InvariantCulture.NumberFormat)));
                        values.Add(new Tuple<string, object>("SCUpperY",
                            float.Parse(subNode.Attribute("UpperY").Value, CultureInfo.InvariantCulture.NumberFormat)));
                        break;
                    case "uniformscale":
                        values.Add(new Tuple<string, object>("UScale", bool.Parse(subNode.Value)));
                        break;
                    case "scalemode":
                        values.Add(new Tuple<string, object>("ScaleMode",
                            (short) (ScaleChangeMode) Enum.Parse(typeof(ScaleChangeMode), subNode.Value)));
                        break;
                }
            }
            // Appending after the base sprite values keeps Sprite's own settings first in the
            // list.
            tempPackage.Type = PARSEDPACKAGENAME;
            tempPackage.Values.AddRange(values);
            return tempPackage;
        }


        /// <summary>
        /// Rebuilds a system from a package made by XMLToParsedPackage. Values are first collected
        /// into locals, because several settings (texture page, ranges, colours) need all their
        /// parts before they can be applied. The particle arrays need MaximumParticles, which may
        /// appear anywhere in the list.
        /// </summary>
        public CpuParticleSystem(ParsedPackage package) : base (package, true)
        {
            Texture tex = null;
            int texSheight = 0, texSwidth = 0, texNumColumns = 0, texNumRows = 0, texNumSprites = 0;
            // With no ColourRange, both colours default to opaque white, replacing the field
            // initialisers; scale ranges default to 1.
            Vector4 startColourRange = Vector4.One, endColourRange = Vector4.One;
            Vector2 linearDrag = Vector2.Zero, velocityRangeLower = Vector2.Zero, velocityRangeUpper = Vector2.Zero,
                spawnRangeLowerPos = Vector2.Zero, spawnRangeUpperPos = Vector2.Zero, scaleLower = Vector2.One, scaleUpper = Vector2.One;
            Vector4 spawnRange = Vector4.Zero;
            bool spawnRangeRectGiven = false;
            foreach (Tuple<string, object> s in package.Values)
            {
                switch (s.Item1)
                {
                    case "TPTexName":
                        tex = TextureManager.GetTexture((string) s.Item2, true);
                        break;
                    case "TPSHeight":
                        texSheight = (int) s.Item2;
                        break;
                    case "TPSWidth":
                        texSwidth = (int) s.Item2;
                        break;
                    case "TPNumColumns":
                        texNumColumns = (int) s.Item2;
                        break;
                    case "TPNumRows":
                        texNumRows = (int) s.Item2;
                        break;
                    case "TPNumSprites":
                        texNumSprites = (int) s.Item2;
                        break;
                    case "MaxPart":
                        _MaximumParticles = (int) s.Item2;
                        break;
                    case "SColourR":
                        startColourRange.X = (float) s.Item2;
                        break;
                    case "SColourG":
                        startColourRange.Y = (float) s.Item2;
                        break;
                    case "SColourB":
                        startColourRange.Z = (float) s.Item2;
                        break;
                    case "SColourA":
                        startColourRange.W = (float) s.Item2;
                        break;
                    case "EColourR":
                        endColourRange.X = (float) s.Item2;
                        break;
                    case "EColourG":
                        endColourRange.Y = (float) s.Item2;
                        break;
                    case "EColourB":
                        endColourRange.Z = (float) s.Item2;
                        break;
                    case "EColourA":
                        endColourRange.W = (float) s.Item2;
                        break;
                    case "CMode":
                        // Stored as short by the parser, so the value must be unboxed as short
                        // before the enum cast.
                        _ColourMode = (ColourChangeMode) (short) s.Item2;
                        break;
                    case "SpawnRate":
                        // Boxed as int by the parser, so it is unboxed as int before widening to
                        // float.
                        _SpawnRate = (int) s.Item2;
                        break;
                    case "Enabled":
                        _IsEnabled = (bool) s.Item2;
                        break;
                    case "1Shot":
                        _IsOneShot = (bool) s.Item2;
                        break;
                    case "AnimMode":
                        _AnimMode = (AnimationMode) (short) s.Item2;
                        break;
                    case "PartCount":
                        _NumberParticlesToAdd = (int) s.Item2;
                        break;
                    case "VRNGUX":
                        velocityRangeUpper.X = (float) s.Item2;
                        break;
                    case "VRNGLX":
                        velocityRangeLower.X = (float) s.Item2;
                        break;
                    case "VRNGUY":
                        velocityRangeUpper.Y = (float) s.Item2;
                        break;
                    case "VRNGLY":
                        velocityRangeLower.Y = (float) s.Item2;
                        break;
                    case "LDRAGX":
                        linearDrag.X = (float) s.Item2;
                        break;
                    case "LDRAGY":
                        linearDrag.Y = (float) s.Item2;
                        break;
                    case "SRNGX":
                        // Any spawn range part marks the rectangle as given; parts that are
                        // missing stay 0.
                        spawnRangeRectGiven = true;
                        spawnRange.X = (float) s.Item2;
                        break;
                    case "SRNGY":
                        spawnRangeRectGiven = true;
                        spawnRange.Y = (float) s.Item2;
                        break;
                    case "SRNGWidth":
                        spawnRangeRectGiven = true;
                        spawnRange.Z = (float) s.Item2;
                        break;
                    case "SRNGHeight":
                        spawnRangeRectGiven = true;
                        spawnRange.W = (float) s.Item2;
                        break;
                    case "SCLowerX":
                        scaleLower.X = (float) s.Item2;
                        break;
                    case "SCLowerY":
                        scaleLower.Y = (float) s.Item2;
                        break;
                    case "SCUpperX":
                        scaleUpper.X = (float) s.Item2;
                        break;
                    case "SCUpperY":
                        scaleUpper.Y = (float) s.Item2;
                        break;
                    case "UScale":
                        _UniformScale = (bool) s.Item2;
                        break;
                    case "ScaleMode":
                        _ScaleMode = (ScaleChangeMode) (short) s.Item2;
                        break;
                    case "PAge":
                        _ParticleAge = (float) s.Item2;
                        break;
                    case "ASpeed":
                        _AnimationSpeed = (float) s.Item2;
                        break;
                }
            }

            // Without a TexturePage, the texture stays as the base sprite left it, with a fallback
            // to a white pixel below.
            if (tex != null)
                SetTexturePage(tex, texSheight, texSwidth, texNumColumns, texNumRows, texNumSprites);
            // Applied even when no VelocityRange element was given, which leaves particles with
            // zero starting velocity.
            SetVelocityRange(velocityRangeLower.X, velocityRangeUpper.X, velocityRangeLower.Y, velocityRangeUpper.Y);
            LinearDrag = linearDrag;
            // A given rectangle becomes the spawn offsets; otherwise Position is reassigned from
            // the base sprite's stored coordinates.
            if (spawnRangeRectGiven)
                SetSpawnRange(new Rect(spawnRange));
            else
                Position = new Vector2(_X, _Y);
            _ScaleStart = scaleLower;
            _ScaleEnd = scaleUpper;

            _ColourStart = (Colour) startColourRange;
            _ColourEnd = (Colour) endColourRange;

            _ParticlesAdded = false;

            // Checked only after all values are read, since MaxPart can come in any order; there
            // is no default size.
            if (_MaximumParticles == 0)
                throw new NotSupportedException("MaximumParticles is 0 - did you set it?");

            if (Texture == null)
                SetTexture(TextureManager.GetTexture("System/WhitePixel", true));

            // The arrays are sized here, after the texture is settled, so each poly gets the
            // system texture.
            _Particles = new Particle[_MaximumParticles];

            PolyStore = new Poly[_MaximumParticles];

            for (int i = 0; i < _Particles.Length; i++)
            {
                _Particles[i].Colour.A = 0;
                PolyStore[i] = new Poly() { Tex = Texture };
            }

            UpdateResume();
        }

        /// <summary>
        /// Runs each frame. It spawns the particles owed for the elapsed time and applies one-shot
        /// shutdown. Then it ages, moves and bakes each living particle into the front of
        /// PolyStore. Nothing happens while rendering is skipped, including after Dispose.
        /// </summary>
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            float timeDelta = (float) timeSinceLastUpdate.TotalSeconds;

            if (_SkipRender)
                return;

            if (_SpawnRate > 0)
            {
                // Example: 2 particles per burst at a rate of 10 gives a burst every 0.2 s. A 0.5
                // s frame owes two bursts (4 particles), and 0.1 s carries over to the next frame.
                _SpawnCounterRemainder += timeDelta;
                double timeBetweenSpawns = _NumberParticlesToAdd / _SpawnRate;

                // Time keeps accruing and bursts keep firing while emitting is off, but
                // AddParticle then returns at once, so the owed time is used up rather than saved.
                while (_SpawnCounterRemainder > timeBetweenSpawns)
                {
                    _SpawnCounterRemainder -= timeBetweenSpawns;
                    for (int i = 0; i < _NumberParticlesToAdd; i++)
                    {
                        AddParticle();
                    }
                }
            }

            // Checked after spawning, so a one-shot system emits every burst owed in the first
            // frame that adds particles, then stops.
            if (_IsOneShot && _ParticlesAdded)
                Emitting = false;

            if (_LivingCount <= 0)
                return;
            // Age lost per second; with ParticleAge 2, Age drops by 0.5 per second and a particle
            // lives 2 s.
            float particleAgeTd = 1 / _ParticleAge;
            // Baking starts over each frame, so dead particles drop out of the quad list.
            _BakedQuadCount = 0;
            for (int i = 0; i < _MaximumParticles; i++)
            {
                // Dead or never-used slot.
                if (_Particles[i].Age == 0)
                    continue;
                _Particles[i].Age -= particleAgeTd * timeDelta;
                // Setting Age to exactly 0 marks the slot as dead and free for AddParticle, and
                // the Age == 0 check skips it from the next frame on.
                if (_Particles[i].Age <= 0)
                {
                    PolyStore[i].Colour.A = 0;
                    _Particles[i].Age = 0;
                    _LivingCount--;
                    continue;
                }
                // Movement, colour, scale and sequence frame are updated before baking, so the
                // quad shows this frame's state.
                UpdateParticle(ref _Particles[i], timeSinceLastUpdate);
                // A particle rotated, or scaled away from 1, by more than 0.001 gets the full
                // transform about the rotation and scale origins; otherwise a plain axis-aligned
                // quad is built. Either way the quad is one page cell in size.
                if (Math.Abs(_Particles[i].Rotation) > 0.001f || (Math.Abs(_Particles[i].Scale.X - 1) > 0.001f || Math.Abs(_Particles[i].Scale.Y - 1) > 0.001f))
                    PolyStore[_BakedQuadCount] = Poly.FromComplex(new Vector3(_Particles[i].X, _Particles[i].Y, 0), BaseQuad.Tex.Width / _TextureNumColumns, BaseQuad.Tex.Height / _TextureNumRows,
                        _Particles[i].Rotation, _RotationOrigin, _Particles[i].Scale, _Particles[i].ScaleOrigin);
                else
                    PolyStore[_BakedQuadCount] = Poly.FromSimple(new Vector3(_Particles[i].X, _Particles[i].Y, 0), BaseQuad.Tex.Width / _TextureNumColumns, BaseQuad.Tex.Height / _TextureNumRows);
                // A texture page is in use when a sprite is smaller than the texture on either
                // axis; its cell is then mapped into the texture's source UV area.
                if (_TexturePageHeightProportion != 1 || _TexturePageWidthProportion != 1)
                {
                    // Sprites are numbered down each column: with 4 rows, TexID 6 gives column 6 /
                    // 4 = 1 and row 6 - 4 = 2.
                    int xSpriteIndex = _Particles[i].TexID / _TextureNumRows;
                    int ySpriteIndex = xSpriteIndex * _TextureNumRows;
                    int idOnColumn = _Particles[i].TexID - ySpriteIndex;
                    // Horizontal span of the source UV area. With a source U range of 0 to 1 and a
                    // width proportion of 0.25, column 1 maps to U 0.25 to 0.5.
                    float uvTrsize = BaseQuad.Tex.SourceTrUvX - BaseQuad.Tex.SourceTlUvX;
                    // Clamped to 0..1 and stored as Half in the poly's UV fields.
                    PolyStore[_BakedQuadCount].UvTl.X = (Half)UsefulThings.Clamp(BaseQuad.Tex.SourceTlUvX + uvTrsize * (xSpriteIndex * _TexturePageWidthProportion), 0f, 1f);
                    PolyStore[_BakedQuadCount].UvBr.X = (Half)UsefulThings.Clamp(BaseQuad.Tex.SourceTlUvX + uvTrsize * ((xSpriteIndex + 1) * _TexturePageWidthProportion), 0f, 1f);
                    float uvTlsize = BaseQuad.Tex.SourceBrUvY - BaseQuad.Tex.SourceTlUvY;
                    PolyStore[_BakedQuadCount].UvTl.Y = (Half)UsefulThings.Clamp(BaseQuad.Tex.SourceTlUvY + uvTlsize * (idOnColumn * _TexturePageHeightProportion), 0f, 1f);
                    PolyStore[_BakedQuadCount].UvBr.Y = (Half)UsefulThings.Clamp(BaseQuad.Tex.SourceTlUvY + uvTlsize * ((idOnColumn + 1) * _TexturePageHeightProportion), 0f, 1f);
                    // The other two corners follow from the top-left and bottom-right, since the
                    // cell is an axis-aligned rectangle.
                    PolyStore[_BakedQuadCount].UvTr.X = PolyStore[_BakedQuadCount].UvBr.X;
                    PolyStore[_BakedQuadCount].UvTr.Y = PolyStore[_BakedQuadCount].UvTl.Y;
                    PolyStore[_BakedQuadCount].UvBl.X = PolyStore[_BakedQuadCount].UvTl.X;
                    PolyStore[_BakedQuadCount].UvBl.Y = PolyStore[_BakedQuadCount].UvBr.Y;
                }
                else
                {
                    // Single sprite: all four corners take the texture's own source UVs.
                    PolyStore[_BakedQuadCount].UvTl.X = (Half)BaseQuad.Tex.SourceTlUvX;
                    PolyStore[_BakedQuadCount].UvBr.X = (Half)BaseQuad.Tex.SourceBrUvX;
                    PolyStore[_BakedQuadCount].UvTl.Y = (Half)BaseQuad.Tex.SourceTlUvY;
                    PolyStore[_BakedQuadCount].UvBr.Y = (Half)BaseQuad.Tex.SourceBrUvY;
                    PolyStore[_BakedQuadCount].UvTr.X = (Half)BaseQuad.Tex.SourceTrUvX;
                    PolyStore[_BakedQuadCount].UvTr.Y = (Half)BaseQuad.Tex.SourceTrUvY;
                    PolyStore[_BakedQuadCount].UvBl.X = (Half)BaseQuad.Tex.SourceBlUvX;
                    PolyStore[_BakedQuadCount].UvBl.Y = (Half)BaseQuad.Tex.SourceBlUvY;
                }
                // The poly takes the current texture and the particle's colour.
                PolyStore[_BakedQuadCount].Tex = BaseQuad.Tex;
                PolyStore[_BakedQuadCount].Colour = _Particles[i].Colour;

                _BakedQuadCount++;
            }
        }

        /// <summary>
        /// Advances one living particle by the frame time. Drag is added to the velocity before the
        /// velocity moves the position, so this frame's change already affects this frame's motion.
        /// </summary>
        protected virtual void UpdateParticle(ref Particle particle, TimeSpan timeSinceLastUpdate)
        {
            float timeDelta = (float) timeSinceLastUpdate.TotalSeconds;

            // Seconds per animation frame; used only in SEQUENCE mode.
            float animTimeDelta = 1 / _AnimationSpeed;

            particle.Lifetime += timeSinceLastUpdate;

            particle.VelocityX += _LinearDrag.X * timeDelta;
            particle.VelocityY += _LinearDrag.Y * timeDelta;

            particle.X += particle.VelocityX * timeDelta;
            particle.Y += particle.VelocityY * timeDelta;

            if (_AnimMode == AnimationMode.SEQUENCE)
            {
                // Example: AnimationSpeed 10 with 4 sprites gives 0.1 s per frame and a 0.4 s
                // cycle. At a lifetime of 0.55 s the cycle time is 0.15 s, which gives frame 1.
                float sequenceWrapTime = (float) particle.Lifetime.TotalSeconds % (animTimeDelta * _NumTexturePageSprites);

                // Keeps the index within 0 to count - 1, even if float rounding lands exactly on
                // the count.
                particle.TexID = UsefulThings.Clamp((int) (sequenceWrapTime/animTimeDelta), 0, _NumTexturePageSprites - 1);
            }


            // LERP and LERP_ALPHA recolour every frame using Age as the weight. At Age 1 the
            // colour is the start colour; at Age 0.25 it is a quarter start and three quarters
            // end. The goto jumps to the shared scale handling, which NONE and RANDOM reach
            // directly; an undefined enum value throws.
            switch (_ColourMode)
            {
                case ColourChangeMode.LERP:
                    particle.Colour = _ColourStart * particle.Age + _ColourEnd * (1 - particle.Age);
                    goto case ColourChangeMode.NONE;
                case ColourChangeMode.LERP_ALPHA:
                    particle.Colour.A = _ColourStart.A * particle.Age + _ColourEnd.A * (1 - particle.Age);
                    goto case ColourChangeMode.NONE;
                case ColourChangeMode.NONE:
                case ColourChangeMode.RANDOM:
                    // Only LERP changes the scale over a particle's life; NONE and RANDOM keep the
                    // scale set at spawn.
                    switch (_ScaleMode)
                    {
                        case ScaleChangeMode.LERP:
                            float scaleProportionX = _ScaleStart.X * particle.Age + _ScaleEnd.X * (1 - particle.Age);
                            // With UniformScale, Y copies X, so only the X components of the start
                            // and end scale matter.
                            float scaleProportionY = (_UniformScale) ? scaleProportionX : _ScaleStart.Y * particle.Age + _ScaleEnd.Y * (1 - particle.Age);
                            particle.Scale = new Vector2(scaleProportionX, scaleProportionY);
                            break;
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// The arguments are bounds per axis; CalculateSpawnVelocity draws each axis uniformly
        /// between them.
        /// </summary>
        public virtual void SetVelocityRange(float lowerX, float upperX, float lowerY, float upperY)
        {
            _SpawnVelocityLower = new Vector2(lowerX, lowerY);
            _SpawnVelocityUpper = new Vector2(upperX, upperY);
        }

        /// <summary>
        /// A rectangle becomes corner offsets, from its top-left to its bottom-right.
        /// </summary>
        public virtual void SetSpawnRange(Rect spawnRange)
        {
            _SpawnPositionLower = spawnRange.TopLeft();
            _SpawnPositionUpper = spawnRange.BottomRight();
        }

        /// <summary>
        /// Takes the corners directly, X, Y as the lower corner and Z, W as the upper, unlike the
        /// rectangle overload.
        /// </summary>
        public virtual void SetSpawnRange(Vector4 spawnRange)
        {
            _SpawnPositionLower = spawnRange.Xy;
            _SpawnPositionUpper = spawnRange.Zw;
        }

        /// <summary>
        /// Sets the texture and its sprite grid. A sprite size of 0 means the full texture on that
        /// axis, and a grid that does not fit in the texture throws ArgumentException. Example: a
        /// 256 by 128 texture with 64 by 64 sprites in 4 columns and 2 rows gives width and height
        /// proportions of 0.25 and 0.5.
        /// </summary>
        public void SetTexturePage(Texture tex, int spriteHeight, int spriteWidth, int numColumns, int numRows, int numSprites)
        {
            BaseQuad.Tex = tex;
            _NumTexturePageSprites = numSprites;
            if (spriteHeight == 0)
                spriteHeight = (int) tex.Height;
            if (spriteWidth == 0)
                spriteWidth = (int) tex.Width;
            if (spriteHeight*numRows > (int) tex.Height)
                throw new ArgumentException("SpriteHeight incorrect - height * row is greater than the texture's height!");
            if (spriteWidth*numColumns > (int) tex.Width)
                throw new ArgumentException("SpriteWidth incorrect - width * column is greater than the texture's width!");
            _TextureNumRows = numRows;
            _TextureNumColumns = numColumns;
            _TexturePageWidthProportion = spriteWidth/tex.Width;
            _TexturePageHeightProportion = spriteHeight/tex.Height;
            // A count of 0 becomes 1, so the DISTRIBUTION range and the SEQUENCE cycle always hold
            // at least one sprite.
            if (_NumTexturePageSprites == 0)
                _NumTexturePageSprites = 1;
        }

        /// <summary>
        /// Treats the whole texture as a one-sprite page, so Update uses its source UVs unchanged.
        /// </summary>
        public void SetTexture(Texture tex)
        {
            SetTexturePage(tex, (int) tex.Height, (int) tex.Width, 1, 1, 1);
        }

        /// <summary>
        /// Looks the texture up by name, then sets it up as a one-sprite page, as the Texture
        /// overload does.
        /// </summary>
        public override void SetTexture(string textureName)
        {
            Texture tex = TextureManager.GetTexture(textureName, true);
            SetTexturePage(tex, (int) tex.Height, (int) tex.Width, 1, 1, 1);
        }

        /// <summary>
        /// Example: with X at 100 and X offsets of -10 and 10, the particle spawns in [90, 110).
        /// NextDouble never reaches 1, so the upper bound is never hit.
        /// </summary>
        protected virtual Vector2 CalculateSpawnPosition()
        {
            return new Vector2(X + (_SpawnPositionLower.X + (float)(_Random.NextDouble()* (_SpawnPositionUpper.X - _SpawnPositionLower.X))), 
                               Y + (_SpawnPositionLower.Y + (float)(_Random.NextDouble() * (_SpawnPositionUpper.Y - _SpawnPositionLower.Y))));
        }

        /// <summary>
        /// Same uniform draw per axis as the spawn position, but not offset by the system position.
        /// </summary>
        protected virtual Vector2 CalculateSpawnVelocity()
        {
            return new Vector2(_SpawnVelocityLower.X + (float)(_Random.NextDouble() * (_SpawnVelocityUpper.X - _SpawnVelocityLower.X)), 
                               _SpawnVelocityLower.Y + (float)(_Random.NextDouble() * (_SpawnVelocityUpper.Y - _SpawnVelocityLower.Y)));
        }

        /// <summary>
        /// Fills the first dead slot found by a linear scan; if every slot is alive, the particle
        /// is dropped. _ParticlesAdded is set before the scan, so even a dropped particle triggers
        /// one-shot shutdown.
        /// </summary>
        public virtual void AddParticle()
        {
            if (!_IsEnabled)
                return;

            _ParticlesAdded = true;

            int i = 0;

            for (; i < _MaximumParticles; i++)
            {
                if (!_Particles[i].IsAlive())
                    break;
            }

            if (i < _MaximumParticles)
            {
                SetParticleAttributes(ref _Particles[i]);
            }
        }

        /// <summary>
        /// Sets every per-particle field, so a reused slot keeps nothing from its previous life,
        /// and counts the particle as living.
        /// </summary>
        protected virtual void SetParticleAttributes(ref Particle particle)
        {
            int texid = 0;

            switch (_AnimMode)
            {
                // DISTRIBUTION picks a random sprite from 0 to count - 1. NONE and SEQUENCE start
                // at sprite 0, and SEQUENCE then advances it in UpdateParticle.
                case AnimationMode.DISTRIBUTION:
                    texid = _Random.Next(_NumTexturePageSprites);
                    break;
                case AnimationMode.NONE:
                    break;
                case AnimationMode.SEQUENCE:
                    break;
            }

            particle.TexID = texid;
            _LivingCount++;

            Vector2 pos = CalculateSpawnPosition();
            Vector2 velocity = CalculateSpawnVelocity();

            particle.X = pos.X;
            particle.Y = pos.Y;

            particle.VelocityX = velocity.X;
            particle.VelocityY = velocity.Y;

            // Full life; Update counts it down toward 0.
            particle.Age = 1;

            particle.Lifetime = TimeSpan.Zero;
            // Rotation and scale origin are copied from the sprite's values at spawn and stay
            // fixed for the particle's life.
            particle.Rotation = _Rotation;
            particle.ScaleOrigin = _ScaleOrigin;

            // The LERP modes start from the start colour and change later; RANDOM picks one blend
            // between start and end for the particle's whole life.
            switch (_ColourMode)
            {
                case ColourChangeMode.NONE:
                case ColourChangeMode.LERP:
                case ColourChangeMode.LERP_ALPHA:
                    particle.Colour = _ColourStart;
                    break;
                case ColourChangeMode.RANDOM:
                    float lerp = (float) _Random.NextDouble();
                    particle.Colour = _ColourStart*lerp + _ColourEnd*(1 - lerp);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            switch (_ScaleMode)
            {
                case ScaleChangeMode.NONE:
                case ScaleChangeMode.LERP:
                    particle.Scale = _ScaleStart;
                    break;
                // X and Y get independent random blends unless UniformScale copies X into Y.
                case ScaleChangeMode.RANDOM:
                    float lerp = (float)_Random.NextDouble();
                    float scaleProportionX = _ScaleStart.X * lerp + _ScaleEnd.X * (1 - lerp);
                    lerp = (float) _Random.NextDouble();
                    float scaleProportionY = (_UniformScale) ? scaleProportionX : _ScaleStart.Y * lerp + _ScaleEnd.Y * (1 - lerp);
                    particle.Scale = new Vector2(scaleProportionX, scaleProportionY);
                    break;
            }
        }

        /// <summary>
        /// Writes the same RGBA bytes for each of a baked quad's four corners, advancing position
        /// by 16 per quad. Channels are scaled from 0..1 to 0..255 and truncated, so 0.5 becomes
        /// 127.
        /// </summary>
        public override void AppendToVBO_C(ref byte[] colorArray, ref int position)
        {
            for (int i = 0; i < _BakedQuadCount; i++)
            {
                Poly p = PolyStore[i];

                for (int j = 0; j < 4; j++)
                {
                    colorArray[position++] = (byte) (p.Colour.R*255);
                    colorArray[position++] = (byte) (p.Colour.G*255);
                    colorArray[position++] = (byte) (p.Colour.B*255);
                    colorArray[position++] = (byte) (p.Colour.A*255);
                }
            }
        }

        /// <summary>
        /// Writes eight floats per baked quad, with corners in the order top-left, bottom-left,
        /// bottom-right, top-right, matching the colour and vertex writers; the Half UVs widen to
        /// float.
        /// </summary>
        public override void AppendToVBO_TC(ref float[] textureCoordinateArray, ref int position)
        {
            for (int i = 0; i < _BakedQuadCount; i++)
            {
                Poly p = PolyStore[i];
                textureCoordinateArray[position++] = p.UvTl.X;
                textureCoordinateArray[position++] = p.UvTl.Y;

                textureCoordinateArray[position++] = p.UvBl.X;
                textureCoordinateArray[position++] = p.UvBl.Y;

                textureCoordinateArray[position++] = p.UvBr.X;
                textureCoordinateArray[position++] = p.UvBr.Y;

                textureCoordinateArray[position++] = p.UvTr.X;
                textureCoordinateArray[position++] = p.UvTr.Y;
            }
        }

        /// <summary>
        /// Writes eight floats of 2D vertex data and six indices per baked quad. polyStart is the
        /// quad's first vertex index in the whole shared array, at two floats per vertex, so quads
        /// written earlier by other sprites are counted; it must stay within ushort range.
        /// </summary>
        public override void AppendToVBO_VI(ref float[] vertexArray, ref ushort[] indexList, ref int vertPos, ref int indexPos)
        {
            for (int i = 0; i < _BakedQuadCount; i++)
            {
                Poly p = PolyStore[i];
                ushort polyStart = (ushort)(vertPos / 2);

                vertexArray[vertPos++] = p.Tl.X;
                vertexArray[vertPos++] = p.Tl.Y;
                vertexArray[vertPos++] = p.Bl.X;
                vertexArray[vertPos++] = p.Bl.Y;
                vertexArray[vertPos++] = p.Br.X;
                vertexArray[vertPos++] = p.Br.Y;
                vertexArray[vertPos++] = p.Tr.X;
                vertexArray[vertPos++] = p.Tr.Y;

                // Two triangles cover the quad: top-left, bottom-left, bottom-right, then
                // top-left, bottom-right, top-right.
                indexList[indexPos++] = polyStart;
                indexList[indexPos++] = (ushort)(polyStart + 1);
                indexList[indexPos++] = (ushort)(polyStart + 2);

                indexList[indexPos++] = polyStart;
                indexList[indexPos++] = (ushort)(polyStart + 2);
                indexList[indexPos++] = (ushort)(polyStart + 3);

            }
        }

        /// <summary>
        /// Matches the number of quads each Append method writes from the last Update.
        /// </summary>
        public override int QuadValue()
        {
            return _BakedQuadCount;
        }

        /// <summary>
        /// Not an overlap test. With a limiter set, the system counts as visible only when the
        /// bounds equal the limiter rectangle exactly, that is, for the window chosen in
        /// SetLimitToScreen.
        /// </summary>
        public override bool VisibleWithinBounds(int x, int y, int right, int bottom)
        {
            if (_RenderScreenLimiter == null)
                return true;
            if (x != _RenderScreenLimiter.X
                || y != _RenderScreenLimiter.Y
                || right != _RenderScreenLimiter.X + _RenderScreenLimiter.Width
                || bottom != _RenderScreenLimiter.Y + _RenderScreenLimiter.Height)
                return false;
            return true;
        }

        /// <summary>
        /// Same exact-match rule as VisibleWithinBounds, after refusing disposed or skipped
        /// systems.
        /// </summary>
        internal override bool InternalShouldDraw(int x, int y, int right, int bottom)
        {
            if (_Disposed)
                return false;
            if (_SkipRender)
                return false;
            if (_RenderScreenLimiter == null)
                return true;
            if (x != _RenderScreenLimiter.X)
                return false;
            if (y != _RenderScreenLimiter.Y)
                return false;
            if (right != _RenderScreenLimiter.X + _RenderScreenLimiter.Width)
                return false;
            if (bottom != _RenderScreenLimiter.Y + _RenderScreenLimiter.Height)
                return false;
            return true;
        }

        /// <summary>
        /// The limiter is cleared first, so an unknown window id leaves the system drawing for any
        /// bounds.
        /// </summary>
        public virtual void SetLimitToScreen(int id)
        {
            IWindowInstance window = GraphicsManager.GetWindow(id);
            _RenderScreenLimiter = null;
            if (window == null)
                return;
            _RenderScreenLimiter = window.GetTargetSize();
        }

        /// <summary>
        /// After Dispose, Update returns at once because rendering is skipped, so it never touches
        /// the nulled arrays.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            _SkipRender = true;
            _IsEnabled = false;
            BaseQuad.Tex = null;
            _Particles = null;
            PolyStore = null;
        }

        public override bool Visible
        {
            get
            {
                return base.Visible;
            }
            // Hiding kills every particle at once by zeroing Age and alpha, and showing again does
            // not bring them back. The null check covers a disposed system.
            set
            {
                base.Visible = value;
                if (_Particles == null || value)
                    return;
                for (int i=0; i < _Particles.Length; i++)
                {
                    _Particles[i].Age = 0;
                    PolyStore[i].Colour.A = 0;
                }
            }
        }

        /// <summary>
        /// Returns the emitter position, not the middle of the area the particles cover.
        /// </summary>
        public override Vector2 GetCenterPosition()
        {
            return Position;
        }
    }
}
