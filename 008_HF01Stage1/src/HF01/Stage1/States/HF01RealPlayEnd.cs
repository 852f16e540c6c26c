/*
 * State named "HF01Outro" that stops the scene's BackgroundMusic sound and ends immediately; First
 * throws if no sound with that name is found.
 */
using System.Linq;
using HeistCore.States;
using HF01.Scenes;
using Kraken.Core.GameLogic;

namespace HF01.Stage1.States
{
    public class HF01RealPlayEnd : HeistState
    {
        public HF01RealPlayEnd() : base("HF01Outro")
        {

        }

        protected override void OnEnter()
        {
            base.OnEnter();
            GetScene<HF01Scene>().GetObjectsFromScene<GameObject>().OfType<Core.Interfaces.Core.Audio.ISoundEffect>()
                .First(a => a.Name == "BackgroundMusic").Stop();
            EndState = true;
        }
    }
}
