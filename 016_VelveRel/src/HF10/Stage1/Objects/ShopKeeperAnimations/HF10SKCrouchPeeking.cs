/*
 * Crouched peek for the shop keeper: Play shows its sprite without moving the anchor and reports
 * completion after the configured delay, which Stop can cancel.
 */
using System;
using HF10.Stage1.Interfaces;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Events;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic;
using Kraken.Core.Layout;

namespace HF10.Stage1.Objects.ShopKeeperAnimations
{
	[ObjectTag("HF10SKCrouchPeeking")]
	public sealed class HF10SKCrouchPeeking : CustomObject, IShopKeeperAnimation
	{
		private readonly Anchor _ShopKeeperAnchor;
		private readonly Sprite _CrouchPeekSprite;

		private readonly float _CompleteDelay;

		private const string CALLBACKS = "HF10SKCrouchPeek_Callbacks";

		public string Key { get; }
		public Action CompleteAction { get; set; }

		public HF10SKCrouchPeeking(ParsedPackage package) : base(package)
		{
			// The key is the name with the shop keeper prefix removed.
			Key = Name.Replace("HF10ShopKeeper-", "");
			_ShopKeeperAnchor = Anchor.GetAnchorByName(GetValue<string>("AnchorName"));
			_CrouchPeekSprite = Get<Sprite>(Name + "-CrouchPeekSprite");
			_CompleteDelay = GetValue<float>("CompleteDelay");
		}

		public void Play()
		{
			_CrouchPeekSprite.Visible = true;

			// HF10ShopKeeper's CrouchPeek waits for this completion before starting its own peek
			// timer. The full peek therefore lasts this delay plus the tease duration.
			new TimedCallback(TimeSpan.FromSeconds(_CompleteDelay), () =>
			{
				CompleteAction?.Invoke();
			}, CALLBACKS);
		}

		public void Stop()
		{
			TimedCallbackManager.CancelGroup(CALLBACKS);
		}

		public override void Update(TimeSpan timeSinceLastUpdate)
		{
			return;
		}
	}
}
