/*
 * Wraps a scene-hosted information popup behind a simple display-and-dismiss interface. The
 * constructor builds the scene, takes the popup object out of it and subscribes to its dismissal;
 * Display makes the popup visible and passes the text on. When the inner popup reports it was
 * dismissed, this wrapper hides it, relays the event to its own listeners and then disposes the
 * scene.
 */
using System;
using System.Collections.Generic;
using Core.Common.Helper;
using Core.Interfaces.UI.Popups;
using CALLANIX.Modules.UI.Popups.Scenes;

namespace CALLANIX.Modules.UI.Popups
{
    public sealed class InformationPopup : IInformationPopup, IInformationPopupListener
    {
        private readonly List<IInformationPopupListener> _Listeners = new List<IInformationPopupListener>();

        private readonly InformationPopupScene _PopupScene;

        private readonly InformationPopupImpl _Popup;

        public InformationPopup()
        {
            _PopupScene = new InformationPopupScene();

            _Popup = _PopupScene.Get<InformationPopupImpl>();

            _Popup.RegisterListener(this);
        }

        public void Display(String information)
        {
            _Popup.Visible = true;

            _Popup.Display(information);
        }

        public void OnDismissed(IInformationPopup popup)
        {
            _Popup.Visible = false;

            // Listeners receive this wrapper, not the inner popup. Iterating backwards lets a
            // listener deregister itself during the callback without skipping the ones not yet
            // visited.
            for (var i = _Listeners.Count - 1; i >= 0; i--)
            {
                _Listeners[i].OnDismissed(this);
            }

            Dispose();
        }

        public void RegisterListener(IInformationPopupListener listener)
        {
            // Duplicate registrations are ignored, so a listener is notified once per dismissal.
            if (!_Listeners.Contains(listener))
            {
                _Listeners.Add(listener);
            }
        }

        public void DeregisterListener(IInformationPopupListener listener)
        {
            if (_Listeners.Contains(listener))
            {
                _Listeners.Remove(listener);
            }
        }

        public void Dispose()
        {
            _PopupScene?.Dispose();
        }
    }
}
