/*
 * Handles dragging loot from a pickup area to a drop area. A press inside the pickup hitbox that
 * the area accepts shows the pickupable at the pointer and marks loot as held. Moves drag the
 * loot, and a release by the same pointer collects it over the drop area or drops it elsewhere.
 * Each collection advances this object and both areas one stage and notifies listeners; reaching
 * MaxStage sends an all-collected notice and disables input. The pickup area, drop area and
 * pickupable must be set before MaxStage, Reset or input are used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Input;
using Core.Interfaces.Interaction;
using HeistCore.Interfaces.Pickups;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using OpenTK;

namespace HF03.Stage2.Objects
{
    [ObjectTag("HF03LootCollector")]
    public sealed class HF03LootCollector : CustomObject, ILootCollector, Kraken.Core.Interfaces.IInputListener
    {
        /* CONS & DESTRUCS
         * ***************************/
        public HF03LootCollector(ParsedPackage package) : base(package, true, false)
        {
            var zvalue = GetValue<string>("Z");
            // Z may be given as a layout order name, resolved through LayoutOrders, or as a plain
            // number; TouchPriority shares the same value.
            TouchPriority = Z = zvalue != null ? LayoutOrders.GetZValue(zvalue) : GetValue<int>("Z");

            // Registered for input from construction until Dispose; -1 in _Pressid means no press
            // is being tracked.
            InputManager.RegisterInputListener(this);
            _Pressid = -1;
        }


        public bool HoldingLoot { get; private set; }

        public List<ILootCollectListener> Listeners { get; } = new List<ILootCollectListener>();

        public float Progress { get; private set; }

        public int MaxStage
        {
            get => _MaxStage;
            set
            {
                _MaxStage = value;
                // Setting MaxStage pushes the same value to both areas, so they stay in step with
                // this object's stage count.
                _DropArea.MaxStage = value;
                _PickupArea.MaxStage = value;
            }
        }

        public int CurrentStage { get; private set; }

        public void IncrementStage()
        {
            CurrentStage++;
            // Clamped so extra collections hold at MaxStage; with MaxStage 3, stage 3 gives
            // Progress 1.
            if (CurrentStage > MaxStage)
                CurrentStage = MaxStage;

            Progress = (float) CurrentStage / MaxStage;

            _PickupArea.IncrementStage();
            _DropArea.IncrementStage();
        }


        public void SetEnabled(bool toEnable)
        {
            InputEnabled = toEnable;
            if (!toEnable)
                _Pickupable.Visible = false;

            _PickupArea.SetEnabled(toEnable);
            _DropArea.SetEnabled(toEnable);
        }

        public void SetPickupArea(IPickupArea pickpArea)
        {
            _PickupArea = pickpArea;
        }

        public void SetDropArea(IDropArea dropArea)
        {
            _DropArea = dropArea;
        }

        public void SetPickupable(IPickupable pickupable)
        {
            _Pickupable = pickupable;
        }

        public void Reset()
        {
            CurrentStage = 0;
            _Pickupable.Visible = false;
            HoldingLoot = false;
            _PickupArea.Reset();
            _DropArea.Reset();

            // Reset leaves everything disabled; SetEnabled(true) is needed to start accepting
            // input.
            SetEnabled(false);
        }

        /* UPDATE
         * ****************************/
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        /* HELPER METHODS
         * ****************************/
        private void LootCollected(Vector2 mousePosition)
        {
            IncrementStage();

            // Listeners are iterated over a copy so a listener may deregister during its callback
            // without breaking the loop.
            foreach (var l in Listeners.ToList())
                l.LootCollected(mousePosition);

            // The all-collected notice follows the per-item LootCollected notices.
            if (CurrentStage >= MaxStage)
                AllLootCollected();

            _Pickupable.Visible = false;
            HoldingLoot = false;
        }

        private void AllLootCollected()
        {
            SetEnabled(false);
            _PickupArea.SetEnabled(false);
            _DropArea.SetEnabled(false);
            _Pickupable.Visible = false;

            foreach (var l in Listeners.ToList())
                l.AllLootCollected();
        }

        /* OVERRIDES
         * ****************************/
        public bool InputEnabled { get; set; }

        public int TouchPriority
        {
            get => Z;
            set => Z = value;
        }

        public bool OnMousePress(int id, Vector2 position, out bool shouldConsume, object data = null)
        {
            // Every press is reported as consumed and handled, whether or not it hit the pickup
            // area.
            shouldConsume = true;
            if (HoldingLoot || !_PickupArea.HitBox.Contains(position))
                return true;

            // The press id is kept even when Pickup refuses, so the matching release still clears
            // it.
            _Pressid = id;
            if (!_PickupArea.Pickup())
                return true;

            _Pickupable.Visible = true;
            _Pickupable.Position = position;
            HoldingLoot = true;

            foreach (var listener in Listeners)
                listener.LootPickedUp();

            return true;
        }

        public bool OnMouseMove(int id, Vector2 position, object data = null)
        {
            if (HoldingLoot && _Pickupable.Visible)
                _Pickupable.Position = position;

            return true;
        }

        public void OnMouseRelease(int id, Vector2 position, object data = null)
        {
            // Releases from other pointers are ignored, so a second finger cannot collect or drop
            // the held loot.
            if (id != _Pressid)
                return;

            _Pressid = -1;
            if (HoldingLoot && _DropArea.HitBox.Contains(position))
            {
                LootCollected(position);
                return;
            }

            // Released away from the drop area: the held loot is hidden and listeners hear
            // LootDropped.
            if (!HoldingLoot || !_Pickupable.Visible)
                return;

            HoldingLoot = false;
            _Pickupable.Visible = false;

            foreach (var listener in Listeners.ToList())
                listener.LootDropped();
        }

        /// <summary>
        /// Accepts every position; the real hit test is the pickup hitbox check in OnMousePress.
        /// </summary>
        public bool PerformHitTest(Vector2 position) => true;

        public void CancelPress(object data = null)
        {
        }

        public void RegisterListener(ILootCollectListener listener)
        {
            // Duplicate registrations are ignored.
            if (Listeners.Contains(listener))
                return;
            Listeners.Add(listener);
        }

        public void DeregisterListener(ILootCollectListener listener)
        {
            if (!Listeners.Contains(listener))
                return;
            Listeners.Remove(listener);
        }


        #region Disposable

        public override void Dispose()
        {
            base.Dispose();
            // Matches the registration made in the constructor.
            InputManager.UnRegisterInputListener(this);
        }

        #endregion

        /* FIELDS
         * ************************/
        private IPickupArea _PickupArea;
        private IDropArea _DropArea;
        private IPickupable _Pickupable;

        private int _Pressid;
        private int _MaxStage;
    }
}
