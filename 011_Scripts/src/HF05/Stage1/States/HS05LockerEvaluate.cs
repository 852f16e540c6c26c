/*
 * Final state of a locker round. It finds the locker whose ID is the last entry of the model's
 * sequence and updates the attempts bar. If the sequence succeeded it opens that locker; otherwise
 * the state ends after one second. Once the locker reports open, an explosion appears at the
 * locker's centre after 0.5 seconds, and at its sixth frame the locker's value goes to the cash
 * meter. The state then ends 3.5 seconds later, and every timer uses the CALLBACKS group so OnExit
 * can cancel them.
 */
using System;
using System.Linq;
using Core.Common.Helper;
using Core.Interfaces.Core;
using Core.Interfaces.Heist.UI.Attempts;
using Core.Interfaces.Heist.UI.Gold;
using HeistCore.Interfaces.WinDisplay;
using HeistCore.States;
using HF05.Scenes;
using HF05.Stage1.Interfaces.Locker;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;


namespace HF05.Stage1.States
{
    public class HS05LockerEvaluate : HeistState, ILockerOpenListener
    {
        private const string CALLBACKS = "LOCKER_CALLBACKS";
        private HF05Model _Model;
        private IHFUIAttemptsBar _AttemptsBar;
        private IValueCreator _ValueCreator;
        private ILocker _LastLocker;
        private AnimSprite _Explosion;

        public HS05LockerEvaluate() : base("HS05LockerEvaluate")
        { }

        protected override void OnEnter()
        {
            base.OnEnter();
            _Model = GetModel<HF05Model>();

            var scene = GetScene<HF05Scene>();
            _ValueCreator = scene.Get<IValueCreator>();

            var id = _Model.GetSequence().Last();
            // First throws if no locker in the scene has that ID, so the sequence must contain
            // only existing locker IDs.
            _LastLocker = scene.GetAll<ILocker>().First(s => s.ID == id);
            _LastLocker.RegisterListener(this);

            _AttemptsBar = GetUIComponent<IHFUIAttemptsBar>();
            // Shows the remaining attempts: for example, a maximum of 3 with 1 used shows 2 of 3.
            _AttemptsBar.SetAttempts(_Model.MaxAttempts - _Model.CurrentAttempts, _Model.MaxAttempts);

            _Explosion = scene.Explosion;
            // Centre of the locker's hitbox, found as its top-left corner plus half its size.
            _Explosion.Position = _LastLocker.HitBox.TopLeft() + _LastLocker.HitBox.Size() / 2;

            if (_Model.SequenceSuccesful)
            {
                _LastLocker.Open();
            }
            else
            {
                new TimedCallback(TimeSpan.FromSeconds(1), () => { EndState = true; }, groupName: CALLBACKS);
            }
        }

        public void LockerOpen(ILocker locker)
        {
            // The state ends 3.5 seconds after frame 6, well after the 1-second cash count-up has
            // run.
            _Explosion.AddFrameAction(6, anim =>
            {
                GetUIComponent<IHFUICashMeter>().ChangeCash(_Model.LockerValue, TimeSpan.FromSeconds(1));
                new TimedCallback(TimeSpan.FromSeconds(3.5), () => { EndState = true; }, groupName: CALLBACKS);
            }, true);

            new TimedCallback(TimeSpan.FromSeconds(0.5), () =>
            {
                _Explosion.Visible = true;
                _Explosion.Restart();

                _ValueCreator.Create(_Model.LockerValue, _Explosion.Position, LayoutOrders.GetZValue("HF05WinValue"));
            }, groupName: CALLBACKS);
        }

        protected override void OnExit()
        {
            base.OnExit();
            TimedCallbackManager.CancelGroup(CALLBACKS, true);

            // EndOfSequence on the model runs on every exit, whether the round succeeded or
            // failed.
            _Model.EndOfSequence();
            _LastLocker.DeregisterListener(this);
        }
    }
}
