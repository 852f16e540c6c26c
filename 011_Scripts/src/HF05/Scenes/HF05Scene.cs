/*
 * Gathers the hotel scene's locker sequencer, lockers, value creator, explosion sprite and intro
 * object from the loaded scene. At construction it wires every locker to the sequencer so the
 * sequencer hears its presses. Reset returns all resettable scene objects and the explosion to
 * their start state.
 */
using System;
using System.Linq;
using Core.Interfaces.Core;
using HeistCore.Interfaces.WinDisplay;
using HF05.Stage1.Interfaces;
using HF05.Stage1.Interfaces.Locker;
using HF05.Stage1.Interfaces.Sequence;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;

namespace HF05.Scenes
{
    public class HF05Scene : Scene, IResettable
    {
        private IIntro _Doors;
        public ILockerSequencer LockerSequencer { get; private set; }
        /// <summary>
        /// Re-queried from the scene objects on every access, so each read builds a new array.
        /// </summary>
        public ILocker[] Lockers => GetObjectsFromScene<GameObject>().OfType<ILocker>().ToArray();

        public IValueCreator ValueCreator { get; private set; }

        public AnimSprite Explosion { get; private set; }

        public HF05Scene() : base("HF05HotelScene")
        {
            // First() throws if the scene holds no sequencer; the same holds for the value creator
            // and intro below.
            LockerSequencer = GetObjectsFromScene<GameObject>().OfType<ILockerSequencer>().First();
            foreach (var locker in Lockers)
            {
                LockerSequencer.RegsiterLocker(locker);
            }

            Explosion = GetObjectFromScene<AnimSprite>("HF05Explosion");
            ValueCreator = GetObjectsFromScene<GameObject>().OfType<IValueCreator>().First();
            _Doors = GetObjectsFromScene<GameObject>().OfType<IIntro>().First();
        }

        public void Intro(Action introComplete)
        {
            _Doors.Start(introComplete);
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        public void Reset()
        {
            foreach (var resettable in GetObjectsFromScene<GameObject>().OfType<IResettable>()) resettable.Reset();
            Explosion.CurrentFrame = 0;
            Explosion.Visible = false;
            Explosion.Playing = false;
        }
    }
}
