/*
 * Unskippable tutorial step that shows the shopkeeper catching the player. On entry it registers
 * as a shopkeeper listener and hides the text box. If the keeper is already alert it starts the
 * catch sequence at once; otherwise it calls Return(0f) and waits for OnAlert. OnAlert shows the
 * warning text, hands AlertShopKeeper to the text change so that Catch and the alarm start from
 * there, and schedules the end of the state. OnExit deregisters the listener, stops the alarm,
 * sets the keeper to idle and cancels the pending timers.
 */
using Core.Common.Attributes.Heist;
using Core.Common.Helper;
using Core.Common.Objects.Tutorials;
using Core.Interfaces.Core;
using HF10.Scenes;
using HF10.Stage1.Interfaces;
using HeistCore.Interfaces.Alarm;
using HeistCore.States;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;

namespace HF10.Stage1.Tutorials
{
    [UnSkippableAttribute]
    public class TS10DontGetCaught
        : TutorialState
        , IShopKeeperListener
    {
        /// <summary>
        /// Built from StateName each time it is read, so the registering and cancelling of
        /// callbacks agree on the same group.
        /// </summary>
        private string _Callbacks { get { return string.Concat(StateName, "-Callbacks"); } }

        private HF10TutorialScene _TScene;
        private HF10TutorialData _TutorialData;
        private NinePatchTextBox _TextBox;

        private HF10Scene1 _Scene1;
        private IShopKeeper _ShopKeeper;
        private IAlarm _Alarm;

        public TS10DontGetCaught()
            : base("TS10DontGetCaught")
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            _Scene1 = GetScene<HF10Scene1>();
            _ShopKeeper = _Scene1.Get<IShopKeeper>();
            // Registered before the alert check below, so an alert raised by Return reaches
            // OnAlert.
            _ShopKeeper.RegisterListener(this);

            _Alarm = _Scene1.Get<IAlarm>();
            
            _TScene = GetScene<HF10TutorialScene>();
            _TutorialData = _TScene.Get<HF10TutorialData>();
            _TextBox = _TScene.Get<NinePatchTextBox>();

            // The text stays hidden until OnAlert shows the warning.
            _TextBox.Visible = false;

            // An already-alert keeper raises no new alert, so the sequence is started directly
            // instead of waiting for the event.
            if (_ShopKeeper.IsAlert())
                OnAlert();
            else
                _ShopKeeper.Return(0f);
        }

        protected override void OnExit()
        {
            base.OnExit();

            // Deregistering first stops alerts arriving after the state has ended.
            _ShopKeeper.DeregisterListener(this);

            _Alarm.Stop();
            // Undoes AlertShopKeeper by stopping the alarm and returning the keeper to idle.
            _ShopKeeper.Idle(0f);

            TimedCallbackManager.CancelGroup(_Callbacks);
        }

        private void AlertShopKeeper()
        {
            _ShopKeeper.Catch();
            _Alarm.Start();   
        }

        public void OnAlert()
        {
            _TextBox.Visible = true;
            // AlertShopKeeper is handed to ChangeText together with the change time, which ties
            // the catch to the text change.
            _TextBox.ChangeText(_TutorialData.DontGetCaughtText, _TutorialData.TextChangeTime, AlertShopKeeper);

            // The end timer counts from the alert: the text-change time plus CaughtTextDuration.
            new TimedCallback(_TutorialData.TextChangeTime + _TutorialData.CaughtTextDuration, () =>
            {
                EndState = true;
            }, _Callbacks);
        }

        /// <summary>
        /// Distraction events play no part in this step.
        /// </summary>
        public void OnDistracted()
        {
        }
    }
}
