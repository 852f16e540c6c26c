/*
 * A scene with an empty per-frame update, whose reset is handed on to every resettable object
 * placed in it.
 */
namespace HF11.Scenes
{
    using Core.Interfaces.Core;
    using Kraken.Core.Layout;
    using System;
    using System.Linq;

    public class HF11Scene2 : Scene, IResettable
    {
        public HF11Scene2()
            : base("HF11Scene2", true, false)
        {
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            // Do nothing
        }

        public void Reset()
        {
            // Objects that do not implement IResettable are filtered out by OfType and keep their
            // current state.
            foreach (IResettable item in base.GetObjectsFromScene<Kraken.Core.GameLogic.GameObject>().OfType<IResettable>())
            {
                item.Reset();
            }
        }
    }
}
