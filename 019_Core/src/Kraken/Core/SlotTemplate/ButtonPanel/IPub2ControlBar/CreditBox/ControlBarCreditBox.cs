/*
 * Shows or hides the player's credit amount on the control bar and swaps between the label and
 * message objects to match. A visibility flag is broadcast through the CreditVisible event, so
 * each box that hooks it applies the same choice. Hiding the credit is allowed only while credit
 * covers the current stake, and nothing changes on screen while the box itself is hidden. Reapply
 * and showing the box apply the stored choice again.
 */
using System;
using Kraken.Core.Events;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Platform;
using Kraken.Core.GameLogic;
using Kraken.Core.Layout;
using Kraken.Core.SlotTemplate.Events;

namespace Kraken.Core.SlotTemplate.ButtonPanel.IPub2ControlBar.CreditBox
{
    public class ControlBarCreditBox : GameObject
    {
        private readonly TextPrinter _CreditText;
        private readonly GameObject _CreditMessageHidden;
        private readonly GameObject _CreditLabelHide;
        private readonly GameObject _CreditLabelShow;
        private readonly Button _CreditToggleButton;

        private bool _Reapply;

        /// <summary>
        /// Setting true applies the stored credit visibility again. Setting false only stores the
        /// flag.
        /// </summary>
        public bool Reapply
        {
            get => _Reapply;
            set
            {
                _Reapply = value;
                if (!_Reapply)
                    return;
                SetCreditVisiblity(_CreditVisiblity);
            }
        }

        private bool _InputEnabled;

        /// <summary>
        /// Stores the value and copies it to the toggle button, without reading the button back.
        /// </summary>
        public bool InputEnabled {
            get => _InputEnabled;
            set
            {
                _InputEnabled = value;
                _CreditToggleButton.InputEnabled = value;
            }
        }

        private Button.ButtonState _State;

        public Button.ButtonState State {
            get => _State;
            set {
                _State = value;
                _CreditToggleButton.State = value;
            }
        }

        /// <summary>
        /// The &amp;= can only turn children off here, never on. When the box is shown,
        /// SetCreditVisiblity then turns on the right children.
        /// </summary>
        public override bool Visible {
            get => base.Visible;
            set {
                base.Visible = value;
                _CreditText.Visible &= value;
                _CreditMessageHidden.Visible &= value;
                _CreditLabelHide.Visible &= value;
                _CreditLabelShow.Visible &= value;
                _CreditToggleButton.Visible = value;
                if (!value)
                    return;
                SetCreditVisiblity(_CreditVisiblity);
            }
        }

        /// <summary>
        /// Starts true, so the credit is shown until a toggle or event says otherwise.
        /// </summary>
        private bool _CreditVisiblity = true;

        public ControlBarCreditBox(TextPrinter creditText, GameObject creditMessageHidden, GameObject creditLabelHide, GameObject creditLabelShow, Button creditToggleButton)
            : base(true, false)
        {
            _CreditText = creditText;
            _CreditMessageHidden = creditMessageHidden;
            _CreditLabelHide = creditLabelHide;
            _CreditLabelShow = creditLabelShow;
            _CreditToggleButton = creditToggleButton;

            // The handler is hooked here and is not unhooked in the code shown.
            EventsService.HookEvent(DefinedTemplateEvents.CreditEvents.CreditVisible, SetCreditVisibility);
        }

        /// <summary>
        /// The event payload must be a bool for this cast.
        /// </summary>
        private void SetCreditVisibility(object data)
        {
            SetCreditVisiblity((bool)data);
        }

        /// <summary>
        /// The choice is stored even when it is not applied. A hide request with credit below the
        /// stake leaves the display as it is, but later reapplies still read the stored false. When
        /// applied, the credit text and hide label show together, and the show label and hidden
        /// message show when the credit is hidden.
        /// </summary>
        private void SetCreditVisiblity(bool visible)
        {
            _CreditVisiblity = visible;

            if (!visible && !IsAllowedToHideCredit())
                return;

            if (!Visible)
                return;

            _CreditLabelHide.Visible = visible;
            _CreditLabelShow.Visible = !visible;
            _CreditMessageHidden.Visible = !visible;
            _CreditText.Visible = visible;
        }

        /// <summary>
        /// Only flips and broadcasts the flag. The display changes when the CreditVisible handler
        /// receives the event.
        /// </summary>
        public void ToggleCredit()
        {
            _CreditVisiblity = !_CreditVisiblity;
            EventsService.TriggerEvent(DefinedTemplateEvents.CreditEvents.CreditVisible, _CreditVisiblity);
        }

        /// <summary>
        /// For example, with credit 0.50 and stake 1.00 the credit cannot be hidden.
        /// </summary>
        protected virtual bool IsAllowedToHideCredit()
        {
            return PalGateway.ActivePal.GetCreditBank(true) >= NativeGame.Connector.CurrentStakeValue;
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            // Nothing todo in this class
        }
    }
}
