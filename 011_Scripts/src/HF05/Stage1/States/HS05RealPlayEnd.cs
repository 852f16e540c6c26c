/*
 * Stops the scene's background music and ends at once. First throws if no sound effect in the
 * scene is named BackgroundMusic.
 */
using System.Linq;
using Core.Interfaces.Core.Audio;
using HeistCore.States;
using HF05.Scenes;
using Kraken.Core.GameLogic;

namespace HF05.Stage1.States
{
    public class HS05RealPlayEnd : HeistState
    {
        public HS05RealPlayEnd() : base("HF05Outro")
        { }
        
        protected override void OnEnter()
        {
            base.OnEnter();
            
            var scene = GetScene<HF05Scene>();
            var objects = scene.GetObjectsFromScene<GameObject>().OfType<ISoundEffect>();
            objects.First(a => a.Name == "BackgroundMusic").Stop();

            EndState = true;
        }
    }
}
