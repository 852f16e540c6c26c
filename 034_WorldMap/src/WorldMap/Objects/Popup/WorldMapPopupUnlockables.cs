/*
 * Builds a horizontal, scrollable row of world map slots for one town by cloning a template slot,
 * locking each from server data or the high roller service, and relaying slot selections to its
 * own listeners. The scale and scale origin members push their values to every created slot, and
 * the scale setters also recompute a shared clipping rectangle from the named container.
 * CreateSlots must run before SetInputEnabled, because the scrollable list is only created there.
 * Dispose releases the slots, the list and the listeners.
 */
using Core.Interfaces.WorldMap;
using System;
using System.Collections.Generic;
using Core.Data.Server.Town;
using Core.Interfaces;
using Core.Interfaces.Core;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Layout;
using OpenTK;
using WorldMap.Interfaces.Popup;

namespace WorldMap.Objects.Popup
{
    [ObjectTag("WorldMapPopupUnlockables")]
    public class WorldMapPopupUnlockables : CustomObject, IWorldMapUnlockables, IWorldMapSlotListener
    {
        private readonly Container _UnlockablesContainer;
        private readonly Vector2 _SlotSize;
        private readonly float _Padding;

        /// <summary>
        /// Template slot found among this object's children at construction; it is cloned once per
        /// slot and is never itself stored in _Unlockables.
        /// </summary>
        private readonly IWorldMapSlot _DefaultSlot;
        private readonly List<IWorldMapSlot> _Unlockables = new List<IWorldMapSlot>();
        private readonly List<IWorldMapSlotListener> _Listeners = new List<IWorldMapSlotListener>();
        private ScrollableList _UnlockableScrollableList;

        public float Scale
        {
            get { return _Scale.X; }
            set
            {
                _Scale = new Vector2(value, value);
                foreach (var s in _Unlockables) s.Scale = value;
                // Setting ScaleOrigin does not recompute clipping, so a new origin only reaches
                // the clip rectangle on the next scale change.
                UpdateClipping();
            }
        }

        public float ScaleX
        {
            get { return _Scale.X; }
            set
            {
                _Scale = new Vector2(value, _Scale.Y);
                foreach (var s in _Unlockables) s.ScaleX = value;
                UpdateClipping();
            }
        }

        public float ScaleY
        {
            get { return _Scale.Y; }
            set
            {
                _Scale = new Vector2(_Scale.X, value);
                foreach (var s in _Unlockables) s.ScaleY = value;
                UpdateClipping();
            }
        }

        private Vector2 _Scale;
        
        public Vector2 ScaleOrigin
        {
            get { return _ScaleOrigin; }
            set
            {
                _ScaleOrigin = value;
                foreach (var s in _Unlockables) s.ScaleOrigin = value;
            }
        }

        private Vector2 _ScaleOrigin;

        public WorldMapPopupUnlockables(ParsedPackage package) : base(package, true, true)
        {
            // A missing ContainerName aborts construction with BadLayoutXML, because slot clipping
            // and the scrollable list both depend on that container.
            if (!package.TryGetValue("ContainerName", out string containerName))
                throw new BadLayoutXML("WorldMapUnlockables needs a ContainerName defined");
            _UnlockablesContainer = Container.GetContainerByName(containerName);

            // With the defaults of 193 for slot width and 20 for padding, slot i sits at x = i *
            // 213, so the third slot (i = 2) starts at 426.
            if (!package.TryGetValue("SlotSize", out _SlotSize))
                _SlotSize = new Vector2(193, 193);

            if (!package.TryGetValue("Padding", out _Padding))
                _Padding = 20;
            
            _DefaultSlot = Get<IWorldMapSlot>();
        }
        
        public void CreateSlots(string townId, bool highRoller, List<TownSlotData> slotData, IMediator mediator)
        {
            for (int i = 0; i < slotData.Count; i++)
            {
                string slotId = slotData[i].ID;
                var ws = _DefaultSlot.Clone();
                ws.Visible = true;
                if (ws is GameObject go)
                    Add(go);
                _Unlockables.Add(ws);
                // SlotIcon is used as a format string, with the town id as {0} and the slot id as
                // {1}; a missing value formats to an empty icon name.
                string iconName = GetValue<string>("SlotIcon");
                ws.Initialise(townId, slotId, string.Format(iconName ?? string.Empty, townId, slotData[i].ID), new Vector2(i * (_SlotSize.X + _Padding), 0));
                // This starts as the unscaled container bounds; any later scale change replaces it
                // through UpdateClipping.
                ws.SetClipper(_UnlockablesContainer.Bounds);
                // For high roller towns the lock state comes only from the service, keyed by slot
                // ID, and the slot data's Unlocked flag is ignored.
                if (highRoller)
                {
                    var enabled = mediator.GetService<Core.Interfaces.HighRoller.IHighRollerService>().IsHighRollerSlotUnlocked(slotData[i].ID);
                    ws.SetLocked(!enabled);
                }
                else
                {
                    ws.SetLocked(!slotData[i].Unlocked);
                }
                // The popup listens to each slot so that OnSlotSelect can pass the selection on to
                // its own listeners.
                ws.RegisterListener(this);
            }

            _UnlockableScrollableList = new ScrollableList(_UnlockablesContainer, "Unlock_", -1, -1,
                                                           0.1f, 0, 0, true)
            {HorizontalLock = false};
            _UnlockableScrollableList.CreateContainer(_Unlockables);
        }

        public void SetInputEnabled(bool toEnable)
        {
            _UnlockableScrollableList.Enabled = toEnable;
            
            foreach (var s in _Unlockables)
                s.InputEnabled = toEnable;
        }

        public void SetWorldScaleOrigin(Vector2 worldOrigin)
        {
            // The field is set directly here, so the ScaleOrigin setter is bypassed and each slot
            // receives the value through SetWorldScaleOrigin instead.
            _ScaleOrigin = worldOrigin;
            foreach (var s in _Unlockables) s.SetWorldScaleOrigin(worldOrigin);
        }

        public void RegisterListener(IWorldMapSlotListener listener)
        {
            // Registering the same listener twice has no effect, so each listener is notified at
            // most once per selection.
            if (!_Listeners.Contains(listener)) _Listeners.Add(listener);
        }

        public void DeregisterListener(IWorldMapSlotListener listener)
        {
            if (_Listeners.Contains(listener)) _Listeners.Remove(listener);
        }

        public void OnSlotSelect(string slotId, string townId)
        {
            foreach (var listener in _Listeners) listener.OnSlotSelect(slotId, townId);
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }
        
        private void UpdateClipping()
        {
            var containerSizeScaled = new Vector2(_UnlockablesContainer.Width*_Scale.X, _UnlockablesContainer.Height*_Scale.Y);
            // Computes where the container's corner lands when scaled about _ScaleOrigin. For
            // example, with container X = 100, origin X = 500 and scale 0.5, the offset X is (500
            // - 100) * 0.5 + 100 = 300, and the scaled width is half the container's width.
            var offset = new Vector2((_ScaleOrigin.X - _UnlockablesContainer.X) * (1f - _Scale.X), (_ScaleOrigin.Y - _UnlockablesContainer.Y) * (1f - _Scale.Y)) + _UnlockablesContainer.Position;
            foreach (var slot in _Unlockables)
            {
                // The Vector4 is passed as x, y, width, height, and every slot receives the same
                // rectangle.
                slot.SetClipper(new Vector4(offset.X, offset.Y, containerSizeScaled.X, containerSizeScaled.Y));
            }
        }
        
        public override void Dispose()
        {
            // The base object is disposed first, then each slot, and the slot list is cleared so
            // the scale setters no longer reach disposed slots.
            base.Dispose();
            foreach (var slot in _Unlockables)
                slot.Dispose();
            _Unlockables.Clear();
            _UnlockableScrollableList?.Dispose();
            _UnlockableScrollableList = null;
            _Listeners.Clear();
        }
    }
}
