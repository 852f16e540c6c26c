namespace HF08.Stage1.Objects
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Core.Common;
    using Core.Interfaces.Core;
    using Core.Interfaces.Core.Audio;
    using Core.Interfaces.Interaction;
    using HF08.Stage1.Interfaces;
    using Kraken.Core;
    using Kraken.Core.Assets.PackageData;
    using Kraken.Core.Events;
    using Kraken.Core.GameLogic;
    using Kraken.Core.Graphics.Shaders;
    using Kraken.Core.Graphics.Sprites;
    using Kraken.Core.Input;
    using Kraken.Core.Interfaces;
    using OpenTK;

    /// <summary>A wheel object for HF08 Stage 1 that gets hit repeatedly.</summary>
    [ObjectTag("HF08Wheel")]
    public class HF08Wheel : CustomObject, IWheel, IInputListener
    {
        /// <summary>The key in the timed callback manager for the glow effect.</summary>
        private const string GLOW_CALLBACKS = "HF08_FlickerCallbacks";

        /// <summary>Listeners of the wheel.</summary>
        private readonly List<IWheelListener> _Listeners = new List<IWheelListener>();

        /// <summary>Random number generator that uses ticks to generate a seed.</summary>
        private readonly Random _Rnd = new Random(Environment.TickCount);

        /// <summary>Shader to make sprites white.</summary>
        private readonly Shader _Flicker;

        /// <summary>Sound effect when the wheel is hit.</summary>
        private readonly ISoundEffect _HitSfx;

        /// <summary>Sound effect on the final break.</summary>
        private readonly ISoundEffect _BreakSfx;

        /// <summary>All sprites associated with the wheel.</summary>
        private readonly List<Sprite> _Sprites;

        /// <summary>List of wheel damages stages.</summary>
        private readonly List<Sprite> _DamageStages = new List<Sprite>();

        /// <summary>The time to show the hit glow.</summary>
        private readonly TimeSpan _ShowFlickerDuration;

        /// <summary>Hub of the wheel.</summary>
        private readonly Sprite _WheelHub;

        /// <summary>The damaged wheel hub.</summary>
        private readonly Sprite _DamagedWheelHub;

        /// <summary>AnimSpritesheet with the sparks on the hit stages.</summary>
        private readonly AnimSprite _Sparks;

        /// <summary>List of spark copies.</summary>
        private readonly List<AnimSprite> _SparkCopies = new List<AnimSprite>();

        /// <summary>AnimSprite for the break smoke.</summary>
        private readonly AnimSprite _BreakSmoke;

        /// <summary>AnimSprite for the left break sparks.</summary>
        private readonly AnimSprite _BreakSparksLeft;

        /// <summary>AnimSprite for the right break sparks.</summary>
        private readonly AnimSprite _BreakSparksRight;

        /// <summary>The last stage to show damage from.</summary>
        private int _LastDamageIndex;

        /// <summary>The progress of the wheel hits to completion.</summary>
        private float _Progress;

        /// <summary>Whether touches are currently active on the wheel.</summary>
        private bool _Active;

        /// <summary>The hitbox of the wheel.</summary>
        private Core.Data.Hitbox _Hitbox;

        /// <summary>Gets the current number of touches until completion.</summary>
        public int CurrentStage { get; private set; }

        /// <summary>Gets whether the wheel is complete.</summary>
        public bool IsComplete { get; private set; }

        /// <summary>
        /// Gets or sets whether input is enabled.
        /// </summary>
        public bool InputEnabled { get; set; }

        /// <summary>A priority used if multiple objects are at the same touch position.</summary>
        public int TouchPriority { get; set; }

        /// <summary>Gets a center point for the wheel.</summary>
        public Vector2 Center => this._WheelHub.GetCenterPosition();

        /// <summary>Gets or sets whether the wheel is active.</summary>
        public bool Active
        {
            // The flag is always stored, but input follows it only while the wheel is unbroken.
            // Once CurrentStage reaches MaxStage, setting Active to true does not re-enable input.
            get => this._Active;
            set
            {
                this._Active = value;
                if (CurrentStage < this.MaxStage)
                {
                    this.InputEnabled = this._Active;
                }
            }
        }

        /// <summary>Gets or sets the number of hits required.</summary>
        public int MaxStage { get; set; }

        /// <summary>Gets the HitBox in global coordinates.</summary>
        public Rect HitBox => this._Hitbox.GetGlobalRect();

        /// <summary>Gets or sets the progress.</summary>
        /// <value>
        /// The progress.
        /// </value>
        public float Progress
        {
            get => this._Progress;
            set
            {
                this._Progress = value;

                // calc of how close our Current Progress is to our Last Progress
                // e.g:
                // Wheel has four shown damages.
                // 0.75 progress -> 0.75 * 4 = 3 damage shown.
                var damage = (int)(this._DamageStages.Count * Math.Abs(this._Progress));

                // on the first hit show one damage if condition is met
                if (this._Progress > 0 && damage == 0)
                {
                    // Without this the first hits would often show nothing. With 4 damage sprites
                    // and MaxStage 40, the first hit gives 0.025 * 4 = 0.1, which truncates to 0.
                    damage = 1;
                }

                // if the damage number is not greater than the Last Damage index:
                if (damage <= this._LastDamageIndex)
                {
                    // return
                    return;
                }

                // get the array that contain all hidden damage sprites and then pick a random one.
                var randomSprite = this._DamageStages.Where(s => !s.Visible).ToArray()[this._Rnd.Next(0, this._DamageStages.Where(s => !s.Visible).ToArray().Length)];

                // show the damage sprite
                randomSprite.Visible = true;

                // update the last damage index to the current progress.
                this._LastDamageIndex = damage;

                // play the sparks
                this.PlaySparks(randomSprite.GetCenterPosition());
            }
        }

        /// <summary>Initializes a new instance of the <see cref="HF08Wheel" /> class.</summary>
        /// <param name="package">The parsed data.</param>
        public HF08Wheel(ParsedPackage package)
            : base(package)
        {
            // Every part is found by the wheel's Name plus a suffix, so the layout must follow
            // this naming for each wheel.
            this._Hitbox = this.Get<Core.Data.Hitbox>(this.Name + "-Hitbox");

            // find all damage stages by the name prefix
            this._DamageStages = this.GetAll<Sprite>().Where(s => s.Name.StartsWith(this.Name + "-Damage")).ToList();

            // cache the hub sprites
            this._WheelHub = this.Get<Sprite>(this.Name + "-Hub");
            this._DamagedWheelHub = this.Get<Sprite>(this.Name + "-DamagedHub");

            // cache the animations
            this._Sparks = this.Get<AnimSprite>(this.Name + "-Damage-Spark");
            this._BreakSmoke = this.Get<AnimSprite>(this.Name + "-BreakSmoke");
            this._BreakSparksLeft = this.Get<AnimSprite>(this.Name + "-BreakSparks-1");
            this._BreakSparksRight = this.Get<AnimSprite>(this.Name + "-BreakSparks-2");

            // cache the audio
            this._HitSfx = this.Get<ISoundEffect>(this.Name + "-HitSfx");
            this._BreakSfx = this.Get<ISoundEffect>(this.Name + "-BreakSfx");

            // get the shadeable sprites
            this._Sprites = this.GetAll<Sprite>().ToList();

            // create the shader
            this._Flicker = new HsvShader { HSVOffset = new Vector3(1f, 1f, 1.8f) };

            // read important data
            this._ShowFlickerDuration = TimeSpan.FromMilliseconds(this.GetValue<float>("ShowFlickerDuration"));

            // Touch priority follows the hub's Z, so where wheels overlap, input priority matches
            // their draw depth.
            this.TouchPriority = this._WheelHub.Z;

            // Registered for input for the wheel's whole life and unregistered only in Dispose.
            InputManager.RegisterInputListener(this);
        }

        /// <summary>Hits the wheel.</summary>
        private void Hit()
        {
            // incrementing stage.
            this.IncrementStage();

            // Only sprites visible now are tinted. The callback clears sprites visible when it
            // fires, so a sprite hidden in between keeps the shader until Break or Reset clears
            // all of them.
            foreach (var spr in this._Sprites.Where(s => s.Visible))
            {
                spr.SetCustomShader(this._Flicker);
            }

            // Tagged with GLOW_CALLBACKS so Break and Reset can cancel pending clears. Rapid hits
            // queue several callbacks, and each one clears the shader.
            new TimedCallback(
                this._ShowFlickerDuration,
                () =>
                {
                    foreach (var spr in this._Sprites.Where(s => s.Visible))
                    {
                        spr.SetCustomShader(null);
                    }
                },
                GLOW_CALLBACKS,
                TimedCallback.CallbackLevel.Game);

            // Listeners get OnHit after the stage has advanced. On the final hit,
            // OnProgressComplete has already fired by this point.
            foreach (var listener in this._Listeners)
            {
                listener.OnHit(this);
            }

            // play the sound
            this._HitSfx.Play();

            // skip the break if not reaching end stage yet
            if (this.CurrentStage < this.MaxStage)
            {
                return;
            }

            // stop taking touches once the wheel is complete.
            this.Break();
        }

        /// <summary>Advances the stage of the object.</summary>
        public void IncrementStage()
        {
            // MaxStage must be positive. Progress is the fraction of hits done, for example 10 of
            // 40 gives 0.25.
            this.CurrentStage++;
            this.Progress = (float)this.CurrentStage / this.MaxStage;

            // if progress incomplete return
            if (this.Progress < 1)
            {
                return;
            }

            // fire complete event
            foreach (var listener in this._Listeners)
            {
                listener.OnProgressComplete(this);
            }
        }

        /// <summary>Plays the sparks animationt at the position.</summary>
        /// <param name="position">The position.</param>
        private void PlaySparks(Vector2 position)
        {
            // Each hit plays its own copy, so sparks from rapid hits can overlap. The copies are
            // kept so Reset and Dispose can dispose them.
            var temp = (AnimSprite)this._Sparks.Copy();
            temp.Position = position;
            temp.Visible = true;
            temp.Playing = true;
            this._SparkCopies.Add(temp);
        }

        /// <summary>Break it.</summary>
        /// <param name="skip">if set to <c>true</c> [skip].</param>
        public void Break(bool skip = false)
        {
            // Setting the stage to MaxStage makes OnMousePress ignore presses and stops the Active
            // setter from re-enabling input. This holds on the skip path too.
            this.CurrentStage = this.MaxStage;

            // disable input
            this.InputEnabled = false;

            // hide the hub
            this._WheelHub.Visible = false;
            this._DamagedWheelHub.Visible = true;
            // Pending flicker clears are cancelled and the shader is cleared on all sprites, so
            // the broken wheel is never left tinted.
            TimedCallbackManager.CancelGroup(GLOW_CALLBACKS);
            foreach (var sprite in this._Sprites)
            {
                sprite.SetCustomShader(null);
            }

            // if the stage was skipped, show all damage
            if (skip)
            {
                // The skip path reveals all damage and returns before the animations. IsComplete
                // therefore stays false and OnBreak never fires on this path.
                for (var i = this._DamageStages.Count - 1; i >= 0; i--)
                {
                    this._DamageStages[i].Visible = true;
                }

                return;
            }

            // if the animations are played set up end action.
            this._BreakSmoke.AddEndAction(anim =>
            {
                this.IsComplete = true;
                // Listeners are notified in reverse, so one that deregisters itself during OnBreak
                // doesn't shift the items still to be visited.
                for (var i = this._Listeners.Count - 1; i >= 0; i--)
                {
                    this._Listeners[i].OnBreak(this);
                }
            }, true);

            // break sparks left
            this._BreakSparksLeft.AddEndAction(anim =>
            {
                this._BreakSparksRight.Visible = true;
                this._BreakSparksRight.Restart();
                this._BreakSfx.Play();
            }, true);

            // break sparks right
            this._BreakSparksRight.AddEndAction(anim =>
            {
                this._BreakSmoke.Visible = true;
                this._BreakSmoke.Restart();
                this._BreakSfx.Play();
            }, true);

            // start the left break sparks
            this._BreakSparksLeft.Visible = true;
            this._BreakSparksLeft.Restart();
            this._BreakSfx.Play();
        }

        public void Deactivate()
        {
            // disable input
            this.InputEnabled = false;
        }

        #region CustomObject Methods
        /// <summary>
        /// Updates a GameObject with the specified time passed since last update.
        /// </summary>
        /// <param name="timeSinceLastUpdate">Time passed since last update.</param>
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }
        #endregion CustomObject Methods

        #region IInputListener Methods
        /// <summary>
        /// Called when [mouse press].
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="position">The position.</param>
        /// <param name="shouldConsume">if set to <c>true</c> [should consume].</param>
        /// <param name="data">The data.</param>
        /// <returns><see cref="bool" />.</returns>
        public bool OnMousePress(int id, Vector2 position, out bool shouldConsume, object data = null)
        {
            // The press is consumed even when the wheel is already broken.
            shouldConsume = true;

            // if already maxed ignore input
            if (this.CurrentStage < this.MaxStage)
            {
                this.Hit();
            }

            return false;
        }

        public void CancelPress(object data = null)
        {
        }

        /// <summary>
        /// Called when [mouse move].
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="position">The position.</param>
        /// <param name="data">The data.</param>
        /// <returns><see cref="bool" />.</returns>
        public bool OnMouseMove(int id, Vector2 position, object data = null)
        {
            return false;
        }

        /// <summary>
        /// Called when [mouse release].
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="position">The position.</param>
        /// <param name="data">The data.</param>
        public void OnMouseRelease(int id, Vector2 position, object data = null)
        {
        }
        #endregion

        /// <summary>
        /// Performs the hit test.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <returns><see cref="bool" />.</returns>
        public bool PerformHitTest(Vector2 position)
        {
            return this.HitBox.Contains(position);
        }

        /// <summary>Registers a listener of the wheel.</summary>
        /// <param name="listener">The listener.</param>
        public void RegisterListener(IWheelListener listener)
        {
            // Duplicates are ignored, so each listener gets each event once.
            if (!this._Listeners.Contains(listener))
            {
                this._Listeners.Add(listener);
            }
        }

        /// <summary>Deregisters a listener of the wheel.</summary>
        /// <param name="listener">The listener.</param>
        public void DeregisterListener(IWheelListener listener)
        {
            if (this._Listeners.Contains(listener))
            {
                this._Listeners.Remove(listener);
            }
        }

        /// <summary>
        /// Returns the wheel to unbroken and unhit with input off. The stored Active flag is left
        /// unchanged.
        /// </summary>
        public void Reset()
        {
            this.CurrentStage = 0;
            this.Deactivate();
            TimedCallbackManager.CancelGroup(GLOW_CALLBACKS);
            foreach (var damage in this._DamageStages)
            {
                damage.Visible = false;
            }

            foreach (var sprite in this._Sprites)
            {
                sprite.SetCustomShader(null);
            }

            foreach (var copy in this._SparkCopies)
            {
                copy.Dispose();
            }

            this._SparkCopies.Clear();
            this._WheelHub.Visible = true;
            this._DamagedWheelHub.Visible = false;
            // This must be zero before Progress is set to 0, so the setter returns early instead
            // of revealing a sprite.
            this._LastDamageIndex = 0;
            this.IsComplete = false;
            this.Progress = 0;
        }

        /// <summary>Disposes the wheel.</summary>
        public override void Dispose()
        {
            base.Dispose();

            this._Flicker.Dispose();

            this._HitSfx.Dispose();

            this._Listeners.Clear();

            foreach (var copy in this._SparkCopies)
            {
                copy.Dispose();
            }

            this._SparkCopies.Clear();

            // Done last, after the wheel's own resources have been released.
            InputManager.UnRegisterInputListener(this);
        }
    }
}
