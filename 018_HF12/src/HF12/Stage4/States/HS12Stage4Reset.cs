/*
 * Sends the cop car back to rest after a ram, counts the attempt and updates the attempts bar. It
 * then waits for the cop car's returned-to-rest callback before ending.
 */
using Core.Common.Helper;
using Core.Interfaces.Heist.UI.Attempts;
using HeistCore.States;
using HF12.Scenes;
using HF12.Stage4.Interfaces;

namespace HF12.Stage4.States
{
	public class HS12Stage4Reset : HeistState, ICopCarListener
	{
		#region Members

		private HF12Scene4 _Scene;
		private ICopCar _CopCar;
		private HF12Model _Model;
        private IHFUIAttemptsBar _AttemptsBar;

        #endregion

        #region Properties

        #endregion

        public HS12Stage4Reset() : base("HS12Stage4Reset")
		{

		}

		protected override void OnEnter()
		{
			base.OnEnter();
			_Model = GetModel<HF12Model>();
			_Scene = GetScene<HF12Scene4>();
            _AttemptsBar = GetUIComponent<IHFUIAttemptsBar>();

			_CopCar = _Scene.Get<ICopCar>();
			_CopCar.RegisterListener(this);
			_CopCar.ReturnToRest();

			// The count goes up before the bar update, so the bar shows the attempt just finished,
			// e.g. 1 of TotalRamsToAttempt after the first ram; the same count picks the next
			// acceleration amount.
			_Model.IncrementRamAttempts();
            _AttemptsBar.SetAttempts(_Model.RamsAttempted, _Model.TotalRamsToAttempt);
		}

		protected override void OnExit()
		{
			base.OnExit();

			_CopCar.DeregisterListener(this);
		}

		public void OnCopCarReturnedToRest()
		{
			EndState = true;
		}

        public void OnCopCarRamEvaluate()
        {
            
        }

        public void OnCopCarRamComplete()
        {
            
        }
    }
}
