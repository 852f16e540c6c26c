/*
 * Looks up the tutorial scene's upper and lower text boxes and its tap and point hands once at
 * construction, and exposes them for tutorial steps to drive; Reset resets every resettable object
 * in the scene.
 */
using System;
using System.Linq;
using Core.Common.Objects.Tutorials;
using Core.Interfaces.Core;
using HeistCore.Interfaces.Tutorial.PointHand;
using HeistCore.Interfaces.Tutorial.TapHand;
using Kraken.Core.GameLogic;
using Kraken.Core.Layout;

namespace HF05.Scenes
{
    public class HF05TutorialScene : Scene, IResettable
    {
        public NinePatchTextBox TextBoxUpper { get; private set; }
        public NinePatchTextBox TextBoxLower { get; private set; }
        public ITapHand TapHand { get; private set; }
        public IPointHand PointHand { get; private set; }

        public HF05TutorialScene() : base("HF05HotelTutorialScene")
        {
            TextBoxUpper = GetObjectFromScene<NinePatchTextBox>("HF05TextBoxUpper");
            TextBoxLower = GetObjectFromScene<NinePatchTextBox>("HF05TextBoxLower");
            // First() throws if no scene object implements the interface, so the scene data must
            // contain at least one tap hand and one point hand.
            TapHand = GetObjectsFromScene<GameObject>().OfType<ITapHand>().First();
            PointHand = GetObjectsFromScene<GameObject>().OfType<IPointHand>().First();
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        public void Reset()
        {
            foreach (var resettable in GetObjectsFromScene<GameObject>().OfType<IResettable>()) resettable.Reset();
        }
    }
}
