/*
 * Listens to the scene's Bonzo, shows the current tutorial bottle, and ends when Bonzo reports a
 * required bottle; it stops listening on exit.
 */
using Core.Common.Helper;
using HeistCore.States;
using HF06.Scenes;
using HF06.Stage1.Interfaces.Bonzo;
using Kraken.Core.GameLogic;

namespace HF06.Stage1.Tutorials.States
{
	public class TS06BonzoTutorialBottle : TutorialState, IBonzoListener
	{
		private IBonzo _Bonzo;

		public TS06BonzoTutorialBottle() : base(nameof(TS06BonzoTutorialBottle))
		{
		}

		protected override void OnEnter()
		{
			base.OnEnter();

			var scene = GetScene<HF06Scene>();

			_Bonzo = scene.Get<IBonzo>();
			_Bonzo.RegisterListener(this);
			// The shown ID depends on the model's tutorial index, which only
			// TutorialBottleCollected advances.
			_Bonzo.ShowBottle(GetModel<HF06Model>().GetTutorialBottleID());
		}

		protected override void OnExit()
		{
			base.OnExit();
			_Bonzo.DeregisterListener(this);
		}

		public void BottleRequired(int bottleID)
		{
			EndState = true;
		}
	}
}
