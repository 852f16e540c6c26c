/*
 * Shuts down stage four's sound in one step: it turns off the van's and the cop car's idle audio,
 * stops the music collection held in the stage-one scene, and ends the state at once.
 */
using Core.Common.Helper;
using HeistCore.States;
using HF12.Scenes;
using HF12.Stage4.Interfaces;

namespace HF12.Stage4.States
{
	public class HS12Stage4RealPlayEnd : HeistState
	{
        public HS12Stage4RealPlayEnd() : base("HS12Stage4RealPlayEnd")
		{

		}

        protected override void OnEnter()
		{
            base.OnEnter();

            var scene4 = GetScene<HF12Scene4>();

            var robberVan = scene4.Get<IRobberVan>();
            var copCar = scene4.Get<ICopCar>();

            robberVan.SetIdleAudioActive(false);
            copCar.SetIdleAudioActive(false);

            var musicCollection = GetScene<HF12Scene1>().Get<Stage1.Objects.HF12MusicCollection>();
            musicCollection.StopMusic();
            
			EndState = true;		
		}
	}
}
