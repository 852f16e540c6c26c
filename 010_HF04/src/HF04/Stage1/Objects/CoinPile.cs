/*
 * Runs a tappable coin pile that steps through a list of sprite stages, one stage per press, until
 * CurrentStage reaches MaxStage. Each press shows the sprite that matches the fraction collected
 * and tells registered listeners about the collect, and on the final press also about completion.
 * Each press also flickers the shown sprite with an HSV shader for FlickerDuration, using a
 * grouped timed callback, and plays the next collect sound in a rotating sequence. MaxStage must
 * be set to a positive value before the first press, because IncrementStage divides by it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Data;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Interaction;
using HeistCore.Interfaces.CoinPile;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Events;
using Kraken.Core.Graphics.Shaders;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic;
using Kraken.Core.Input;
using OpenTK;

namespace HF04.Stage1.Objects
{
    [ObjectTag("HF04CoinPile")]
    public sealed class CoinPile : CustomObject, ICoinPile, Kraken.Core.Interfaces.IInputListener
    {
        /// <summary>
        /// This group name is shared by every CoinPile instance, so cancelling the group in one
        /// instance cancels the flicker callbacks queued by all of them.
        /// </summary>
        private const string FLICKER_CALLBACK = "CoinPile_Callbacks";
        
        private readonly List<Sprite> _CoinStages;
        private readonly ISoundEffect[] _CollectSounds;
        private readonly HsvShader _Flicker;
        private readonly TimeSpan _FlickerDuration;

        private int _SoundIndex;
        private int _Index;

        public float Progress { get; set; }
        public int MaxStage { get; set; }
        public int CurrentStage { get; private set; }
        /// <summary>
        /// Moves one stage forward, clamped at MaxStage, and then shows only the sprite at index
        /// Count * Progress. For example, with 4 sprites and MaxStage 3, the first tap gives 0.333
        /// * 4 = 1.33, which picks sprite 1. At Progress 1 the index equals Count, so no sprite
        /// matches, all are hidden and _Index keeps its previous value.
        /// </summary>
        public void IncrementStage()
        {
            CurrentStage++;

            if (CurrentStage > MaxStage)
            {
                CurrentStage = MaxStage;
            }

            Progress = (float)CurrentStage / MaxStage;

            var newVisibleIndex = (int)(_CoinStages.Count * Math.Abs(Progress));

            // With small fractions the product truncates to 0; with 4 sprites and MaxStage 10, the
            // first tap gives 0.4, which becomes 0. Bumping it to 1 makes any progress move off
            // the first sprite.
            if (Progress > 0 && newVisibleIndex == 0)
            {
                newVisibleIndex = 1;
            }

            for (var i = 0; i < _CoinStages.Count; i++)
            {
                _CoinStages[i].Visible = i == newVisibleIndex;

                if (i == newVisibleIndex)
                {                    
                    // This records the shown sprite so that the flicker shader and Skip act on it.
                    _Index = i;
                }
            }
        }

        private Hitbox _Hitbox;
        public Rect HitBox { get { return _Hitbox.GetGlobalRect(); } set { _Hitbox.SetSourceRect(value); } }

        private List<ICoinPileListener> Listeners { get; } = new List<ICoinPileListener>(); 

        public CoinPile(ParsedPackage package)
            : base(package)
        {
            _CoinStages = GetAll<Sprite>();
            _Index = 0;
            CurrentStage = 0;

            // Sounds are found by the prefix Name + "-CoinCollectSfx" and sorted by their numeric
            // suffix, so "-10" plays after "-2" instead of after "-1". A suffix that is not an
            // integer makes int.Parse throw.
            _CollectSounds = GetAll<ISoundEffect>(s => s.Name.StartsWith(Name + "-CoinCollectSfx")).ToArray();
            _CollectSounds = _CollectSounds.OrderBy(s => int.Parse(s.Name.Replace(Name + "-CoinCollectSfx-", ""))).ToArray();

            var scale = GetValue<float>("Scale");

            foreach (var sprite in _CoinStages)
            {
                sprite.Scale = scale;
                // The offset is scaled along with the sprite so that positions keep their
                // proportions.
                sprite.Offset *= new Vector2(scale, scale);
            }

            _Flicker = new HsvShader
            {
                HSVOffset = new Vector3(1, 1, 1.5f)
            };

            _FlickerDuration = TimeSpan.FromSeconds(GetValue<double>("FlickerDuration"));            

            // Input is registered for the object's whole lifetime, and Dispose unregisters it.
            InputManager.RegisterInputListener(this);

            _Hitbox = Get<Hitbox>(Name + "-Hitbox");
        }

        public bool InputEnabled { get; set; }
        public int TouchPriority { get; set; }

        /// <summary>
        /// Every press is consumed and false is returned on every path. Once the pile is full, a
        /// press does nothing more. Listeners are walked in reverse so that one of them can
        /// deregister during its callback without another being skipped.
        /// </summary>
        public bool OnMousePress(int id, Vector2 position, out bool shouldConsume, object data = null)
        {
            shouldConsume = true;

            if (CurrentStage >= MaxStage)
            {
                return false;
            }

            IncrementStage();

            for (var i = Listeners.Count - 1; i >= 0; i--)
            {
                Listeners[i].OnCollect(this, position);
            }

            if (CurrentStage >= MaxStage)
            {
                InputEnabled = false;

                foreach (var coin in _CoinStages)
                {
                    coin.Visible = false;
                }

                for (var i = Listeners.Count - 1; i >= 0; i--)
                {
                    Listeners[i].OnCompleted(this);
                }
            }

            // The lambda reads _Index when it fires, not when it was queued, so the shader is
            // cleared from whichever sprite is current at that moment.
            _CoinStages[_Index].SetCustomShader(_Flicker);

            new TimedCallback(_FlickerDuration, () => { _CoinStages[_Index].SetCustomShader(null); }, FLICKER_CALLBACK);

            // A sound that is still playing is restarted instead of overlapping itself. At least
            // one collect sound must exist, or this indexing throws.
            if (_CollectSounds[_SoundIndex].IsPlaying())
            {
                _CollectSounds[_SoundIndex].Stop();
            }

            _CollectSounds[_SoundIndex].Play();
            // The index rotates through the sounds; with 3 sounds, successive presses play 0, 1,
            // 2, 0.
            _SoundIndex = _SoundIndex < _CollectSounds.Length - 1 ? ++_SoundIndex : 0;

            return false;
        }

        public void CancelPress(object data = null) { }

        public bool OnMouseMove(int id, Vector2 position, object data = null) { return false; }

        public void OnMouseRelease(int id, Vector2 position, object data = null) { }

        public bool PerformHitTest(Vector2 position)
        {
            return HitBox.Contains(position);
        }

        public void SetActive(bool active)
        {
            InputEnabled = active;
        }

        public void Skip()
        {
            _CoinStages[_Index].Visible = true;
        }

        /// <summary>
        /// Returns the pile to stage zero with the first sprite visible, but hides the object
        /// itself and disables input. Break in the till is what shows the pile and turns input back
        /// on.
        /// </summary>
        public void Reset()
        {
            TimedCallbackManager.CancelGroup(FLICKER_CALLBACK);

            CurrentStage = 0;
            _Index = 0;
            InputEnabled = false;

            foreach (var s in _CoinStages)
            {
                s.Visible = false;
                s.SetCustomShader(null);
            }

            _CoinStages[CurrentStage].Visible = true;
            Visible = false;
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {

        }

        public void RegisterListener(ICoinPileListener listener)
        {
            Listeners.Add(listener);
        }

        public void DeregisterListener(ICoinPileListener listener)
        {
            Listeners.Remove(listener);
        }

        /// <summary>
        /// Pending flicker callbacks are cancelled before the shader they would clear is disposed.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            TimedCallbackManager.CancelGroup(FLICKER_CALLBACK);

            _Flicker.Dispose();
            foreach (var sound in _CollectSounds)
            {
                sound.Dispose();
            }

            InputManager.UnRegisterInputListener(this);
        }
    }
}
