/*
 * Opens the stage three cash locker and waits for it. On entry it switches the UI to the tutorial
 * stage three configuration, registers as the locker's listener and calls Open. The OnLockerOpened
 * callback ends the state, and Exit removes the listener.
 */
using Core.Common.Helper;
using Core.Interfaces.Core.Animations;
using HF12.Scenes;
using HF12.Stage3.Interfaces;
using HeistCore.Interfaces.Tutorial;
using HeistCore.Interfaces.Tutorial.PointHand;
using HeistCore.Interfaces.Tutorial.TapHand;
using HeistCore.States;
using Kraken.Core.Events;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Layout;
using OpenTK;
namespace HF12.Stage3.Tutorials
{
    public class TS12Stage3LockerOpen : TutorialState, ICashLockerListener
    {
        HF12Scene3 _Scene;
        ICashLocker _Locker;
        /// <summary>
        /// The state is registered under the name TS12Stage3SafeCollect rather than under its class
        /// name.
        /// </summary>
        public TS12Stage3LockerOpen() : base("TS12Stage3SafeCollect")
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            HeistUI.SetConfiguration("HF12UIConfig-TutorialStage3");

            _Scene = GetScene<HF12Scene3>();
            _Locker = _Scene.Get<ICashLocker>();
            _Locker.RegisterListener(this);
            _Locker.Open();
        }

        protected override void OnExit()
        {
            base.OnExit();
            _Locker.DeregisterListener(this);
        }

        public void OnLockerOpened()
        {
            EndState = true;
        }
    }
}
