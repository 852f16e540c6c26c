/*
 * Plays a burst of award sprites that fly along a spline, each followed by a splash placed at a
 * target anchor. The constructor builds NumberOfAnims hidden copies of the award template and of
 * the splash template. StartAnimation shows the copies and hands each to AnimateAward, which
 * staggers their tweens by SpawnTime. Listeners hear when the first award lands, with a delay
 * value, and when the last splash ends.
 */
using Core.Common.Objects.Splines;
using Core.Interfaces.Store.Listeners;
using Core.Interfaces.Store.Objects;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using OpenTK;

using System;
using System.Collections.Generic;
using System.Linq;
using Kraken.Core.GameLogic;

namespace CALLANIX.Modules.Store.Objects
{
	[ObjectTag("AwardVisual")]
	public sealed class AwardVisual : CustomObject, IAwardVisual
	{
		#region Fields
		private readonly Tweener _Tweener;
		private readonly List<IAwardVisualListener> _Listeners;
		private readonly float _Scale;
		private readonly float _TravelTime;
		private readonly float _SpawnTime;
		/// <summary>
		/// One copy of the award template per animation, indexed the same as _AwardSplash.
		/// </summary>
		private readonly AnimSprite[] _AwardAnimations;
		private readonly AnimSprite[] _AwardSplash;

		private readonly Spline _Spline;
		#endregion

		public AwardVisual(ParsedPackage package) : base(package, true, true)
		{
			_Tweener = new Tweener();
			_Listeners = new List<IAwardVisualListener>();
			_Scale = GetValue<float>("Scale");

			_AwardAnimations = new AnimSprite[GetValue<int>("NumberOfAnims")];
			_AwardSplash = new AnimSprite[_AwardAnimations.Length];
			_TravelTime = GetValue<float>("TravelTime");
			_SpawnTime = GetValue<float>("SpawnTime");

			_Spline = Get<Spline>();

			bool NameContainsAwardTemplate(AnimSprite s)
			{
				return s.Name.Contains("AwardTemplate");
			}
			AnimSprite template = Get<AnimSprite>(NameContainsAwardTemplate);
			Vector2 halfSizeScaled = template.Size * _Scale / 2f;

			bool NameContainsAwardSplash(AnimSprite s)
			{
				return s.Name.Contains("AwardSplash");
			}
			AnimSprite splashTemplate = Get<AnimSprite>(NameContainsAwardSplash);

			bool NameContainsAnchor(Anchor s)
			{
				return s.Name.Contains("TargetAnchor");
			}
			Vector2 splashPos = Get<Anchor>(NameContainsAnchor).GetAbsolutePosition();

			for (int i = 0; i < _AwardAnimations.Length; i++)
			{
				Add(_AwardAnimations[i] = (AnimSprite)template.Copy());
				_AwardAnimations[i].Name = string.Format("{0}-{1}", template.Name, i);
				_AwardAnimations[i].Visible = false;

				Add(_AwardSplash[i] = (AnimSprite)splashTemplate.Copy());
				_AwardSplash[i].Name = string.Format("{0}-{1}", splashTemplate.Name, i);
				_AwardSplash[i].Visible = false;
				// Centres each splash on the target anchor, then shifts it by half the scaled
				// template size. Example: anchor (100,100), splash 40×40, template 20×20 and Scale
				// 2 give (100,100) - (20,20) + (20,20) = (100,100).
				_AwardSplash[i].Position = splashPos - _AwardSplash[i].Size / 2f + halfSizeScaled;
			}

			// Runs after the loop, so every copy was taken from the template before its Z is
			// lowered by one.
			template.Z -= 1;
		}

		public override void Update(TimeSpan timeSinceLastUpdate)
		{
		}

		public void StartAnimation()
		{
			bool NameContainsAwardTemplate(AnimSprite s)
			{
				return s.Name.Contains("AwardTemplate");
			}
			AnimSprite template = Get<AnimSprite>(NameContainsAwardTemplate);
			
			// Only the last splash reports completion, and that is what tells listeners the whole
			// sequence has finished.
			_AwardSplash.Last().AddEndAction(OnAnimationComplete, false);
			foreach (SwaySplineNode swayNode in _Spline.Nodes.OfType<SwaySplineNode>())
			{
				swayNode.Swaying = true;
			}

			for (int i = 0; i < _AwardAnimations.Length; i++)
			{
				AnimSprite anim = _AwardAnimations[i];
				// Each copy starts from the template's position and frame; AnimateAward then
				// replaces this scale of 1 with the template's ScaleX.
				anim.Position = template.Position;
				anim.Scale = 1f;
				anim.CurrentFrame = template.CurrentFrame;
				anim.Visible = true;
				anim.Playing = true;
				AnimateAward(i, anim, template);
			}
		}

		public void RegisterListener(IAwardVisualListener listener)
		{
			if (!_Listeners.Contains(listener))
			{
				_Listeners.Add(listener);
			}
		}

		public void DeregisterListener(IAwardVisualListener listener)
		{
			if (_Listeners.Contains(listener))
			{
				_Listeners.Remove(listener);
			}
		}

		private void AnimateAward(int i, AnimSprite awardToAnimate, AnimSprite originalAward)
		{
			int j = i;
			awardToAnimate.Scale = originalAward.ScaleX;
			// Both tweens share the delay i * SpawnTime, so with SpawnTime 0.1 the award with i =
			// 3 begins at 0.3 seconds.
			_Tweener.Tween(awardToAnimate, new { ScaleX = _Scale, ScaleY = _Scale }, _TravelTime, i * _SpawnTime);
			_Tweener.TravelNormalised(awardToAnimate, _Spline, _Spline.MaxT, _TravelTime, i * _SpawnTime)
					.OnBegin(delegate
					{
						awardToAnimate.CurrentFrame = originalAward.CurrentFrame;
						awardToAnimate.Playing = true;
						// The template stays visible until the last award begins travelling, then
						// is hidden.
						if (j >= _AwardAnimations.Length - 1)
						{
							originalAward.Visible = false;
						}
					})
					.OnComplete(delegate
					{
						awardToAnimate.Visible = false;
						awardToAnimate.Playing = false;
						// On arrival the award is hidden and its splash restarts from frame 0;
						// only award 0 triggers the first-transfer notification.
						awardToAnimate.CurrentFrame = 1f;
						_AwardSplash[j].CurrentFrame = 0f;
						_AwardSplash[j].Playing = true;
						_AwardSplash[j].Visible = true;
						if (j == 0)
						{
							OnFirstCoinTransferred();
						}
					});
		}

		private void OnFirstCoinTransferred()
		{
			// Example: 5 animations, SpawnTime 0.1 and TravelTime 1 give 0.1 * 3 + 1 = 1.3
			// seconds.
			TimeSpan delay = TimeSpan.FromSeconds(_SpawnTime * (_AwardAnimations.Length - 2) + _TravelTime);
			// Listeners are called from the end backwards, so one that deregisters itself during
			// the callback does not cause another to be skipped.
			for (int i = _Listeners.Count - 1; i >= 0; i--)
			{
				_Listeners[i].OnInitialTransferComplete(this, delay);
			}
		}

		private void OnAnimationComplete(AnimSprite anim)
		{
			for (int i = _Listeners.Count - 1; i >= 0; i--)
			{
				_Listeners[i].OnAnimationComplete(this);
			}
		}

		public override void Dispose()
		{
			base.Dispose();
			_Listeners.Clear();
			// Pending tweens are cancelled before the tweener is disposed.
			_Tweener.Cancel();
			_Tweener.Dispose();
		}
	}
}
