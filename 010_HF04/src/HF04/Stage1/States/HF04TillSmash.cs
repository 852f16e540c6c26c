/*
 * Runs the till-smashing stage of the heist against a timer. OnEnter sets up the UI, the timer and
 * the cash meter. It gives each till its door hit count and coin-pile tap count from the model, by
 * index, then activates the tills and starts the timer. Till events drive the rest. Break starts
 * that till's alarm. Collect asks the model for a win amount, shows it at the tap position and
 * adds it to the meter. Complete ends the state after closing the doors, but only once every till
 * is empty. Timer expiry ends the state straight away; on both end paths the tills are deactivated
 * and the background music is stopped.
 */
using System;
using System.Linq;
using Core.Interfaces.Core.Audio;
using Core.Common.Helper;
using Core.Interfaces.Heist.UI.Gold;
using Core.Interfaces.Heist.UI.Timer;
using HF04.Scenes;
using HF04.Stage1.Interfaces;
using HeistCore.Interfaces.WinDisplay;
using HeistCore.States;
using Kraken.Core.GameLogic;
using Kraken.Core.Layout;
using OpenTK;

namespace HF04.Stage1.States
{
    public class HF04TillSmash : HeistState, ITillListener, IHFUITimerListener, IHFUITimerCompleteListener
    {        
        private ITill[] _Tills;
        private IHFUITimer _Timer;
        private IHFUICashMeter _CashMeter;
        private IValueCreator _ValueCreator;
        private HF04Scene _Scene;
        private HF04Model _Model;        
        
        public HF04TillSmash() : base("HF04TillSmash") {}

        protected override void OnEnter()
        {
            base.OnEnter();

            HeistUI.SetConfiguration("HF04UIConfig-Initial");

            _Scene = GetScene<HF04Scene>();
            _Model = GetModel<HF04Model>();

            _Timer = GetUIComponent<IHFUITimer>();
            _Timer.RegisterListener(this);
            _Timer.SetTotalTime(TimeSpan.FromSeconds(_Model.TimerDuration));

            _CashMeter = GetUIComponent<IHFUICashMeter>();
            _CashMeter.SetCash(0, _Model.MaxWin);

            _ValueCreator = _Scene.Get<IValueCreator>();

            // Tills are numbered in the order GetAll returns them, and that index chooses each
            // till's model values.
            _Tills = _Scene.GetAll<ITill>().ToArray();

            for (var i = 0; i < _Tills.Length; i++)
            {
                var till = _Tills[i];

                till.RegisterListener(this);

                till.TillDoor.MaxStage = _Model.GetHitsToBreakDoor(i);
                till.CoinPile.MaxStage = _Model.GetTapsForCoinPile(i);

                till.Activate();
            }

            _Timer.Start();
        }

        public void Hit(ITill till) { }

        public void Break(ITill till)
        {
            till.StartAlarm();
        }

        public void Collect(Vector2 position)
        {
            // The model decides how much each collected coin is worth; the value is shown floating
            // at the tap and added to the meter over 0.2 s.
            var win = _Model.CoinCollected();

            _ValueCreator.Create(win, position, LayoutOrders.GetZValue("HF04WinValue"));
            _CashMeter.ChangeCash(win, TimeSpan.FromSeconds(0.2f));
        }

        public void Complete()
        {
            // Each till calls this when its pile finishes. Every call before the last empty till
            // returns here, so the ending runs once.
            if (_Tills.Any(t => !t.IsEmpty))
            {
                return;
            }

            foreach (var till in _Tills)
            {
                till.Deactivate();
            }

            _Timer.Stop();

            // Assigning OnClose replaces any handler set before. First throws if the scene has no
            // sound named "BackgroundMusic".
            _Scene.Doors.OnClose = () =>
            {
                var sound = GetScene<HF04Scene>().GetObjectsFromScene<GameObject>().OfType<ISoundEffect>().First(a => a.Name == "BackgroundMusic");
                sound.Stop();

                EndState = true;
            };
            _Scene.Doors.Close();
        }

        private void TimerExpired()
        {
            foreach (var till in _Tills)
            {
                till.Deactivate();
            }

            // Unlike Complete, this path ends the state without closing the doors.
            var sound = GetScene<HF04Scene>().GetObjectsFromScene<GameObject>().OfType<ISoundEffect>().First(a => a.Name == "BackgroundMusic");
            sound.Stop();

            EndState = true;
        }

        public void TimerProgressed(TimeSpan currentTime, TimeSpan totalTime) { }

        public void TimeAdded(TimeSpan timeAdded) { }

        public void TimeExtended(TimeSpan timeExtended) { }

        public void TimerCompleted(TimeSpan endTime)
        {
            TimerExpired();
        }

        /// <summary>
        /// Dispose relies on OnEnter having run, since _Tills is only filled there.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            foreach (var till in _Tills)
            {
                till.DeregisterListener(this);
            }
        }
    }
}
