/*
 * Base for a forcing option. Its name and category are fixed at construction, and ApplyScenario is
 * given the stats of a game round and returns a bool. Inverted appears as a leading "!" in
 * ToString. CreateForceButton gives a plain ForceScenarioButton unless overridden, and CanUse
 * defaults to true.
 */
using System;
using Kraken.Core.SlotTemplate.ForceController.Buttons;
using Kraken.Core.SlotTemplate.Stats;

namespace Kraken.Core.SlotTemplate.ForceController
{
    public abstract class ForceScenario : Object
    {
        public string ForcerName { get; }
        public ForceCategory ForceCategory { get; }

        public abstract bool ApplyScenario(ISlotGameStats gameRound);

        public virtual bool CanUse => true;

        public bool Inverted { get; set; }

        protected ForceScenario(string name, ForceCategory category)
        {
            ForcerName = name;
            ForceCategory = category;
        }

        internal virtual ForceButton CreateForceButton()
        {
            return new ForceScenarioButton(ForcerName, ForceCategory);
        }

        public override void Dispose()
        {
            _Disposed = true;
        }

        public override string ToString()
        {
            return (Inverted ? "!" : "") + ForcerName;
        }
    }
}
