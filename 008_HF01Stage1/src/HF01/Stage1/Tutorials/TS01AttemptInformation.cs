/*
 * Final tutorial step that tells the player how many real-play attempts they get, points with a
 * hand, then collapses the text box after a pause. On exit it refreshes the attempts bar, restores
 * the tutorial-start UI configuration and cancels its pending timer so End cannot fire afterwards.
 */
using Core.Common.Attributes.Heist;
using Core.Common.Objects.Tutorials;
using Core.Interfaces.Heist.UI.Attempts;
using HeistCore.Interfaces.Tutorial.PointHand;
using HeistCore.States;
using HF01.Scenes;
using Kraken.Core.Events;
using Kraken.Core.Graphics.Glide;
using OpenTK;
using System;

namespace HF01.Stage1.Tutorials
{
    [UnSkippable]
    public class TS01AttemptInformation : TutorialState
    {
        private IPointHand _PointHand;
        private HF01Scene _Scene;
        private const string CALLBACKS = "TS_PARCEL_INFO";
        private NinePatchTextBox _TxtBox;
        private readonly Tweener _Tweener = new Tweener(true);

        public TS01AttemptInformation() : base("TS01TimerInformation")
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            _TxtBox = GetScene<HF01TutorialScene>().TextBoxLower;
            _PointHand = GetScene<HF01TutorialScene>().PointHand;
            _Scene = GetScene<HF01Scene>("PostOffice");

            // The 3-second wait starts only once the 0.2-second text change completes, and is
            // grouped under CALLBACKS so OnExit can cancel it.
            _TxtBox.ChangeText("You get 5 attempts in real play!", TimeSpan.FromSeconds(0.2), () =>
            {
                new TimedCallback(TimeSpan.FromSeconds(3), End, CALLBACKS);
            });

            _TxtBox.Visible = true;
            _PointHand.Visible = true;
            _PointHand.Start();
        }

        private void End()
        {
            _TxtBox.Skip();

            _TxtBox.ChangeSize(Vector2.Zero, TimeSpan.FromSeconds(0.2), () =>
            {
                _PointHand.Stop();
                _TxtBox.Visible = false;
                _Scene.Reset();
                EndState = true;
            });

            _PointHand.Stop();

            // EndState is set at once here; the shrink callback sets it again and resets the scene
            // when the 0.2-second tween finishes.
            EndState = true;
        }

        protected override void OnExit()
        {
            base.OnExit();

            _Tweener.Cancel();
            _Tweener.Dispose();

            HF01Model model = GetModel<HF01Model>();
            // Done on exit so the bar shows remaining attempts, e.g. max 5 and 0 used shows 5 of
            // 5.
            GetUIComponent<IHFUIAttemptsBar>().SetAttempts(model.MaxAttempts - model.CurrentAttempts, model.MaxAttempts);
            HeistUI.SetConfiguration("HF01UIConfig-TutorialStart");
            _PointHand.Visible = false;
            _TxtBox.Visible = false;
            TimedCallbackManager.CancelGroup(CALLBACKS);
        }
    }
}
