/*
 * Tutorial scene named HF12TutorialScene whose Update is empty. Reset calls Reset on each
 * IResettable found among the scene's GameObjects, so resetting state is left to those objects.
 */
using System;
using System.Linq;
using Core.Interfaces.Core;
using Kraken.Core;
using Kraken.Core.GameLogic;
using Kraken.Core.Layout;

namespace HF12.Scenes
{
    public class HF12TutorialScene : Scene, IResettable
    {
        public HF12TutorialScene() : base("HF12TutorialScene")
        {
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        public void Reset()
        {
            foreach (var resettable in GetObjectsFromScene<GameObject>().OfType<IResettable>())
                resettable.Reset();
        }
    }
}
