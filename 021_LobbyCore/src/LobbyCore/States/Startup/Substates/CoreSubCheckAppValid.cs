/*
 * Holds two startup substates. The version check compares the app version from the version handler
 * with the server's compatibility range. Below the minimum, or with no range at all, it shows an
 * update message that never times out and never ends the state. Otherwise it may show a short
 * update notice, announces to the server, and ends when the announce callback fires. The GDPR
 * check ends at once if consent is already stored; otherwise it shows a popup whose accept button
 * saves consent, and ends when the popup is dismissed.
 */
using System;
using Core;
using Core.Data.Server.Responses;
using Core.Interfaces;
using Core.Interfaces.Core.Data;
using Core.Interfaces.GameStructure;
using Core.Interfaces.Scenes;
using Core.Interfaces.Server;
using Core.Interfaces.UI.Popups;
using Core.Interfaces.UI.Popups.Listeners;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.Language;
using Kraken.Core.SlotTemplate.States.DefaultStates;

namespace LobbyCore.States.Startup.Substates
{
    public sealed class CoreSubCheckAppValid : BaseState
    {
        private readonly IMediator _Mediator;
        /// <summary>
        /// May be null; null is handled the same way as an app below the minimum version.
        /// </summary>
        private ClientCompatibilityResponse _ClientCompatibility;

        private Version _CurrentVersion;
        private IPlayerAlert _PlayerAlert;

        public CoreSubCheckAppValid(IMediator mediator, ClientCompatibilityResponse clientCompatibility)
            : base("CoreSubCheckAppValid")
        {
            _ClientCompatibility = clientCompatibility;
            _Mediator = mediator;
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            _CurrentVersion = new Version(_Mediator.GetService<IVersionHandler>().GetVersion());

            CheckAppValidity();
        }

        private void CheckAppValidity()
        {
            Kraken.Core.ErrorManagement.Logger.Log($"Startup: version check, app {_CurrentVersion}, server accepts {_ClientCompatibility?.MinVersion} to {_ClientCompatibility?.MaxVersion}");
            // With MinVersion 2.1, app 2.0 stops here and EndState is never set, so startup stays
            // in this state.
            if (_ClientCompatibility == null || _CurrentVersion < _ClientCompatibility.MinVersion) 
            {
                _PlayerAlert = _Mediator.GetService<IPlayerAlert>();
                _PlayerAlert.DisplayMessage(LanguageManager.GetString("AppNeedsUpdating"), TimeSpan.FromSeconds(0.2), TimeSpan.MaxValue);
                return;
            }

            // Between the bounds, for example app 2.3 with a range of 2.1 to 2.5, updating is
            // optional: the notice hides after two seconds and startup goes on. An app equal to
            // MaxVersion shows no notice.
            if (_CurrentVersion < _ClientCompatibility.MaxVersion)
            {
                _PlayerAlert = _Mediator.GetService<IPlayerAlert>();
                _PlayerAlert.DisplayMessage(LanguageManager.GetString("AppCanUpdate"), TimeSpan.FromSeconds(0.2), TimeSpan.FromSeconds(2));
                OnAppValid();
            }
            else
            {
                OnAppValid();
            }
        }

        private void OnAppValid()
        {
            // EndState is set only inside the announce callback, so the state waits for the server
            // response before ending.
            _Mediator.GetService<IServer>().Announce((s) =>
            {
                EndState = true;
            });
        }

        protected override void OnExit()
        {
            base.OnExit();

            if (_PlayerAlert != null)
            {
                // Hides the alert three seconds after exit, with a 0.2 second hide time; the
                // callback object is not kept.
                var timer = new TimedCallback(TimeSpan.FromSeconds(3), ()=> _PlayerAlert.HideMessage(TimeSpan.FromSeconds(0.2)));
            }
        }

    }

    public sealed class CoreSubCheckGDPR : BaseState, IPopupDismissedListener
    {
        private const string GDPR_DATA = "GDPRAccepted";
        private readonly IMediator _Mediator;
        private IGdprPopup _GdprPopup;

        public CoreSubCheckGDPR(IMediator mediator)
            : base("CoreSubCheckAppValid")
        {
            _Mediator = mediator;
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            // A missing value counts as not yet accepted.
            if ((bool) (DataManager.GetGameValue(GDPR_DATA) ?? false))
            {
                StartNextState();
                return;
            }
            _GdprPopup = _Mediator.Create<IGdprPopup>();
            _GdprPopup.AcceptButton.OnRelease += OnGdprAccept;
            _GdprPopup.RegisterListener(this);
            _GdprPopup.Display();
            Kraken.Core.ErrorManagement.Logger.Log("Startup: GDPR popup shown");
        }
        
        public void OnGdprAccept(Kraken.Core.Input.ClickableObject button)
        {
            Kraken.Core.ErrorManagement.Logger.Log("Startup: GDPR accepted");
            _GdprPopup.Dismiss();
            // Any dismissal ends the state through OnPopupDismissed, but only this handler stores
            // consent, so a dismissal without accepting shows the popup again on the next launch.
            DataManager.SetGameValue(GDPR_DATA, true);
        }

        public void OnPopupDismissed(IPopup popup)
        {
            StartNextState();
        }

        private void StartNextState()
        {
            EndState=true;
        }

        protected override void OnExit()
        {
            base.OnExit();
            // Null when consent was already stored and no popup was created.
            _GdprPopup?.Dispose();
            _GdprPopup = null;
        }
    }
}
