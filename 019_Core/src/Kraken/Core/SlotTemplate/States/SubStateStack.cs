/*
 * A StateStack that accepts only SubState entries. It keeps a static count of substacks that have
 * been started and not yet disposed, which StateNameShower uses as the nesting depth. The count is
 * shared by every instance.
 */
using Kraken.Core.SlotTemplate.States.DefaultStates;
using System.Collections.Generic;
using System.Linq;

namespace Kraken.Core.SlotTemplate.States
{
    public class SubStateStack : StateStack
    {
        public static int StateStackCount { get; private set; }

        public override List<BaseState> ActiveStates
        {
            get { return base.ActiveStates; }
            protected set
            {
                // The whole list is rejected with ArgumentException if any entry is not a
                // SubState.
                if (value.Any(s => !(s is SubState))) throw new System.ArgumentException("SubStateStack should only use substates");
                base.ActiveStates = value;
            }
        }

        private void SetStateList(List<BaseState> states) { }

        public void SetStateList(List<SubState> states)
        {
            // The list is copied into a new List of BaseState and goes through the checking
            // setter.
            ActiveStates = states.ToList<BaseState>();
        }

        public override void Start(BaseState currentActiveState)
        {
            // The count is increased before the base Start, so it already includes this stack
            // while its first state runs.
            StateStackCount++;
            base.Start(currentActiveState);
        }

        public override void Dispose()
        {
            // Each Dispose lowers the shared count by one.
            StateStackCount--;
            base.Dispose();
        }
    }
}
