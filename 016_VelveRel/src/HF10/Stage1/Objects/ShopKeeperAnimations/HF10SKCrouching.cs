/*
 * Plays a two-step crouch: the half-crouch sprite shows first, then after a set delay it is
 * swapped for the full-crouch sprite, and after a second delay the completion action runs. Both
 * timers are tagged with one callback group, so Stop cancels whichever one is still pending.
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
	[ObjectTag("HF10SKCrouching")]
	public sealed class HF10SKCrouching : CustomObject, IShopKeeperAnimation 
	{
		private readonly Anchor _ShopKeeperAnchor;
		private readonly Sprite _CrouchingHalfSprite;
		private readonly Sprite _CrouchingFullSprite;

		private readonly float _CrouchingFullDelay;
		private readonly float _CompleteDelay;
		/// <summary>
		/// The group name is a constant, so Stop on any instance cancels the pending callbacks of
		/// every instance.
		/// </summary>
		private const string CALLBACKS = "HF10SKCrouching_Callbacks";

		public HF10SKCrouching(ParsedPackage package) : base(package)
		{
			_ShopKeeperAnchor = Anchor.GetAnchorByName(GetValue<string>("AnchorName"));
			_CrouchingHalfSprite = Get<Sprite>(Name + "-CrouchingHalfSprite");
			_CrouchingFullSprite = Get<Sprite>(Name + "-CrouchingFullSprite");
			_CrouchingFullDelay = GetValue<float>("CrouchingFullDelay");
			_CompleteDelay = GetValue<float>("CompleteDelay");
			// For example, the name "HF10ShopKeeper-Crouching" gives the key "Crouching".
			Key = Name.Replace("HF10ShopKeeper-", "");
		}

		public override void Update(TimeSpan timeSinceLastUpdate)
		{
			return;
		}

		public void Play()
		{
			_CrouchingHalfSprite.Visible = true;
			// The second timer is only created when this one fires, so the completion runs after
			// both delays added together.
			new TimedCallback(TimeSpan.FromSeconds(_CrouchingFullDelay), () => {
				_CrouchingHalfSprite.Visible = false;
				_CrouchingFullSprite.Visible = true;

				new TimedCallback(TimeSpan.FromSeconds(_CompleteDelay), () =>
				{
					// If no completion action has been assigned, nothing runs.
					CompleteAction?.Invoke();
				}, CALLBACKS);
			}, CALLBACKS);
		}

		public void Stop()
		{
			TimedCallbackManager.CancelGroup(CALLBACKS);
		}

		public string Key { get; }
		public Action CompleteAction { get; set; }
	}
}
