/*
 * Transition scene named HF12TransitionScene with no per-frame logic. Calling Reset resets each
 * IResettable among the GameObjects from GetObjectsFromScene and ignores objects without that
 * interface.
 */
using System;
using System.Linq;
using Core.Interfaces.Core;
using Kraken.Core;
using Kraken.Core.GameLogic;
using Kraken.Core.Layout;

namespace HF12.Scenes
{
    public class HF12TransitionScene : Scene, IResettable
    {
        public HF12TransitionScene() : base("HF12TransitionScene")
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
