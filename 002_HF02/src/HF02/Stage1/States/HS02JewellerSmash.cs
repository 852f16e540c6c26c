/*
 * Runs the timed smash-and-grab round in the jeweller scene. Entering starts the alarm, the cash
 * meter and a countdown, then configures, activates and listens to every compartment. Each
 * collected jewel adds a model-supplied win to the meter and spawns a floating value at the jewel.
 * The round ends when the timer runs out, when every compartment is empty, or when Complete is
 * called. The state finishes only after the shutter has closed.
 */
using Core.Common.Helper;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Heist.UI.Gold;
using Core.Interfaces.Heist.UI.Timer;
using HeistCore.Interfaces.Alarm;
using HeistCore.Interfaces.WinDisplay;
using HeistCore.States;
using HF02.Scenes;
using HF02.Stage1.Interfaces;
using Kraken.Core.GameLogic;
using Kraken.Core.Layout;
using OpenTK;
using System;
using System.Linq;

namespace HF02.Stage1.States
{
    public class HS02JewellerSmash : HeistState, ICompartmentListener, IHFUITimerCompleteListener
    {
        private HF02JewelerScene _Scene;
        private ICompartment[] _Compartments;
        private IAlarm _Alarm;
        private IHFUITimer _Timer;
        private IHFUICashMeter _CashMeter;
        private IValueCreator _ValueCreator;
        public HS02JewellerSmash() : base(nameof(HS02JewellerSmash))
        { }

        protected override void OnEnter()
        {
            base.OnEnter();

            _Scene = GetScene<HF02JewelerScene>("Jewelers");

            var mod = GetModel<HF02Model>();

            // First throws if the scene holds no IAlarm.
            _Alarm = _Scene.GetObjectsFromScene<GameObject>().OfType<IAlarm>().First();
            _Alarm.Start();

            //initial config
            HeistUI.SetConfiguration("HF02UIConfig-Initial");

            _CashMeter = GetUIComponent<IHFUICashMeter>();
            // The meter starts at zero against the model's maximum win.
            _CashMeter.SetCash(0, GetModel<HF02Model>().MaxWin);

            _ValueCreator = _Scene.Get<IValueCreator>();

            _Timer = GetUIComponent<IHFUITimer>();
            _Timer.RegisterListener(this);//listen for when the time is over
            _Timer.SetTotalTime(TimeSpan.FromSeconds(GetModel<HF02Model>().TimerSeconds));
            _Timer.Start();

            _Compartments = _Scene.Compartments;
            var hitbox = new Vector2(mod.MinHitBoxWidth, mod.MinHitBoxHeight);
            for (var i = 0; i < _Compartments.Length; i++)
            {
                var s = _Compartments[i];
                // Glass strength comes from the model by compartment index, so each position can
                // need a different number of hits.
                s.SetGlassBreakLimit(mod.GetHitsToBreakGlass(i));
                s.SetHitBoxSize(hitbox);
                s.RegisterListener(this);
                s.Activate();
            }
        }
        protected override void OnExit()
        {
            base.OnExit();
            foreach (var s in _Compartments)
            {
                s.DeregisterListener(this);
            }
        }
        private void End()
        {
            if (_Timer.Active)
            {
                _Timer.Pause();
            }
            foreach (var compartment in _Compartments)
            {
                compartment.Deactivate();
            }

            // Stopping the alarm and music and setting EndState all wait for the shutter to finish
            // closing, so the state stays active until the scene is covered.
            GetScene<HF02JewelerScene>().Shutter.OnClosed = () =>
            {
                _Alarm.Stop();
                // First throws if the scene has no sound effect named BackgroundMusic.
                GetScene<HF02JewelerScene>().GetObjectsFromScene<GameObject>().OfType<ISoundEffect>().First(a => a.Name == "BackgroundMusic").Stop();
                EndState = true;
            };
            GetScene<HF02JewelerScene>().Shutter.Close();
        }
        public void Complete()
        {
            End();
        }
        public void JewelCollected(long value, Vector2 position)
        {
            // The jewel's own value is ignored; the model's ItemCollected sets the win, which is
            // shown at the jewel's position and added to the meter over 0.1 s.
            var winValue = GetModel<HF02Model>().ItemCollected();
            _ValueCreator.Create(winValue, position, LayoutOrders.GetZValue("HF02WinValue"));
            _CashMeter.ChangeCash(winValue, TimeSpan.FromSeconds(0.1f));
        }
        public void CompartmentEmpty()
        {
            // This runs each time a compartment empties, and only the last one to empty ends the
            // round.
            if (_Compartments.All(s => s.IsEmpty()))
            {
                End();
            }
        }

        public void TimerCompleted(TimeSpan endTime)
        {
            End();
        }
    }
}
