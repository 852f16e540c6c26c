/*
 * Wraps an animated character whose bark animation plays a sound at a configured frame.
 * TransitionIn queues the transition-in animations, makes the character visible, and attaches a
 * second action on the bark frame that notifies registered listeners. TransitionOut queues the
 * transition-out animations. Listeners are kept in a list that ignores duplicate registrations.
 */
using System;
using System.Collections.Generic;
using Core.Common.Helper;
using Core.Interfaces.Core.Animations;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Slots.UI;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;

namespace Slots.Objects.UI
{
	[ObjectTag("CreditBonzo")]
	public sealed class CreditBonzo : CustomObject, ICreditBonzo
	{
		private readonly ICharacter _Character;
		private readonly ISoundEffect _BarkSound;
		private readonly string _BarkKey;
		private readonly int _BarkFrame;

		private readonly string _IdleKey;
		private readonly string[] _TransitionInKeys;
		private readonly string[] _TransitionOutKeys;
        
		private readonly List<ICreditBonzoListener> _Listeners =
			new List<ICreditBonzoListener>();
		
		public CreditBonzo(ParsedPackage package) : base(package)
		{
			_Character = Get<ICharacter>();
			
			_BarkSound = Get<ISoundEffect>("BarkSound");
			_BarkKey = GetValue<string>("BarkId");
			_BarkFrame = GetValue<int>("BarkFrame");
			// Wired once at construction, so the bark sound plays whenever the bark animation
			// reaches BarkFrame.
			_Character.GetAnimation(_BarkKey).AddFrameAction(_BarkFrame, OnBark, false);
			
			_IdleKey = GetValue<string>("IdleKey");
			_TransitionInKeys = GetArray<string>("TransitionInKeys");
			_TransitionOutKeys = GetArray<string>("TransitionOutKeys");
		}

		private void OnBark(AnimSprite anim)
		{
			_BarkSound.Play();
		}
		
		public override void Update(TimeSpan timeSinceLastUpdate)
		{}

		public void TransitionIn()
		{
			// Listeners learn of the transition from this bark-frame action, not when TransitionIn
			// returns.
			_Character.GetAnimation(_BarkKey).AddFrameAction(_BarkFrame, OnTransitionIn, true);
			_Character.SetNextAnimation(_TransitionInKeys, true);
			_Character.Visible = true;
		}

		private void OnTransitionIn(AnimSprite anim)
		{
			// Iterating from the end lets a listener deregister itself during the callback without
			// another listener being skipped.
			for (int i = _Listeners.Count - 1; i >= 0; i--)
			{
				_Listeners[i].OnBonzoTransitionIn();
			}
		}

		public void TransitionOut()
		{
			// The second argument is true whenever the character is not currently on its idle
			// animation.
			_Character.SetNextAnimation(_TransitionOutKeys, !_Character.CurrentKey.Equals(_IdleKey));
		}

		public void RegisterListener(ICreditBonzoListener listener)
		{
			if (!_Listeners.Contains(listener)) _Listeners.Add(listener);
		}

		public void DeregisterListener(ICreditBonzoListener listener)
		{
			if (_Listeners.Contains(listener)) _Listeners.Remove(listener);
		}
	}
}
