/*
 * Sets up the first stage's scene: the constructor finds its single plunger and explosion.
 * ShowDamage hides everything except explosions. Reset makes the scene and all of its objects
 * visible again and resets those that can be reset.
 */
using System.Linq;
using HF03.Stage1.Interfaces;
using Kraken.Core.Layout;
using System;

using Core.Interfaces.Core;
using Kraken.Core.GameLogic;

namespace HF03.Scenes
{
    public class HF03Scene1 : Scene, IResettable
    {
        public IPlunger Plunger { get; }
        public IExplosion Explosion { get; }

        public HF03Scene1() : base("HF03Scene1")
        {
            // First throws if no scene object implements IPlunger. If there are several, the first
            // in scene order is kept. The explosion lookup below works the same way.
            Plunger = GetObjectsFromScene<GameObject>().OfType<IPlunger>().First();
            Explosion = GetObjectsFromScene<GameObject>().OfType<IExplosion>().First();
        }

        public void StartIntroAnimation()
        {

        }

        public void StopIntroAnimation()
        {

        }

        public void ShowDamage()
        {
            // Explosions are skipped, so after this only they stay visible. Other objects stay
            // hidden until Reset turns them back on.
            foreach (var obj in _SceneDescriptorGameObjectReference.Values.Where(s => !(s is IExplosion)))
            {
                obj.Visible = false;
            }
        }

        public void Reset()
        {
            Visible = true;
            // This walks Objects, not the descriptor map used by ShowDamage. Each object is made
            // visible before its own Reset runs, so that Reset can still hide it.
            foreach (var obj in Objects)
            {
                obj.Visible = true;
                (obj as IResettable)?.Reset();
            }
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {

        }
    }
}
