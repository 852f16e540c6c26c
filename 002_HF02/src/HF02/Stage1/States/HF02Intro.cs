/*
 * Opens the jeweller scene's shutter when the state is entered, and reports completion through a
 * callback that runs as the shutter's OnOpen handler.
 */
using Core.Interfaces.Heist.States;
using HeistCore.States;
using HF02.Scenes;
using System;

namespace HF02.Stage1.States
{
    public sealed class HF02Intro : HeistState, IHeistIntroState
    {
        public HF02Intro() : base(nameof(HF02Intro))
        { }

        public void SetIntroCompleteCallback(Action introComplete)
        {
            GetScene<HF02JewelerScene>().Shutter.OnOpen = introComplete;
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            GetScene<HF02JewelerScene>().Shutter.Open();
        }
    }
}
