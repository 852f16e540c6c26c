/*
 * Loads the post office tutorial scene and exposes its tutorial props: two nine-patch text boxes
 * looked up by name, plus the first tap hand and the first point hand found among the scene
 * objects. Update does nothing, and Reset forwards to every resettable object in the scene.
 */
using Core.Common.Objects.Tutorials;
using System.Linq;
using HeistCore.Interfaces.Tutorial.PointHand;
using Kraken.Core.GameLogic;
using Kraken.Core.Layout;
using Core.Interfaces.Core;
using HeistCore.Interfaces.Tutorial.TapHand;

namespace HF01.Scenes
{
    public class HF01TutorialScene : Scene, IResettable
    {
        public NinePatchTextBox TextBoxUpper { get; private set; }
        public NinePatchTextBox TextBoxLower { get; private set; }
        public ITapHand TapHand { get; private set; }
        public IPointHand PointHand { get; set; }

        public HF01TutorialScene() : base("HF01PostOfficeTutorialScene", true, false)
        {
            TextBoxUpper = GetObjectFromScene<NinePatchTextBox>("HF01TextBoxUpper");
            TextBoxLower = GetObjectFromScene<NinePatchTextBox>("HF01TextBoxLower");
            // First throws if the scene has no such object, so construction fails instead of
            // leaving a null hand.
            TapHand = GetObjectsFromScene<GameObject>().OfType<ITapHand>().First();
            PointHand = GetObjectsFromScene<GameObject>().OfType<IPointHand>().First();
        }

        public override void Update(System.TimeSpan timeSinceLastUpdate)
        {
        }
        
        public void Reset()
        {
            foreach (var resettable in GetObjectsFromScene<GameObject>().OfType<IResettable>())
            {
                resettable.Reset();
            }
        }
    }
}
