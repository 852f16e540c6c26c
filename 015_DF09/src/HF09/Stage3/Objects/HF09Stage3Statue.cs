/*
 * Drives the stage 3 statue. It swings the statue back and forth while idle. It plays
 * non-repeating hit sounds on misses and can show a glow with or without a hue-shift shader. Place
 * moves the statue sprite to a fixed spot under the heist anchor and plays the landing sound.
 * Reset puts the statue back under its own anchor at the initial offset. Child sprites and sounds
 * are found by names prefixed with the object's Name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Common.Helper;
using Core.Interfaces.Core.Audio;
using HF09.Stage3.Interfaces;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Graphics.Shaders;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic;
using Kraken.Core.Layout;
using OpenTK;

namespace HF09.Stage3.Objects
{
    [ObjectTag("HF09Stage3Statue")]
    public sealed class HF09Stage3Statue : CustomObject, IStage3Statue
    {
        private readonly Sprite _StatueSprite;
        private readonly Sprite _StatueGlow;
        /// <summary>
        /// Bounds of the swing. Update keeps rotation within plus or minus this value.
        /// </summary>
        private readonly float _MaxRotation;
        private readonly Vector2 _PlacedPosition;
        private readonly Vector2 _InitialOffset;
        private readonly Random _Rnd = new Random(Environment.TickCount);
        /// <summary>
        /// The full set of hit sounds, used to refill the working list in _MissSounds once it is
        /// empty.
        /// </summary>
        private readonly ISoundEffect[] _MissSoundsRef;
        private readonly ISoundEffect _LandSfx;
        /// <summary>
        /// Hue-shift shader applied to the glow when SetGlow is called with makeRed true.
        /// </summary>
        private readonly HsvShader _Shader = new HsvShader { HSVOffset = new Vector3(-ConversionMethods.PaintHueToHsvHue(125), 1, 1) };

        private List<ISoundEffect> _MissSounds;
        private ISoundEffect _LastMissSfx;
        private float _Rotation;
        private float _SwingSpeed;
        private bool _Swinging;

        public HF09Stage3Statue(ParsedPackage package) : base(package,true,false)
        {
            ParentAnchor = Anchor.GetAnchorByName(Name + "-Anchor", true);
            _InitialOffset = GetValue<Vector2>("InitialOffset");
            _StatueSprite = Get<Sprite>(Name + "-Statue");
            _StatueSprite.RotationOrigin = _StatueSprite.RotationOrigin;
            _StatueGlow = Get<Sprite>(Name + "-StatueGlow");
            _StatueGlow.RotationOrigin = _StatueGlow.RotationOrigin;
            _MaxRotation = GetValue<float>("MaxRotation");
            _SwingSpeed = GetValue<float>("SwingSpeed");
            _PlacedPosition = GetValue<Vector2>("PlacedPosition");
            // Picks every sound whose name starts with "<Name>-HitSfx". How many hit sounds exist
            // depends only on the package.
            _MissSoundsRef = GetAll<ISoundEffect>().Where(s => s.Name.StartsWith(Name + "-HitSfx")).ToArray();
            _MissSounds = _MissSoundsRef.ToList();
            _LandSfx = Get<ISoundEffect>(Name + "-LandSfx");
        }

        /// <summary>
        /// The setter copies the value to both the statue and glow sprites so they turn together.
        /// </summary>
        public float Rotation
        {
            get { return _Rotation; }
            set
            {
                _Rotation = value;
                _StatueSprite.Rotation = _Rotation;
                _StatueGlow.Rotation = Rotation;
            }
        }

        /// <summary>
        /// The flag only gates Update. It does not reset rotation.
        /// </summary>
        public void SetIdle(bool active)
        {
            _Swinging = active;
        }

        public void SetGlow(bool active, bool makeRed)
        {
            _StatueGlow.SetCustomShader(makeRed ? _Shader : null);
            _StatueGlow.Visible = active;
        }

        /// <summary>
        /// A shuffle-bag of sounds. For example, with A, B and C: playing B leaves {A, C}, playing
        /// A leaves {C}, and playing C empties the list. The refill is then {A, B}, so C cannot
        /// play twice in a row. With a single sound, the refill keeps it.
        /// </summary>
        public void Miss()
        {
            _LastMissSfx = _MissSounds[_Rnd.Next(0, _MissSounds.Count)];
            _LastMissSfx.Play();
            _MissSounds.Remove(_LastMissSfx);
            if (_MissSounds.Count != 0)
            {
                return;
            }
            _MissSounds = _MissSoundsRef.ToList();
            if (_MissSounds.Count > 1) _MissSounds.Remove(_LastMissSfx);

        }

        /// <summary>
        /// Stops the swing and levels the statue before moving the sprite, so it lands upright at
        /// PlacedPosition.
        /// </summary>
        public void Place()
        {
            SetIdle(false);
            Rotation = 0;
            _StatueSprite.ParentAnchor = Anchor.GetAnchorByName("HeistAnchor", true);
            _StatueSprite.Offset = _PlacedPosition;
            _StatueSprite.Visible = true;
            _LandSfx.Play();

        }

        /// <summary>
        /// Example: MaxRotation 10 and SwingSpeed 20 at 0.1s per frame add 2 each frame. From 9 the
        /// rotation reaches 11, so _Rotation is set to 10 and the speed becomes -20.
        /// </summary>
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            if (!_Swinging)
            {
                return;
            }
            Rotation += _SwingSpeed * (float)timeSinceLastUpdate.TotalSeconds;
            if (Rotation >= _MaxRotation)
            {
                _Rotation = _MaxRotation;
                _SwingSpeed *= -1;
                return;
            }
            if (Rotation <= -_MaxRotation)
            {
                _Rotation = -_MaxRotation;
               _SwingSpeed *= -1;
            }
        }

        /// <summary>
        /// The inverse of Place. It turns the glow off, stops the swing and puts the sprite back
        /// under "&lt;Name&gt;-Anchor" at InitialOffset.
        /// </summary>
        public void Reset()
        {
            SetGlow(false,false);
            SetIdle(false);
            Rotation = 0;
            _StatueSprite.ParentAnchor = Anchor.GetAnchorByName(Name + "-Anchor", true);
            _StatueSprite.Offset = _InitialOffset;
            _StatueSprite.Visible = true;
        }
    }
}
