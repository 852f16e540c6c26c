/*
 * Plays a timed set of popup animations built from a package's custom objects, and reports when
 * the set starts and when all of it has finished. The constructor collects the animations, sorts
 * them by start time and subscribes to each one. Initialise must then bind them to scene objects
 * before Start, which launches each animation either at once or through a named timed-callback
 * group. Each animation reports back through OnAnimationComplete, and registered listeners are
 * told once every animation is complete. Stop cancels any pending starts and silences that
 * notification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Interfaces.UI.Popups.Animations;
using Core.Interfaces.UI.Popups.Animators;
using Core.Interfaces.UI.Popups.Listeners;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.ErrorManagement;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;

namespace Core.Common.Objects.Animators
{
    /// <inheritdoc cref="IPopupAnimator" />
    [ObjectTag("PopupAnimator")]
    public class PopupAnimator : GameObject, IPopupAnimator, IPopupAnimationListener
    {
        /// <summary>
        /// Every custom object in the package, kept so Dispose can dispose all of them, including
        /// objects that are not animations.
        /// </summary>
        private readonly List<GameObject> _CreatedObjects;
        private readonly List<IPopupAnimation> _Animations = new List<IPopupAnimation>();
        private readonly List<IPopupAnimatorListener> _Listeners = new List<IPopupAnimatorListener>();

        private bool _Initialised;
        private bool _Cancelled;

        public PopupAnimator(ParsedPackage package) : base(package, true, true)
        {
            _CreatedObjects = package.GetCustomObjects();
            _Animations.AddRange(_CreatedObjects.OfType<IPopupAnimation>());
            // An animator with no animations is logged and then rejected with an
            // ArgumentException.
            if (_Animations.Count == 0)
            {
                Logger.Log(Logger.LogType.ERROR, $"Given animator {Name} does not have any animations defined!");
                throw new ArgumentException($"Given animator {Name} does not have any animations defined!");
            }

            // OrderBy is stable, so animations with equal StartTime keep their package order. The
            // first entry is the earliest, and Start relies on that to fire the start notification
            // only once.
            _Animations = _Animations.OrderBy(s => s.StartTime).ToList();

            foreach (IPopupAnimation popupAnimation in _Animations)
                popupAnimation.RegisterListener(this);
        }

        public void Initialise(Dictionary<string, GameObject> sceneObjects)
        {
            foreach (IPopupAnimation animation in _Animations)
                animation.SetObjects(sceneObjects);

            _Initialised = true;
        }

        public void Start()
        {
            if (!_Initialised)
                throw new InvalidOperationException($"PopupAnimator {Name} has not been initialised!");

            // Cleared so that a restart after Stop reports completion again.
            _Cancelled = false;

            bool first = true;
            foreach (IPopupAnimation animation in _Animations)
            {
                animation.Reset();

                if (animation.StartTime <= TimeSpan.Zero)
                {
                    if (first)
                        TriggerStartAction();
                    animation.Start();
                }
                else
                {
                    // Copied on each iteration so every closure sees whether its own animation was
                    // the earliest, not the final value of first.
                    bool firstAnim = first;
                    TimedCallback _ = new TimedCallback(animation.StartTime, () =>
                    {
                        if (firstAnim)
                            TriggerStartAction();
                        animation.Start();
                    }, $"{Name}-Animations");
                }

                first = false;
            }
        }

        private void TriggerStartAction()
        {
            foreach (IPopupAnimatorListener listener in _Listeners)
                listener.OnAnimationStart();
        }

        public void Stop()
        {
            _Cancelled = true;
            // Removes start callbacks that are still pending, so no animation begins after
            // stopping. The flag is set first, so any completions raised by the Stop calls below
            // are ignored.
            TimedCallbackManager.CancelGroup($"{Name}-Animations", false);
            foreach (IPopupAnimation animation in _Animations)
                animation.Stop();
        }

        public void OnAnimationComplete()
        {
            if (_Cancelled)
                return;

            //As we have 1 thats has its own animation section. this means that we should wait for all the animations for it to finish before calling those
            //listeners. 
            
            if (_Animations.All(s => s.Complete))
            {
                // Walking backwards lets a listener deregister itself during its callback without
                // the loop skipping the next listener.
                for (int i = _Listeners.Count - 1; i >= 0; i--)
                    _Listeners[i].OnAnimationComplete();
            }
        }

        public void RegisterListener(IPopupAnimatorListener listener)
        {
            if (!_Listeners.Contains(listener))
                _Listeners.Add(listener);
        }

        public void DeregisterListener(IPopupAnimatorListener listener)
        {
            if (_Listeners.Contains(listener))
                _Listeners.Remove(listener);
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            
        }

        public override void Dispose()
        {
            base.Dispose();
            foreach (GameObject createdObject in _CreatedObjects)
                createdObject.Dispose();
            
            _CreatedObjects.Clear();

            _Animations.Clear();
            _Listeners.Clear();
        }
    }
}
