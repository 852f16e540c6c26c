/*
 * A scene with no per-frame logic whose reset is passed on to every game object in it that
 * implements IResettable.
 */
namespace HF10.Scenes
{
    using Core.Interfaces.Core;
    using Kraken.Core.Layout;
    using System;
    using System.Linq;

    public class HF10Scene1 : Scene, IResettable
    {
        public HF10Scene1() : base(nameof(HF10Scene1)) { }

        public override void Update(TimeSpan timeSinceLastUpdate) { }
        #region IResettable

        public void Reset()
        {
            // Game objects that do not implement IResettable are skipped.
            foreach (var obj in GetObjectsFromScene<Kraken.Core.GameLogic.GameObject>().OfType<IResettable>())
            {
                obj.Reset();
            }
        }
        #endregion
    }
}
