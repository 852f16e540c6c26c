/*
 * Asks the player to confirm spending keys on a heist. SetData must run first: it enables the
 * confirm button only when the keys cover the cost, fills the body text, and supplies the values
 * that PlayIntroAnimations and the confirm handler read. Confirmation records whether the confirm
 * button or the cancel button dismissed the popup.
 */
using System;
using Core.Common.Objects.Animations.Popups;
using Core.Data.Server.Town;
using Core.Interfaces.Core.Audio;
using Kraken.Core;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using OpenTK;
using System.Linq;

namespace HeistCore.Popups
{
    public class HeistConfirmPopup : BasePopup
    {
        private readonly ISoundEffect _AppearSfx;
        protected override Rect HitBox { get; }

        private readonly Button _ConfirmButton;
        private readonly Button _CancelButton;

        private readonly TextPrinter _ConfirmText;
        private readonly TextPrinter _CancelText;
        private TownHeistData _Data;
        private long _CurrentKeys;
        public bool Confirmation { get; private set; }

        public HeistConfirmPopup() : base(LayoutOrders.GetZValue("HeistConfirmBg"), "HeistConfirmationPopup")
        {
            HitBox = new Rect(Container.GetContainerByName("HeistConfirmationContainer").Bounds);

            // First throws if no scene sound has the given name, so all three sounds must exist in
            // the scene.
            var onConfirmSfx = GetObjectsFromScene<GameObject>().OfType<ISoundEffect>().First(a => a.Name == "OnConfirm");
            var onCancelSfx  = GetObjectsFromScene<GameObject>().OfType<ISoundEffect>().First(a => a.Name == "OnCancel");
            _AppearSfx = GetObjectsFromScene<GameObject>().OfType<ISoundEffect>().First(a => a.Name == "OnScaleIn");
            
            _ConfirmButton = GetObjectFromScene<Button>("MConfirmButton");
            _CancelButton = GetObjectFromScene<Button>("MCancelButton");

            _ConfirmText = GetObjectFromScene<TextPrinter>("MConfirmText");
            _CancelText = GetObjectFromScene<TextPrinter>("MCancelText");

            _ConfirmButton.OnRelease += s => {
                // Re-checks the cost even though SetData disables input, so a release is ignored
                // whenever keys fall short.
                if (_CurrentKeys < _Data.Cost) return;

                Confirmation = true;
                onConfirmSfx.Play();
                Dismiss();
            };

            _CancelButton.OnRelease += s => {
                Confirmation = false;
                onCancelSfx.Play();
                Dismiss();
            };
        }

        public void SetData(TownHeistData data, long currentKeys) {
            _Data = data;
            _CurrentKeys = currentKeys;

            // For example, with a cost of 5 and 3 keys, the button is set INACTIVE with input off,
            // and PlayIntroAnimations skips its pop-in.
            _ConfirmButton.State = _CurrentKeys < _Data.Cost ? Button.ButtonState.INACTIVE : Button.ButtonState.ON;
            _ConfirmButton.InputEnabled = _CurrentKeys >= _Data.Cost;

            var body = GetObjectFromScene<TextPrinter>("MConfirmationBody");

            // The body's current text is the format pattern; the cost is passed as argument 0 and
            // the heist name as argument 1.
            body.Text = string.Format(body.Text, _Data.Cost, _Data.Name);
        }

        protected override System.Collections.Generic.List<IScalable> GetTransitionInObjects() {
            return GetTransitionObjects(false);
        }

        protected override System.Collections.Generic.List<IScalable> GetTransitionOutObjects() {
            return GetTransitionObjects(true);
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        public override bool OnMousePress(int id, Vector2 position, out bool shouldConsume, object data = null)
        {
            // Every press is marked as consumed, and the method itself returns false.
            shouldConsume = true;
            return false;
        }

        public override void StartAnimatingIn(bool fadeBg, Action onComplete = null) {
            base.StartAnimatingIn(fadeBg, onComplete);
            _AppearSfx.Play();
        }

        protected override void PlayIntroAnimations(Action onComplete) {
            // The confirm button and its label appear only when affordable; cancel always appears,
            // and its label's pop-in signals the end of the intro.
            if (_CurrentKeys >= _Data.Cost) {
                PopIn(_ConfirmButton, 0.6f, 1f);
                PopIn(_ConfirmText, 0.6f, 1f);
            }

            PopIn(_CancelButton, 0.75f, 1f);
            PopIn(_CancelText, 0.75f, 1f, onComplete);
        }

        public override void OnStartScaleComplete() {
            base.OnStartScaleComplete();
        }
    }
}
