/*
 * An interactive tutorial step that plays the model's fixed tutorial sequence on the hotel
 * lockers, then has the player repeat it with a tap hand guiding each press. The sequencer calls
 * ShowSequenceComplete to start recording, LockerSelected on each press and SequenceEnded when
 * recording finishes. A wrong press replays the sequence after one second. A completed sequence
 * opens the sequence's last locker, whose LockerOpen callback plays the explosion and ends the
 * state. All timers share one callback group, so a new press or the exit cancels the pending ones.
 */
using System.Linq;
using Core.Common.Attributes.Heist;
using Core.Interfaces.Heist.UI.Attempts;
using HeistCore.Interfaces.Tutorial.TapHand;
using HeistCore.States;
using HF05.Scenes;
using HF05.Stage1.Interfaces.Locker;
using HF05.Stage1.Interfaces.Sequence;
using Core.Interfaces.Core;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Events;
using OpenTK;
using Kraken.Core.Graphics.Sprites;

namespace HF05.Stage1.Tutorials
{
	public class TS05ShowAndRecord : TutorialState, ILockerSequenceListener, ILockerOpenListener
	{
		private const string CALLBACKS = "LOCKER_TUTORIAL";
		private HF05Model _Model;
		private HF05Scene _Scene;
		private HF05TutorialScene _TutorialScene;
		private ILockerSequencer _LockerSequencer;
		private ILocker _OpenedLocker;
		private ITapHand _TapHand;
		/// <summary>
		/// Position in the tutorial sequence of the locker the hand points at; it is reset to 0
		/// each time recording starts.
		/// </summary>
		private int _RecordSequenceIndex;

		private AnimSprite _Explosion;

		private Vector2 _HandPosition;

		/// <summary>
		/// Lets the tween in LockerSelected animate the hand, since every value set here is
		/// mirrored onto the tap hand.
		/// </summary>
		private Vector2 HandPosition
		{
			get { return _HandPosition; }
			set
			{
				_HandPosition = value;
				_TapHand.Position = value;
			}
		}

		private readonly Tweener _Tweener=new Tweener(true);

		public TS05ShowAndRecord() : base("TS05ShowAndRecord")
		{}

		protected override void OnEnter()
		{
			base.OnEnter();

			_Model = GetModel<HF05Model>();
			_Scene = GetScene<HF05Scene>();
			_TutorialScene = GetScene<HF05TutorialScene>();

			_LockerSequencer = _Scene.LockerSequencer;
			_LockerSequencer.RegisterListener(this);

			// With the sequence {2,1,5}, this is the locker with ID 5. First throws if no locker
			// has that ID.
			_OpenedLocker = _Scene.Lockers.First(s => s.ID == _Model.GetTutorialSequence().Last());
			_OpenedLocker.RegisterListener(this);

			_LockerSequencer.Show(_Model.GetTutorialSequence(), _Model.HighlightSeconds);

			_TapHand = _TutorialScene.TapHand;
			_Explosion = _Scene.Explosion;
		}

		private Vector2 GetCurrentTutorialLockerCenterPosition()
		{
			return _Scene.Lockers.First(s => s.ID == _Model.GetTutorialSequence()[_RecordSequenceIndex]).HitBox.Center();
		}

		public void LockerSelected(ILocker locker, bool success, int index)
		{
			// Clears any pending un-highlight or replay left over from an earlier press.
			TimedCallbackManager.CancelGroup(CALLBACKS, true);
			locker.SequenceID = _RecordSequenceIndex;
			locker.Highlight(success);
			if (!success)
			{
				// After one second the whole sequence is shown again, and ShowSequenceComplete
				// then restarts recording from index 0.
				new TimedCallback(System.TimeSpan.FromSeconds(1), () =>
				{
					locker.StopHighlight();
					_LockerSequencer.Reset();
					_LockerSequencer.Show(_Model.GetTutorialSequence(), _Model.HighlightSeconds);
				}, CALLBACKS);
				return;
			}

			_RecordSequenceIndex++;
			// With {2,1,5}, a correct press on 2 moves the index to 1 and the hand glides to
			// locker 1 over 0.4 seconds. After the third press the index is 3 and the hand stays
			// where it is.
			if (_RecordSequenceIndex < _Model.GetTutorialSequence().Length)
			{
				_Tweener.Tween(this, new { HandPosition = GetCurrentTutorialLockerCenterPosition() }, 0.4f);
			}
			new TimedCallback(System.TimeSpan.FromSeconds(0.3f), locker.StopHighlight, CALLBACKS);
		}

		public void LockerHighlighted(ILocker locker, int index)
		{}

		public void ShowSequenceComplete()
		{
			_RecordSequenceIndex = 0;

			HandPosition = GetCurrentTutorialLockerCenterPosition();
			_TapHand.Visible = true;
			_TapHand.Start();
			_LockerSequencer.Record(_Model.GetTutorialSequence());
		}

		public void SequenceEnded(bool success)
		{
			// The hand stops on either outcome; a failed sequence is replayed by the timer set in
			// LockerSelected.
			_TapHand.Stop();

			if (!success)
				return;
			TimedCallbackManager.CancelGroup(CALLBACKS, true);
			// Centres the explosion on the opened locker's hit box.
			_Explosion.Position = _OpenedLocker.HitBox.TopLeft() + _OpenedLocker.HitBox.Size() / 2;
			_OpenedLocker.Open();
		}

		public void LockerOpen(ILocker locker)
		{
			// The end action is registered before the explosion restarts, so the state ends one
			// second after the animation finishes.
			_Explosion.AddEndAction(anim =>
			{
				new TimedCallback(System.TimeSpan.FromSeconds(1), () =>
				{
					EndState = true;
				}, CALLBACKS);
			}, true);
			new TimedCallback(System.TimeSpan.FromSeconds(0.5), () =>
			{
				_Explosion.Visible = true;
				_Explosion.Restart();
			}, CALLBACKS);
		}

		protected override void OnExit()
		{
			base.OnExit();

			// Teardown cancels pending timers and detaches this state from both the sequencer and
			// the opened locker so later callbacks don't reach it.
			_Tweener.Dispose();
			TimedCallbackManager.CancelGroup(CALLBACKS, true);
			_LockerSequencer.Reset();
			_TapHand.Stop();
			_LockerSequencer.DeregisterListener(this);
			_OpenedLocker.DeregisterListener(this);
		}
	}
}
