/*
 * Till is a game object that finds its door and coin pile in its package, listens to both, and
 * passes hits, the break, coin collection and completion on to registered till listeners. The
 * screen cracks once the door's current stage reaches half of its maximum stage. A started alarm
 * blinks its sprites every half second through timed callbacks that reschedule themselves in one
 * named group; Reset and Dispose cancel that group. Activate sets the crack threshold that Hit
 * compares against, so it runs before play.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Interfaces.Core;
using HF04.Stage1.Interfaces;
using HeistCore.Interfaces.CoinPile;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using OpenTK;

namespace HF04.Stage1.Objects
{
    [ObjectTag("HF04Till")]
    public sealed class Till : CustomObject, ITill, ITillDoorListener, ICoinPileListener
    {
        private const string ALARM_CALLBACKS = "Alarm_Callbacks";

        private readonly List<Sprite> _AlarmSprites;

        private readonly Sprite _AlarmScreen;
        private readonly Sprite _CrackedScreen;
        private readonly Sprite _CrackedScreenAlarm;                

        private int _HitsToBreakScreen;
        private bool _IsScreenBroken;

        public bool IsOpen { get; private set; }
        public bool AlarmActive { get; private set; }
        public bool IsEmpty { get; private set; }

        public ITillDoor TillDoor { get; private set; }
        public ICoinPile CoinPile { get;private set; }

        private List<ITillListener> Listeners { get; } = new List<ITillListener>();

        public Till(ParsedPackage package)
            : base(package) 
        {
            TillDoor = Get<ITillDoor>();
            CoinPile = Get<ICoinPile>();

            TillDoor.RegisterListener(this);
            CoinPile.RegisterListener(this);

            _AlarmScreen = Get<Sprite>(Name + "-AlarmScreen");
            _CrackedScreen = Get<Sprite>(Name + "-CrackedScreen");
            _CrackedScreenAlarm = Get<Sprite>(Name + "-ScreenCrackWarning");

            // The prefix also matches the "-AlarmScreen" sprite, so _AlarmScreen starts in the
            // blink set, while the "-ScreenCrackWarning" sprite does not.
            _AlarmSprites = GetAll<Sprite>(s => s.Name.StartsWith(Name + "-Alarm"));            
        }

        public void Activate()
        {
            // Integer division: a door with MaxStage 5 gives a threshold of 2, so the screen
            // cracks on a hit at stage 2 or higher.
            _HitsToBreakScreen = TillDoor.MaxStage / 2;
            TillDoor.SetEnabled(true);
        }

        public void Hit()
        {
            // Walking backwards lets a listener deregister itself inside its callback without the
            // next listener being skipped.
            for (var i = Listeners.Count - 1; i >= 0; i--)
            {
                Listeners[i].Hit(this);
            }

            // Listeners hear every hit, but the screen cracks only once, on the first hit at or
            // past the threshold.
            if (TillDoor.CurrentStage < _HitsToBreakScreen || _IsScreenBroken)
            {
                return;
            }

            CrackScreen();
        }

        private void CrackScreen()
        {
            _IsScreenBroken = true;
            _CrackedScreen.Visible = true;

            // If the alarm is already blinking, the cracked alarm sprite takes the alarm screen's
            // place right away.
            if (AlarmActive)
            {
                SwapScreenToCrackedAlarm();
            }
        }

        public void Break()
        {
            IsOpen = true;
            CoinPile.Visible = true;
            CoinPile.SetActive(true);            

            foreach (var till in Listeners)
            {
                till.Break(this);
            }
        }

        /// <summary>
        /// Takes the plain alarm screen out of the blink set and puts the cracked variant in. The
        /// cracked variant is shown only when the other sprites are in their visible phase, so it
        /// blinks in step with them.
        /// </summary>
        private void SwapScreenToCrackedAlarm()
        {
            _AlarmScreen.Visible = false;
            _AlarmSprites.Remove(_AlarmScreen);
            _AlarmSprites.Add(_CrackedScreenAlarm);

            if (_AlarmSprites.Any(s => s.Visible))
            {
                _CrackedScreenAlarm.Visible = true;
            }            
        }

        public void StartAlarm()
        {
            AlarmActive = true;

            if (_IsScreenBroken)
            {
                SwapScreenToCrackedAlarm();
            }

            foreach (var sprite in _AlarmSprites)
            {
                sprite.Visible = true;
            }

            // CycleAlarm schedules itself again, so the blinking goes on until the ALARM_CALLBACKS
            // group is cancelled.
            new TimedCallback(TimeSpan.FromSeconds(0.5f), CycleAlarm, ALARM_CALLBACKS);
        }

        public void Skip()
        {
            if (IsOpen)
            {
                return;
            }

            // Skip moves the till straight to the open, cracked state and hands the skip to the
            // door and coin pile without calling any till listeners.
            _CrackedScreen.Visible = true;
            _IsScreenBroken = true;
            IsOpen = true;

            TillDoor.Skip();
            CoinPile.Skip();
        }

        private void CycleAlarm()
        {
            foreach (var sprite in _AlarmSprites)
            {
                sprite.Visible = !sprite.Visible;
            }

            new TimedCallback(TimeSpan.FromSeconds(0.5f), CycleAlarm, ALARM_CALLBACKS);
        }

        public void OnCollect(ICoinPile coinPile, Vector2 position)
        {
            for (var i = Listeners.Count - 1; i >= 0; i--)
            {
                Listeners[i].Collect(position);
            }
        }

        public void OnCompleted(ICoinPile coinPile)
        {
            // Set before the listeners are told, so a listener that reads IsEmpty during Complete
            // sees true.
            IsEmpty = true;

            for (var i = Listeners.Count - 1; i >= 0; i--)
            {
                Listeners[i].Complete();
            }            
        }

        public void RegisterListener(ITillListener listener)
        {
            Listeners.Add(listener);
        }

        public void DeregisterListener(ITillListener listener)
        {
            Listeners.Remove(listener);
        }

        public override void Update(TimeSpan timeSinceLastUpdate) { }

        public void Deactivate()
        {
            TillDoor.SetEnabled(false);
            CoinPile.SetActive(false);
        }

        public void Reset()
        {            
            TillDoor.Reset();
            CoinPile.Reset();            

            // StopAlarm runs while the cracked alarm variant may still be in the set, so it is
            // hidden too before the set is restored.
            StopAlarm();

            IsOpen = false;
            IsEmpty = false;
            _IsScreenBroken = false;
            _CrackedScreen.Visible = false;

            // If the alarm screen is still in the set, no swap took place and the list is already
            // in its starting form.
            if (_AlarmSprites.Contains(_AlarmScreen))
            {
                return;
            }
            _AlarmSprites.Remove(_CrackedScreenAlarm);
            _AlarmSprites.Add(_AlarmScreen);
        }

        private void StopAlarm()
        {
            AlarmActive = false;
            foreach (var sprite in _AlarmSprites)
            {
                sprite.Visible = false;
            }

            TimedCallbackManager.CancelGroup(ALARM_CALLBACKS);
        }

        public override void Dispose()
        {
            base.Dispose();

            // Cancelling pending blink callbacks keeps CycleAlarm from running after disposal.
            TimedCallbackManager.CancelGroup(ALARM_CALLBACKS);

            TillDoor.DeregisterListener(this);
            CoinPile.DeregisterListener(this);
        }
    }
}
