/*
 * Provides the loading screen scene. The constructor wires the spinning wheel's offset animation.
 * Start sets the wheel looping and tells listeners the screen is up. SetLoadProgress drives the
 * bar, and Close tells listeners the transition is complete. Listeners must be registered before
 * Start to hear it, and the scene neither hides nor disposes itself on Close.
 */
using System;
using System.Collections.Generic;
using Core.Common.Helper;
using Core.Data.PlayerJourney;
using Core.Data.Server;
using Core.Interfaces;
using Core.Interfaces.Core;
using Core.Interfaces.GameStructure;
using Core.Interfaces.Server;
using Core.Interfaces.Server.Content;
using Core.Interfaces.Transitions;
using Core.Interfaces.UI;
using Core.Resources;
using Core.Common.Objects.Data;
using Core.Common.Transitions.Objects;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;

namespace Core.Common.Transitions
{
    public class LoadingTransition : Scene, ILoadingTransition
    {
        private readonly List<ILoadingTransitionListener> _Listeners = new List<ILoadingTransitionListener>();

        private TransitionLoadingBar _LoadingBar;
        private IMediator _Mediator;

        public LoadingTransition() : base("LoadingTransition", true, true)
        {
            // The bar and wheel are looked up from the scene's own layout when it is constructed.
            _LoadingBar = Get<TransitionLoadingBar>();

            AnimSprite wheel = Get<AnimSprite>("TransitionLoadingWheel");

            OffsetAnimData animData = Get<OffsetAnimData>("TransitionLoadingWheel-OffsetAnimData");
            animData.SetAnim(wheel);
            // The named offset data is bound to the wheel sprite before its frame data is set.
            animData.SetFrameData();
        }

        public void Start(IMediator mediator)
        {
            _Mediator = mediator;

            // Asks for an AnimSprite with no name, unlike the named lookup in the constructor.
            AnimSprite wheel = Get<AnimSprite>();
            wheel.EndBehaviour = AnimSprite.EndAnimBehaviour.LOOP_AT_END;
            wheel.Playing = true;

            // Reverse notification pattern, so removal from list doesn't interrupt
            for (int i = _Listeners.Count - 1; i >= 0; i--)
            {
                _Listeners[i].OnLoadStartComplete(this);
            }
        }

        public void SetLoadProgress(float single)
        {
            _LoadingBar.SetProgress(single);
        }

        public void SetLoadProgress(int total, int completed)
        {
            // Multiplying by 1f forces float division, so 3 of 4 gives 0.75 rather than 0; a total
            // of 0 produces infinity or NaN.
            SetLoadProgress(completed / (1f * total));
        }

        /// <summary>
        /// Close only notifies listeners; the transitions shown here dispose the scene from their
        /// OnTransitionComplete handlers.
        /// </summary>
        public void Close()
        {
            // Reverse notification pattern, so removal from list doesn't interrupt
            for (int i = _Listeners.Count - 1; i >= 0; i--)
            {
                _Listeners[i].OnTransitionComplete(this);
            }
        }

        /// <summary>
        /// The scene has no per-frame work.
        /// </summary>
        public override void Update(TimeSpan timeSinceLastUpdate)
        { }

        public void RegisterListener(ILoadingTransitionListener listener)
        {
            if (!_Listeners.Contains(listener))
            {
                _Listeners.Add(listener);
            }
        }

        public void DeregisterListener(ILoadingTransitionListener listener)
        {
            if (_Listeners.Contains(listener))
            {
                _Listeners.Remove(listener);
            }
        }

        public T Get<T>(string name = null) where T : INameable
        {
            // The lookup helpers forward to SceneExtensions with this scene; a null name is the
            // default.
            return SceneExtensions.Get<T>((Scene)this, name);
        }

        public T Get<T>(Func<T, bool> predicate) where T : INameable
        {
            return SceneExtensions.Get<T>((Scene)this, predicate);
        }

        public T[] GetAll<T>() where T : INameable
        {
            return SceneExtensions.GetAll<T>(this, null);
        }
    }
}
