/*
 * A clickable parcel that drops into place, glows white or red with a sound when picked, and plays
 * a smoke effect when destroyed. Press listeners learn of clicks through OnMousePress. Destroy
 * listeners hear from Destroy partway through the smoke animation. Active gates input but refuses
 * to re-enable a parcel whose Destroyed flag is set, so Reset must run before a destroyed parcel
 * can take part again. Callers write SequenceID before calling Highlight, because it sets the
 * pitch of the success sound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Interfaces;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Interaction;
using HF01.Stage1.Interfaces;
using HF01.Stage1.Interfaces.Parcel;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using OpenTK;

namespace HF01.Stage1.Objects
{
    [ObjectTag(nameof(HF01Parcel))]
    public sealed class HF01Parcel : CustomObject, IParcel, IInputListener
    {
        public int ID { get; set; }
        public bool Destroyed { get; private set; }

        private readonly Anchor _Anchor;

        private readonly Tweener _Tweener = new Tweener();
        private readonly Sprite _ParcelSprite;
        private readonly Sprite _Highlight;
        private readonly AnimSprite _SmokeEffect;
        private readonly ISoundEffect _DropSfx;
        private readonly ISoundEffect _CorrectSfx;
        private readonly ISoundEffect _WrongSfx;
        private readonly ISoundEffect _ExplodeSfx;

        private readonly List<IParcelPressListener> _PressListeners = new List<IParcelPressListener>();
        
        /// <summary>
        /// Global rectangle of the hitbox child, used by PerformHitTest.
        /// </summary>
        public Rect HitBox => _HitBox.GetGlobalRect();

        private readonly Core.Data.Hitbox _HitBox;

        private readonly List<IParcelDestroyListener> _DestroyListener = new List<IParcelDestroyListener>();

        /// <summary>
        /// Children are looked up by the object's Name plus a suffix. Each sound is the first child
        /// sound whose name starts with the given prefix, and First throws if any prefix has no
        /// match.
        /// </summary>
        public HF01Parcel(ParsedPackage package) : base(package)
        {
            ID = GetValue<int>("ID");
            _Anchor = Anchor.GetAnchorByName($"{Name}-Anchor");
            _ParcelSprite = Get<Sprite>($"{Name}-Parcel");
            _HitBox = Get<Core.Data.Hitbox>($"{Name}-Hitbox");
            _Highlight = Get<Sprite>($"{Name}-Glow");
            _SmokeEffect = Get<AnimSprite>($"{Name}-Smoke");

            var sfx = GetAll<ISoundEffect>();
            _DropSfx = sfx.First(s=>s.Name.StartsWith("OnDrop"));
            _CorrectSfx = sfx.First(s => s.Name.StartsWith("OnCorrect"));
            _WrongSfx = sfx.First(s => s.Name.StartsWith("OnWrong"));
            _ExplodeSfx = sfx.First(s => s.Name.StartsWith("OnParcelExplode"));

            // Registered with the input manager for the object's lifetime; Dispose unregisters it.
            InputManager.RegisterInputListener(this);
            InputEnabled = true;
            // Reads the overridden Z getter, so touch priority is the smoke sprite's Z plus one at
            // construction time.
            TouchPriority = Z;
        }

        /// <summary>
        /// Pulls the anchor back by moveBy, then tweens it over 0.4 seconds to where it started.
        /// For example, an offset of (100, 200) with moveBy (0, 300) starts at (100, -100) and
        /// lands on (100, 200); then the drop sound plays and complete runs.
        /// </summary>
        public void DropIn(Vector2 moveBy,Action complete)
        {
            _Anchor.Offset -= moveBy;
            Visible = true;
            _Tweener.Tween(_Anchor, new {Offset = _Anchor.Offset + moveBy}, 0.4f).OnComplete(() =>
            {
                _DropSfx.Play();
                complete();
            });
        }

        public void Highlight(bool success)
        {
            _Highlight.Colour = success ? Colour.White : Colour.Red;
            if (success)
            {
                // Pitch rises with the step number: SequenceID 0 gives 1/9 + 1, about 1.11, and
                // SequenceID 8 gives 2.0.
                _CorrectSfx.Pitch = (SequenceID+1f)/9f+1f;
                _CorrectSfx.Play();
            }
            else
            {
                _WrongSfx.Play();
            }
            _Highlight.Visible = true;
        }

        public void StopHighlight()
        {
            _Highlight.Visible = false;
        }

        /// <summary>
        /// The getter places the parcel one step above its smoke sprite.
        /// </summary>
        public override int Z
        {
            get => _SmokeEffect.Z+1;
            set => base.Z = value;
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
           
        }

        /// <summary>
        /// Restores visibility and clears Destroyed but leaves input as it was; callers set Active
        /// afterwards.
        /// </summary>
        public void Reset()
        {
            Destroyed = false;
            Visible = true;
            _ParcelSprite.Visible = true;
            _Highlight.Visible = false;
            _SmokeEffect.Playing = false;
            _SmokeEffect.Visible = false;
            _DropSfx.Stop();
            _CorrectSfx.Stop();
            _ExplodeSfx.Stop();
            _WrongSfx.Stop();
        }

        public void Destroy()
        {
            InputEnabled = false;
            Destroyed = true;
            // At smoke frame 4 the parcel sprite and glow vanish and destroy listeners are told.
            // At the animation's end the whole object hides. Both actions are added before
            // Restart, so they are in place when playback begins.
            _SmokeEffect.AddFrameAction(4,s =>
            {
                _ParcelSprite.Visible = false;
                _Highlight.Visible = false;
                // Walking the list backwards lets a listener deregister itself during the callback
                // without skipping the one before it.
                for (int i = _DestroyListener.Count - 1; i >= 0; i--)
                {
                    _DestroyListener[i].ParcelDestroyed(this);
                }
            }, true);
            _SmokeEffect.AddEndAction(s =>
            {
                Visible = false;
            }, true);
            _SmokeEffect.Restart();
            _SmokeEffect.Visible = true;
            _ExplodeSfx.Play();
        }

        public override void Dispose()
        {
            base.Dispose();
            InputManager.UnRegisterInputListener(this);
        }

        public void RegisterListener(IParcelPressListener listener)
        {
            // Duplicate registrations are ignored, so each listener is called at most once per
            // press.
            if (_PressListeners.Contains(listener)) return;
            _PressListeners.Add(listener);
        }

        public void DeregisterListener(IParcelPressListener listener)
        {
            if (!_PressListeners.Contains(listener)) return;
            _PressListeners.Remove(listener);
        }

        public void RegisterListener(IParcelDestroyListener listener)
        {
            if (_DestroyListener.Contains(listener)) return;
            _DestroyListener.Add(listener);
        }

        public void DeregisterListener(IParcelDestroyListener listener)
        {
            if (!_DestroyListener.Contains(listener)) return;
            _DestroyListener.Remove(listener);
        }

        public bool Active
        {
            get { return InputEnabled; }
            // A destroyed parcel stays inactive whatever value is assigned.
            set { InputEnabled = value && !Destroyed; }
        }

        public bool InputEnabled { get; set; }

        public int TouchPriority { get; set; }

        /// <summary>
        /// Every press is reported to all press listeners, newest registration first, and is always
        /// marked as consumed.
        /// </summary>
        public bool OnMousePress(int id, Vector2 position, out bool shouldConsume, object data = null)
        {
            shouldConsume = true;
            for (int i = _PressListeners.Count - 1; i >= 0; i--)
            {
                _PressListeners[i].ParcelPressed(this);
            }
            return true;
        }

        public void CancelPress(object data = null)
        {
            
        }

        public bool OnMouseMove(int id, Vector2 position, object data = null)
        {
            return true;
        }

        public void OnMouseRelease(int id, Vector2 position, object data = null)
        {

        }

        public bool PerformHitTest(Vector2 position)
        {
            return HitBox.Contains(position);
        }

        /// <summary>
        /// Position of this parcel in the shown or recorded sequence, used for the success pitch.
        /// </summary>
        public int SequenceID { get; set; }
    }
}
