/*
 * Shop doors that slide two anchors 1920 units sideways with tweens, playing a sound when they
 * open or close. Open waits 0.45 s, moves the anchors apart, then hides the doors and raises
 * OnOpen. Close shows the doors, moves the anchors together and raises OnClose, leaving the doors
 * visible. Both moves are relative to the current offsets, so calls have to alternate or the doors
 * drift. While the doors are visible, a hanging sign swings along a sine wave in Update.
 */
using System;
using Core.Interfaces.Core.Audio;
using HF04.Stage1.Interfaces;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Events;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using OpenTK;

namespace HF04.Stage1.Objects
{
    [ObjectTag("HF04Doors")]
    public class ShopDoors : CustomObject, IShopDoors
    {
        private const string DOOR_CALLBACKS = "HF04Door_Callbacks";

        /// <summary>
        /// This is π/20, about 0.157 in rotation units, which is the peak swing of the sign either
        /// way.
        /// </summary>
        private const float SIGN_AMPLITUDE = (float)(MathHelper.PiOver2 / 10);

        private readonly Sprite _HangingSign;
        private readonly ISoundEffect _MoveSound;
        private readonly Anchor _LeftAnchor;
        private readonly Anchor _RightAnchor;

        private readonly Tweener _Tweener = new Tweener(true);

        private float _Speed;
        private TimeSpan _SineTime;

        public Action OnClose { get; set; }
        public Action OnOpen { get; set; }

        public ShopDoors(ParsedPackage parsedPackage) : base(parsedPackage)
        {
            _LeftAnchor = Anchor.GetAnchorByName("LeftDoorAnchor");
            _RightAnchor = Anchor.GetAnchorByName("RightDoorAnchor");

            _MoveSound = Get<ISoundEffect>("DoorsOpenSfx");

            _HangingSign = Get<Sprite>("HF04ClosedSign");
            _HangingSign.RotationOrigin = _HangingSign.RotationOrigin;
        }

        public void Open()
        {
            _MoveSound.Play();
            Visible = true;
            // The delay is queued in a named group so that Dispose can cancel it if it has not
            // fired yet.
            new TimedCallback(TimeSpan.FromSeconds(0.45f), () =>
            {
                _Tweener.Tween(_LeftAnchor, new { Offset = _LeftAnchor.Offset - new Vector2(1920f, 0) }, 1f) ;
                // Only the right tween carries the completion handler. Both tweens have the same
                // 1-unit duration, so the doors are hidden and OnOpen runs once both have finished
                // moving.
                _Tweener.Tween(_RightAnchor, new { Offset = _RightAnchor.Offset + new Vector2(1920f, 0) }, 1f)
                              .OnComplete(() => 
                              { 
                                Visible = false;
                                OnOpen?.Invoke();
                              });
            }, DOOR_CALLBACKS);
        }
        
        public void Close()
        {
            _MoveSound.Play();
            Visible = true;
            _Tweener.Tween(_LeftAnchor, new { Offset = _LeftAnchor.Offset + new Vector2(1920f, 0) }, 1f);
            _Tweener.Tween(_RightAnchor, new { Offset = _RightAnchor.Offset - new Vector2(1920f, 0) }, 1f)
                          .OnComplete(() => { OnClose?.Invoke(); });
        }

        /// <summary>
        /// Gives amplitude * sin(2π * frequency * t). At the 0.7 used in Update, one full swing
        /// takes about 1.43 s.
        /// </summary>
        private float CalculateSinePosition(float amplitude, float frequency, TimeSpan time)
        {
            return amplitude * (float)Math.Sin(Math.PI * 2.0 * frequency * time.TotalSeconds);
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            if (Visible)
            {
                // Time builds up only while the doors are visible, so the swing carries on from
                // the same phase the next time they appear.
                _SineTime += timeSinceLastUpdate;
                _HangingSign.Rotation = CalculateSinePosition(SIGN_AMPLITUDE, 0.7f, _SineTime);
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            TimedCallbackManager.CancelGroup(DOOR_CALLBACKS);
        }
    }
}
