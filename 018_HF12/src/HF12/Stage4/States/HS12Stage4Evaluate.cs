/*
 * Decides how a ram ends once the attempt phase is over. On entry it compares the van's
 * DistanceToMax with the model's RamSuccessThreshold. At or below it, the van stops taking
 * acceleration, the cop car is told to finish the ram at the van's position, and the state waits
 * for OnCopCarRamComplete. Above it, the state ends at once and no cash is lost. A finished ram
 * takes the model's ram cost off the cash meter, shows it as a red value and hits the van.
 */
using System;
using Core.Common.Helper;
using Core.Interfaces.Heist.UI.Gold;
using HeistCore.States;
using HF12.Scenes;
using HF12.Stage4.Interfaces;
using HeistCore.Interfaces.WinDisplay;
using Kraken.Core.Layout;

namespace HF12.Stage4.States
{
	public class HS12Stage4Evaluate : HeistState, ICopCarListener
	{
		#region Members

		private HF12Model _Model;
		private HF12Scene4 _Scene;
		private IRobberVan _RobberVan;
		private ICopCar _CopCar;
        private IValueCreator _RedValueCreator;
        private IHFUICashMeter _CashMeter;

		#endregion

		#region Properties



		#endregion

		public HS12Stage4Evaluate() : base("HS12Stage4Evaluate")
		{

		}

		protected override void OnEnter()
		{
			base.OnEnter();
			_Model = GetModel<HF12Model>();
			_Scene = GetScene<HF12Scene4>();

            _CashMeter = GetUIComponent<IHFUICashMeter>();
            var valueScene = GetScene<HF12ValueCreatorScene>();
            _RedValueCreator = valueScene.Get<IValueCreator>("HF12-RedValueCreator");

			_RobberVan = _Scene.Get<IRobberVan>();
			_CopCar = _Scene.Get<ICopCar>();

			_CopCar.RegisterListener(this);

			// Equal counts as a hit: with a threshold of 10, a distance of 10 or 8 rams and 12
			// ends the state.
			if (_RobberVan.DistanceToMax <= _Model.RamSuccessThreshold)
			{
                _RobberVan.IgnoreAcceleration(true);
                _CopCar.CompleteRam(_RobberVan.GetPosition);
                return;
			}

			EndState = true;
		}

		protected override void OnExit()
		{
			base.OnExit();

            _CopCar.DeregisterListener(this);
		}

		public void OnCopCarRamEvaluate()
		{

		}

		public void OnCopCarRamComplete()
		{
            // Abs then negation makes the amount a deduction whatever sign OnRamOccured returns,
            // e.g. 500 or -500 both give -500.
            long value = -Math.Abs(_Model.OnRamOccured());

            _CashMeter.ChangeCash(value, TimeSpan.FromSeconds(0.3));
            _RedValueCreator.Create(value, _RobberVan.GetPosition, LayoutOrders.GetZValue("HF12_RedValues"));
            
            // Undoes the IgnoreAcceleration(true) set in OnEnter before the ram was finished.
            _RobberVan.IgnoreAcceleration(false);
            _RobberVan.Hit();
			EndState = true;
		}

		public void OnCopCarReturnedToRest()
		{
		}

    }
}
