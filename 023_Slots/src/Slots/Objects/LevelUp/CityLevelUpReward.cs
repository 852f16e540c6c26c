/*
 * Builds the level-up reward entry for unlocked cities from a parsed package. The constructor
 * looks up the graphic, frame, label, container and every sprite in the package. IsRequired
 * decides from the level-up data whether the entry is needed, and SetData loads the city icon
 * texture. Scaling fans out over the collected sprite list, while the scale origin is pushed to
 * the graphic, frame and label one by one.
 */
using System;
using System.Collections.Generic;
using Core.Common.Helper;
using Core.Data.Server.User;
using Core.Interfaces.Slots.LevelUp;
using Kraken.Core.Assets;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using OpenTK;

namespace Slots.Objects.LevelUp
{
	[ObjectTag("CityLevelUpReward")]
	public sealed class CityLevelUpReward : CustomObject, ILevelUpReward
	{
		public Container RewardContainer { get; }

		private readonly Sprite _CityGraphic;
		private readonly Sprite _CityFrame;
		private readonly TextPrinter _CityText;
		private readonly Vector2 _CitySize;

		private Vector2 _ScaleOrigin;

		public Vector2 ScaleOrigin
		{
			get => _ScaleOrigin;
			set
			{
				_ScaleOrigin = value;
				_CityGraphic.ScaleOrigin = value;
				_CityFrame.ScaleOrigin = value;
				_CityText.ScaleOrigin = value;
			}
		}

		/// <summary>
		/// Scale reports only the X factor, but setting it writes both axes. After Scale = 2 and
		/// then ScaleY = 0.5, the stored scale is (2, 0.5) and Scale still reads 2.
		/// </summary>
		public float Scale
		{
			get => _Scale.X;
			set => SetScale(new Vector2(value, value));
		}

		public float ScaleX
		{
			get => _Scale.X;
			set => SetScale(new Vector2(value, _Scale.Y));
		}

		public float ScaleY
		{
			get => _Scale.Y;
			set => SetScale(new Vector2(_Scale.X, value));
		}

		private Vector2 _Scale = Vector2.One;

		/// <summary>
		/// Holds every Sprite found in the package at construction. SetScale and
		/// SetWorldScaleOrigin walk this list, so sprites added later are not reached.
		/// </summary>
		private List<Sprite> _AllSprites;
		
		public CityLevelUpReward(ParsedPackage package) : base(package)
		{
			_CitySize = GetValue<Vector2>("CitySize");
			_CityGraphic = Get<Sprite>("CityLevelUpRewardGraphic");
			_CityFrame = Get<Sprite>("CityLevelUpRewardFrame");
			_CityText = Get<TextPrinter>("CityLevelUpRewardLabelTextPrinter");
			RewardContainer = Get<Container>("CityLevelUpRewardContainer");
			_AllSprites = GetAll<Sprite>();
		}

		public bool IsRequired(LevelUpData data)
		{
			// Needed only when at least one city was unlocked: 0 gives false, and 1 or more gives
			// true.
			return data.UnlockedCities > 0;
		}

		public void SetData(LevelUpData data)
		{
			string cityIcon = GetValue<string>("CityIcon");
			
			Texture texture;
			try
			{
				texture = TextureManager.GetTexture(cityIcon);
			}
			catch (Exception)
			{
				texture = TextureManager.GetBlackPixel();
			}

			if (texture != null)
			{
				_CityGraphic.Texture = texture;
			}

			// Size is applied after the texture, so the graphic ends at CitySize whichever texture
			// was chosen.
			_CityGraphic.Size = _CitySize;
		}

		public override void Update(TimeSpan timeSinceLastUpdate)
		{}

		public void SetWorldScaleOrigin(Vector2 worldOrigin)
		{
			foreach (Sprite sprite in _AllSprites)
			{
				sprite.SetWorldScaleOrigin(worldOrigin);
			}
		}

		private void SetScale(Vector2 scale)
		{
			_Scale = scale;
			foreach (Sprite sprite in _AllSprites)
			{
				sprite.ScaleX = scale.X;
				sprite.ScaleY = scale.Y;
			}
		}

		public void OnDismiss()
		{}
	}
}
