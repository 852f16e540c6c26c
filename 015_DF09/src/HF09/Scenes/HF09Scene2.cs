/*
 * Scene for the second stage; its Reset only forwards to every IResettable object it contains and
 * leaves visibility as those objects set it.
 */
using System;
using Core.Common.Helper;
using Core.Interfaces.Core;
using Kraken.Core.Layout;

namespace HF09.Scenes
{
    public class HF09Scene2 : Scene, IResettable
    {
        public HF09Scene2() : base("HF09Scene2")
        { }

        public override void Update(TimeSpan timeSinceLastUpdate)
        { }
        
        public void Reset()
        {
            foreach (IResettable resettable in this.GetAll<IResettable>())
                resettable.Reset();
        }
    }
}
