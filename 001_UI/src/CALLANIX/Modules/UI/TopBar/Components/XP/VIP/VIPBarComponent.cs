/*
 * Object tagged VIPBar. Its constructor only hands the package to the base CustomObject, and its
 * Update does nothing, so all its work happens in that base constructor.
 */
using Core.Common.Objects.Shaders;
using Core.Common.Scenes;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Graphics.Sprites.Effects;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using System;

namespace CALLANIX.Modules.UI.TopBar.Components.XP.VIP
{
    [ObjectTag("VIPBar")]
    public sealed class VIPBar : CustomObject
    {
        public VIPBar(ParsedPackage package) : base(package, true, false)
        {
            
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }
    }
}
