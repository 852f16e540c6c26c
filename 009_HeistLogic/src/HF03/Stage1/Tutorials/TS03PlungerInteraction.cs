/*
 * Tutorial plunge. Entry sets the plunger to the model's tutorial click count, shows the tutorial
 * scene and a tapping hand, and listens to plunger and explosion. Taps change the prompt and fill
 * the progress bar; a full plunge shrinks the prompt and then starts the explosion. The explosion
 * covering the screen brings in stage 2 and its tutorial UI, and its completion tidies up and ends
 * the state.
 */
using System;
using System.Linq;
using Core.Common.Objects.Tutorials;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Heist.UI.ProgressBar;
using Core.Interfaces.Heist.UI.Timer;
using HeistCore;
using HeistCore.Interfaces.Tutorial.TapHand;
using HeistCore.States;
using HF03.Scenes;
using HF03.Stage1.Interfaces;
using Kraken.Core;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using OpenTK;
using Object = Kraken.Core.GameLogic.GameObject;

namespace HF03.Stage1.Tutorials
{
    public class TS03PlungerInteraction : TutorialState, IPlungeListener, IExplosionListener
    {
        public TS03PlungerInteraction() : base("TSPlungerInteraction")
        {
            
        }
        
        protected override void OnEnter()
        {
            base.OnEnter();

            _ProgressBar = GetUIComponent<IHFUIProgressBar>();
            _TxtBox = GetScene<HF03TutorialScene>().TextBoxUpper;
            _Scene = GetScene<HF03Scene1>();
            _Plunger = _Scene.Plunger;
            // The tutorial uses its own click count from the model, separate from the timed
            // round's PlungerClicks.
            _Plunger.MaxPlungerSteps = GetModel<HF03Model>().TutorialPlungerClicks;
            _Plunger.SetEnabled(true);
            _Plunger.RegisterListener(this);
            
            var tutorialScene = GetScene<HF03TutorialScene>();
            tutorialScene.Visible = true;
            _Hand = tutorialScene.PlungerTapHand;
            _Hand.Visible = true;
            _Hand.Start();

            _Explosion = _Scene.Explosion;
            _ExplosionSfx = _Scene.GetObjectsFromScene<Object>().OfType<ISoundEffect>()
                .First(a => a.Name == "DetonateSfx");
            _Explosion.RegisterListener(this);
        }

        public void PlungeComplete()
        {
            _TxtBox.Skip();
            // The explosion only starts in the shrink animation's completion callback, 0.2 s after
            // the final tap.
            _TxtBox.ChangeSize(Vector2.Zero, TimeSpan.FromSeconds(0.2), () =>
            {
                TimedCallbackManager.CancelGroup(CALLBACKS);
                _Hand.Stop();
                _Plunger.SetEnabled(false);
                _Explosion.Start();
                _ExplosionSfx.Play();
            });
        }

        public void OnExplosionCoverScreen()
        {
            _Scene.ShowDamage();
            GetScene<HF03Scene2>().Visible = true;
            _ProgressBar.Reset();
            HeistUI.SetConfiguration("HF03UIConfig-TutorialStage2");
            HeistAnchor.SetResolutionOffset(-360);
        }
        
        public void OnExplosionComplete()
        {
            End();
        }

        public void PlungeProgression(float progress)
        {
            // The first progression callback replaces the opening prompt with the fill
            // instruction; the flag keeps it from repeating.
            if(!_FirstTapComplete)
            {
                _TxtBox.Visible = true;
                _TxtBox.ChangeText("Get power to the top!", TimeSpan.FromSeconds(0.2), null);
                _FirstTapComplete = true;
            }
            // TimeSpan.Zero sets the bar at once, unlike the timed round's eased fill.
            _ProgressBar.SetProgress(progress, TimeSpan.Zero);
            // The hand keeps tapping up to 0.6 progress; at 0.61 or above every callback stops it.
            if (progress <= 0.6f)
                return;
            _Hand.Stop();
        }

        private void End()
        {
            _TxtBox.Skip();
            _TxtBox.ChangeSize(Vector2.Zero, TimeSpan.Zero);
            _Hand.Stop();
            _ProgressBar.Reset();
            // Leaves the bar cleared and at zero when the tutorial ends.
            _ProgressBar.SetProgress(0f, TimeSpan.Zero);
            EndState = true;
        }

        protected override void OnExit()
        {
            base.OnExit();
            // Reapplies the stage 2 tutorial layout and scene swap on exit, so stage 1 is hidden
            // and stage 2 shown however the state is left.
            HeistUI.SetConfiguration("HF03UIConfig-TutorialStage2");
            _Scene.Visible = false;
            _Scene.ShowDamage();
            GetScene<HF03Scene2>().Visible = true;
            _Hand.Visible = false;
            _TxtBox.Visible = false;
            _Explosion.Visible = false;
            _Plunger.DeregisterListener(this);
            _Explosion.DeregisterListener(this);
        }

        #region Fields

        const string CALLBACKS = "TS_PLUNGER_INFO";
        IPlunger _Plunger;
        ITapHand _Hand;
        HF03Scene1 _Scene;
        IHFUIProgressBar _ProgressBar;
        IExplosion _Explosion;
        ISoundEffect _ExplosionSfx;
        NinePatchTextBox _TxtBox;
        bool _FirstTapComplete;

        #endregion
    }
}
