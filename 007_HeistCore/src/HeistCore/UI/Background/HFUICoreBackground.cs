/*
 * Switches a background between two sizes by sprite name, once in the constructor from the
 * package's "Large" value and again on each SetSize call. Each child sprite whose name ends in
 * "Large", or in "Small", is shown, and all others are hidden, so a sprite with neither suffix
 * stays hidden either way.
 */
using System;
using Core.Interfaces.Heist.UI;
using Core.Interfaces.Heist.UI.Back;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;

namespace HeistCore.UI.Background
{
    [ObjectTag("HFUICoreBackground")]
    public sealed class HFUICoreBackground : CustomObject, IHFUIBackground
    {
        #region IHFUIBackground
        public bool Active { get; set; }
        #endregion

        public HFUICoreBackground(ParsedPackage package)
            : base(package)
        {
            SetSize(GetValue<bool>("Large"));
        }

        public void SetSize(bool toLarge)
        {
            foreach (var back in GetAll<Sprite>(s => s != null))
            {
                back.Visible = back.Name.EndsWith(toLarge ? "Large" : "Small");
            }
        }

        public override void Update(TimeSpan timeSinceLastUpdate) { }
    }
}
