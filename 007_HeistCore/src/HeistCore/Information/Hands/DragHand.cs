/*
 * Loops a hand sprite that slides from a start point to an end point and tells registered
 * listeners as it goes. The constructor reads the positions, the optional anchors, the travel time
 * and the touch delay from the package. It also parents every sprite to one anchor, and that
 * anchor is what the tween moves. Start places the anchor at the start and calls Animate, which
 * plays the hand forwards, then waits TouchDelay seconds, then tweens the anchor to the end. When
 * the tween completes, ReachedEnd plays the hand backwards; when that finishes it snaps the anchor
 * back and calls Animate again. Stop and Reset break this loop by removing the hand's end actions
 * and cancelling the tweener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HeistCore.Interfaces.Tutorial.DragHand;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using Kraken.Core.ErrorManagement;
using Kraken.Core.Input;
using OpenTK;
using Logger = Kraken.Core.ErrorManagement.Logger;

namespace HeistCore.Information.Hands
{
    [ObjectTag("DragHand")]
    public sealed class DragHand : CustomObject, IDragHand
    {
        /// <summary>
        /// The start and end anchors are optional. Without one, Vector2.Zero is added instead, so
        /// StartPosition or EndPosition is used as a world position.
        /// </summary>
        private Anchor _StartAnchor;
        private Anchor _EndAnchor;
        private readonly Tweener _Tweener = new Tweener();
        private readonly AnimSprite _Hand;
        private readonly AnimSprite _SmokeEffect;
        /// <summary>
        /// The smoke sprite's offset as loaded. The sprite is detached from the anchor, so Start
        /// and Stop place it at the anchor's absolute position plus this offset.
        /// </summary>
        private readonly Vector2 _SmokeOffset;

        /// <summary>
        /// Anchor named by AnchorName. Every sprite is parented to it and the tween moves its
        /// Position, so moving it carries the whole hand.
        /// </summary>
        public Anchor _Anchor { get; private set; }
        public Vector2 StartPosition { get; set; }
        public Vector2 EndPosition { get; set; }

        public TimeSpan TravelTime { get; set; }
        private TimeSpan _TouchDelay { get; set; }

        /// <summary>
        /// Every notification loop iterates a ToList copy, so a callback may register or deregister
        /// listeners without breaking the loop.
        /// </summary>
        public List<IDragHandListener> Listeners { get; } = new List<IDragHandListener>();

        public DragHand(ParsedPackage package) : base(package, true, false)
        {
            _Anchor = Anchor.GetAnchorByName(GetValue<string>("AnchorName"));

            StartPosition = GetValue<Vector2>("Start");
            if (package.TryGetValue("Start-Anchor", out string anchorName))
            {
                _StartAnchor = Anchor.GetAnchorByName(anchorName);
            }

            EndPosition = GetValue<Vector2>("End");
            if (package.TryGetValue("End-Anchor", out anchorName))
            {
                _EndAnchor = Anchor.GetAnchorByName(anchorName);
            }

            TravelTime = TimeSpan.FromSeconds(GetValue<float>("TravelTime"));
            _TouchDelay = TimeSpan.FromSeconds(GetValue<float>("TouchDelay"));
            foreach (Sprite sprite in GetSprites())
            {
                sprite.ParentAnchor = _Anchor;
            }
            _Hand = Get<AnimSprite>(Name + "-DragHand");
            _SmokeEffect = Get<AnimSprite>(Name + "-SmokeEffect");
            // The smoke sprite is optional: if it is missing, only a warning is logged, and every
            // later use of it is guarded by a null check.
            if (_SmokeEffect != null)
            {
                // With no parent anchor, the smoke stays where Start or Stop puts it instead of
                // following the hand.
                _SmokeEffect.ParentAnchor = null;
                _SmokeOffset = _SmokeEffect.Offset;
            }
            else
            {
                Logger.Log(Logger.LogType.WARNING, "No SmokeEffect supplied for " + GetType().Name + " < " + Name + " >");
            }

            // A zero or negative travel time falls back to one second, because Animate scales the
            // tween duration by this value.
            if (TravelTime <= TimeSpan.Zero)
            {
                TravelTime = TimeSpan.FromSeconds(1);
            }
            // Puts the hand at its start position before Start is first called.
            _Anchor.Position = (_StartAnchor?.GetAbsolutePosition() ?? Vector2.Zero) + StartPosition;
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {

        }

        private void Animate()
        {
            // Abs undoes the negative frame rate that ReachedEnd sets, so the hand plays forwards
            // again.
            _Hand.Fps = Math.Abs(_Hand.Fps);
            _Hand.Visible = true;
            // Nothing moves until the forward animation has played to its end; only then does the
            // touch delay timer start.
            _Hand.AddEndAction(s =>
            {
                _Tweener.Timer((float)_TouchDelay.TotalSeconds)
                        .OnComplete(() =>
                        {
                            Vector2 worldStart = (_StartAnchor?.GetAbsolutePosition() ?? Vector2.Zero) + StartPosition;
                            Vector2 worldEnd = (_EndAnchor?.GetAbsolutePosition() ?? Vector2.Zero) + EndPosition;
                            // The tween time is scaled by how much of the path is left. Example:
                            // start (0,0), end (100,0) and anchor at (25,0) give dist 100,
                            // currentDist 75 and frac 0.75, so a 2 s TravelTime becomes 1.5 s and
                            // the speed stays the same. Coming from Animate's loop, the anchor
                            // sits at the start, so frac is 1.
                            float dist = (worldStart - worldEnd).Length;
                            float currentDist = (_Anchor.Position - worldEnd).Length;
                            float frac = currentDist / dist;
                            _Tweener.Tween(_Anchor, new { Position = worldEnd }, frac * (float)TravelTime.TotalSeconds)
                                    .OnUpdate(() =>
                                    {
                                        // HandMoved receives the anchor's absolute position after
                                        // each tween step.
                                        foreach (IDragHandListener l in Listeners.ToList())
                                        {
                                            l.HandMoved(_Anchor.GetAbsolutePosition());
                                        }
                                    })
                                    .OnComplete(ReachedEnd);
                        });
            }, true);
            _Hand.Restart();
        }

        private void ReachedEnd()
        {
            // A negative frame rate plays the hand animation backwards.
            _Hand.Fps = -Math.Abs(_Hand.Fps);
            _Hand.AddEndAction(s =>
            {
                // After the backward play ends, the anchor jumps to the start and the cycle begins
                // again. The loop runs until Stop or Reset removes the end actions.
                _Anchor.Position = (_StartAnchor?.GetAbsolutePosition() ?? Vector2.Zero) + StartPosition;
                Animate();
            }, true);
            _Hand.Restart();
            // Listeners hear HandEndReached as soon as the end is reached, before the backward
            // animation has played.
            foreach (IDragHandListener l in Listeners.ToList())
            {
                l.HandEndReached();
            }
        }

        public void Start()
        {
            // Cancelling first drops any timer or tween from an earlier run, so restarting does
            // not leave two movements driving the anchor.
            _Tweener.Cancel();
            _Anchor.Position = (_StartAnchor?.GetAbsolutePosition() ?? Vector2.Zero) + StartPosition;
            if (_SmokeEffect != null)
            {
                _SmokeEffect.Position = _Anchor.GetAbsolutePosition() + _SmokeOffset;
                _SmokeEffect.Visible = true;
                _SmokeEffect.Restart();
            }
            Animate();
            foreach (IDragHandListener l in Listeners.ToList())
            {
                l.HandStarted();
            }
        }

        public void Stop()
        {
            // Unlike Reset, Stop leaves the anchor where it is, shows the smoke there and notifies
            // listeners. Removing the end actions ends the Animate/ReachedEnd loop.
            _Hand.Visible = false;
            _Hand.RemoveEndActions();
            _Tweener.Cancel();
            if (_SmokeEffect != null)
            {
                _SmokeEffect.Position =  _Anchor.GetAbsolutePosition() + _SmokeOffset;
                _SmokeEffect.Visible = true;
                _SmokeEffect.Restart();
            }
            foreach (IDragHandListener l in Listeners.ToList())
            {
                l.HandStopped();
            }
        }

        public void Reset()
        {
            // Reset returns to the start quietly: it hides the smoke instead of playing it and
            // notifies no listeners.
            _Anchor.Position = (_StartAnchor?.GetAbsolutePosition() ?? Vector2.Zero) + StartPosition;
            _Hand.Visible = false;
            _Hand.RemoveEndActions();
            _Tweener.Cancel();
            if (_SmokeEffect != null)
            {
                _SmokeEffect.Visible = false;
                _SmokeEffect.Restart();
            }
        }

        public void RegisterListener(IDragHandListener listener)
        {
            // Duplicates are ignored, so each listener hears each event once.
            if (Listeners.Contains(listener))
            {
                return;
            }
            Listeners.Add(listener);
        }

        public void DeregisterListener(IDragHandListener listener)
        {
            // Removing a listener that was never registered does nothing.
            if (!Listeners.Contains(listener))
            {
                return;
            }
            Listeners.Remove(listener);
        }

        public override void Dispose()
        {
            base.Dispose();
            // The anchor this object moves is disposed after the base has disposed the child
            // objects.
            _Anchor.Dispose();
        }
    }
}
