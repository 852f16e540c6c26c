/*
 * Object tagged VIPIconSmall. It is built only through the base CustomObject constructor and does
 * nothing on Update.
 */
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Graphics.Sprites.Effects;
using System;

namespace CALLANIX.Modules.UI.TopBar.Components.XP.VIP
{
    [ObjectTag("VIPIconSmall")]
    public class VIPIconSmall : CustomObject
    {
        public VIPIconSmall(ParsedPackage package) : base(package, true, false)
        {
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }
    }
}
