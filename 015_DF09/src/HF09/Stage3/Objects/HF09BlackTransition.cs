using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Interfaces;
using Core.Interfaces.Core;
using Core.Interfaces.Transitions;
using System;
using System.Collections.Generic;

namespace HF09.Stage3.Objects
{
	/// <summary>
	/// A black transition (fade to black, cover screen, fade from black)
	/// </summary>
	[ObjectTag("HF09BlackTransition")]
	public sealed class HF09BlackTransition : CustomObject, ITransition
	{
		#region Members

		private readonly Sprite _BlackSprite;
		private readonly Tweener _Tweener = new Tweener();
		private readonly float _TransitionDurationInSeconds;
		private readonly List<ITransitionListener> _Listeners = new List<ITransitionListener>();

		#endregion

		#region Constructor

		/// <summary>
		/// Main constructor
		/// </summary>
		/// <param name="package"></param>
		public HF09BlackTransition(ParsedPackage package) : base(package, true, false)
		{
			_BlackSprite = Get<Sprite>(Name + "-Sprite");
			_TransitionDurationInSeconds = GetValue<float>("TotalDurationInSeconds");
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Starts the transition! Covers the screen, then reveals it.
		/// </summary>
		public void Start()
		{
			_BlackSprite.Alpha = 0;
			_BlackSprite.Visible = true;

			// Each half gets half the total duration, so a TotalDurationInSeconds of 2 gives a 1
			// second fade to black and a 1 second fade back.
			_Tweener.Tween(_BlackSprite, new { Alpha = 1 }, _TransitionDurationInSeconds / 2f).OnComplete(() =>
			{
				// Listeners hear about the cover only once alpha has reached 1, so anything they
				// change behind the sprite is hidden before the fade back begins.
				OnCover();
				_Tweener.Tween(_BlackSprite, new { Alpha = 0 }, _TransitionDurationInSeconds / 2f).OnComplete(OnComplete);
			});
		}

		/// <summary>
		/// Cancels the transition, and resolves the current state's transition right away.
		/// </summary>
		public void Skip()
		{
			// Pending tweens are cancelled first, so a running fade cannot raise these events
			// again after Skip has raised them.
			_Tweener.TargetCancel(_BlackSprite);
			_BlackSprite.Alpha = 0;
			_BlackSprite.Visible = false;
			OnCover();
			OnComplete();
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Called when the screen is covered
		/// </summary>
		private void OnCover()
		{
			// Walking the list backwards lets a listener deregister itself inside the callback
			// without another listener being skipped.
			for (int i = _Listeners.Count - 1; i >= 0; i--)
			{
				_Listeners[i].OnScreenCovered(this);
			}
		}

		/// <summary>
		/// Called when the transition is fully complete.
		/// </summary>
		private void OnComplete()
		{
			for (int i = _Listeners.Count - 1; i >= 0; i--)
			{
				_Listeners[i].OnTransitionComplete(this);
			}
		}

		#endregion

		#region ITransition

		public void RegisterListener(ITransitionListener listener)
		{
			// A listener registered twice is kept once, so it hears each event only once.
			if (!_Listeners.Contains(listener))
			{
				_Listeners.Add(listener);
			}
		}

		public void DeregisterListener(ITransitionListener listener)
		{
			if (_Listeners.Contains(listener))
			{
				_Listeners.Remove(listener);
			}
		}

		#endregion

		#region IDisposable

		/// <summary>
		/// See <see cref="IDisposable.Dispose"/>
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
			_Listeners.Clear();
			_Tweener.TargetCancel(_BlackSprite);
			_Tweener.Dispose();
			_BlackSprite.Dispose();
		}

		#endregion

		#region IUpdate

		public override void Update(TimeSpan timeSinceLastUpdate) { }

		#region IResettable

		public void Reset()
		{
			_Tweener.TargetCancel(_BlackSprite);
			_BlackSprite.Alpha = 0;
			_BlackSprite.Visible = false;
		}

		#endregion
		#endregion
	}
}
