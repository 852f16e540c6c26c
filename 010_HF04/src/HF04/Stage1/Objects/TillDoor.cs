/*
 * A breakable till door. Each press delivered to it counts as a hit, moves a counter toward
 * MaxStage, plays the next impact sound in turn and briefly flickers the shown damage sprite. The
 * damage sprite advances every MaxStage divided by the sprite count hits. The hit that reaches
 * MaxStage hides the damage sprites, plays the explosion and door-open animations and sounds, and
 * sends Break to each registered ITillDoorListener; earlier hits send Hit instead. Reset and Skip
 * leave InputEnabled false, SetEnabled switches it, and Dispose cancels pending flicker callbacks
 * and unregisters the door from input.
 */
using Core.Common.Audio;
using Core.Data;
using Kraken.Core.Graphics.Shaders;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Core.Input;
using Core.Interfaces.Interaction;
using HF04.Stage1.Interfaces;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Events;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using System;
using System.Linq;

namespace HF04.Stage1.Objects
{
    using OpenTK;
    using System.Collections.Generic;

    /// <summary>
    ///  The till door.
    /// </summary>
    [ObjectTag("HF04TillDoor")]
    public sealed class TillDoor : CustomObject, ITillDoor, IHitbox, IInputListener
    {
        private readonly Tweener _Tweener = new Tweener(true);

        /// <summary>
        /// Damage sprites sorted by their numeric suffix; while the door is intact only the one at
        /// _CurrentStage is visible.
        /// </summary>
        private readonly Sprite[] _DoorStages;

        /// <summary>
        /// Impact sounds sorted by numeric suffix and played in turn, one per hit.
        /// </summary>
        private readonly ISoundEffect[] _ImpactSounds;
        private readonly ISoundEffect _DoorExplodeSfx;
        private readonly ISoundEffect _DoorOpenSfx;

        private readonly AnimSprite _Explosion;
        private readonly AnimSprite _DoorOpen;
        private readonly AnimSprite _Impact;

        private readonly HsvShader _Flicker;
        private readonly TimeSpan _FlickerDuration;

        /// <summary>
        /// Group name given to every flicker callback so that Dispose can cancel all pending ones
        /// at once.
        /// </summary>
        private const string FLICKER_CALLBACK = "TillDoor_Callbacks";

        private int _SoundIndex;
        /// <summary>
        /// Hits per damage sprite, recomputed on each IncrementStage by integer division.
        /// </summary>
        private int _HitsToIncreaseStage;
        /// <summary>
        /// Index of the visible damage sprite, which is distinct from the public CurrentStage hit
        /// count.
        /// </summary>
        private int _CurrentStage;

        private List<ITillDoorListener> Listeners { get; } = new List<ITillDoorListener>();

        /// <summary>
        /// Global-coordinate rectangle that PerformHitTest checks presses against.
        /// </summary>
        public Rect HitBox
        {
            get { return _Hitbox.GetGlobalRect(); }
        }

        /// <summary>
        /// hitbox
        /// </summary>
        private Hitbox _Hitbox;

        public TillDoor(ParsedPackage package) : base(package, true, false)
        {
            ParentAnchor = Anchor.GetAnchorByName("HeistAnchor", true);

            _Hitbox = Get<Hitbox>(Name + "-Hitbox");
            _DoorStages = GetAll<Sprite>(s => s.Name.StartsWith(Name + "-Stage")).ToArray();
            // Sorts by the number after Name-Stage-, so Stage-10 comes after Stage-2 rather than
            // in text order; a suffix that is not an integer makes int.Parse throw.
            _DoorStages = _DoorStages.OrderBy(s => int.Parse(s.Name.Replace(Name + "-Stage-", ""))).ToArray();

            _Explosion = Get<AnimSprite>(Name + "-Explosion");

            _DoorOpen = Get<AnimSprite>(Name + "-Open");
            _DoorOpen.RotationOrigin = _DoorOpen.RotationOrigin;

            _Impact = Get<AnimSprite>(Name + "-Impact");

            _ImpactSounds = GetAll<ISoundEffect>(s => s.Name.StartsWith(Name + "-HitSfx")).ToArray();
            _ImpactSounds = _ImpactSounds.OrderBy(s => int.Parse(s.Name.Replace(Name + "-HitSfx-", ""))).ToArray();

            _DoorExplodeSfx = Get<ISoundEffect>(Name + "-ExplodeSfx");
            _DoorOpenSfx = Get<ISoundEffect>(Name + "-OpenSfx");

            _Flicker = new HsvShader
            {
                HSVOffset = new Vector3(1f, 1f, 1.5f)
            };

            // FlickerDuration is read from the package data as a number of seconds.
            _FlickerDuration = TimeSpan.FromSeconds(GetValue<double>("FlickerDuration"));

            // Registered here and unregistered at the end of Dispose.
            InputManager.RegisterInputListener(this);
        }

        #region ITillDoor Implementation
        public float Progress { get; private set; }

        public int MaxStage { get; set; }

        public int CurrentStage { get; private set; }

        /// <summary>
        /// Counts one hit, clamps it at MaxStage, then recomputes Progress and the hits per sprite.
        /// For example, MaxStage 12 with 4 sprites gives 3 hits per sprite, and after the third hit
        /// Progress is 3/12 = 0.25.
        /// </summary>
        public void IncrementStage()
        {
            CurrentStage++;

            if (CurrentStage >= MaxStage)
            {
                CurrentStage = MaxStage;
            }

            Progress = (float)CurrentStage / (float)MaxStage;
            _HitsToIncreaseStage = MaxStage / _DoorStages.Length;
        }

        public void SetEnabled(bool toEnable)
        {
            InputEnabled = toEnable;
        }
        #endregion

        #region IInputListener Implementation
        public bool InputEnabled { get; set; }

        public int TouchPriority { get; set; }

        /// <summary>
        /// Any press delivered here counts as one hit, wherever it lands, and is marked as
        /// consumed.
        /// </summary>
        public bool OnMousePress(int id, Vector2 position, out bool shouldConsume, object data = null)
        {
            shouldConsume = true;

            Hit();

            return false;
        }

        public void CancelPress(object data = null)
        {
        }

        public bool OnMouseMove(int id, Vector2 position, object data = null)
        {
            return false;
        }

        public void OnMouseRelease(int id, Vector2 position, object data = null)
        {
        }

        public bool PerformHitTest(Vector2 position)
        {
            return HitBox.Contains(position);
        }
        #endregion

        /// <summary>
        /// Applies one hit: it advances the counter, restarts the impact animation and plays a
        /// sound, then either breaks the door or updates the damage sprite and notifies listeners
        /// with Hit.
        /// </summary>
        private void Hit()
        {
            if (CurrentStage > MaxStage)
            {
                return;
            }

            IncrementStage();

            _Impact.Visible = true;
            _Impact.Restart();

            // A sound still playing from an earlier hit is stopped before it is played again.
            if (_ImpactSounds[_SoundIndex].IsPlaying())
            {
                _ImpactSounds[_SoundIndex].Stop();
            }

            _ImpactSounds[_SoundIndex].Play();
            // Cycles through the sounds; with three of them the index runs 0, 1, 2, 0.
            _SoundIndex = _SoundIndex < _ImpactSounds.Length - 1 ? _SoundIndex + 1 : 0;

            // On the breaking hit, input is turned off, the damage sprites give way to the
            // explosion and door-open animations, and listeners get Break in place of Hit.
            if (CurrentStage == MaxStage)
            {
                InputEnabled = false;

                foreach (Sprite s in _DoorStages)
                {
                    s.Visible = false;
                }

                _Explosion.Visible = true;
                _Explosion.Playing = true;

                // Once the open animation ends, the door swings to rotation -0.5 over a tween
                // duration of 3 with an elastic ease.
                _DoorOpen.AddEndAction(anim => _Tweener.Tween(_DoorOpen, new { Rotation = -0.5f }, 3).Ease(Ease.ElasticOut),
                                       true);

                _DoorOpen.Visible = true;
                _DoorOpen.Playing = true;

                _DoorExplodeSfx.Play();
                _DoorOpenSfx.Play();

                foreach (ITillDoorListener listener in Listeners)
                {
                    listener.Break();
                }

                return;
            }

            // Shows the next damage sprite every _HitsToIncreaseStage hits and never goes past the
            // last one. With MaxStage 12 and 4 sprites, hits 3, 6 and 9 show sprites 1, 2 and 3.
            if (CurrentStage % _HitsToIncreaseStage == 0 && _CurrentStage < _DoorStages.Length - 1)
            {
                _DoorStages[_CurrentStage].Visible = false;
                _CurrentStage++;
                _DoorStages[_CurrentStage].Visible = true;
            }

            // Tints the shown sprite with the HSV shader and clears it after FlickerDuration; the
            // callback reads _CurrentStage at the moment it fires.
            _DoorStages[_CurrentStage].SetCustomShader(_Flicker);
            new TimedCallback(_FlickerDuration, () => _DoorStages[_CurrentStage].SetCustomShader(null),
                                FLICKER_CALLBACK);

            foreach (ITillDoorListener listener in Listeners)
            {
                listener.Hit();
            }
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        /// <summary>
        /// Jumps straight to the opened state: damage sprites hidden, the door-open animation shown
        /// on its last frame, and input off. It plays no explosion or sound and calls no listener,
        /// and it leaves a door already at MaxStage unchanged.
        /// </summary>
        public void Skip()
        {
            if (CurrentStage >= MaxStage)
            {
                return;
            }

            CurrentStage = MaxStage;

            foreach (Sprite t in _DoorStages)
            {
                t.Visible = false;
            }

            _DoorOpen.CurrentFrame = _DoorOpen.UpperFrameBound;
            _DoorOpen.Visible = true;

            InputEnabled = false;
        }

        #region Resettable implementation
        /// <summary>
        /// Returns the door to its intact state: counter and progress at zero, input off, only the
        /// first damage sprite shown and with no shader, and the explosion and open door hidden and
        /// unrotated. It needs at least one damage sprite.
        /// </summary>
        public void Reset()
        {
            CurrentStage = 0;
            Progress = 0f;

            InputEnabled = false;

            foreach (Sprite t in _DoorStages)
            {
                t.Visible = false;
                t.SetCustomShader(null);
            }

            _DoorStages[0].Visible = true;
            _CurrentStage = 0;

            _Explosion.CurrentFrame = 0;
            _Explosion.Visible = false;

            _DoorOpen.Rotation = 0f;
            _DoorOpen.CurrentFrame = 0;
            _DoorOpen.Visible = false;
        }
        #endregion

        #region INotifier implementation
        /// <inheritdoc cref="INotifier{T}" />
        public void RegisterListener(ITillDoorListener listener)
        {
            Listeners.Add(listener);
        }

        /// <inheritdoc cref="INotifier{T}" />
        public void DeregisterListener(ITillDoorListener listener)
        {
            Listeners.Remove(listener);
        }
        #endregion

        /// <summary>
        /// Cancelling the flicker group stops pending callbacks from reaching sprites after
        /// disposal; the input registration made in the constructor is removed last.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            // Cancel any callbacks
            TimedCallbackManager.CancelGroup(FLICKER_CALLBACK, false);

            _Flicker.Dispose();

            foreach (ISoundEffect t in _ImpactSounds)
            {
                t.Dispose();
            }

            InputManager.UnRegisterInputListener(this);
        }
    }
}
