/*
 * Watches the server for pending communication and escalates in two stages. After ShortDelay of
 * continuous waiting it fades the ServerWatcherCharacter sprite in, and after LongDelay it sends
 * OnLongDelay once to the registered IServerWatcherListeners. When nothing is pending, the wait
 * timer resets, the sprite fades out if it was shown, and listeners receive OnReconnect if the
 * long stage had fired. Update does nothing until SetMediator has supplied an IServer.
 */
using System;
using System.Collections.Generic;
using Core.Interfaces;
using Core.Interfaces.Server;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;

namespace Core.Common.Objects.PlayerAlert
{
    [ObjectTag(TAG)]
    public sealed class ServerWatcher : CustomObject
    {
        #region Statics

        private const string TAG = "ServerWatcher";

        #endregion

        #region Fields/Properties

        private readonly List<IServerWatcherListener> _Listeners = new List<IServerWatcherListener>();
        private IServer _Server;

        private readonly AnimSprite _Character;
        private readonly Tweener _Tweener = new Tweener(true);

        private readonly TimeSpan _ShortDelay;
        private readonly TimeSpan _LongDelay;
        private readonly TimeSpan _FadeTime;

        private TimeSpan _TimeSinceCommunication;

        private bool _UserNotifiedAboutShortWait;

        private bool _UserNotifiedAboutLongWait;
        public bool ForcedShow { get; set; }

        private IMediator _Mediator;

        #endregion

        /// <inheritdoc />
        public ServerWatcher(ParsedPackage package) : base(package, true, false)
        {
            _Character = Get<AnimSprite>("ServerWatcherCharacter");

            // The package values are milliseconds.
            _ShortDelay = TimeSpan.FromMilliseconds(GetValue<float>("ShortDelay"));
            _LongDelay = TimeSpan.FromMilliseconds(GetValue<float>("LongDelay"));
            _FadeTime = TimeSpan.FromMilliseconds(GetValue<float>("FadeTime"));
        }

        public void SetMediator(IMediator mediator)
        {
            _Mediator = mediator;
            _Server = _Mediator.GetService<IServer>();
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            if (_Server == null)
            {
                return;
            }

            // Example: ShortDelay 1000 ms, LongDelay 5000 ms, comms pending. At 1.2 s the sprite
            // fades in, and at 5.1 s OnLongDelay fires. Both notifications are guarded by flags,
            // so later frames repeat neither.
            if (ForcedShow || _Server.AnyCommsPending())
            {
                _TimeSinceCommunication += timeSinceLastUpdate;
                if (_TimeSinceCommunication < _ShortDelay)
                    return;

                NotifyShortDelay();

                // ForcedShow keeps the sprite up but never reaches the long stage, so listeners
                // hear nothing while the prompt is only forced.
                if (_TimeSinceCommunication < _LongDelay || ForcedShow) 
                    return;
                NotifyLongDelay();
            }
            else
            {
                _TimeSinceCommunication = TimeSpan.Zero;
                // Fades out only if the sprite was faded in; CancelAndComplete ends any fade still
                // running before the fade-out starts.
                if (_UserNotifiedAboutShortWait)
                {
                    _Tweener.CancelAndComplete();
                    _Tweener.Tween(_Character, new
                    {
                        Alpha = 0f
                    }, (float)_FadeTime.TotalSeconds, 0, true);
                }

                _UserNotifiedAboutShortWait = false;

                if (_UserNotifiedAboutLongWait)
                {
                    TriggerConnectionReturned();
                }
            }
        }

        private void NotifyLongDelay()
        {
            if (_UserNotifiedAboutLongWait) return;

            _UserNotifiedAboutLongWait = true;

            // Backwards so a listener can deregister itself in its callback without another being
            // skipped.
            for (int i = _Listeners.Count - 1; i >= 0; --i)
                _Listeners[i].OnLongDelay();
        }

        private void NotifyShortDelay()
        {
            if (_UserNotifiedAboutShortWait) return;

            _UserNotifiedAboutShortWait = true;

            _Tweener.CancelAndComplete();

            _Tweener.Tween(_Character, new
            {
                Alpha = 1f
            }, (float)_FadeTime.TotalSeconds, 0, true);
        }

        private void TriggerConnectionReturned()
        {
            for (int i = _Listeners.Count - 1; i >= 0; --i)
                _Listeners[i].OnReconnect();
            // Reset after the callbacks, so OnReconnect is sent once per long-delay episode.
            _UserNotifiedAboutLongWait = false;
        }

        public void RegisterListener(IServerWatcherListener listener)
        {
            if (!_Listeners.Contains(listener))
                _Listeners.Add(listener);   
        }

        public void DeregisterListener(IServerWatcherListener listener)
        {
            if (_Listeners.Contains(listener))
                _Listeners.Remove(listener);
        }

        public override void Dispose()
        {
            base.Dispose();
            _Listeners.Clear();
        }
    }
}
