/*
 * Tutorial step that shows the well-done text and runs a ram attempt over the model's
 * TutorialRamDuration. When the cop car reports evaluation, the state sends the car back to rest,
 * lets the van accelerate again, and chains two WaitTextTime delays. After the first delay the
 * easy text is shown, and after the second the state ends. Both delays share one callback group,
 * which OnExit cancels.
 */
using Core.Common.Helper;
using Core.Common.Objects.Tutorials;
using Core.Interfaces.Core.Animations;
using HeistCore.States;
using HF12.Scenes;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using HF12.Stage4.Interfaces;

namespace HF12.Stage4.Tutorials
{
	public class TS12Stage4Getaway : TutorialState, ICopCarListener
	{
		#region Members

		private HF12Model _Model;
		private HF12Scene4 _Scene;
		private HF12TutorialScene _TutorialScene;
        private HF12TutorialData4 _TData;
		private ITextBox _TxtBox;
		private ICopCar _CopCar;
		private IRobberVan _RobberVan;

		#endregion

		#region Properties

		private string Callbacks => StateName + "_Callbacks";

		#endregion

		public TS12Stage4Getaway() : base("TS12Stage4Getaway")
		{

		}

		protected override void OnEnter()
		{
			base.OnEnter();
			_Model = GetModel<HF12Model>();
            _Scene = GetScene<HF12Scene4>();

            _CopCar = _Scene.Get<ICopCar>();
            _RobberVan = _Scene.Get<IRobberVan>();

			_TutorialScene = GetScene<HF12TutorialScene>();
			_TData = _TutorialScene.Get<HF12TutorialData4>();

			_TxtBox = _TutorialScene.Get<NinePatchTextBox>("HF12-Stage4-Text");
			_TxtBox.Visible = true;

			_TxtBox.ChangeText(_TData.WellDoneText, _TData.TextChangeTime);

            _CopCar.RegisterListener(this);
            _CopCar.RamAttempt(_Model.TutorialRamDuration);
		}

		protected override void OnExit()
		{
			base.OnExit();

            _CopCar.DeregisterListener(this);
			TimedCallbackManager.CancelGroup(Callbacks);
		}

        public void OnCopCarReturnedToRest()
        {
            
        }

        public void OnCopCarRamEvaluate()
        {
            _CopCar.ReturnToRest();
            // Undoes any IgnoreAcceleration(true) left on the van, since nothing in this state
            // sets it back otherwise.
            _RobberVan.IgnoreAcceleration(false);

			new TimedCallback(_TData.WaitTextTime, () =>
			{
				_TxtBox.ChangeText(_TData.EasyText, _TData.TextChangeTime);

				// Nesting makes the total wait two WaitTextTime periods, e.g. 3 s each ends the
				// state 6 s after evaluation.
				new TimedCallback(_TData.WaitTextTime, () =>
				{
					EndState = true;
				}, Callbacks);

			}, Callbacks);
        }

		public void OnCopCarRamComplete()
		{
			
		}
	}
}
