/*
 * Keeps a text printer showing the current credit bank, formatted as GBP. It fills the text at
 * construction from the platform's credit and rewrites it on every credit-change event until
 * disposed. The Visible setter passes visibility through to the printer. The printer is disposed
 * with this object only when the owner passed true for disposeText.
 */
using Kraken.Core.Events;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic;
using Kraken.Core.Platform;

using System;

namespace Kraken.Core.SlotTemplate.CreditBoxes
{
    public class CreditText : GameObject
    {
        private readonly TextPrinter _CreditBox;

        private readonly bool _DisposeText;

        public override bool Visible
        {
            set
            {
                base.Visible = value;
                if (_CreditBox == null) return;
                _CreditBox.Visible = value;
            }
            get { return base.Visible; }
        }

        public CreditText(TextPrinter textPrinter, bool disposeText = false) : base(false, true)
        {
            _CreditBox = textPrinter;
            _DisposeText = disposeText;

            // Seeds the text at once, so it is not blank before the first credit-change event
            // arrives.
            CreditChanged(PalGateway.ActivePal.GetCreditBank(true));
            EventsService.HookEvent(Defined.Pal.OnCreditChange, OnCreditChanged);
        }

        public void CreditChanged(Currency newCredit)
        {
            OnCreditChanged(newCredit);
        }

        private void OnCreditChanged(object data)
        {
            Currency credit = (Currency)data;
            _CreditBox.Text = credit.ToString(Currency.SupportedRegion.GBP);
        }


        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        public override void Dispose()
        {
            // Unhooking first stops later credit events from writing to a printer that may be
            // disposed just below.
            EventsService.UnHookEvent(Defined.Pal.OnCreditChange, OnCreditChanged);
            base.Dispose();
            if(_DisposeText)
                _CreditBox.Dispose();
        }
    }
}
