/*
 * Runs the stage-two smash-and-grab round. On entry it resumes the timer, gives the safe, drawers
 * and desk their hit and coin counts from the model, listens to each of them and sets the cash
 * meter to zero. Each collected coin plays a sound, shows a value popup and adds that value to the
 * meter. The state ends when all three containers have been emptied, which also fills the meter to
 * the maximum win and stops the timer, or when the timer completes.
 */
using System;
using HF07.Scenes;
using HF07.Stage2.Interfaces;
using OpenTK;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Heist.UI.Gold;
using Core.Interfaces.Heist.UI.Timer;
using HeistCore.Interfaces.WinDisplay;
using Core.Common.Helper;
using HeistCore.States;
using Kraken.Core.Layout;

namespace HF07.Stage2.States
{
    public class HS07SmashAndGrab : HeistState, IBreakableContainerListener, IHFUITimerListener {
        private HF07Scene2 _Scene;
        private int _CompletedCount;
        private IBreakableContainer _Safe;
        private IBreakableContainer _Drawers;
        private IBreakableContainer _Desk;
        private ISoundEffect _CollectSound;
        private IValueCreator _ValueCreator;
        private HF07Model _Model;
        private IHFUICashMeter _CashMeter;
        private IHFUITimer _Timer;
        
        public HS07SmashAndGrab() : base("HS07SmashAndGrab") {
            
        }
        
        protected override void OnEnter() {
            base.OnEnter();
            (_Timer = GetUIComponent<IHFUITimer>()).RegisterListener(this);
            _Timer.Resume();
            _CompletedCount = 0;
            _Scene = GetScene<HF07Scene2>();
            _CollectSound = _Scene.Get<ISoundEffect>("HF07CoinPileCollect");
            _ValueCreator = _Scene.Get<IValueCreator>();
            _Model = GetModel<HF07Model>();
            
            // Containers are found by name suffix, so the scene needs objects whose names end with
            // Safe, Drawers and Desk.
            _Safe = _Scene.Get<IBreakableContainer>(s => s.Name.EndsWith("Safe"));
            _Safe.MaxStage = _Model.SafeHitsRequired;
            // The counts must be set before SetActive(true), because SetActive compares
            // CurrentStage against MaxStage.
            _Safe.GetCoinPile().MaxStage = _Model.SafeCoinsRequired;
            _Safe.RegisterListener(this);
            _Safe.SetActive(true);
            
            _Drawers = _Scene.Get<IBreakableContainer>(s => s.Name.EndsWith("Drawers"));
            _Drawers.MaxStage = _Model.DrawerHitsRequired;
            _Drawers.GetCoinPile().MaxStage = _Model.DrawerCoinsRequired;
            _Drawers.RegisterListener(this);
            _Drawers.SetActive(true);
            
            _Desk = _Scene.Get<IBreakableContainer>(s => s.Name.EndsWith("Desk"));
            _Desk.MaxStage = _Model.DeskHitsRequired;
            _Desk.GetCoinPile().MaxStage = _Model.DeskCoinsRequired;
            _Desk.RegisterListener(this);
            _Desk.SetActive(true);
            
            _CashMeter = GetUIComponent<IHFUICashMeter>();
            _CashMeter.SetCash(0, _Model.MaxWin);
        }

        protected override void OnExit() {
            base.OnExit();
            _Safe.DeregisterListener(this);
            _Drawers.DeregisterListener(this);
            _Desk.DeregisterListener(this);
        }

        private void StageComplete() {
            EndState = true;
        }

        public void ContainerTapped(IBreakableContainer container) {
            
        }

        public void ContainerBroken(IBreakableContainer container) {
            
        }

        public void OnLootCollected(IBreakableContainer container, Vector2 position) {
            var coinPile = container.GetCoinPile();
            // The value comes from the model, using the pile's total and current coin stage; the
            // pile has already incremented CurrentStage before this is called.
            var value = _Model.CoinCollected(coinPile.MaxStage, coinPile.CurrentStage);
            _CollectSound.Play();
            _ValueCreator.Create(value, position, LayoutOrders.GetZValue("HF07WinValue"));
            
            _CashMeter.ChangeCash(value, TimeSpan.FromSeconds(.1));
        }

        public void AllLootCollected() {
            _CompletedCount++;
            // Three is the number of containers set up in OnEnter; at that point the meter is set
            // to the full win, replacing the running total.
            if (_CompletedCount >= 3) {
                _CashMeter.SetCash(_Model.MaxWin, _Model.MaxWin);
                _Timer.Stop();
                StageComplete();
            }
        }

        

        public void TimerProgressed(TimeSpan currentTime, TimeSpan totalTime) {
        }

        public void TimeAdded(TimeSpan timeAdded) {
        }

        public void TimeExtended(TimeSpan timeExtended) {
        }

        public void TimerCompleted(TimeSpan endTime)
        {
            
            // Running out of time ends the state even if some loot is still left.
            StageComplete();
        }
    }
}
