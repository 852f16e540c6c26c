/*
 * Scene that hosts the first stage. Reset first resets every IResettable it contains, then hides
 * every game object so that any visibility those resets restored is overridden, and finally shows
 * only the intro object and the stage background.
 */
using System;
using Core.Common.Helper;
using Core.Interfaces.Core;
using HF09.Stage1.Interfaces;
using Kraken.Core.GameLogic;
using Kraken.Core.Layout;
using Kraken.Core.Graphics.Sprites;

namespace HF09.Scenes
{
    public class HF09Scene1 : Scene, IResettable
    {
        public HF09Scene1() : base("HF09Scene1")
        { }

        public override void Update(TimeSpan timeSinceLastUpdate)
        { }

        public void Reset()
        {
            foreach (IResettable resettable in this.GetAll<IResettable>())
                resettable.Reset();

            foreach (var item in this.GetAll<GameObject>())
                item.Visible = false;

            this.Get<IHF09Intro>().Visible = true;
            this.Get<Sprite>("HF09-Stage1-Background").Visible = true;
        }
    }
}
