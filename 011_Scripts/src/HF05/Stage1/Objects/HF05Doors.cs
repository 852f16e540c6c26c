/*
 * Plays an intro in which two animated doors bang shut twice and swing open on the third hit,
 * while a sign spins and then drops away. Start stores the completion callback, hooks frame 3 of
 * the left door to OnDoorHit and frame 0 to OnDoorShut, and restarts both doors. OnDoorHit
 * reverses the doors back to frame 0, where OnDoorShut waits a random pause and replays them. On
 * the third hit the doors stop at their last frame, and 0.75 seconds later everything is hidden
 * and the callback runs.
 */
using System;
using Core.Interfaces.Core.Audio;
using HF05.Stage1.Interfaces;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using OpenTK;

namespace HF05.Stage1.Objects
{
    [ObjectTag("HF05Doors")]
    public class HF05Doors : CustomObject, IIntro
    {
        private readonly AnimSprite _LeftDoor;
        private readonly AnimSprite _RightDoor;
        private readonly Sprite _Sign;

        private readonly ISoundEffect _DoorOpeningSfx;
        private readonly ISoundEffect _DoorHitSfx;
        
        private readonly Tweener _Tweener = new Tweener();

        /// <summary>
        /// Counts hits seen so far. Values 0 and 1 reverse the doors; value 2 opens them, so the
        /// third hit is the one that opens.
        /// </summary>
        private int _NumHits;
        
        int _NumberOfFrames = 0;
        private Action _OnComplete;
        private Random _Rnd = new Random(Environment.TickCount);
        
        public HF05Doors(ParsedPackage package) : base(package)
        {
            _LeftDoor = Get<AnimSprite>("HF05LDoor");
            _RightDoor = Get<AnimSprite>("HF05RDoor");
            _Sign = Get<Sprite>("HF05DoorSign");
            _DoorOpeningSfx = Get<ISoundEffect>("HF05DoorOpeningSfx");
            _DoorHitSfx = Get<ISoundEffect>("HF05DoorHitSfx");
        }

        public void Start(Action onComplete)
        {
            _OnComplete = onComplete;

            // Only the left door carries frame actions. The right door is given the same rate and
            // restarts, so it moves alongside it.
            _LeftDoor.AddFrameAction(3, OnDoorHit, true);
            _LeftDoor.AddFrameAction(0, OnDoorShut, true);
            _RightDoor.Restart();
            _LeftDoor.Restart();

            if (_Sign != null)
            {
                var dur = 2.0f;
                // Turns the sign by -π/2 radians over 2 seconds with an elastic settle.
                _Tweener.Tween(_Sign, new { Rotation = (float)(-Math.PI / 2) }, dur, 0, true).Ease(Ease.ElasticOut);

                new TimedCallback(TimeSpan.FromSeconds(1.0f), () =>
                {
                    // The timer can outlive this object, so the callback stops here once it is
                    // disposed.
                    if (_Disposed)
                    {
                        return;
                    }

                    // One second into the spin, slides the sign 1080 units further down over 0.4
                    // seconds.
                    _Tweener.Tween(_Sign, new { Offset = _Sign.Offset + new Vector2(0, 1080f) },
                            0.4f, 0);
                });
            }
        }

        private void OnDoorHit(AnimSprite anim)
        {
            _DoorHitSfx.Play();
            
            if (_NumHits >= 2)
            {
                _DoorOpeningSfx.Play();
                // This end action fires when the opening run reaches its last frame, because the
                // end behaviour is switched to stop there just below.
                _LeftDoor.AddEndAction(anim2 =>
                    {
                        new TimedCallback(TimeSpan.FromSeconds(0.75f), () =>
                        {
                            if (_Disposed)
                            {
                                return;
                            }

                            _LeftDoor.Visible = false;
                            _RightDoor.Visible = false;
                            _Sign.Visible = false;
                            _OnComplete?.Invoke();
                        });
                    }, 
                    true);
               
                _LeftDoor.EndBehaviour = AnimSprite.EndAnimBehaviour.STOP_AT_END;
                _RightDoor.EndBehaviour = AnimSprite.EndAnimBehaviour.STOP_AT_END;
            }
            else
            {
                // Negating the rate plays both doors backwards from the hit frame to frame 0,
                // which triggers OnDoorShut.
                _LeftDoor.Fps = -_LeftDoor.Fps;
                _RightDoor.Fps = -_RightDoor.Fps;   
            }

            _NumHits++;
        }

        private void OnDoorShut(AnimSprite anim)
        {
            // Random.Next excludes its upper bound, so the pause before the next slam is 250 to
            // 749 ms.
            new TimedCallback(TimeSpan.FromMilliseconds(_Rnd.Next(250,750)), () =>
            {
                if (_Disposed)
                {
                    return;
                }

                // Restores the forward rate that OnDoorHit negated and registers both frame
                // actions again before replaying.
                _LeftDoor.Fps = 24;
                _RightDoor.Fps = 24;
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

            _OnComplete = null;
            _Tweener.Cancel();
            _Tweener.Dispose();
        }
    }
}
