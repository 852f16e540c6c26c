/*
 * Models a breakable glass pane driven by mouse presses. Each press counts as a hit, plays a sound
 * and flashes the sprite's HSV shader. Every HitsToBreak / 3 hits it also places a crack sprite at
 * a random point inside one of two spawn ranges, using each range at most once until Reset. When
 * the hit count reaches HitsToBreak, the glass hides its sprite and cracks, plays the smash
 * animation and sound, and notifies registered IGlassListener instances, which also hear about
 * each crack. SetSmashed and Reset switch directly between the whole and smashed states, and
 * Dispose releases the shader, crack sprites, input registration and listeners.
 */
using Core.Common.Helper;
using Core.Data;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Interaction;
using HF02.Stage1.Interfaces;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Shaders;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using OpenTK;
using OpenTK.Input;
using System;
using System.Collections.Generic;
using System.Linq;

namespace HF02.Stage1.Objects
{
    [ObjectTag("HF02Glass")]
    public sealed class HF02Glass : CustomObject, IGlass
    {
        private Hitbox _Hitbox;
        private readonly Sprite _Sprite;
        private readonly AnimSprite _SmashAnimation;
        private readonly string _CrackTexturePath;
        private readonly HsvShader _Shader;
        private readonly Random _Rnd = new Random(Environment.TickCount);

        /// <summary>
        /// Working copy of _CrackSpawnRanges; AddCrack removes each range it uses, and Reset
        /// rebuilds the copy.
        /// </summary>
        private List<Hitbox> _CurrentCrackRanges;
        private readonly List<Sprite> _Cracks = new List<Sprite>();
        private readonly List<Hitbox> _CrackSpawnRanges = new List<Hitbox>();

        /// <summary>
        /// Hits left until the next crack. Hit reloads it with HitsToBreak / 3, so with HitsToBreak
        /// below 3 it reloads to 0 and every hit adds a crack while ranges remain.
        /// </summary>
        private int _StepsTilCrack;
        private int _CurrentHits;
        /// <summary>
        /// Pending stage of the hit flash, held so that a new hit or Dispose can cancel it.
        /// </summary>
        private TimedCallback _HighlightCallback;

        public bool IsSmashed => _CurrentHits >= HitsToBreak;
        
        private readonly ISoundEffect _HitSfx;
        private readonly ISoundEffect _SmashSfx;

        public Rect HitBox => _Hitbox.GetGlobalRect();
        /// <summary>
        /// Changes state without playing the animation or sound and without calling listeners.
        /// False resets only a smashed glass; true on an unsmashed glass forces the hit count to
        /// HitsToBreak and hides the sprite, smash animation and cracks.
        /// </summary>
        public void SetSmashed(bool smashed)
        {
            if (!smashed)
            {
                if (IsSmashed)
                {
                    Reset();
                }
                return;
            }
            if (IsSmashed)
            {
                return;
            }
            _CurrentHits = HitsToBreak;
            _Shader.HSVOffset = new Vector3(0, 1, 1);
            InputEnabled = false;
            _SmashAnimation.Visible = false;
            _Sprite.Visible = false;
            foreach (var s in _Cracks)
            {
                s.Visible = false;
            }
        }

        public int HitsToBreak { get; set; }

        public bool InputEnabled { get; set; }

        public int TouchPriority { get; set; }

        public List<IGlassListener> Listeners { get; } = new List<IGlassListener>();

        public HF02Glass(ParsedPackage package) : base(package, true, false)
        {
            _Hitbox = Get<Hitbox>(Name + "-Hitbox");
            _SmashAnimation = Get<AnimSprite>(Name + "-Smash");
            
            _CrackTexturePath = GetValue<string>("CrackTexturePath");

            _CrackSpawnRanges.Add(Get<Hitbox>(Name + "-CrackRangeUpper"));
            _CrackSpawnRanges.Add(Get<Hitbox>(Name + "-CrackRangeLower"));
            // ToList makes a separate list, so AddCrack's removals leave _CrackSpawnRanges intact
            // for Reset.
            _CurrentCrackRanges = _CrackSpawnRanges.ToList();

            _Shader = new HsvShader();
            _Sprite = Get<Sprite>();
            _Sprite.SetCustomShader(_Shader);
            _StepsTilCrack = HitsToBreak / 3;
            var sfxs = GetAll<ISoundEffect>();
            _HitSfx = Get<ISoundEffect>(Name + "-GlassHit");
            _SmashSfx = Get<ISoundEffect>(Name + "-GlassBreak");

            InputManager.RegisterInputListener(this);
        }
        public void AddCrack()
        {
            // Picks one remaining range at random and removes it, so each range gets at most one
            // crack; the list must be non-empty, which Hit checks before calling.
            var rangeIndex = _CurrentCrackRanges[_Rnd.Next(_CurrentCrackRanges.Count)];
            _CurrentCrackRanges.Remove(rangeIndex);
            var rect = rangeIndex.GetGlobalRect();
            // Random.Next excludes its upper bound, so the point runs from the rect's left and top
            // edges up to one less than the right and bottom values, truncated to integers; for
            // example X 100 and right edge 150 give x in 100..149.
            var pos = new Vector2(_Rnd.Next((int)rect.X, (int)rect.TopRight().X), _Rnd.Next((int)rect.Y, (int)rect.BottomRight().Y));

            // The crack sprite takes a Z one higher than the glass sprite's.
            var sel = new Sprite(_Sprite.Z + 1, TextureManager.GetTexture(_CrackTexturePath),0,0, true)
            {
                Position = pos,
                Visible = true
            };
            AddSprite(sel);
            _Cracks.Add(sel);
            foreach (var listener in Listeners)
            {
                listener.OnCrack();
            }
        }
        public void RegisterListener(IGlassListener listener)
        {
            Listeners.Add(listener);
        }
        public void DeregisterListener(IGlassListener listener)
        {
            Listeners.Remove(listener);
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        { }

        public bool OnMousePress(int id, Vector2 position, out bool shouldConsume, object data = null)
        {
            // Every press counts as one hit, and the press is reported as consumed.
            Hit();
            shouldConsume = true;
            return false;
        }

        public void CancelPress(object data = null)
        { }

        public bool OnMouseMove(int id, Vector2 position, object data = null)
        {//No need to hit more than. When exiting jewelry boxes it would smash a 2nd time :'(
            return false;
        }

        public void OnMouseRelease(int id, Vector2 position, object data = null)
        { }

        public bool PerformHitTest(Vector2 position)
        {
            return HitBox.Contains(position);
        }

        public void Hit()
        {

            _CurrentHits++;
            _HitSfx.Play();
            // Resets the offset and cancels any pending flash stage, so an earlier flash chain
            // cannot change the offset after this hit.
            _Shader.HSVOffset = new Vector3(0, 1, 1);
            _HighlightCallback?.CancelTimer();
            _HighlightCallback = null;
            // The countdown only runs while spawn ranges remain. For example, HitsToBreak 9
            // reloads 3, so from a countdown of 3 cracks appear on hits 3 and 6, which uses up
            // both ranges.
            if (_CurrentCrackRanges.Count > 0)
            {
                _StepsTilCrack--;
                if (_StepsTilCrack <= 0)
                {
                    AddCrack();
                    _StepsTilCrack = HitsToBreak / 3;
                }
            }
            // Equality rather than >= means the smash sequence runs once, on the exact hit that
            // reaches HitsToBreak; later hits only raise the count.
            if (_CurrentHits == HitsToBreak)
            {
                InputEnabled = false;
                // Rewinds to frame 0 so that a glass smashed again after Reset plays the animation
                // from the start.
                _SmashAnimation.CurrentFrame = 0;
                _SmashAnimation.Playing = true;
                _SmashAnimation.Visible = true;
                _Sprite.Visible = false;
                _SmashSfx.Play();
                foreach (var s in _Cracks)
                {
                    s.Visible = false;
                }
                foreach (var listener in Listeners)
                {
                    listener.OnSmashed();
                }
            }
            else
            {
                // Flash sequence: 30 ms after the hit the offset becomes (0,1,2), and 100 ms later
                // it returns to (0,1,1). Each stage replaces _HighlightCallback, so cancelling it
                // always stops whichever stage is pending.
                _HighlightCallback = new TimedCallback(TimeSpan.FromMilliseconds(30), () =>
                {
                    _Shader.HSVOffset = new Vector3(0, 1, 2);

                    _HighlightCallback = new TimedCallback(TimeSpan.FromMilliseconds(100), () =>
                    {
                        //finish the initial callback

                        _HighlightCallback = null;
                        _Shader.HSVOffset = new Vector3(0, 1, 1);
                    });
                });
            }
        }

        public void Reset()
        {
            _CurrentHits = 0;
            _Sprite.Visible = true;
            // Restores both spawn ranges for new cracks; the old crack sprites are disposed and
            // dropped below.
            _CurrentCrackRanges = _CrackSpawnRanges.ToList();
            foreach (var s in _Cracks)
            {
                s.Dispose();
            }
            _Cracks.Clear();
            InputEnabled = false;
        }
        public override void Dispose()
        {
            base.Dispose();
            // The shader is disposed and then detached from the sprite.
            _Shader.Dispose();
            _Sprite.SetCustomShader(null);
            _HighlightCallback?.CancelTimer();
            _HighlightCallback = null;
            _CrackSpawnRanges.Clear();
            foreach (var s in _Cracks)
            {
                s.Dispose();
            }
            _Cracks.Clear();
            InputManager.UnRegisterInputListener(this);
            // Removes listeners from the last to the first, leaving the list empty.
            for (var i = Listeners.Count - 1; i >= 0; i--)
            {
                var listener = Listeners[i];
                Listeners.Remove(listener);
            }
        }
    }
}
