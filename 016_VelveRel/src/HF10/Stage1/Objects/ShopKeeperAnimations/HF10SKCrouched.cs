/*
 * Held crouch for the shop keeper: Play shows its sprite and reports completion at once, inside
 * the same call, so Stop has nothing left to cancel.
 */
using System;
using HF10.Stage1.Interfaces;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic;
using Kraken.Core.Layout;

namespace HF10.Stage1.Objects.ShopKeeperAnimations
{
	[ObjectTag("HF10SKCrouched")]
	public sealed class HF10SKCrouched : CustomObject, IShopKeeperAnimation
	{
		private readonly Anchor _ShopKeeperAnchor;
		private readonly Sprite _CrouchedSprite;

		public HF10SKCrouched(ParsedPackage package) : base(package)
		{
			_ShopKeeperAnchor = Anchor.GetAnchorByName(GetValue<string>("AnchorName"));
			_CrouchedSprite = Get<Sprite>(Name + "-CrouchedSprite");
			Key = Name.Replace("HF10ShopKeeper-", "");
		}

		public void Play()
		{
			_CrouchedSprite.Visible = true;
			// Because completion is synchronous, HF10ShopKeeper notifies its OnDistracted
			// listeners as soon as this animation is played.
			CompleteAction?.Invoke();
		}

		public void Stop()
		{
			return;
		}

		public override void Update(TimeSpan timeSinceLastUpdate)
		{
			return;
		}

		public string Key { get; private set; }
		public Action CompleteAction { get; set; }
	}
}
