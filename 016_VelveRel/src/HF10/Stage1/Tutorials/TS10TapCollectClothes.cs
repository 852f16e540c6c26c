/*
 * A tutorial step where the player taps clothes while a tap hand hints at them. The hand hops to a
 * random uncollected item on a repeating callback-and-tween loop, which the first tap stops. After
 * TutorialCollections items the clothes are disabled and the shopkeeper is told to return at once.
 * The step then waits for OnAlert to end it. OnExit undoes the registrations and the hint however
 * the step ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Common.Helper;
using Core.Common.Objects.Tutorials;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Audio;
using HeistCore.Interfaces.Tutorial.TapHand;
using HeistCore.States;
using HF10.Scenes;
using HF10.Stage1.Interfaces;
using Kraken.Core;
using Kraken.Core.Events;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using OpenTK;

namespace HF10.Stage1.Tutorials
{
	public class TS10TapCollectClothes : TutorialState, IClothesListener, IShopKeeperListener
	{
		/// <summary>
		/// TS10Timer uses the same group name, so a group cancel from either state reaches the
		/// callbacks of both.
		/// </summary>
		private const string CALLBACKS = "Clothes_Collect_Callbacks";

		private readonly Random _Rnd = new Random(Environment.TickCount);

		private HF10TutorialScene _TutorialScene;
		private HF10Scene1 _Scene;
		private HF10TutorialData _Data;
		private HF10Model _Model;
		private NinePatchTextBox _TxtBox;
		private ITapHand _TapHand;
		private readonly Tweener _Tweener = new Tweener(true);

		private List<IClothes> _Clothes;

		private int _CollectionsMade = 0;
		private IShopKeeper _ShopKeeper;
		private ISoundEffect _CollectSound;

		public TS10TapCollectClothes()
			: base("TS10InitialInformation")
		{
		}

		protected override void OnEnter()
		{
			base.OnEnter();

			_TutorialScene = GetScene<HF10TutorialScene>();
			_Scene = GetScene<HF10Scene1>();

			_Data = _TutorialScene.Get<HF10TutorialData>("HF10TutorialData");
			_Model = GetModel<HF10Model>();
			_TxtBox = _TutorialScene.Get<NinePatchTextBox>("HF10Text");
			_TapHand = _TutorialScene.Get<ITapHand>();
			_Clothes = _Scene.GetAll<IClothes>().ToList();
			_CollectSound = _Scene.Get<ISoundEffect>("HF10CollectionSfx");
			_ShopKeeper = _Scene.Get<IShopKeeper>();
			_ShopKeeper.RegisterListener(this);

			_TxtBox.ChangeText(_Data.TapCollectClothesText, _Data.TextChangeTime);

			_TapHand.Position = GetRandomLootPosition();
			_TapHand.Visible = true;
			_TapHand.Start();
			MoveToNextItem();

			foreach (var clothe in _Clothes)
			{
				SetMinimumHitBoxSize(new Vector2(_Model.MinHitBoxWidth, _Model.MinHitBoxHeight), clothe.HitBox);
				clothe.RegisterListener(this);
				clothe.SetActive(true);
			}
		}

		/// <summary>
		/// Scales both sides by sqrt(minArea / area) to reach the minimum area, keeps each side at
		/// least its minimum, and shifts X and Y by half the growth to keep the centre in place.
		/// For a 20×10 rect against a 40×40 minimum: sqrt(1600/200) ≈ 2.83, so the width becomes
		/// 56.6 and the height max(28.3, 40) = 40, while X moves left by 18.3 and Y up by 15. Rects
		/// already at or above the minimum area are left alone.
		/// </summary>
		private void SetMinimumHitBoxSize(Vector2 minHitBoxSize, Rect hitbox)
		{
			var area = hitbox.Width * hitbox.Height;
			var minArea = minHitBoxSize.X * minHitBoxSize.Y;
			if (area >= minArea)
			{
				return;
			}

			var newWidth = Math.Max(hitbox.Width * (float)Math.Sqrt(minArea / area), minHitBoxSize.X);
			var newHeight = Math.Max(hitbox.Height * (float)Math.Sqrt(minArea / area), minHitBoxSize.Y);
			var deltaWidth = Math.Abs(hitbox.Width - newWidth);
			hitbox.X -= deltaWidth / 2;
			hitbox.Width = newWidth;

			var deltaHeight = Math.Abs(hitbox.Height - newHeight);
			hitbox.Y -= deltaHeight / 2;
			hitbox.Height = newHeight;
		}

		private Vector2 GetRandomLootPosition()
		{
			// Needs at least one uncollected item. Each call shuffles a fresh list, so the same
			// item can be picked twice in a row.
			return
				_Clothes.Where(c => !c.Collected)
					.ToList()
					.Shuffle(_Rnd)[0]
					.HitBox.Center();
		}

		private void MoveToNextItem()
		{
			// After ClothesTapDuration the hand tweens to a new item over HandTravelTime, and the
			// tween's completion schedules the next wait, so the loop runs until it is cancelled.
			var timerCallback = new TimedCallback(
				TimeSpan.FromSeconds(_Data.ClothesTapDuration),
				() =>
				{
					var pos = GetRandomLootPosition();

					_Tweener.Tween(_TapHand, new { Position = pos }, _Data.HandTravelTime, 0).OnComplete(MoveToNextItem);
				},
				CALLBACKS,
				TimedCallback.CallbackLevel.Game);
		}

		public void Collected(IClothes clothes)
		{
			// Only the first tap stops the hint. Both the tween and the callback group are
			// cancelled because the loop may be waiting in either one.
			if (_CollectionsMade == 0)
			{
				_Tweener.TargetCancel(_TapHand);
				TimedCallbackManager.CancelGroup(CALLBACKS, false);
				_TapHand.Stop();
			}

			clothes.Collect();
			_CollectSound.Play();

			_CollectionsMade++;

			if (_CollectionsMade < _Model.TutorialCollections)
			{
				return;
			}

			foreach (var clothe in _Clothes)
			{
				clothe.DeregisterListener(this);
				clothe.SetActive(false);
			}

			// A zero duration is passed for the return.
			_ShopKeeper.Return(0f);
		}

		public void OnAlert()
		{
			EndState = true;
		}

		public void OnDistracted()
		{
		}

		protected override void OnExit()
		{
			base.OnExit();
			TimedCallbackManager.CancelGroup(CALLBACKS, false);

			foreach (var clothe in _Clothes)
			{
				clothe.DeregisterListener(this);
				clothe.SetActive(false);
			}

			_ShopKeeper.DeregisterListener(this);
			_Tweener.TargetCancel(_TapHand);
			_TapHand.Stop();
		}
	}
}
