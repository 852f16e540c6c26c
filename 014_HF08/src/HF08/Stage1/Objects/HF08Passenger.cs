/*
 * Slides an anchor from MoveFrom to MoveTo over MoveDuration seconds. The passenger animation is
 * shown and played while the tween runs, then hidden and stopped at the end, which also sets
 * IsComplete. Reset cancels the tween and puts the anchor, the animation frame and the flag back
 * to their starting values so Run can play again.
 */
using HF08.Stage1.Interfaces;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using OpenTK;
using System;
using System.Linq;
using Core.Interfaces.Core;
using Kraken.Core.Interfaces;

namespace HF08.Stage1.Objects
{
    [ObjectTag("HF08Passenger")]
    public class HF08Passenger : CustomObject, IPassenger
    {
        private readonly Tweener _Tweener = new Tweener(true);
        private readonly Anchor _Anchor;
        private readonly AnimSprite _Anim;
        private readonly Vector2 _MoveFrom;
        private readonly Vector2 _MoveTo;
        private readonly float _RunTimeInSeconds;

        public HF08Passenger(ParsedPackage package) : base(package)
        {
            _MoveFrom = GetValue<Vector2>("MoveFrom");
            _MoveTo = GetValue<Vector2>("MoveTo");
            _RunTimeInSeconds = GetValue<float>("MoveDuration");
            _Anchor = Get<Anchor>();
            // The anchor is placed at the start position at construction, so the passenger sits at
            // MoveFrom before Run is called.
            _Anchor.Offset = _MoveFrom;
            // LINQ First throws if no sprite name starts with the prefix, and the cast throws if
            // the match is not an AnimSprite.
            _Anim = (AnimSprite) GetAll<Sprite>().First(s => s.Name.StartsWith("HF08PassengerAnim"));
        }

        public bool IsComplete { get; private set; }

        public void Run()
        {
            // The animation starts in OnBegin, when the tween actually begins, not at the moment
            // Run is called.
            _ = _Tweener.Tween(_Anchor, new {Offset = _MoveTo}, _RunTimeInSeconds).OnBegin(() =>
                {
                    _Anim.Visible = true;
                    _Anim.Playing = true;
                })
                .OnComplete(() =>
                {
                    _Anim.Visible = false;
                    _Anim.Playing = false;
                    // Set only after the whole move has finished.
                    IsComplete = true;
                });
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        public void Reset()
        {
            _Tweener.Cancel();
            IsComplete = false;
            _Anim.Playing = false;
            // After Reset the first frame is visible but not playing, which differs from the
            // hidden state left at the end of Run.
            _Anim.Visible = true;
            _Anim.CurrentFrame = 0;
            _Anchor.Offset = _MoveFrom;
        }

        public override void Dispose()
        {
            base.Dispose();
            _Tweener.Cancel();
            _Tweener.Dispose();
            _Anim.Dispose();
        }
    }
}
