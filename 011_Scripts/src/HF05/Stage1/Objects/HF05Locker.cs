/*
 * A clickable locker in the sequence game. Pressing it notifies press listeners; Highlight marks
 * it as a right or wrong pick with a sound; Open plays the door animation and notifies open
 * listeners at frame 5. Child sprites, the hitbox and sounds are looked up by the object's name
 * plus a suffix, so each locker in the package needs its own set. Reset returns the visuals and
 * IsOpen to the closed state, but presses are re-enabled only through SetEnabled.
 */
using System;
using System.Collections.Generic;
using Core.Common.Helper;
using Core.Data;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Core.Input;
using Core.Interfaces.Interaction;
using HF05.Stage1.Interfaces.Locker;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Graphics.Shaders;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using OpenTK;

namespace HF05.Stage1.Objects
{
    [ObjectTag("HF05Locker")]
    public sealed class HF05Locker : CustomObject, ILocker, IInputListener
    {
        /// <summary>
        /// Hue-shift shader applied to the highlight to tint it for a wrong pick. A correct pick
        /// clears the highlight back to no shader.
        /// </summary>
        private static HsvShader _Shader;
        
        private readonly Anchor _Anchor;
        private readonly AnimSprite _DoorOpen;
        private readonly Sprite _Highlight;
        private readonly Sprite _DoorNumber;
        private readonly ISoundEffect _CorrectSfx;
        private readonly ISoundEffect _WrongSfx;
        private readonly ISoundEffect _LockerOpenSfx;

        private readonly Tweener _Tweener = new Tweener();
        /// <summary>
        /// Press listeners can be added more than once, unlike open listeners below, and each copy
        /// is notified.
        /// </summary>
        private readonly List<ILockerPressListener> _Listeners = new List<ILockerPressListener>();
        private readonly List<ILockerOpenListener> _OpenListeners = new List<ILockerOpenListener>();
        private Hitbox _Hitbox;
        
        public bool InputEnabled { get; set; }
        public int TouchPriority { get; set; }
        public int ID { get; set; }
        public bool IsOpen { get; private set; }
        /// <summary>
        /// Global rectangle of the hitbox child. It is used for hit testing and by callers that
        /// place effects at the locker.
        /// </summary>
        public Rect HitBox => _Hitbox.GetGlobalRect();

        /// <summary>
        /// The corresponding position in the sequence.
        /// </summary>
        public int SequenceID { get; set; }

        /// <summary>
        /// Not supported
        /// </summary>
        public override Vector2 Position
        {
            get => throw new NotSupportedException();
            set => throw new NotSupportedException();
        }

        public HF05Locker(ParsedPackage package) : base(package)
        {
            ID = GetValue<int>("ID");
            // AnchorName is optional; when it is absent, _Anchor stays null.
            if (package.TryGetValue("AnchorName", out string anchorName))
            {
                _Anchor = Anchor.GetAnchorByName(anchorName);
            }

            // For a locker named L, these look up L-Open, L-Number, L-Highlight, L-Hitbox,
            // L-OnCorrect, L-OnWrong and L-OnLockerOpen.
            _DoorOpen = Get<AnimSprite>($"{Name}-Open");
            _DoorNumber = Get<Sprite>($"{Name}-Number");
            _Highlight = Get<Sprite>($"{Name}-Highlight");
            _Hitbox = Get<Hitbox>($"{Name}-Hitbox");
            _CorrectSfx = Get<ISoundEffect>($"{Name}-OnCorrect");
            _WrongSfx = Get<ISoundEffect>($"{Name}-OnWrong");
            _LockerOpenSfx = Get<ISoundEffect>($"{Name}-OnLockerOpen");

            // Offsets the hue by the HSV equivalent of paint hue 180, with saturation and value
            // factors of 1.
            _Shader = new HsvShader
            {
                HSVOffset = new Vector3(ConversionMethods.PaintHueToHsvHue(180), 1, 1)
            };

            InputManager.RegisterInputListener(this);
        }

        public void SetEnabled(bool toEnable)
        {
            // An open locker stays unpressable even if the caller asks to enable it.
            InputEnabled = toEnable && !IsOpen;
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        public bool OnMousePress(int id, Vector2 position, out bool shouldConsume, object data = null)
        {
            shouldConsume = true;

            // Walking the list backwards lets a listener deregister itself during its callback
            // without another listener being skipped.
            for (int i = _Listeners.Count - 1; i >= 0; i--)
            {
                _Listeners[i].LockerPressed(this);
            }

            // The press is marked to be consumed, and the return value is always false.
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

        public void Highlight(bool success)
        {
            if (success)
            {
                _Highlight.SetCustomShader(null);

                // Pitch rises with the position in the sequence. SequenceID 0 gives 1/9 + 1 ≈
                // 1.11, and SequenceID 8 gives 9/9 + 1 = 2.0.
                _CorrectSfx.Pitch = ((SequenceID+1) / 9f) + 1f;
                _CorrectSfx.Play();
            }
            else
            {
                _Highlight.SetCustomShader(_Shader);
                _WrongSfx.Play();
            }

            _Highlight.Visible = true;
        }

        public void Open()
        {
            // Input is turned off first, so the locker cannot be pressed again while it opens.
            InputEnabled = false;
            IsOpen = true;
            
            _DoorOpen.Fps = 24;
            _DoorOpen.Restart();

            _LockerOpenSfx.Play();

            // Moves the door and its number onto the open-state layers; Reset moves them back.
            _DoorOpen.Z = LayoutOrders.GetZValue("HF05LockerOpen");
            _DoorNumber.Z = LayoutOrders.GetZValue("HF05LockerOpenNumber");

            // At frame 5 of the opening animation, open listeners are told the locker is open and
            // the number is tweened to scale 1 over 0.375 seconds.
            _DoorOpen.AddFrameAction(5, anim =>
            {
                for (int i = _OpenListeners.Count - 1; i >= 0; i--)
                {
                    _OpenListeners[i].LockerOpen(this);
                }

                _Tweener.Tween(_DoorNumber, new {Scale = 1f}, 0.375f);
            }, true);
        }

        public void StopHighlight()
        {
            _Highlight.Visible = false;
            _Highlight.SetCustomShader(null);
        }

        public void Reset()
        {
            _Highlight.SetCustomShader(null);

            // Reset does not change InputEnabled. Call SetEnabled afterwards to allow presses
            // again.
            _DoorOpen.CurrentFrame = 0;
            _DoorOpen.Z = LayoutOrders.GetZValue("HF05LockerDoor");
            _DoorNumber.Z = LayoutOrders.GetZValue("HF05LockerNumber");
            _Highlight.Visible = false;
            _DoorNumber.Scale = 1;
            IsOpen = false;
        }

        public void RegisterListener(ILockerPressListener listener)
        {
            _Listeners.Add(listener);
        }

        public void DeregisterListener(ILockerPressListener listener)
        {
            _Listeners.Remove(listener);
        }
        
        public void RegisterListener(ILockerOpenListener listener)
        {
            // Open listeners are kept unique, so registering the same one twice still gives a
            // single notification.
            if (_OpenListeners.Contains(listener))
            {
                return;
            }
            
            _OpenListeners.Add(listener);
        }

        public void DeregisterListener(ILockerOpenListener listener)
        {
            if (!_OpenListeners.Contains(listener))
            {
                return;
            }
            
            _OpenListeners.Remove(listener);
        }

        public override void Dispose()
        {
            base.Dispose();

            _Shader?.Dispose();
            _Shader = null;

            InputManager.UnRegisterInputListener(this);
        }
    }
}
