/*
 * Builds a per-frame offset table from package keys shaped FrameData-frame-controller-parameter
 * and applies it to an animation through frame actions. Only the Offset controller is read. Its
 * Vector2 is fetched by the key without the parameter part, and a repeated frame overwrites the
 * earlier entry.
 */
using HF12.Stage3.Interfaces;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using OpenTK;
using System;
using System.Collections.Generic;
using System.Linq;

namespace HF12.Stage3.Objects
{
    [ObjectTag("HF12AnimData")]
    public sealed class HF12AnimData : CustomObject, IAnimFrameData
    {
        private readonly Dictionary<int, Vector2> _OffsetData = new Dictionary<int, Vector2>();

        public HF12AnimData(ParsedPackage package) : base(package)
        {
            foreach (var keyValuePair in package.Values.Where(s => s.Item1.StartsWith("FrameData")).ToArray())
            {
                // Each key needs at least four dash-separated parts with a numeric second part, or
                // the indexing or int.Parse throws; "FrameData-3-Offset-X" gives frame 3 and reads
                // "FrameData-3-Offset".
                string[] noid = keyValuePair.Item1.Split(new char[]{'-'});
                string prefix = noid[0]; //FrameData
                int frame = int.Parse(noid[1]);
                string controller = noid[2]; //Offset
                string parameter = noid[3];

                switch (controller)
                {
                    case "Offset":
                        var data = package.GetValue<Vector2>($"{prefix}-{frame}-{controller}");
                        if (!_OffsetData.ContainsKey(frame))
                            _OffsetData.Add(frame, data);
                        else
                        {
                            _OffsetData[frame] = data;
                        }
                        break;
                }
            }
        }

        public void SetFrameData(AnimSprite anim, int frameIndex)
        {
            // The dictionary is read inside the action, so every frame passed here needs an Offset
            // entry by the time that action runs.
            anim.AddFrameAction(frameIndex, anim1 =>
            {
                anim.Offset = _OffsetData[frameIndex];
            }, true);
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            
        }
    }
}
