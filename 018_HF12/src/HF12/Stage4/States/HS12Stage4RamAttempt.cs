/*
 * Runs one ram attempt. On entry it starts the alarm, puts the scrolling sprite into fast mode,
 * turns on the accelerate button and starts the cop car's ram over the model's ram duration. Each
 * button press accelerates the van by the amount for the current attempt number. When the cop car
 * signals evaluation, the button, alarm and fast scroll are turned off and the state ends.
 */
using System;
using Core.Common.Attributes.Heist;
using Core.Common.Helper;
using Core.Interfaces.Core.Animations;
using HeistCore.Interfaces.Alarm;
using HeistCore.States;
using HF12.Scenes;
using HF12.Stage4.Interfaces;

namespace HF12.Stage4.States
{
    public class HS12Stage4RamAttempt : HeistState, IAccelerateButtonListener, ICopCarListener
	{
		#region Members

		private HF12Model _Model;
		private HF12Scene4 _Scene;
		private IRobberVan _RobberVan;
		private ICopCar _CopCar;
		private IAccelerateButton _Button;
		private IAlarm _Alarm;
		private IScrollingSprite _ScrollingSprite;

		#endregion

		#region Properties

        #endregion

        public HS12Stage4RamAttempt() : base("HS12Stage4RamAttempt")
		{

		}

		protected override void OnEnter()
		{
			base.OnEnter();
			_Model = GetModel<HF12Model>();
			_Scene = GetScene<HF12Scene4>();

            _Alarm = _Scene.Get<IAlarm>();
            _Alarm.Start();

            _ScrollingSprite = _Scene.Get<IScrollingSprite>();
            _ScrollingSprite.SetFastMode(true);

			_RobberVan = _Scene.Get<IRobberVan>();
			_CopCar = _Scene.Get<ICopCar>();
			_Button = _Scene.Get<IAccelerateButton>();

            _Button.RegisterListener(this);

			_Button.SetActive(true);

            // The listener is registered before RamAttempt starts, so the evaluate callback has a
            // receiver from the very start of the ram.
            _CopCar.RegisterListener(this);
			_CopCar.RamAttempt(TimeSpan.FromSeconds(_Model.GetRamDuration()));
		}

		protected override void OnExit()
		{
			base.OnExit();

			_CopCar.DeregisterListener(this);
			_Button.DeregisterListener(this);
		}

		public void OnAcceleratePressed(IAccelerateButton button)
		{
            // RamsAttempted indexes AccelerateAmounts directly, so the amount can differ per
            // attempt and the array must be longer than any RamsAttempted value reached here.
            _RobberVan.Accelerate(_Model.AccelerateAmounts[_Model.RamsAttempted], TimeSpan.FromSeconds(_Model.AccelerateDuration));
		}

		public void OnCopCarRamEvaluate()
		{
            _Button.SetActive(false);
            _Alarm.Stop();
			_ScrollingSprite.SetFastMode(false);
            EndState = true;
		}

        public void OnCopCarRamComplete()
		{
			
		}

        public void OnCopCarReturnedToRest()
        {
        }
    }
}
