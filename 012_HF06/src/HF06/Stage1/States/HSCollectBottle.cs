/*
 * Runs the main collect round: the player picks the wanted bottle off a shelf and drags it into
 * the crate. Entry gathers the shelves, crate, Bonzo, value creator and cash meter, registers as
 * listener on shelves and crate, and enables shelf input. A valid pick becomes the single held
 * bottle, which then reports moves, drops, smashes and collections back here. A smash ends the
 * state once the model says that bottle ID is no longer available. A collection pays out and ends
 * the state after a short timer.
 */
using System;
using System.Linq;
using Core.Common.Helper;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Heist.UI.Gold;
using HeistCore.Interfaces.WinDisplay;
using HeistCore.States;
using HF06.Scenes;
using HF06.Stage1.Interfaces.Bonzo;
using HF06.Stage1.Interfaces.Bottle;
using HF06.Stage1.Interfaces.Crate;
using HF06.Stage1.Interfaces.Shelf;
using Kraken.Core;
using Kraken.Core.Events;
using Kraken.Core.Layout;
using OpenTK;

namespace HF06.Stage1.States
{
    public class HSCollectBottle : HeistState, IShelfListener, ICrateListener, IBottleListener
    {
        /// <summary>
        /// Tags the end-of-state timer so that OnExit can cancel it if the state is left before the
        /// timer fires.
        /// </summary>
        private const string COLLECT_GROUP = "HSCollectBottle_CB_GROUP";

        private HF06Model _Model;
        private HF06Scene _Scene;
        /// <summary>
        /// Seeded from the tick count and used only to pick a random collection sound.
        /// </summary>
        private Random _Random;
        private IShelf[] _Shelves;
        private ICrate _Crate;
        private IBottle _Bottle;
        private IBonzo _Bonzo;
        private IValueCreator _ValueCreator;
        private IHFUICashMeter _CashMeter;

        public HSCollectBottle() : base("HSCollectBottle")
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            _Random = new Random(Environment.TickCount);
            _Model = GetModel<HF06Model>();
            _Scene = GetScene<HF06Scene>();
            _Bonzo = _Scene.Get<IBonzo>();
            _ValueCreator = _Scene.Get<IValueCreator>();
            _Shelves = _Scene.GetAll<IShelf>().ToArray();
            _Crate = _Scene.Get<ICrate>();

            foreach (var shelf in _Shelves)
            {
                shelf.RegisterListener(this);
                shelf.InputEnabled = true;
            }
            
            _Crate.RegisterListener(this);
            _CashMeter = GetUIComponent<IHFUICashMeter>();
        }
        
        /// <summary>
        /// Only one bottle can be held, so this returns null while _Bottle is set. Example with
        /// target ID 7 and bottles {ID 3 at Z 5, ID 7 at Z 9}: the ID 7 bottle glows as correct,
        /// plays "HF06Correct", is picked up and returned. With target ID 4, the Z 9 bottle glows
        /// as wrong, "HF06Wrong" plays, and null is returned.
        /// </summary>
        public IBottle BottlesSelected(IBottle[] bottles, Vector2 mousePosition, int mouseId)
        {
            if (_Bottle != null)
            {
                return null;
            }

            // A highlighted bottle is never a valid pick, even when its ID matches.
            IBottle result = bottles.FirstOrDefault(s => !s.Highlighted && s.ID == _Model.BottleID);
            bool validSelection = result != null;

            if (result == null)
            {
                // The topmost bottle is chosen only to show wrong-pick feedback. If the array is
                // empty, result stays null, the glow is skipped, and the wrong sound still plays.
                result = bottles.OrderByDescending(s => s.Z).FirstOrDefault();
            }
            
            result?.Glow(validSelection);

            string selected = validSelection ? "Correct" : "Wrong";
            _Scene.Get<ISoundEffect>("HF06" + selected).Play();

            if (!validSelection)
            {
                return null;
            }

            result.PickUp(mousePosition, mouseId);
            // The held bottle is subscribed to individually, so its move, drop, smash and collect
            // callbacks reach this state.
            _Bottle = result;
            _Bottle.RegisterListener(this);
            return result;
        }

        public void BottleSelected(IBottle bottle)
        {
        }

        public void BottleMoved(IBottle bottle)
        {
            Vector2 mousePosition = bottle.Position;
            // The crate highlights only while a bottle is held and the bottle's position lies
            // inside the crate hit box.
            _Crate.Highlight(_Bottle != null && _Crate.HitBox.Contains(mousePosition));
        }

        public void BottleDropped(IBottle bottle)
        {
            // The highlight is cleared before the mismatch check, so it is off even when the
            // exception is thrown.
            _Crate.Highlight(false);
            Vector2 mousePosition = bottle.Position;

            if (_Bottle != bottle)
            {
                throw new Exception($"{_Bottle} is already being held, you cannot drop a different bottle.");
            }

            // A drop inside the crate hands the bottle over and skips the model. A drop outside is
            // recorded with the model before the bottle's own Drop runs.
            if (_Crate.HitBox.Contains(mousePosition))
            {
                _Crate.GiveBottle(bottle);
                return;
            }

            _Model.BottleDropped(bottle.ID);
            bottle.Drop();
        }

        public void BottleSmashed(IBottle bottle)
        {
            if (_Bottle != bottle)
            {
                throw new Exception($"{bottle} is not the bottle you are waiting to smash, {_Bottle} is.");
            }

            // _Bottle is cleared before EndState is computed, so if the state carries on, the next
            // BottlesSelected can pick a bottle again.
            _Bottle.Dispose();
            _Bottle.DeregisterListener(this);
            _Bottle = null;
            
            _Scene.Get<ISoundEffect>("HF06BottleSmashed").Play();
            // The round continues while the model still reports this bottle ID as available, so
            // the player can try another copy.
            EndState = !_Model.IsBottleAvailable(bottle.ID);
        }

        public void BottleCollected(IBottle bottle, int totalBottleCount)
        {
            if (_Bottle != bottle)
            {
                throw new Exception($"{_Bottle} you are holding, was not the one that was collected, {bottle}");
            }

            _Bottle.Collect();
            _Bottle.DeregisterListener(this);
            _Bottle = null;
            _Random.GetFromCollection(_Scene.GetAll<ISoundEffect>(s => s.Name.StartsWith("HF06Bottle"))).Play();
            // The value returned by the model drives both the floating value at the bottle's
            // position and the 0.3 s cash meter change.
            long value = _Model.BottleCollected();
            _ValueCreator.Create(value, bottle.Position, Kraken.Core.Layout.LayoutOrders.GetZValue("HF06WinValue"));
            _Bonzo.HideBottle();
            // Shelves stop reporting selections during the 0.5 s delay below. The crate stays
            // registered until OnExit.
            foreach (var shelf in _Shelves)
            {
                shelf.DeregisterListener(this);
            }
            // EndState is set only when this timer fires. OnExit cancels the group if the state
            // leaves first.
            new TimedCallback(TimeSpan.FromSeconds(0.5), () => EndState = true, COLLECT_GROUP, TimedCallback.CallbackLevel.Game);
            _CashMeter.ChangeCash(value, TimeSpan.FromSeconds(0.3));
        }

        protected override void OnExit()
        {
            base.OnExit();

            // This repeats the deregistration for exits that happen without a collection.
            foreach (var shelf in _Shelves)
            {
                shelf.DeregisterListener(this);
            }

            _Crate.DeregisterListener(this);
            // _Bottle is non-null only if the state exits while a bottle is held. That bottle is
            // unsubscribed and then dropped.
            _Bottle?.DeregisterListener(this);
            TimedCallbackManager.CancelGroup(COLLECT_GROUP);
            _Bonzo.HideBottle();
            _Bottle?.Drop();
        }
    }
}
