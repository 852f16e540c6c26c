/*
 * A package-loaded skip button that tells registered listeners when it is released. The button's
 * release event runs Skip, which calls every listener, and Active gates both button input and the
 * press sound. Dispose unsubscribes from the button.
 */
using System;
using System.Collections.Generic;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Heist.UI.Skip;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Input;

namespace HeistCore.UI.Tutorial
{
    [ObjectTag("HFUICoreSkip")]
    public sealed class HFUICoreSkip : CustomObject, IHFUISkip
    {
        private readonly Button _Button;
        private readonly ISoundEffect _PressSound;

        private readonly List<IHFUISkipListener> _Listeners = new List<IHFUISkipListener>();

        private bool _Active;
        public bool Active
        {
            get => _Active;
            set
            {
                _Active = value;
                _Button.InputEnabled = value;
            }
        }
        
        public HFUICoreSkip(ParsedPackage package) : base(package, true, false)
        {
            // The press sound is found by this object's name plus a suffix, and the
            // null-conditional play call below allows it to be null.
            _PressSound = Get<ISoundEffect>(Name+"-PressSound");
            _Button = Get<Button>();
            _Button.OnRelease += OnRelease;
        }

        private void OnRelease(ClickableObject obj)
        {
            // Listeners are notified whatever Active is; only the sound depends on it.
            Skip();
            
            if (Active)
            {
                _PressSound?.Play();
            }
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            
        }
        
        private void Skip()
        {
            // Iterating backwards lets a listener deregister itself inside Skipped without the
            // next listener being passed over.
            for (int i = _Listeners.Count - 1; i >= 0; --i)
            {
                _Listeners[i].Skipped();
            }
        }
        
        public override void Dispose()
        {
            _Button.OnRelease -= OnRelease;
            
            base.Dispose();
        }

        public void RegisterListener(IHFUISkipListener listener)
        {
            _Listeners.Add(listener);
        }

        public void DeregisterListener(IHFUISkipListener listener)
        {
            _Listeners.Remove(listener);
        }
    }
}
