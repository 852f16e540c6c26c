/*
 * A state meant to run inside a feature's substack, holding the FeatureScene that its FeatureState
 * assigns before the stack starts.
 */
using Kraken.Core.SlotTemplate.Scenes;

namespace Kraken.Core.SlotTemplate.States.DefaultStates
{
    public class SubState : BaseState
    {
        protected internal virtual FeatureScene FeatureScene { get; set; }

        public SubState(string name) : base(name ?? "") { }

    }
}
