/*
 * Holds the HF04 scene's tills and shop doors, which are found once when the scene is built, and
 * resets the scene's objects on request. StartIntro plays no intro and calls its callback straight
 * away, so callers go on at once.
 */
using Core.Interfaces.Core;
using Core.Interfaces.Core.Input;
using HF04.Stage1.Interfaces;
using Kraken.Core.Layout;
using System;
using System.Linq;

namespace HF04.Scenes
{
    public class HF04Scene : Scene, IResettable
    {
        public ITill[] Tills { get; private set; }

        public IShopDoors Doors { get; private set; }

        public HF04Scene() : base("HF04Scene", true, false)
        {
            // Collects each scene object that implements ITill; a scene with none gives an empty
            // array.
            Tills = GetObjectsFromScene<Kraken.Core.GameLogic.GameObject>().OfType<ITill>().ToArray();

            // First throws if no IShopDoors object is named ShopDoors, so construction fails.
            Doors = GetObjectsFromScene<Kraken.Core.GameLogic.GameObject>().OfType<IShopDoors>().First(s => s.Name == "ShopDoors");
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        public void StartIntro(Action onComplete)
        {
            onComplete();
        }

        #region IResettable
        public void Reset()
        {
            foreach (IResettable resettable in GetObjectsFromScene<Kraken.Core.GameLogic.GameObject>().OfType<IResettable>())
            {
                resettable.Reset();
            }
        }
        #endregion
    }
}
