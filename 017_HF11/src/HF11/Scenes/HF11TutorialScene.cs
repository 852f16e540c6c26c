/*
 * The tutorial scene, with no per-frame logic, whose reset is forwarded to each resettable object
 * it contains.
 */
namespace HF11.Scenes
{
    using Core.Interfaces.Core;
    using Kraken.Core.Layout;
    using System;
    using System.Linq;

    public class HF11TutorialScene : Scene, IResettable
    {
        public HF11TutorialScene()
            : base("HF11TutorialScene", true, false)
        {
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            // Do nothing
        }

        public void Reset()
        {
            // Game objects are filtered to those implementing IResettable, and each of them is
            // reset in the order the scene returns them.
            foreach (IResettable item in base.GetObjectsFromScene<Kraken.Core.GameLogic.GameObject>().OfType<IResettable>())
            {
                item.Reset();
            }
        }
    }
}
