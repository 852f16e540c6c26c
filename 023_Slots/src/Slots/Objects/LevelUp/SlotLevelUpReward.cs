/*
 * Shows a level-up reward for one newly unlocked slot: an icon, a frame, a label and an optional
 * town flag, all taken from a loaded package. The constructor looks up the child objects by this
 * object's Name plus a fixed suffix and collects every sprite once. IsRequired decides whether the
 * reward applies. SetData then fills in the textures from the first unlocked slot, so it should
 * only run after IsRequired has returned true. The scale and origin setters push their values to
 * the shared sprite list so all parts transform together.
 */
using System;
using System.Collections.Generic;
using Core.Common.Helper;
using Core.Data.Server.User;
using Core.Interfaces.Core;
using Core.Interfaces.Slots.LevelUp;
using Kraken.Core.Assets;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic;
using Kraken.Core.Layout;
using OpenTK;

namespace Slots.Objects.LevelUp
{
    [ObjectTag("SlotLevelUpReward")]
    public sealed class SlotLevelUpReward : CustomObject, ILevelUpReward
    {
        /// <summary>
        /// The flag and its frame may be missing from the package, so SetData null-checks both
        /// before using them.
        /// </summary>
        private readonly Sprite _Flag;
        private readonly Sprite _FlagFrame;
        private readonly Sprite _SlotGraphic;
        private readonly Sprite _SlotFrame;
        private readonly TextPrinter _SlotText;
        private Vector2 _Scale = Vector2.One;
        public Container RewardContainer { get; }

        /// <summary>
        /// Read once from the package and reapplied to the slot graphic at the end of every
        /// SetData, whatever texture was loaded.
        /// </summary>
        private readonly Vector2 _SlotSize;
        private Vector2 _ScaleOrigin;
        public Vector2 ScaleOrigin
        {
            get { return _ScaleOrigin; }
            // Only the graphic, its frame and the label get this origin; the flag sprites keep
            // their own, unlike SetWorldScaleOrigin, which reaches every sprite.
            set
            {
                _ScaleOrigin = value;
                _SlotGraphic.ScaleOrigin = value;
                _SlotFrame.ScaleOrigin = value;
                _SlotText.ScaleOrigin = value;
            }
        }

        private List<Sprite> _AllSprites;
        /// <summary>
        /// Reads back X only. For example, Scale = 2 followed by ScaleY = 0.5 stores (2, 0.5), and
        /// Scale still reads 2.
        /// </summary>
        public float Scale
        {
            get { return _Scale.X; }
            set { SetScale(new Vector2(value, value)); }
        }

        public float ScaleX
        {
            get { return _Scale.X; }
            set { SetScale(new Vector2(value, _Scale.Y)); }
        }

        public float ScaleY
        {
            get { return _Scale.Y; }
            set { SetScale(new Vector2(_Scale.X, value)); }
        }


        public SlotLevelUpReward(ParsedPackage package)
            : base(package, true)
        {
            _Flag = Get<Sprite>(Name + "Flag");
            _FlagFrame = Get<Sprite>(Name + "FlagFrame");
            _SlotSize = GetValue<Vector2>("SlotSize");
            _SlotGraphic = Get<Sprite>(Name + "Graphic");
            _SlotFrame = Get<Sprite>(Name + "Frame");
            _SlotText = Get<TextPrinter>(Name + "LabelTextPrinter");
            RewardContainer = Get<Container>(Name + "Container");
            // Built once here; SetScale and SetWorldScaleOrigin iterate this list rather than the
            // named fields.
            _AllSprites = GetAll<Sprite>();
        }

        public bool IsRequired(LevelUpData data)
        {
            // An unlocked city takes precedence: this reward is skipped even when slots were also
            // unlocked. A null or empty slot list also yields false.
            if (data.UnlockedCities > 0)
                return false;
            return data.UnlockedSlots != null && data.UnlockedSlots.Count > 0;
        }

        public void SetData(LevelUpData data)
        {

            // Indexes the first slot without checking, so the list must be non-empty, as
            // IsRequired guarantees; any further unlocked slots are ignored.
            var slotId = data.UnlockedSlots[0].Id;


            string iconId = null;

            // A slot with no id gets the package's generic icon and the flag hidden, since there
            // is no town to show.
            if ( String.IsNullOrEmpty( slotId ) )
            {
                iconId = GetValue<string>("SlotGenericIcon");
                if ( _Flag != null ) _Flag.Visible = false;
                if ( _FlagFrame != null ) _FlagFrame.Visible = false;
            }
            else
            {
                var townId = data.UnlockedSlots[0].TownId;
                try
                {
                    // If the format fails, iconId stays null and the graphic keeps its previous
                    // texture.
                    iconId = String.Format(GetValue<string>("SlotIcon"), townId, data.UnlockedSlots[0].Id );
                }
                catch (Exception)
                {
                    
                }

                if(_Flag != null)
                {
                    // Captured before the texture swap and restored afterwards, so the flag keeps
                    // its laid-out size whichever texture ends up assigned.
                    var _FlagSize = _Flag.Size;
                    var flagFormat = GetValue<string>("FlagIcon");
                    if (flagFormat != null)
                    {
                        try
                        {
                            var flagIcon = TextureManager.GetTexture(String.Format(flagFormat, townId), true);
                            _Flag.Texture = flagIcon;
                        }
                        catch (Exception)
                        {
                            // A missing flag texture falls back to a plain white pixel instead of
                            // leaving the old flag.
                            _Flag.Texture = TextureManager.GetWhitePixel();
                        }
                        _Flag.Size = _FlagSize;
                    }
                        
                }
                
            }


            if (iconId != null)
            {
                Texture iconTexture;
                try
                {
                    iconTexture = TextureManager.GetTexture(iconId, true);
                }
                catch (Exception)
                {
                    // A missing icon falls back to a black pixel.
                    iconTexture = TextureManager.GetBlackPixel();
                }
                
                if(iconTexture != null)
                _SlotGraphic.Texture = iconTexture;
            }
            _SlotGraphic.Size = _SlotSize;
            
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        public void SetWorldScaleOrigin(Vector2 worldOrigin)
        {
            foreach (var sprite in _AllSprites)
        	{
                sprite.SetWorldScaleOrigin(worldOrigin);
        	}
        }

        private void SetScale(Vector2 scale)
        {
            // Stored first so the Scale getters report the new value even if no sprites exist.
            _Scale = scale;
            foreach (var sprite in _AllSprites)
            {
                sprite.ScaleX = scale.X;
                sprite.ScaleY = scale.Y;
            }
        }

        public void OnDismiss()
        {
        }

    }
}
