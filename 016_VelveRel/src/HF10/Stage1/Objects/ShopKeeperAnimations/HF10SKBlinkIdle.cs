/*
 * Runs a shop keeper blink idle: Play moves the shop keeper anchor to a configured offset, shows
 * the body and head sprites, and restarts the head animation, whose end calls CompleteAction; Stop
 * halts it and clears its actions.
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
	[ObjectTag("HF10SKBlinkIdle")]
	public sealed class HF10SKBlinkIdle : CustomObject, IShopKeeperIdleAnimation
	{
		private readonly Anchor _ShopKeeperAnchor;
		private readonly Vector2 _BlinkPosition;

		private readonly Sprite _BodySprite;
		private readonly AnimSprite _HeadAnim;

		public string Key { get; }
		public Action CompleteAction { get; set; }
		public float DurationInSeconds { get; }

		public HF10SKBlinkIdle(ParsedPackage package) : base(package)
		{
			_ShopKeeperAnchor = Anchor.GetAnchorByName(GetValue<string>("AnchorName"));
			_BlinkPosition = GetValue<Vector2>("BlinkPosition");

			// Both sprites are found by this object's name plus a fixed suffix.
			_BodySprite = Get<Sprite>(Name + "-BodySprite");
			_HeadAnim = Get<AnimSprite>(Name + "-HeadAnim");

			DurationInSeconds = GetValue<float>("DurationInSeconds");
			// For example, a name "HF10ShopKeeper-Blink" gives the key "Blink"; a name without
			// that prefix is kept whole.
			Key = Name.Replace("HF10ShopKeeper-", "");
		}

		public void Play()
		{
			_ShopKeeperAnchor.Offset = _BlinkPosition;

			_BodySprite.Visible = true;
			// Rewinding to frame 0 makes each Play start the blink from its beginning.
			_HeadAnim.CurrentFrame = 0d;
			_HeadAnim.Visible = true;
			_HeadAnim.AddEndAction(anim =>
			{
				CompleteAction?.Invoke();
			}, true);

			_HeadAnim.Playing = true;
		}

		public void Stop()
		{
			_HeadAnim.Playing = false;
			_HeadAnim.RemoveAllFrameActions();
			// Clearing end actions means a stopped blink no longer calls CompleteAction.
			_HeadAnim.RemoveEndActions();
		}

		public override void Update(TimeSpan timeSinceLastUpdate)
		{
			return;
		}
	}
}
