/*
 * Confirmation popup with a confirm and a decline button, built from a scene layout at the
 * "TutorialConfirmBg" layer order. Pressing either button plays a press sound; releasing it
 * records the choice in Confirmation and dismisses the popup, so callers read Confirmation
 * afterwards. The intro pops in the buttons and their texts and plays an appear sound, and every
 * mouse press is marked as consumed.
 */
using System;
using System.Collections.Generic;
using Core.Common.Objects.Animations.Popups;
using Core.Interfaces.Core.Audio;
using Kraken.Core;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using OpenTK;
using Core.Common.Helper;

namespace HeistCore.Popups
{
    public class TutorialConfirmPopup : BasePopup
    {
        private readonly ISoundEffect _AppearSfx;

        public TutorialConfirmPopup() : base(LayoutOrders.GetZValue("TutorialConfirmBg"), "TutorialConfirmationPopup")
        {
            ISoundEffect buttonPressSfx = this.Get<ISoundEffect>("TutorialConfirm-PressSfx");
            _AppearSfx = this.Get<ISoundEffect>("TutorialConfirm-AppearSfx");

            // The touch area is the layout container's bounds, captured once at construction.
            HitBox = new Rect(Container.GetContainerByName("TutorialConfirmationContainer").Bounds);

            GetObjectFromScene<Button>("TutorialConfirmButton").OnPress += s => { buttonPressSfx.Play(); };
            GetObjectFromScene<Button>("TutorialConfirmButton").OnRelease += s =>
            {
                // Confirmation is set before Dismiss so that anything reacting to the dismissal
                // already sees the choice.
                Confirmation = true;
                Dismiss(null);
            };
            GetObjectFromScene<Button>("TutorialDeclineButton").OnPress += s => { buttonPressSfx.Play(); };
            GetObjectFromScene<Button>("TutorialDeclineButton").OnRelease += s =>
            {
                Confirmation = false;
                Dismiss(null);
            };
        }

        protected override Rect HitBox { get; }
        public bool Confirmation { get; private set; }

        protected override List<IScalable> GetTransitionInObjects()
        {
            // The in and out transitions use one shared helper and differ only by the flag.
            return GetTransitionObjects(false);
        }

        protected override List<IScalable> GetTransitionOutObjects()
        {
            return GetTransitionObjects(true);
        }

        public override bool OnMousePress(int id, Vector2 position, out bool shouldConsume, object data = null)
        {
            // Every press is marked consumed, whether or not it hits a button, and the method
            // still returns false.
            shouldConsume = true;
            return false;
        }

        protected override void PlayIntroAnimations(Action onComplete)
        {
            // The decline button and its text use 0.6 and the confirm pair uses 0.75, so each
            // button shares its value with its label.
            PopIn(GetObjectFromScene<Button>("TutorialDeclineButton"), 0.6f);
            PopIn(GetObjectFromScene<TextPrinter>("MCancelText"), 0.6f);
            PopIn(GetObjectFromScene<Button>("TutorialConfirmButton"), 0.75f);
            // Only the last pop-in receives onComplete, so the intro reports completion through
            // the confirm text's animation.
            PopIn(GetObjectFromScene<TextPrinter>("MConfirmText"), 0.75f, onComplete: onComplete);
            _AppearSfx.Play();
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }
    }
}
