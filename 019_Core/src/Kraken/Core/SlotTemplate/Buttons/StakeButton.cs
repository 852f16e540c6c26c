using Kraken.Core.Assets;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using Kraken.Core.Platform;

namespace Kraken.Core.SlotTemplate.Buttons
{
    /// <summary>
    /// Provides a button for changing the stake, similar to a TaggedButton but managing an additional sprite for
    /// rendering the current stake for representation.
    /// </summary>
    public class StakeButton : Button
    {
        /// <summary>
        /// Overlay showing the current stake value on top of the button.
        /// </summary>
        public Sprite ShowStakeSprite { get; private set; }

        public override bool Visible
        {
            get { return base.Visible; }
            set
            {
                base.Visible = value;
                // The null guard covers any call made before the constructor body assigns the
                // sprite.
                if (ShowStakeSprite != null) ShowStakeSprite.Visible = value;
            }
        }

        public override float Alpha
        {
            get { return base.Alpha; }
            set
            {
                base.Alpha = value;
                if (ShowStakeSprite != null) ShowStakeSprite.Alpha = value;
            }
        }

        private readonly string _PathToStakeValue;

        /// <summary>
        /// Constructor for a new Stake Button
        /// </summary>
        /// <param name="defaultStake"></param>
        /// <param name="z"></param>
        /// <param name="showStakeZ"></param>
        /// <param name="pathToStakeGraphics"></param>
        /// <param name="changeStakeLit"></param>
        /// <param name="changeStakeOff"></param>
        /// <param name="changeStakeInactive"></param>
        /// <param name="showStakeContainer"></param>
        /// <param name="uniqueName"></param>
        public StakeButton(Currency defaultStake, string z, string showStakeZ, string pathToStakeGraphics = "Graphics/Buttons/Stakes", string changeStakeLit = "ChangeStake", string changeStakeOff = "ChangeStake_Off", string changeStakeInactive = "ChangeStake_Inactive", Container showStakeContainer = null, string uniqueName = null)
            : base(LayoutOrders.GetZValue(z), new Sprite(TextureManager.GetTexture(pathToStakeGraphics + "/" + changeStakeLit + ".png")){ Z = LayoutOrders.GetZValue(z)}, new Sprite(TextureManager.GetTexture(pathToStakeGraphics + "/" + changeStakeLit + ".png")){ Z = LayoutOrders.GetZValue(z)}, new Sprite(TextureManager.GetTexture(pathToStakeGraphics + "/" + changeStakeOff + ".png")){ Z = LayoutOrders.GetZValue(z) }, new Sprite(TextureManager.GetTexture(pathToStakeGraphics + "/" + changeStakeOff + ".png")){ Z = LayoutOrders.GetZValue(z)}, new Sprite(TextureManager.GetTexture(pathToStakeGraphics + "/" + changeStakeInactive + ".png")){ Z = LayoutOrders.GetZValue(z)}, null, uniqueName)
        {
            // Kept so UpdateStake can build stake texture paths in the same folder.
            _PathToStakeValue = pathToStakeGraphics;
            // The texture name comes from the stake's string form, so each stake needs a matching
            // file. With the defaults, a stake whose text is "25" loads
            // "Graphics/Buttons/Stakes/Stake_25.png".
            ShowStakeSprite = new Sprite(TextureManager.GetTexture(string.Format("{0}/Stake_{1}.png", pathToStakeGraphics, defaultStake))){ Z = LayoutOrders.GetZValue(showStakeZ), VerticalAlign = Sprite.VerticalAlignment.CENTER, HorizontalAlign = Sprite.HorizontalAlignment.CENTER};
            // Without a container, the sprite has no parent anchor and relies on its own position.
            if (showStakeContainer != null) ShowStakeSprite.ParentAnchor = showStakeContainer.CenterAnchor;
            // Added to the button so it is handled together with the button's other sprites.
            AddSprite(ShowStakeSprite);
        }

        /// <summary>
        /// Changes the graphics used and updates the stake show graphic to show new stake
        /// </summary>
        /// <param name="newStake"></param>
        public void UpdateStake(Currency newStake)
        {
            // Only the texture changes. Position, anchor and Z stay as set in the constructor.
            ShowStakeSprite.Texture = TextureManager.GetTexture(string.Format("{0}/Stake_{1}.png", _PathToStakeValue, newStake));
        }
    }
}
