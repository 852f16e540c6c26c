/*
 * Opens the stage-three cash locker and ends once the locker reports it is open. Entry registers
 * as a listener before calling Open, and exit deregisters.
 */
using Core.Common.Helper;
using HF12.Scenes;
using HF12.Stage3.Interfaces;
using HeistCore.States;

namespace HF12.Stage3.States
{
    public class HS12Stage3LockerOpen : HeistState, ICashLockerListener
    {
        private HF12Scene3 _Scene;
        private ICashLocker _Locker;

        public HS12Stage3LockerOpen() : base("HS12Stage3SafeCollect")
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();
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
            // Reached through the door-open animation's end action, after the handle turn and the
            // door opening have both played.
            EndState = true;
        }
    }
}
