/*
 * Sets stage four up for real play in one pass and ends at once: it shows the value-creator scene,
 * activates the van, the cop car and every scrolling sprite, keeps the accelerate button off, and
 * calls the model's OnStage4Begin.
 */
using Core.Common.Helper;
using Core.Interfaces.Heist.UI.Attempts;
using HeistCore.Interfaces.WinDisplay;
using HeistCore.States;
using HF12.Scenes;
using HF12.Stage4.Interfaces;

namespace HF12.Stage4.States
{
	public class HS12Stage4RealPlayStart : HeistState
	{
		#region Members

		private HF12Model _Model;
		private HF12Scene4 _Scene;
		private IRobberVan _RobberVan;
		private ICopCar _CopCar;
		private IAccelerateButton _Button;
        private IValueCreator _RedValueCreator;

		#endregion

		#region Properties



		#endregion

		public HS12Stage4RealPlayStart() : base("HS12Stage4RealPlayStart")
		{

		}	

		protected override void OnEnter()
		{
			base.OnEnter();
			_Model = GetModel<HF12Model>();
			_Scene = GetScene<HF12Scene4>();

            var valueScene = GetScene<HF12ValueCreatorScene>();
            valueScene.Visible = true;

			_RobberVan = _Scene.Get<IRobberVan>();
			_RobberVan.SetActive(true);

			_CopCar = _Scene.Get<ICopCar>();
            _CopCar.SetActive(true);

			_Button = _Scene.Get<IAccelerateButton>();
			// The button stays off here; the ram attempt state turns it on for each attempt.
			_Button.SetActive(false);

			var scrollingSprites = _Scene.GetAll<IScrollingSprite>();

			foreach (var spr in scrollingSprites)
			{
				spr.SetActive(true);
			}

            _Model.OnStage4Begin();

			EndState = true;
		}
    
    }
}
