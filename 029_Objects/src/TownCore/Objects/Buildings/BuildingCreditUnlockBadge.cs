/*
 * Shows a credit unlock cost on a badge whose frame and three coins shimmer. The constructor finds
 * the child sprites and the text printer, reads the shimmer settings from the package, builds one
 * ShimmerShader for each of the four sprites and attaches it. SetUnlockCost writes the cost into a
 * configured format string. Dispose detaches every shader from its sprite before disposing it.
 */
using System;
using Core.Common.Helper;
using Core.Common.Objects.Shaders;
using Core.Interfaces.Towns.Objects.Buildings;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Shaders;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using Kraken.Core.Numbers;
using OpenTK;

namespace TownCore.Objects.Buildings
{
    [ObjectTag("BuildingCreditUnlockBadge")]
    public sealed class BuildingCreditUnlockBadge : CustomObject
    {
        private readonly Anchor _Anchor;

        private readonly Sprite _Base;
        private readonly Sprite _Frame;
        private readonly Sprite _Coin01;
        private readonly Sprite _Coin02;
        private readonly Sprite _Coin03;
        private readonly TextPrinter _CostText;

        /// <summary>
        /// Composite format string from the package; its {0} placeholder receives the cost
        /// formatted by SetUnlockCost.
        /// </summary>
        private readonly string _BaseText;

        private readonly ShimmerShader _FrameShimmerShader;
        private readonly ShimmerShader _Coin01ShimmerShader;
        private readonly ShimmerShader _Coin02ShimmerShader;
        private readonly ShimmerShader _Coin03ShimmerShader;

        public BuildingCreditUnlockBadge(ParsedPackage package)
            : base(package, true, false)
        {
            _Anchor = Anchor.GetAnchorByName(Name + "-Anchor");
            _Base = Get<Sprite>(Name + "-Base");
            // Unlike the sprites, the text printer is looked up by type only, not by a name built
            // from Name.
            _CostText = Get<TextPrinter>();
            _BaseText = GetValue<string>("BaseTextString");

            _Frame = Get<Sprite>(Name + "-Frame");
            _Coin01 = Get<Sprite>(Name + "-Coin01");
            _Coin02 = Get<Sprite>(Name + "-Coin02");
            _Coin03 = Get<Sprite>(Name + "-Coin03");

            string frameShimmerPath = GetValue<string>("FrameShimmerPath");
            string coin01ShimmerPath = GetValue<string>("Coin01ShimmerPath");
            string coin02ShimmerPath = GetValue<string>("Coin02ShimmerPath");
            string coin03ShimmerPath = GetValue<string>("Coin03ShimmerPath");
            // Thickness and the min/max timing are shared by all four shaders; the frame has its
            // own speed, while the three coins share one coin speed.
            float shimmerThickness = GetValue<float>("ShimmerThickness");
            float shimmerFrameSpeed = GetValue<float>("ShimmerSpeedFrame");
            float shimmerCoinSpeed = GetValue<float>("ShimmerSpeedCoin");
            int minTime = GetValue<int>("ShimmerMinTime");
            int maxTime = GetValue<int>("ShimmerMaxTime");

            _FrameShimmerShader = new ShimmerShader(_Frame, frameShimmerPath, shimmerThickness, shimmerFrameSpeed, minTime, maxTime);
            _Coin01ShimmerShader = new ShimmerShader(_Coin01, coin01ShimmerPath, shimmerThickness, shimmerCoinSpeed, minTime, maxTime);
            _Coin02ShimmerShader = new ShimmerShader(_Coin02, coin02ShimmerPath, shimmerThickness, shimmerCoinSpeed, minTime, maxTime);
            _Coin03ShimmerShader = new ShimmerShader(_Coin03, coin03ShimmerPath, shimmerThickness, shimmerCoinSpeed, minTime, maxTime);

            // Each sprite gets its own shader instance, so each one shimmers independently even
            // though most settings are shared.
            _Frame.SetCustomShader(_FrameShimmerShader);
            _Coin01.SetCustomShader(_Coin01ShimmerShader);
            _Coin02.SetCustomShader(_Coin02ShimmerShader);
            _Coin03.SetCustomShader(_Coin03ShimmerShader);
        }

        public void SetUnlockCost(long cost)
        {
            // "N0" adds group separators and drops decimals for the current culture, e.g. 1234567
            // becomes "1,234,567" under en-US, and the result replaces {0} in _BaseText.
            _CostText.Text = string.Format(_BaseText, cost.ToString("N0"));
        }

        /// <summary>
        /// No per-frame work is done here.
        /// </summary>
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        public override void Dispose()
        {
            base.Dispose();
            // Shaders are detached from the sprites first, so no sprite is left pointing at a
            // shader that has been disposed.
            _Frame.SetCustomShader(null);
            _Coin01.SetCustomShader(null);
            _Coin02.SetCustomShader(null);
            _Coin03.SetCustomShader(null);
            _FrameShimmerShader.Dispose();
            _Coin01ShimmerShader.Dispose();
            _Coin02ShimmerShader.Dispose();
            _Coin03ShimmerShader.Dispose();
        }
    }
}
