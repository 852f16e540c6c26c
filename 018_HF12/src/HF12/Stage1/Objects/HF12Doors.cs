/*
 * Animates two doors that bang shut and bounce back several times, then open, hide, and invoke a
 * completion callback. Start registers frame actions on the left door. Reaching frame 3 calls
 * OnDoorHit, which either reverses both animations or lets them run on to their end. Reaching
 * frame 0 on the way back calls OnDoorShut, which waits a random time and replays both forward.
 * The left door drives all timing; the right door only follows its frame-rate changes and
 * restarts.
 */
using System;
using Core.Interfaces.Core.Audio;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;

namespace HF12.Stage1.Objects
{
    [ObjectTag("HF12Doors")]
    public sealed class HF12Doors : CustomObject
    {
        private readonly AnimSprite _LeftDoor;
        private readonly AnimSprite _RightDoor;
        private readonly ISoundEffect _DoorOpeningSfx;
        private readonly ISoundEffect _DoorHitSfx;

        private readonly Tweener _Tweener = new Tweener(true);
        private readonly Random _Rnd = new Random(Environment.TickCount);
        /// <summary>
        /// Count of hits that reverse the doors before the opening hit.
        /// </summary>
        private readonly int _MaxHits;
        private readonly float _OpenCompleteDelay;
        /// <summary>
        /// Random pause in milliseconds after the doors shut; Random.Next excludes the maximum, so
        /// 200 and 500 give 200 to 499.
        /// </summary>
        private readonly int _HitDelayMin, _HitDelayMax;

        private int _NumHits;
        private int _NumberOfFrames;

        private Action _OnComplete;

        public HF12Doors(ParsedPackage package) : base(package, true, false)
        {
            _LeftDoor = Get<AnimSprite>("HF12LDoor");
            _RightDoor = Get<AnimSprite>("HF12RDoor");
            _DoorOpeningSfx = Get<ISoundEffect>("HF12DoorOpeningSfx");
            _DoorHitSfx = Get<ISoundEffect>("HF12DoorHitSfx");
            _MaxHits = GetValue<int>("MaxHits");
            _OpenCompleteDelay = GetValue<float>("OpenCompleteDelay");
            _HitDelayMin = GetValue<int>("MinHitDelay");
            _HitDelayMax = GetValue<int>("MaxHitDelay");
        }

        /**
         * Starts the door animation; onComplete is invoked once the doors have opened
         */
        public void Start(Action onComplete)
        {
            _OnComplete = onComplete;
            // Frame 3 marks the hit and frame 0 the shut pose; OnDoorShut registers both actions
            // again before every replay.
            _LeftDoor.AddFrameAction(3, OnDoorHit, true);
            _LeftDoor.AddFrameAction(0, OnDoorShut, true);
            _RightDoor.Restart();
            _LeftDoor.Restart();
        }

        /*
         * Called when the doors hit. The animation is reversed until the maximum number of hits is reached,
         * then the doors open and _OnComplete Action is called after a delay
         */
        private void OnDoorHit(AnimSprite anim)
        {
            _DoorHitSfx.Play();
            // The count is checked before it is incremented, so with MaxHits 2, hits one and two
            // bounce the doors back and the third opens them.
            if (_NumHits >= _MaxHits)
            {
                _DoorOpeningSfx.Play();
                // Completion waits for the left door's forward run to end plus OpenCompleteDelay
                // seconds; the _Disposed check keeps a late callback away from disposed sprites.
                _LeftDoor.AddEndAction(anim2 => new TimedCallback(TimeSpan.FromSeconds(_OpenCompleteDelay), () =>
                {
                    if (_Disposed)
                        return;
                    _LeftDoor.Visible = false;
                    _RightDoor.Visible = false;
                    _OnComplete?.Invoke();
                }), true);
                // Holds both doors on their final frame once the forward run ends.
                _LeftDoor.EndBehaviour = AnimSprite.EndAnimBehaviour.STOP_AT_END;
                _RightDoor.EndBehaviour = AnimSprite.EndAnimBehaviour.STOP_AT_END;
            }
            else
            {
                // A negative frame rate plays the animation backwards toward frame 0, where
                // OnDoorShut fires; Math.Abs gives the right sign whatever the current rate.
                _LeftDoor.Fps = -Math.Abs(_LeftDoor.Fps);
                _RightDoor.Fps = -Math.Abs(_RightDoor.Fps);
            }

            _NumHits++;
        }

        /*
         * Called when the doors are shut; restarts them after a random delay.
         */
        private void OnDoorShut(AnimSprite anim)
        {
            new TimedCallback(TimeSpan.FromMilliseconds(_Rnd.Next(_HitDelayMin, _HitDelayMax)), () =>
            {
                if (_Disposed)
                    return;
                // Positive rates make the restarted doors swing forward again toward the frame 3
                // hit.
                _LeftDoor.Fps = Math.Abs(_LeftDoor.Fps);
                _RightDoor.Fps = Math.Abs(_RightDoor.Fps);
                _LeftDoor.AddFrameAction(3, OnDoorHit, true);
                _LeftDoor.AddFrameAction(0, OnDoorShut, true);
                _LeftDoor.Restart();
                _RightDoor.Restart();
            });
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {

        }

        public override void Dispose()
        {
            base.Dispose();
            // Cleared so no completion runs after disposal, alongside the _Disposed checks in
            // pending callbacks.
            _OnComplete = null;
            _Tweener.Cancel();
            _Tweener.Dispose();
        }
    }
}
