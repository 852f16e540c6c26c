/*
 * Catch pose for the shop keeper: Play moves the shared anchor to the catch offset, shows the
 * sprite and reports completion only after the configured delay.
 */
using System;
using HF10.Stage1.Interfaces;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Events;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic;
using Kraken.Core.Layout;
using OpenTK;

namespace HF10.Stage1.Objects.ShopKeeperAnimations
{
	[ObjectTag("HF10SKCatch")]
	public sealed class HF10SKCatch : CustomObject, IShopKeeperAnimation
	{
		private readonly Anchor _ShopKeeperAnchor;
		private readonly Sprite _CatchSprite;
		private readonly Vector2 _CatchPosition;

		private readonly float _CompleteDelay;

		private const string CALLBACKS = "HF10SKCatch_Callbacks";

		public HF10SKCatch(ParsedPackage package) : base(package)
		{
			_ShopKeeperAnchor = Anchor.GetAnchorByName(GetValue<string>("AnchorName"));
			_CatchSprite = Get<Sprite>(Name + "-Sprite");
			_CatchPosition = GetValue<Vector2>("CatchPosition");
			_CompleteDelay = GetValue<float>("CompleteDelay");
			// The key is the name with the shop keeper prefix removed, matching the CATCH lookup.
			Key = Name.Replace("HF10ShopKeeper-", "");
		}

		public void Play()
		{
			_ShopKeeperAnchor.Offset = _CatchPosition;
			_CatchSprite.Visible = true;
			// This timer sits in this class's own group rather than the shop keeper's, so
			// cancelling the shop keeper's group leaves it running; only Stop here cancels it.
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

		public string Key { get; }
		public Action CompleteAction { get; set; }
	}
}
