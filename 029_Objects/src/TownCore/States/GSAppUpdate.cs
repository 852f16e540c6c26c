/*
 * Game state that shows an app-update popup once per app version and then moves on to GSTownMain.
 * Whether the popup was shown is stored as a game value keyed by the formatted version. If that
 * flag is already set, or this is the first launch, the state moves on without a popup. On exit
 * the state sets the flag, and if a popup was created, removes its listener and button handler and
 * disposes it.
 */
using Core.Interfaces;
using Core.Interfaces.Core.Data;
using Core.Interfaces.UI.Popups;
using Core.Interfaces.UI.Popups.Listeners;
using Kraken.Core.GameLogic;
using Kraken.Core.GameLogic.States;
using Kraken.Core.Input;
using Kraken.Core.SlotTemplate.States.DefaultStates;

namespace TownCore.States
{
    public sealed class GSAppUpdate : BaseState, IPopupDismissedListener
    {
        /// <summary>
        /// Formatted with the version string, so a version of "3" gives "v3ChangelogShown".
        /// </summary>
        private const string VERSION_DATA_ID = "v{0}ChangelogShown";

        private readonly IMediator _Mediator;

        private string _DataId;

        private IAppUpdatePopup _Popup;

        public GSAppUpdate(IMediator mediator) : base("GSAppUpdate") => _Mediator = mediator;
        
        protected override void OnEnter()
        {
            base.OnEnter();
            
            _DataId = string.Format(VERSION_DATA_ID, _Mediator.GetService<IVersionHandler>().GetVersion());

            // Casting to bool? means a missing value counts as not shown.
            if ((bool?)DataManager.GetGameValue(_DataId) == true || GameCore.GetInstance().FirstLaunch)
            {
                ProgressState();
                return;
            }
            
            _Popup = _Mediator.Create<IAppUpdatePopup>();
            _Popup.SetMediator(_Mediator);
            _Popup.Visible = true;
            _Popup.RegisterListener(this);
            _Popup.ConfirmButton.OnRelease += OnConfirm;
            _Popup.Display();
        }

        /// <summary>
        /// Confirm only dismisses the popup. The state advances through OnPopupDismissed, so any
        /// other way of dismissing it also advances the state.
        /// </summary>
        private void OnConfirm(ClickableObject obj) => _Popup.Dismiss();

        private void ProgressState()
        {
            SetNextGameState(new GSTownMain(_Mediator));
            EndState = true;
        }
        
        protected override void OnExit()
        {
            base.OnExit();
            
            // The flag is written on every exit, including a first-launch skip, so this version's
            // popup is never shown later.
            DataManager.SetGameValue(_DataId, true);
            
            if (_Popup == null) return;
            
            _Popup.DeregisterListener(this);
            _Popup.ConfirmButton.OnRelease -= OnConfirm;
            _Popup.Dispose();
        }

        public void OnPopupDismissed(IPopup popup)
        {
            ProgressState();
        }
    }
}
