/*
 * Shows the swipe instruction in the tutorial scene's text box and ends the state once the text
 * change reports completion.
 */
using HeistCore.States;
using HF06.Scenes;
using System;

namespace HF06.Stage1.Tutorials.States
{
	public class TS06BonzoPutInBoxText : TutorialState
	{
		public TS06BonzoPutInBoxText() : base(nameof(TS06BonzoPutInBoxText))
		{
		}

		protected override void OnEnter()
		{
			base.OnEnter();

			var scene = GetScene<HF06TutorialScene>();
            scene.TextBox.ChangeText("Swipe to put in the box", TimeSpan.FromSeconds(0.3d), () =>
			{
				EndState = true;
			});
		}
	}
}
