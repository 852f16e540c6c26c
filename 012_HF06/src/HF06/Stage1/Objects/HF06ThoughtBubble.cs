/*
 * Shows a thought bubble that fades in a chain of bubble sprites and then a picture of the
 * requested bottle, and reports when the chain is done. StopBottle cuts any running fade short and
 * hides everything.
 */
using System;
using System.Linq;
using Kraken.Core.Assets;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Interfaces;
using HF06.Stage1.Interfaces.ThoughtBubble;

namespace HF06.Stage1.Objects
{
    [ObjectTag("HF06ThoughtBubble")]
    public sealed class HF06ThoughtBubble : CustomObject, IThoughtBubble
    {
        readonly Sprite[] _ThoughtBubbles;
        readonly Sprite _BottleSprite;
        readonly Tweener _Tweener;

        readonly string _BottleFolder;
        readonly string _BottleFormat;

        public HF06ThoughtBubble(ParsedPackage package) : base(package)
        {
            // Bubble sprites must be named Name-Bubble-0 through Name-Bubble-(n-1); the number
            // picks the array slot, and a name without a whole number after the prefix makes
            // int.Parse throw.
            var bubbles = GetAll<Sprite>(s => s.Name.StartsWith(Name + "-Bubble")).ToArray();
            _ThoughtBubbles = new Sprite[bubbles.Length];
            foreach (var bubble in bubbles)
            {
                var bubbleIndex = int.Parse(bubble.Name.Replace(Name + "-Bubble-", ""));
                _ThoughtBubbles[bubbleIndex] = bubble;
            }

            _BottleSprite = Get<Sprite>(s => s.Name.Equals(Name + "-RequiredBottle"));
            _BottleFolder = GetValue<string>("BottleFolder");
            _BottleFormat = GetValue<string>("BottleFormat");
            _Tweener = new Tweener();
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        Texture GetBottleTexture(int bottleID)
        {
            // Bottle ids start at zero but the file numbers start at one, so bottle 0 loads the
            // name BottleFormat gives for 1.
            return TextureManager.GetTexture(_BottleFolder + "/" + string.Format(_BottleFormat, bottleID + 1) + ".png");
        }

        public void ShowBottle(int bottleID, Action<int> bottleShown)
        {
            const float tweenSeconds = 0.8f;
            const float tweenIntervalSeconds = 0.1f;

            _BottleSprite.Texture = GetBottleTexture(bottleID);
            for (var i = 0; i < _ThoughtBubbles.Length; i++)
            {
                var bubble = _ThoughtBubbles[i];
                bubble.Visible = true;
                bubble.Alpha = 0;
                // Each bubble fades in over 0.8 s, starting 0.1 s after the one before. With 3
                // bubbles, the last starts at 0.2 s and ends at 1.0 s.
                var tween = _Tweener.Tween(bubble, new {Alpha = 1}, tweenSeconds, i * tweenIntervalSeconds);

                if (i == _ThoughtBubbles.Length - 1)
                {
                    _BottleSprite.Visible = true;
                    _BottleSprite.Alpha = 0;
                    // The bottle fades in alongside the last bubble.
                    _Tweener.Tween(_BottleSprite, new {Alpha = 1}, tweenSeconds, i * tweenIntervalSeconds);

                    // The callback is tied to the last bubble's tween, so with no bubble sprites
                    // it never fires and the bottle stays hidden.
                    tween.OnComplete(() => { bottleShown?.Invoke(bottleID); });
                }
            }
        }

        public void StopBottle()
        {
            // Finishes all running tweens before hiding, so no fade is left to make the sprites
            // visible again.
            _Tweener.CancelAndComplete();
            _BottleSprite.Visible = false;

            foreach (var bubble in _ThoughtBubbles)
            {
                bubble.Visible = false;
            }
        }
    }
}
