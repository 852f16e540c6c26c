/*
 * A single wheel light. SetEnabled shows or hides the child glow sprite named by the object's name
 * plus "-LightBulbGlow", and nothing else changes. Update and ConfigChanged do no work, so the
 * glow stays as last set until the owning wheel calls SetEnabled again.
 */
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Core.Interfaces.UI.Components;
using System.Collections.Generic;

namespace CALLANIX.Modules.UI.TopBar.Components.Wheel
{
    [ObjectTag("BonusWheelLight")]
    public sealed class WheelNode : CustomObject, IUIComponent
    {
        private readonly Sprite _Glow;

        public WheelNode(ParsedPackage package) : base(package, true, false)
        {
            _Glow = Get<Sprite>(Name + "-LightBulbGlow");
        }

        public override void Update(System.TimeSpan timeSinceLastUpdate)
        {
            
        }

        public void SetEnabled(bool toEnable)
        {
            _Glow.Visible = toEnable;
        }

        public void ConfigChanged(Dictionary<string, object> data)
        {

        }
    }
}
