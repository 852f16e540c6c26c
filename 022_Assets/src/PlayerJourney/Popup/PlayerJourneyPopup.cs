/*
 * Opens the player journey popup by loading the scene named PlayerJourney and forwarding calls to
 * the IPlayerJourneyPopup found there. Display registers this wrapper as a listener. When the
 * popup reports a completed step, the wrapper unregisters and disposes the scene.
 */
using Core.Common.Helper;
using Core.Common.Scenes;
using Core.Data.PlayerJourney;
using Core.Interfaces.Core;
using Core.Interfaces.PlayerJourney;
using Kraken.Core.Layout;
using Object = Kraken.Core.Object;

namespace PlayerJourney.Popup
{
    public class PlayerJourneyPopup : IPlayerJourneyPopup, INotifier<IPlayerJourneyPopupListener>, IPlayerJourneyPopupListener
    {
        private CoreScene _PlayerJourneyPopupScene;
        private IPlayerJourneyPopup _Popup;
        
        public PlayerJourneyPopup()
        {
            _PlayerJourneyPopupScene = new CoreScene("PlayerJourney");
            _Popup = _PlayerJourneyPopupScene.Get<IPlayerJourneyPopup>();
        }

        public System.Action<PlayerJourneyStep> OnStepComplete
        {
            get { return _Popup.OnStepComplete; }
            set { _Popup.OnStepComplete = value; }
        }

        public void Display(PlayerJourneyStep step)
        {
            _Popup.RegisterListener(this);
            _Popup.Display(step);
        }

        public void RegisterListener(IPlayerJourneyPopupListener listener)
        {
            _Popup.RegisterListener(listener);
        }

        public void DeregisterListener(IPlayerJourneyPopupListener listener)
        {
            _Popup.DeregisterListener(listener);
        }

        public void Dispose()
        {
            // _Popup is cleared before the scene is disposed, so the forwarding members fail on a
            // disposed wrapper.
            _Popup = null;
            _PlayerJourneyPopupScene.Dispose();
            _PlayerJourneyPopupScene = null;
        }

        public void OnPlayerJourneyStepComplete(PlayerJourneyStep step)
        {
            // Deregistering must come before Dispose, because Dispose sets _Popup to null.
            _Popup.DeregisterListener(this);
            Dispose();
        }
    }
}
