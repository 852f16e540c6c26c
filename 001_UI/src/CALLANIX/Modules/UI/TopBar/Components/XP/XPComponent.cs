/*
 * Shows the player's level and XP progress in the top bar. It switches between a standard bar and
 * icon and a prestige set made of a plus bar, a plus icon and a small icon. The prestige flag is
 * stored as a DataManager game value: the constructor reads it back and every SetPrestige writes
 * it. AnimatePrestige slides the anchor out, swaps the visible set while it is hidden, then slides
 * it back. SetDisplayLevel and ResetBar feed both bars, while IncreaseXP feeds only the bar for
 * the current mode. The VIP bar and icon are hidden at construction and not touched again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using CALLANIX.Modules.UI.TopBar.Components.XP.Default;
using CALLANIX.Modules.UI.TopBar.Components.XP.VIP;
using Core.Data;
using Core.Data.Server.User;
using Core.Interfaces.UI.Components;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using OpenTK;
using CALLANIX.Modules.UI.TopBar.Components.XP.XPPlus;

namespace CALLANIX.Modules.UI.TopBar.Components.XP
{
    [ObjectTag("XPComponent")]
    public sealed class XpComponent : CustomObject, IXpComponent
    {
        /// <summary>
        /// Only SetDisplayLevel sets this, clamped to zero or more; it stays 0 until that is
        /// called.
        /// </summary>
        public long Level { get; private set; }

        /// <summary>
        /// Read from the package. The anchor moves between the hide and show offsets, and each leg
        /// of the slide takes _TravelTime.
        /// </summary>
        private readonly Anchor _XpAnchor;
        private readonly Vector2 _HideOffset;
        private readonly Vector2 _ShowOffset;
        private readonly float _TravelTime;

        /// <summary>
        /// Any child may be null when the layout lacks it, so every use is null-checked.
        /// </summary>
        private readonly XPBar _XPBar;
        private readonly XPIcon _XPIcon;

        private readonly XPPlusBar _XPPBar;
        private readonly XPPlusIcon _XPPIcon;
        private readonly XPIconSmall _XPIconSmall;
        private readonly VIPBar _VipBar;
        private readonly VIPIcon _VipIcon;

        /// <summary>
        /// Assigning this directly changes no visibility and saves nothing; SetPrestige does both.
        /// </summary>
        public bool IsPrestiged { get; set; }

        /// <summary>
        /// The game-value key that keeps the prestige flag across constructions.
        /// </summary>
        private const string WasPrestigedVisualID = "PrestigedVisualID";

        public void SetPrestige(bool active)
        {
            IsPrestiged = active;

            Kraken.Core.GameLogic.DataManager.SetGameValue(WasPrestigedVisualID, IsPrestiged);
            // The standard bar and icon are hidden only when a plus bar exists, so a layout
            // without one keeps them visible even while prestiged.
            if (_XPPBar != null)
            {
                if (_XPBar != null)
                    _XPBar.Visible = !IsPrestiged;
                if (_XPIcon != null)
                    _XPIcon.Visible = !IsPrestiged;
            }

            if (_XPPBar != null)
                _XPPBar.Visible = IsPrestiged;
            if (_XPPIcon != null)
                _XPPIcon.Visible = IsPrestiged;
            if (_XPIconSmall != null)
                _XPIconSmall.Visible = IsPrestiged;
        }

        public void AnimatePrestige(bool active, Action<IXpComponent> onComplete = null, bool force = false)
        {
            // When the state is already as asked, nothing happens and onComplete is never called.
            if (IsPrestiged == active)
                return;

            _Tweener.TargetCancelAndComplete(_XpAnchor);

            // With force, the swap is immediate with no slide, and onComplete runs before this
            // method returns.
            if (force)
            {
                SetPrestige(active);
                onComplete?.Invoke(this);
            }
            else
            {
                // The swap happens in the middle of the slide, while the anchor sits at the hide
                // offset; onComplete waits for the slide back.
                _Tweener.Tween(_XpAnchor, new {Offset = _HideOffset}, _TravelTime).OnComplete(() =>
                {
                    SetPrestige(active);

                    _Tweener.Tween(_XpAnchor, new {Offset = _ShowOffset}, _TravelTime).OnComplete(() =>
                    {
                        onComplete?.Invoke(this);
                    });
                });
            }
        }

        private readonly Kraken.Core.Graphics.Glide.Tweener _Tweener = new Kraken.Core.Graphics.Glide.Tweener();

        public XpComponent(ParsedPackage package)
            : base(package)
        {
            // Values are read first, then children are found, and SetPrestige comes last because
            // it needs the children.
            _XpAnchor = Anchor.GetAnchorByName(GetValue<string>("AnchorName"));
            _HideOffset = GetValue<Vector2>("HideOffset");
            _ShowOffset = GetValue<Vector2>("ShowOffset");
            _TravelTime = GetValue<float>("TravelTime");

            _XPBar = Get<XPBar>();
            _XPIcon = Get<XPIcon>();

            _VipBar = Get<VIPBar>();
            _VipIcon = Get<VIPIcon>();
            if (_VipBar != null)
                _VipBar.Visible = false;
            if (_VipIcon != null)
                _VipIcon.Visible = false;

            _XPPIcon = Get<XPPlusIcon>();
            _XPPBar = Get<XPPlusBar>();
            _XPIconSmall = Get<XPIconSmall>();

            // With no saved value, the flag is false, and SetPrestige then stores that false.
            var isPrestigedVal = Kraken.Core.GameLogic.DataManager.GetGameValue(WasPrestigedVisualID);
            var isPrestiged = false;
            if (isPrestigedVal != null)
                isPrestiged = (bool) isPrestigedVal;

            SetPrestige(isPrestiged);
        }

        public void SetEnabled(bool toEnable)
        {
        }

        public void ConfigChanged(Dictionary<string, object> data)
        {
        }

        public void SetDisplayLevel(UserProgressionData progressionData, bool playSplash = true)
        {
            // The clamp changes only Level and the standard bar. The text below shows the raw
            // level, so a level of -1 displays "-1" while Level is 0.
            Level = progressionData.Level.Clamp(0, long.MaxValue);
            _XPBar?.SetLevel(Level);
            _XPPBar?.SetLevel(progressionData.PrestigeLevel);


            var textObj = Get<TextPrinter>();
            if (textObj != null)
                textObj.Text =
                    progressionData.Level.ToString(CultureInfo.InvariantCulture);
        }

        public void IncreaseXP(long xp)
        {
            // XP goes to the plus bar only while prestiged and the bar exists; otherwise it goes
            // to the standard bar.
            if (IsPrestiged && _XPPBar != null)
            {
                _XPPBar?.IncreaseXp(xp);
            }
            else
            {
                _XPBar?.IncreaseXp(xp);
            }
        }

        /// <summary>
        /// Both bars are reset whatever the mode, each filled to total minus remaining. For
        /// example, XpPerLevel 1000 with XpRemaining 250 gives 750 of 1000.
        /// </summary>
        public void ResetBar(UserProgressionData progressionData)
        {
            _XPPBar?.ResetBar(progressionData.PrestigeXPTotal - progressionData.PrestigeXPRemaining,
                progressionData.PrestigeXPTotal);
            _XPBar?.ResetBar(progressionData.XpPerLevel - progressionData.XpRemaining, progressionData.XpPerLevel);
        }
        
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }
    }
}
