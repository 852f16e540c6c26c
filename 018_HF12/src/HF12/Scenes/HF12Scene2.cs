/*
 * Engine scene named HF12Scene2 that does nothing per frame. Reset walks the GameObjects that
 * GetObjectsFromScene returns and resets each one implementing IResettable, skipping the rest.
 */
using System;
using System.Linq;
using Core.Interfaces.Core;
using HF12.Stage2.Interfaces;
using Kraken;
using Kraken.Core;
using Kraken.Core.Audio;
using Kraken.Core.GameLogic;
using Kraken.Core.Layout;


namespace HF12.Scenes
{
    public class HF12Scene2 : Scene, IResettable
    {
        public HF12Scene2() : base("HF12Scene2")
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
