/*
 * Base for a panel state. Initialise binds the state to a button panel and asks the subclass,
 * through RegisterObjectsToState, to record target objects with anonymous property bags via
 * Modify. ApplyState then copies each property of each bag onto its target by name through
 * reflection. The static Default*Details bags are ready-made sets of GameState, Locked and
 * Lighting values for those calls.
 */
using System.Collections.Generic;
using System.Reflection;
using Kraken.Core.ErrorManagement;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Layout;

namespace Kraken.Core.SlotTemplate.ButtonPanel.PanelState
{
    public abstract class BasePanelState : Object
    {
        /// <summary>
        /// Properties are matched by name only, so a target needs properties named GameState,
        /// Locked and Lighting of compatible types.
        /// </summary>
        public static object DefaultOnDetails { get; } = new { GameState = Button.ButtonState.ON, Locked = true, Lighting = true };
        public static object DefaultFlashingDetails { get; } = new { GameState = Button.ButtonState.FLASHING, Locked = true, Lighting = true };
        public static object DefaultInactiveDetails { get; } = new { GameState = Button.ButtonState.INACTIVE, Locked = true, Lighting = false };
        public static object DefaultHiddenDetails { get; } = new { GameState = Button.ButtonState.OFF, Locked = false, Lighting = false };
        protected Scene _ButtonPanel;
        private List<PanelData> _PanelData = new List<PanelData>();

        protected BasePanelState() { }

        /// <summary>
        /// Clears earlier registrations, so initialising again, as the panel does on credit or
        /// stake changes, rebuilds the list instead of adding to it.
        /// </summary>
        public void Initialise(BaseButtonPanel buttonPanel)
        {
            _ButtonPanel = buttonPanel;
            _PanelData.Clear();
            RegisterObjectsToState();
        }

        protected abstract void RegisterObjectsToState();

        /// <summary>
        /// Null targets are logged and skipped. Repeated registrations for one target are all kept
        /// and applied in order, so the last one wins for a shared property.
        /// </summary>
        protected void Modify(object targetObj, object targetProperties)
        {
            if (targetObj == null)
            {
                Logger.Log(Logger.LogType.ERROR, $"Object you are trying to modify does not exist, inside state {GetType().Name} trying to modify {targetProperties}");
                return;
            }
            _PanelData.Add(new PanelData(targetObj, targetProperties));
        }

        protected void Modify(string targetObjectName, object targetProperties)
        {
            Modify(GetObjectFromScene(targetObjectName), targetProperties);
        }

        public void ApplyState()
        {
            // Must not run after Dispose, which sets _PanelData to null.
            foreach (PanelData panelData in _PanelData)
            {
                foreach (PropertyInfo info in panelData.Data.GetType().GetProperties())
                {
                    SetValue(panelData.TargetObject, panelData.Data, info.Name);
                }
            }
        }

        /// <summary>
        /// Non-public and static properties of the target are found too. A missing property logs a
        /// warning and skips only that property. Example: DefaultInactiveDetails on an object
        /// without Lighting sets GameState and Locked and logs one warning.
        /// </summary>
        private void SetValue(object target, object data, string propertyName)
        {
            BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            PropertyInfo targetInfo = target.GetType().GetProperty(propertyName, flags);
            if (targetInfo == null)
            {
                Logger.Log(Logger.LogType.WARNING, "'" + target.GetType().Name + "' does not contain a property '" + propertyName + "', so you cannot modify it");
                return;
            }
            object dataValue = data.GetType().GetProperty(propertyName)?.GetValue(data, null);
            // The bag value's type must be assignable to the target property, or
            // PropertyInfo.SetValue throws.
            targetInfo.SetValue(target, dataValue, null);
        }

        /// <summary>
        /// Drops the panel and the registrations, and sets the inherited _Disposed flag.
        /// </summary>
        public override void Dispose()
        {
            _ButtonPanel = null;
            _PanelData = null;
            _Disposed = true;
        }

        protected Button GetButtonFromScene(string name)
        {
            return _ButtonPanel.GetObjectFromScene<Button>(name);
        }

        protected Sprite GetSpriteFromScene(string name)
        {
            return _ButtonPanel.GetObjectFromScene<Sprite>(name);
        }

        protected GameLogic.GameObject GetObjectFromScene(string name)
        {
            return _ButtonPanel.GetObjectFromScene(name);
        }

        private struct PanelData
        {
            public readonly object TargetObject;
            public readonly object Data;

            public PanelData(object targetObject,
                object data)
            {
                TargetObject = targetObject;
                Data = data;
            }
        }

    }
}
