/*
 * Reads per-frame offset vectors from a parsed package into a table keyed by frame index. Once a
 * sprite is supplied through SetAnim, it registers a frame action on that sprite for each frame,
 * and each action sets the sprite's Offset from the table. SetAnim must be called before the
 * parameterless SetFrameData, because that method reads the stored sprite.
 */
using Core.Interfaces.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using OpenTK;
using System;
using System.Collections.Generic;
using System.Linq;

// ReSharper disable once CheckNamespace
namespace Core.Common.Objects.Data {
    [ObjectTag("OffsetAnimData")]
    public sealed class OffsetAnimData : CustomObject, IAnimFrameData {
        private readonly Dictionary<int, Vector2> _OffsetData = new Dictionary<int, Vector2>();

        private AnimSprite _Anim;

        public OffsetAnimData(ParsedPackage package) : base(package, true) {
            // Each matching key must have at least four '-'-separated parts with an integer second
            // part, or the indexing or int.Parse throws. For example, a key with parts FrameData,
            // 3, Offset, X yields frame 3 with format Offset.
            foreach (System.Tuple<string, object> value in package.Values.Where(s => s.Item1.StartsWith("FrameData")).ToArray()) {
                // Split the name to break down the components
                string[] splitItem = value.Item1.Split('-');
                string animGroup = splitItem[0];
                int frameId = int.Parse(splitItem[1]);
                string format = splitItem[2];
                string suffix = splitItem[3];

                // Only the Offset format is stored; keys with any other format are skipped.
                switch(format) {
                    case "Offset":
                        Vector2 offset = package.GetValue<Vector2>($"{animGroup}-{frameId}-{format}");
                        // A later key for the same frame overwrites the earlier offset instead of
                        // failing on a duplicate add.
                        if (!_OffsetData.ContainsKey(frameId)) {
                            _OffsetData.Add(frameId, offset);
                        }
                        else {
                            _OffsetData[frameId] = offset;
                        }
                        break;
                }
            }
        }

        public void SetAnim(AnimSprite anim) {
            _Anim = anim;
        }

        public void SetFrameData() {
            for (int i = 0; i < Math.Max(_Anim.UpperFrameBound, _Anim.LowerFrameBound); i++) {
                // The loop variable is copied because a for variable is shared by every lambda;
                // without the copy, each action would read the value the loop ended on.
                int j = i;
                _Anim.AddFrameAction(i, anim1 => {
                    _Anim.Offset = _OffsetData[j];
                }, false);
            }
        }

        [Obsolete("Use SetAnim() and parameter-less SetFrameData() instead")]
        public void SetFrameData(AnimSprite anim, int frameIndex) {
            int arrayIndex = frameIndex;
            anim.AddFrameAction(frameIndex, anim1 => {
                anim1.Offset = _OffsetData[arrayIndex];
            }, false);
        }

        /// <summary>
        /// There is no per-frame work; offsets are applied only through the frame actions.
        /// </summary>
        public override void Update(TimeSpan timeSinceLastUpdate) {
        }
    }
}
