/*
 * Alert pose for the shop keeper: Play shows its sprite, moves the shared anchor to the configured
 * alert offset and reports completion at once, within the same call.
 */
using System;
using HF10.Stage1.Interfaces;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic;
using Kraken.Core.Layout;
using OpenTK;

namespace HF10.Stage1.Objects.ShopKeeperAnimations
{
	[ObjectTag("HF10SKAlert")]
	public sealed class HF10SKAlert : CustomObject, IShopKeeperAnimation
	{
		private readonly Anchor _ShopKeeperAnchor;
		private readonly Vector2 _AlertPosition;

		private readonly Sprite _Alert;

		public HF10SKAlert(ParsedPackage package) : base(package)
		{
			_ShopKeeperAnchor = Anchor.GetAnchorByName(GetValue<string>("AnchorName"));
			_AlertPosition = GetValue<Vector2>("AlertPosition");

			_Alert = Get<Sprite>();
			// Strips the shop keeper prefix, so the name HF10ShopKeeper-ALERT yields the key ALERT
			// that HF10ShopKeeper looks up.
			Key = Name.Replace("HF10ShopKeeper-", "");
		}

		public override void Update(TimeSpan timeSinceLastUpdate)
		{
			return;	
		}
		public void Play()
		{
			_Alert.Visible = true;
			_ShopKeeperAnchor.Offset = _AlertPosition;
			CompleteAction?.Invoke();
		}

		public void Stop()
		{
			return;
		}

		public string Key { get; private set; }
		public Action CompleteAction { get; set; }
	}
}
