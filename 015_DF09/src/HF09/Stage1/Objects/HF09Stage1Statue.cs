/*
 * Presents the statue: it swaps between a normal and a glowing sprite, and on each hit it plays a
 * sound and restarts a sparks animation. The sound is chosen at random from all sounds whose names
 * start with the statue's hit prefix, never repeating the previous one.
 */
using System.Linq;
using Core.Interfaces;
using Core.Interfaces.Interaction;
using HF09.Stage1.Interfaces;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using System;
using Core.Common.Objects;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Audio;
using Kraken.Core.Graphics.Glide;

namespace HF09.Stage1.Objects
{
    [ObjectTag("HF09Stage1Statue")]
    public sealed class HF09Stage1Statue : CustomObject, IStage1Statue
    {
        private readonly Sprite _Main;
        private readonly Sprite _Glow;
        private readonly ISoundEffect[] _HitEffects;
        private int _PreviousHitEffectIndex;
        private readonly Random _Random;
        private readonly AnimSprite _Sparks;
        public HF09Stage1Statue(ParsedPackage package) : base(package)
        {
            // Exposes the parent anchor so other objects can position relative to the statue.
            Anchor = ParentAnchor;
            _Main = Get<Sprite>($"{Name}-Main");
            _Glow = Get<Sprite>($"{Name}-Glow");
            _HitEffects = GetAll<ISoundEffect>(s => s.Name.StartsWith($"{Name}-HitSfx")).ToArray();
            _Random = new Random(Environment.TickCount);
            _Sparks = Get<AnimSprite>($"{Name}-Sparks");
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            
        }

        public Anchor Anchor { get; set; }

        public void SetIdle(bool active)
        {
            
        }

        public void SetGlow(bool active)
        {
            _Main.Visible = !active;
            _Glow.Visible = active;
        }

        public void StatueHit()
        {
            // Adds a random step from 1 to n-1 to the previous index, so with several sounds the
            // same one never plays twice in a row. For example, with n = 3 and previous 0, Next(2)
            // gives 0 or 1, so the index becomes 1 or 2.
            _PreviousHitEffectIndex = (_PreviousHitEffectIndex + _Random.Next(_HitEffects.Length - 1) + 1) %
                                      _HitEffects.Length;
            _HitEffects[_PreviousHitEffectIndex].Play();
            

            // Sparks are restarted on every hit, so a hit during a running animation starts it
            // over.
            _Sparks.Playing = true;
            _Sparks.Restart();
            _Sparks.Visible = true;
        }

        public void Reset()
        {
            // Returns to the plain sprite with sparks hidden, matching SetGlow(false).
            _Main.Visible = true;
            _Glow.Visible = false;
            _Sparks.Visible = false;
            _Sparks.Playing = false;

        }
    }
}
