/*
 * Runs the statue-drop game state. On entry it configures the helicopter from the model, turns the
 * win tolerance into a band of helicopter progress values, and flies the helicopter in. Helicopter
 * events then drive play: glow while inside the band, drop on press, count attempts and deduct
 * cash on misses. A short grace period after leaving the band still counts as a hit. The state
 * ends after a successful drop or when the helicopter leaves after the last attempt.
 */
using HF09.Scenes;
using HF09.Stage3.Interfaces;
using Core.Common.Helper;
using Core.Interfaces.Heist.UI.Attempts;
using Core.Interfaces.Heist.UI.Gold;
using HeistCore.States;
using Kraken.Core;
using Kraken.Core.Layout;
using OpenTK;
using System;

namespace HF09.Stage3.States
{
	public class HS09Stage3DropStatue : HeistState, IStage3HelicopterListener
	{
		#region Fields

		private HF09Model _Model;
		private HF09Scene2 _LiftScene;
		private HF09Scene3 _DropScene;
		private IStage3Helicopter _Helicopter;
		private IStage3Plinth _Plinth;
		private IHFUIAttemptsBar _AttemptsBar;
		private IHFUICashMeter _CashMeter;
		private float _MinWinProgress, _MaxWinProgress;
		private bool _WinCondition;
		private TimeSpan _WinWindowDuration;

		#endregion

		#region Constructor

		/// <summary>
		/// Parameterless constructor, because you cannot pass constructor factory arguments.
		/// </summary>
		public HS09Stage3DropStatue() : base("HS09DropStatue") { }

		#endregion

		#region HeistState Overrides

		/// <summary>
		/// See base.
		/// </summary>
		protected override void OnEnter()
		{
			base.OnEnter();

			#region Setup
			_Model = GetModel<HF09Model>();
			_WinCondition = false;
			// Starting one tick past the hang time means no grace applies before the helicopter
			// has first left the band. With 0.5 s, the check in OnPressed (at most 0.5 s) is
			// false.
			_WinWindowDuration = TimeSpan.FromSeconds(_Model.Stage3WinHangSeconds) + TimeSpan.FromTicks(1);

			_LiftScene = GetScene<HF09Scene2>();
			_DropScene = GetScene<HF09Scene3>();

			_AttemptsBar = GetUIComponent<IHFUIAttemptsBar>();
			_CashMeter = GetUIComponent<IHFUICashMeter>();

			_Plinth = _DropScene.Plinth;
			_Helicopter = _DropScene.Helicopter;
			float helicopterMaxX = _Helicopter.AbovePlinthOffset.X - _Model.Stage3MaxMoveDistance;
			float helicopterMinX = _Helicopter.AbovePlinthOffset.X + _Model.Stage3MaxMoveDistance;

			// Example: plinth X 500, MaxMoveDistance 200 and tolerance 30 give 300 and 700 as the
			// ends, so the band runs from (470 - 300) / 400 = 0.425 to (530 - 300) / 400 = 0.575.
			_MinWinProgress = ((_Helicopter.AbovePlinthOffset.X - _Model.Stage3WinTolerance) - helicopterMaxX) / (helicopterMinX - helicopterMaxX);
			_MaxWinProgress = ((_Helicopter.AbovePlinthOffset.X + _Model.Stage3WinTolerance) - helicopterMaxX) / (helicopterMinX - helicopterMaxX);

			_Helicopter.MoveDelay = _Model.Stage3MoveDelay;
			_Helicopter.MoveSpeed = _Model.Stage3MoveSpeed;
			_Helicopter.MinMoveDistance = _Model.Stage3MinMoveDistance;
			_Helicopter.MaxMoveDistance = _Model.Stage3MaxMoveDistance;
			// The X aligns the rope with the plinth top, corrected by the rope anchor's offset and
			// width; the Y keeps the flight height set by the helicopter.
			_Helicopter.AbovePlinthOffset = new Vector2(_DropScene.Plinth.TopPosition.X -
				_Helicopter.Rope.ParentAnchor.XOffset + _Helicopter.Rope.Width, _Helicopter.AbovePlinthOffset.Y);

			// Registered before AnimateIn so the OnScreen raised at the end of the fly-in reaches
			// this state.
			_Helicopter.RegisterListener(this);

			HeistUI.SetConfiguration("HF09UIConfig-Stage3");

			_AttemptsBar.SetAttempts(_Model.Stage3MaxAttempts, _Model.Stage3MaxAttempts);

			_LiftScene.Visible = false;
			_DropScene.Visible = true;
			_Helicopter.Visible = true;
			#endregion

			#region Animations & Start Sequence
			_Helicopter.AnimateIn();
			#endregion
		}

		/// <summary>
		/// See base.
		/// </summary>
		/// <param name="timeSinceUpdate"></param>
		public override void Update(TimeSpan timeSinceUpdate)
		{
			base.Update(timeSinceUpdate);
			_WinWindowDuration += timeSinceUpdate;
		}

		/// <summary>
		/// See base.
		/// </summary>
		protected override void OnExit()
		{
			base.OnExit();
			_Helicopter.DeregisterListener(this);

			HF09Scene1 outsideScene = GetScene<HF09Scene1>();
			outsideScene.Get<Core.Interfaces.Core.Audio.ISoundEffect>("HF09BackgroundMusic").Stop();
		}

		#endregion

		#region IStage3HelicopterListener

		/// <summary>
		/// See <see cref="IStage3HelicopterListener.OnScreen(IStage3Helicopter)"/>
		/// </summary>
		/// <param name="helicopter"></param>
		public void OnScreen(IStage3Helicopter helicopter)
		{
			_Helicopter.SetOscillating(true);
			_Helicopter.SetEnabled(true);
		}

		public void OnHelicopterMoved(IStage3Helicopter helicopter, float progression)
		{
			bool setWinCondition = _Helicopter.Progress >= _MinWinProgress && _Helicopter.Progress <= _MaxWinProgress;

			// Leaving the band restarts the window from zero, which opens the grace period.
			if(_WinCondition && !setWinCondition)
			{
				_WinWindowDuration = TimeSpan.Zero;
			}

			_WinCondition = setWinCondition;

			_Helicopter.Rope.Statue.SetGlow(_WinCondition, false);
			_Plinth.SetGlow(_WinCondition, false);
		}

		public void OnPressed(IStage3Helicopter helicopter)
		{
			// If the hang time is 0.25 s and the press comes 0.1 s after leaving the band, 0.1 s
			// is within it, so the drop succeeds.
			bool actualWinCondition = _WinCondition || _WinWindowDuration <= TimeSpan.FromSeconds(_Model.Stage3WinHangSeconds);

			// Input and oscillation stop first, so no second press or movement happens during the
			// drop animation.
			_Helicopter.SetEnabled(false);
			_Helicopter.SetOscillating(false);
			_Helicopter.Rope.Statue.SetGlow(true, !actualWinCondition);
			_Plinth.SetGlow(true, !actualWinCondition);
			_Helicopter.DropStatue(actualWinCondition);

			// The attempt is counted before the remaining attempts are computed for the bar.
			_Model.Stage3StatueAttempt();

			if (!actualWinCondition)
			{
				_CashMeter.ChangeCash(-_Model.Stage3StatueMissed(), TimeSpan.FromSeconds(0.3));
				_AttemptsBar.SetAttempts(_Model.Stage3MaxAttempts - _Model.Stage3CurrentAttempts, _Model.Stage3MaxAttempts);
			}
		}

		public void OnDropAttempt(IStage3Helicopter helicopter, bool success)
		{
			_Helicopter.Rope.Statue.SetGlow(false, false);
			_Plinth.SetGlow(false, false);

			if (success)
			{
				EndState = true;
				_Plinth.ShowDust();
			}
			else
			{
				_Helicopter.Rope.Statue.Miss();
			}
		}

		public void OnDropAttemptComplete(IStage3Helicopter helicopter, bool success)
		{
			if (success)
			{
				return;
			}
			// After the last attempt the helicopter flies out and OnComplete ends the state;
			// otherwise play resumes.
			if (_Model.Stage3CurrentAttempts == _Model.Stage3MaxAttempts)
			{
				_Helicopter.AnimateOut();
			}
			else
			{
				_Helicopter.SetEnabled(true);
				_Helicopter.SetOscillating(true);
			}
		}

		public void OnComplete(IStage3Helicopter helicopter)
		{
			EndState = true;
		}

		#endregion
	}
}
