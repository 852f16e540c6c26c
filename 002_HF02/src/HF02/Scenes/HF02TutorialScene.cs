/*
 * Sets up the tutorial scene by finding its text box and both hand pointers at construction. Reset
 * restores its resettable objects and then hides the scene.
 */
using System.Linq;
using Core.Common.Objects.Tutorials;
using Core.Interfaces.Core;
using HeistCore.Interfaces.Tutorial.PointHand;
using HeistCore.Interfaces.Tutorial.TapHand;
using HF02.Stage1.Interfaces;
using Kraken.Core.GameLogic;
using Kraken.Core.Layout;

namespace HF02.Scenes
{
	public class HF02TutorialScene : Scene, IResettable
	{
		public NinePatchTextBox TextBox { get; private set;}
		public ITapHand TapHand { get; private set; }
		public IPointHand PointHand { get; set; }
		public ICompartment TutorialCompartment { get; set; }

		public HF02TutorialScene() : base("HF02TutorialScene")
		{
			TextBox = GetObjectsFromScene<NinePatchTextBox>().First();
			PointHand = GetObjectsFromScene<GameObject>().OfType<IPointHand>().First();
			TapHand = GetObjectsFromScene<GameObject>().OfType<ITapHand>().First();
		}

		public override void Update(System.TimeSpan timeSinceLastUpdate) { }

		public void Reset()
		{
			// Only objects in the descriptor's reference table that implement IResettable are
			// reset.
			foreach(var o in _SceneDescriptorGameObjectReference.Values
				.OfType<IResettable>())
			{
				o.Reset();
			}

			// Set after the child resets, so the scene is left hidden whatever they changed.
			Visible = false;
		}

		public override void Dispose()
		{
			base.Dispose();
			// Cleared after the base disposal, because the public setter lets outside code assign
			// this compartment.
			TutorialCompartment = null;
		}
	}
}
