/*
 * Asks the player to confirm travel to a locked town and picks the next state from the answer.
 * Confirm and decline only record a flag and dismiss the popup; the transition waits until the
 * popup reports it has been dismissed. A confirm goes to GSDismissWorldMapPopup with the town, and
 * a decline returns to GSWorldMapPopup. The popup is created on entry and deregistered, disposed
 * and cleared on exit.
 */
using Core.Data.Server.Wrappers;
using Core.Interfaces;
using Core.Interfaces.Core.Listeners;
using Core.Interfaces.UI.Popups;
using Core.Interfaces.UI.Popups.Listeners;
using Core.Interfaces.WorldMap.Popup;
using Kraken.Core.SlotTemplate.States.DefaultStates;

namespace WorldMap.States
{
    public class GSWorldMapTravelConfirmation : BaseState, IConfirmationListener, IPopupDismissedListener
    {
        private readonly IMediator _Mediator;
        private readonly TownData _TownData;
        private ITownConfirmationPopup _Popup;
        private bool _ShouldUnlock;

        public GSWorldMapTravelConfirmation(IMediator mediator, TownData townData) : base("GSWorldMapTravelConfirmation")
        {
            _Mediator = mediator;
            _TownData = townData;
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            _Popup = _Mediator.Create<ITownConfirmationPopup>();
            // The casts pick which listener interface is registered, because the state implements
            // both and registers once for each.
            _Popup.RegisterListener((IConfirmationListener)this);
            _Popup.RegisterListener((IPopupDismissedListener)this);

            _Popup.SetTown(_TownData);
            _Popup.SetMediator(_Mediator);
            _Popup.Display();
        }

        public void OnConfirm()
        {
            _ShouldUnlock = true;
            _Popup.Dismiss();
        }

        public void OnDecline()
        {
            _ShouldUnlock = false;
            _Popup.Dismiss();
        }

        public void OnPopupDismissed(IPopup popup)
        {
            // _ShouldUnlock starts false, so a dismissal that did not come through OnConfirm
            // returns to the popup state.
            if (_ShouldUnlock)
            {
                SetNextGameState(new GSDismissWorldMapPopup(_Mediator, _TownData, null));
            }
            else
            {
                SetNextGameState(new GSWorldMapPopup(_Mediator));
            }
            EndState = true;
        }

        protected override void OnExit()
        {
            base.OnExit();
            _Popup.DeregisterListener((IConfirmationListener)this);
            _Popup.DeregisterListener((IPopupDismissedListener)this);
            _Popup.Dispose();
            _Popup = null;
        }
    }
}
