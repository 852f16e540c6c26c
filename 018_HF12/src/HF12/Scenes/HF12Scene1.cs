/*
 * Engine scene named HF12Scene1 with an empty per-frame Update. Its Reset calls Reset on each
 * IResettable among the GameObjects that GetObjectsFromScene returns.
 */
using System;
using System.Linq;
using Core.Interfaces.Core;
using Kraken.Core;
using Kraken.Core.Audio;
using Kraken.Core.GameLogic;
using Kraken.Core.Layout;

namespace HF12.Scenes
{
    public class HF12Scene1 : Scene, IResettable
    {
        public HF12Scene1() : base("HF12Scene1")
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
