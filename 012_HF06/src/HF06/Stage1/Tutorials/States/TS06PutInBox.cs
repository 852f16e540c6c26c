/*
 * Tutorial version of the collect round, plus a short timer notice. TS06PutInBox uses a drag hand
 * to show which tutorial bottle to take. It accepts picks much as the main state does, but a smash
 * puts the bottle back and restarts the hand instead of ending. A collection ends the state at
 * once with no payout. TS06TimerInformation shows a text box and a point hand. Three seconds after
 * the text change completes, it shrinks the box and ends; on exit it applies the
 * "HF06UIConfig-Initial" UI configuration.
 */
using System;
using System.Linq;
using Core.Common.Helper;
using Core.Interfaces.Core.Audio;
using HeistCore.Interfaces.Tutorial.DragHand;
using HeistCore.Interfaces.Tutorial.PointHand;
using HeistCore.States;
using HF06.Scenes;
using HF06.Stage1.Interfaces.Bonzo;
using HF06.Stage1.Interfaces.Bottle;
using HF06.Stage1.Interfaces.Crate;
using HF06.Stage1.Interfaces.Shelf;
using Kraken.Core;
using Kraken.Core.Layout;
using OpenTK;
using Core.Common.Attributes;
using Core.Common.Attributes.Heist;
using Core.Common.Objects.Tutorials;
using HeistCore;
using HeistReaders;
using Kraken.Core.Events;

namespace HF06.Stage1.Tutorials.States
{
    public class TS06PutInBox : TutorialState, IShelfListener, ICrateListener, IBottleListener
    {
        private Random _Random;
        private IDragHand _DragHand;
        private HF06Model _Model;
        private HF06Scene _Scene;
        private IShelf[] _Shelves;
        private ICrate _Crate;
        /// <summary>
        /// Recorded at pickup so that a smashed bottle can be returned to its shelf position.
        /// </summary>
        private Vector2 _BottleOriginalPosition;
        private IBottle _Bottle;
        /// <summary>
        /// The tutorial target ID is read once from the model on entry and used for every selection
        /// and hand placement.
        /// </summary>
        private int _BottleID;
        private IBonzo _Bonzo;

        public TS06PutInBox() : base("TS06PutInBox")
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            _Random = new Random(Environment.TickCount);
            _Model = GetModel<HF06Model>();
            _DragHand = GetScene<HF06TutorialScene>().Get<IDragHand>();
            _Scene = GetScene<HF06Scene>();
            _Shelves = _Scene.GetAll<IShelf>();
            _Crate = _Scene.Get<ICrate>();
            _Bonzo = _Scene.Get<IBonzo>();

            foreach (var shelf in _Shelves)
            {
                shelf.RegisterListener(this);
                shelf.InputEnabled = true;
            }

            _Crate.RegisterListener(this);
            _BottleID = _Model.GetTutorialBottleID();
            StartDragHand();
        }

        protected override void OnExit()
        {
            base.OnExit();

            foreach (var shelf in _Shelves)
            {
                shelf.DeregisterListener(this);
            }

            _Crate.DeregisterListener(this);
            // A bottle still held at exit is unsubscribed and disposed, not dropped.
            _Bottle?.DeregisterListener(this);
            _Bottle?.Dispose();
            _Crate.Highlight(false);
            _Bonzo.HideBottle();
            _DragHand.Visible = false;
            _DragHand.Stop();
        }

        /// <summary>
        /// Aims the drag hand at the target bottle, preferring one whose Z equals some shelf's
        /// highest Z. Example: shelves with bottle Zs {1,4} and {2,3} give maxZs {4,3}. A target
        /// bottle at Z 3 on the first shelf qualifies because 3 matches the second shelf's maximum.
        /// </summary>
        private void StartDragHand()
        {
            _DragHand.Visible = true;
            int[] maxZs = new int[_Shelves.Length];

            for (int index = 0; index < _Shelves.Length; index++)
            {
                IShelf shelf = _Shelves[index];
                // Max needs at least one bottle on every shelf; an empty shelf makes it throw.
                maxZs[index] = shelf.Bottles.Max(s => s.Z);
            }

            var bottle = _Shelves.SelectMany(s => s.Bottles).FirstOrDefault(s => s.Active && s.ID == _BottleID && maxZs.Any(z => z == s.Z));

            if (bottle == null)
            {
                // First throws unless some active bottle carries the target ID.
                bottle = _Shelves.SelectMany(s => s.Bottles).First(s => s.Active && s.ID == _BottleID);
            }
            
            _DragHand.StartPosition = bottle.HitBox.Center();
            _DragHand.Visible = true;
            _DragHand.Start();
        }

        public IBottle BottlesSelected(IBottle[] bottles, Vector2 mousePosition, int mouseId)
        {
            if (_Bottle != null)
            {
                return null;
            }

            IBottle result = bottles.FirstOrDefault(s => !s.Highlighted && s.ID == _BottleID);
            bool validSelection = result != null;

            if (result == null)
            {
                result = bottles.OrderByDescending(s => s.Z).FirstOrDefault();
            }

            result?.Glow(validSelection);

            string selected = validSelection ? "Correct" : "Wrong";
            _Scene.Get<ISoundEffect>("HF06" + selected).Play();

            if (!validSelection)
            {
                return null;
            }

            // The hand stops while a bottle is held and restarts only after a smash.
            _DragHand.Stop();
            _BottleOriginalPosition = result.Position;
            result.PickUp(mousePosition, mouseId);
            _Bottle = result;
            _Bottle.RegisterListener(this);
            // This returns null for valid picks too; the held bottle is tracked only through
            // _Bottle.
            return null;
        }

        public void BottleSelected(IBottle bottle)
        {
        }

        public void BottleMoved(IBottle bottle)
        {
            Vector2 mousePosition = bottle.Position;
            _Crate.Highlight(_Bottle != null && _Crate.HitBox.Contains(mousePosition));
        }

        public void BottleDropped(IBottle bottle)
        {
            _Crate.Highlight(false);
            Vector2 mousePosition = bottle.Position;

            if (_Bottle != bottle)
            {
                throw new Exception($"{_Bottle} is already being held, you cannot drop a different bottle.");
            }

            if (_Crate.HitBox.Contains(mousePosition))
            {
                _Crate.GiveBottle(bottle);
                return;
            }

            // Unlike the main round, a drop outside the crate is not reported to the model.
            bottle.Drop();
        }

        public void BottleSmashed(IBottle bottle)
        {
            if (_Bottle != bottle)
            {
                throw new Exception($"{bottle} is not the bottle you are waiting to smash, {_Bottle} is.");
            }

            // The bottle is not disposed. It is moved back, its glow is removed and it is made
            // visible, so the same bottle can be picked again.
            _Bottle.DeregisterListener(this);
            _Bottle = null;

            _Scene.Get<ISoundEffect>("HF06BottleSmashed").Play();
            bottle.Position = _BottleOriginalPosition;
            bottle.RemoveGlow();
            bottle.Visible = true;
            StartDragHand();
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
            // The tutorial ends as soon as its bottle is collected, with no value shown and no
            // cash change.
            _Model.TutorialBottleCollected();
            EndState = true;
        }
    }

    /// <summary>
    /// The 3 s wait starts only after the 0.2 s text change finishes.
    /// </summary>
    [UnSkippableAttribute()]
    public class TS06TimerInformation : TutorialState
    {
        private IPointHand _PointHand;
        private const string CALLBACKS = "TS06TIMERINFO_CALLBACKS";
        private NinePatchTextBox _TxtBox;

        public TS06TimerInformation() : base("TS06TimerInformation")
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            var scene = GetScene<HF06TutorialScene>();
            
            _TxtBox = scene.TextBox;
            _PointHand = scene.Get<IPointHand>();
            
            _TxtBox.ChangeText("You are against the timer in real play!", TimeSpan.FromSeconds(0.2), () =>
            {
                // The timer is grouped under CALLBACKS so that End and OnExit can cancel it.
                new TimedCallback(TimeSpan.FromSeconds(3.0), End, CALLBACKS, TimedCallback.CallbackLevel.Game);
            });
            
            _TxtBox.Visible = true;
            _PointHand.Visible = true;
            _PointHand.Start();
        }

        private void End()
        {
            // EndState is set only after the 0.2 s shrink completes, and the point hand is stopped
            // at that moment too.
            _TxtBox.Skip();
            _TxtBox.ChangeSize(Vector2.Zero, TimeSpan.FromSeconds(0.2), () =>
            {
                _PointHand.Stop();
                EndState = true;
            });

            // Cancels any timers still pending in the group.
            TimedCallbackManager.CancelGroup(CALLBACKS);
        }

        protected override void OnExit()
        {
            base.OnExit();
            _PointHand.Visible = false;
            // A zero-duration shrink plus hiding leaves the box collapsed whether or not End ran.
            _TxtBox.ChangeSize(Vector2.Zero, TimeSpan.Zero);
            _TxtBox.Visible = false;
            TimedCallbackManager.CancelGroup(CALLBACKS);
            HeistUI.SetConfiguration("HF06UIConfig-Initial");
        }
    }
}
