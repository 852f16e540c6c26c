/*
 * Opens the first scene's shutter when the state starts and ends the state once the shutter
 * reports completion.
 */
using Core.Common.Helper;
using Core.Interfaces.Core.Audio;
using HeistCore.States;
using HF11.Scenes;
using HF11.Stage1.Interfaces;
using HF11.Stage1.Objects;

namespace HF11.Stage1.States
{
    public class HS11IntroState : HeistState, IF1ShutterListener
    {
        public HS11IntroState() : base(nameof(HS11IntroState))
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            // Registering before calling Open ensures this state is already listening when the
            // shutter reports completion.
            GetScene<HF11Scene1>().Get<HF11Shutter>().RegisterListener(this);
            GetScene<HF11Scene1>().Get<HF11Shutter>().Open();
        }

        public void OnCompleted(IF1Shutter shutter)
        {
            // The shutter argument is not checked.
            EndState = true;
        }
    }
}
