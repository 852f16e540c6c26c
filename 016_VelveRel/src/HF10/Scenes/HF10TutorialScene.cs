/*
 * A tutorial scene that does nothing on each update and, when reset, resets every game object in
 * the scene that implements IResettable.
 */
namespace HF10.Scenes
{
    using Core.Interfaces.Core;
    using Kraken.Core.GameLogic;
    using Kraken.Core.Layout;
    using System;
    using System.Linq;

    public class HF10TutorialScene : Scene, IResettable
    {
        public HF10TutorialScene() : base(nameof(HF10TutorialScene)) { }

        public override void Update(TimeSpan timeSinceLastUpdate) { }

        #region IResettable

        public void Reset()
        {
            // OfType drops the objects that have no reset behaviour.
            foreach (var obj in GetObjectsFromScene<GameObject>().OfType<IResettable>())
            {
                obj.Reset();
            }
        }
        #endregion

    }
}
