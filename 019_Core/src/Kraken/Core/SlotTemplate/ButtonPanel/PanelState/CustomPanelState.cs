using Kraken.Core.GameLogic;

namespace Kraken.Core.SlotTemplate.ButtonPanel.PanelState
{
    /// <summary>
    ///  Used to optionally apply a state to all buttons at once. This is highly discouraged as it doesn't leverage the states design
    /// </summary>
    public sealed class CustomPanelState : BasePanelState
    {
        private readonly object _Data;

        public CustomPanelState(object objectData = null)
        {
            _Data = objectData;
        }

        protected override void RegisterObjectsToState()
        {
            // Null data registers nothing, so ApplyState does nothing.
            if (_Data == null) return;
            // The same data goes to every object, and objects without a matching property only log
            // a warning.
            foreach (GameObject obj in ((BaseButtonPanel)_ButtonPanel).GetAllObjects())
            {
                Modify(obj, _Data);
            }
        }
    }
}
