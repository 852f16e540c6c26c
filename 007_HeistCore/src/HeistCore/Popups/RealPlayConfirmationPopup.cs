/*
 * Shows a single confirm button: pressing it plays a sound, and releasing it sets Confirmation to
 * true and dismisses the popup. There is no cancel path in this popup, so Confirmation stays false
 * unless the button is released.
 */
using System;
using Core.Common.Objects.Animations.Popups;
using Core.Interfaces.Core.Audio;
using Kraken.Core;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using OpenTK;
using System.Collections.Generic;
using Core.Common.Helper;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Interfaces;

namespace HeistCore.Popups
{
    public class RealPlayConfirmationPopup : BasePopup
    {
        private readonly ISoundEffect _AppearSfx;
        protected override Rect HitBox { get; }

        public bool Confirmation { get; private set; }

        public RealPlayConfirmationPopup() : base(LayoutOrders.GetZValue("RealPlayConfirmBg"), "RealPlayConfirmationPopup") {
            var buttonPressSfx = this.Get<ISoundEffect>("RealPlayConfirm-PressSfx");
            _AppearSfx = this.Get<ISoundEffect>("RealPlayConfirm-AppearSfx");

            HitBox = new Rect(Container.GetContainerByName("RealPlayConfirmationContainer").Bounds);
            // The button is looked up by name each time; the press sound and the release action
            // are separate handlers.
            GetObjectFromScene<Button>("RealPlayConfirmButton").OnPress += s => {
                buttonPressSfx.Play();
            };

            GetObjectFromScene<Button>("RealPlayConfirmButton").OnRelease += s => {
                Confirmation = true;
                Dismiss();
            };
        }

        protected override List<IScalable> GetTransitionInObjects() {
            return GetTransitionObjects(false);
        }

        protected override List<IScalable> GetTransitionOutObjects() {
            return GetTransitionObjects(true);
        }

        protected override void PlayIntroAnimations(Action onComplete) {
            PopIn(GetObjectFromScene<Button>("RealPlayConfirmButton"), 0.75f, 1f);
            // The intro ends when the text's pop-in completes, and the appear sound plays as the
            // pop-ins start.
            PopIn(GetObjectFromScene<TextPrinter>("RealPlayConfirmText"), 0.75f, 1f, onComplete);
            _AppearSfx.Play();
        }

        public override bool OnMousePress(int id, Vector2 position, out bool shouldConsume, object data = null)
        {
            // Every press is marked as consumed, and the method itself returns false.
            shouldConsume = true;
            return false;
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }
    }
}
