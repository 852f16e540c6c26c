/*
 * Scene for the third stage; Reset forwards to every IResettable object it contains.
 */
using System;
using Core.Common.Helper;
using Core.Interfaces.Core;
using HF09.Stage3.Interfaces;
using Kraken.Core.Layout;

namespace HF09.Scenes
{
    public class HF09Scene3 : Scene, IResettable
    {
        public IStage3Helicopter Helicopter { get; }
        public IStage3Plinth Plinth { get; }

        public HF09Scene3() : base("HF09Scene3")
        {
            // The helicopter and plinth are looked up once at construction and exposed as
            // properties, so callers read them without repeating the lookup.
            Helicopter = this.Get<IStage3Helicopter>();
            Plinth = this.Get<IStage3Plinth>();
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        { }
        
        public void Reset()
        {
            foreach (IResettable resettable in this.GetAll<IResettable>())
                resettable.Reset();
        }
    }
}
