/*
 * A debug overlay that prints the names of entered game states, newest first, in a text printer
 * inside a fixed container. Each StateBegin event adds one line to a history queue. Substates are
 * prefixed with dashes showing how many substacks are currently started. On GameRoundStarted the
 * queue is cut down to the cap, and Dispose unhooks both events.
 */
using Kraken.Core.Events;
using Kraken.Core.GameLogic.States;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using static Kraken.Core.SlotTemplate.Events.DefinedTemplateEvents;
using Kraken.Core.SlotTemplate.States.DefaultStates;
using System.Collections.Generic;
using System.Linq;
using GameStateEvents = Kraken.Core.Events.Defined.GameLogic.GameState;

namespace Kraken.Core.SlotTemplate.States
{
    public class StateNameShower : Object
    {
        private readonly Container _Container;
        private readonly TextPrinter _StateNamePrinter;

        /// <summary>
        /// The queue holds every entry since the last round start, while the display shows at most
        /// _HistoryCap lines of it.
        /// </summary>
        private readonly Queue<string> _StateNameHistory = new Queue<string>();
        private readonly int _HistoryCap;

        public StateNameShower(Rect textContainerDetails, string font = "Graphics/Fonts/Arial", int z = int.MaxValue, int historyCap = 20)
        {
            _Container = new Container(null, textContainerDetails.X, textContainerDetails.Y, textContainerDetails.Width, textContainerDetails.Height);
            _StateNamePrinter = new TextPrinter(z, font)
            {
                TextContainer = _Container,
                VerticalAlign = Sprite.VerticalAlignment.TOP,
                HorizontalAlign = Sprite.HorizontalAlignment.LEFT,
                TextAlign = TextPrinter.TextAlignment.LEFT,
                Text = "Awaiting state change",
                Visible = true
            };
            _HistoryCap = historyCap;
            EventsService.HookEvent(GameStateEvents.StateBegin, StateEntered);
            EventsService.HookEvent(SlotEvents.GameRoundStarted, ClearStateHistory);
        }

        private void StateEntered(object obj)
        {
            var state = (GameState) obj;
            var stateName = "";
            if (state is SubState)
            {
                // There are two dashes per started substack, followed by a space. For example,
                // with two substacks running the prefix is "---- ".
                for (var i = 0; i < SubStateStack.StateStackCount; i++)
                {
                    stateName += "--";
                    if (i == SubStateStack.StateStackCount - 1) stateName += " ";
                }                
            }
            _StateNameHistory.Enqueue(stateName + state.StateName);

            stateName = "";

            // The queue is copied and reversed so that the newest entry is printed first.
            var reverseHistory = _StateNameHistory.ToList();
            reverseHistory.Reverse();

            // For example, 25 entries with a cap of 20 prints the 20 newest.
            var upperBound = reverseHistory.Count > _HistoryCap ? _HistoryCap : reverseHistory.Count;
            for (var i = 0; i < upperBound; i++)
            {
                stateName += reverseHistory[i];
                // This stops a trailing newline from following the final history entry.
                if(i == reverseHistory.Count - 1) break;
                stateName += "\n"; 
            }

            // Clear it, so the sprite gets flagged as dirty.
            _StateNamePrinter.Text = "";
            _StateNamePrinter.Text = stateName;
        }

        /// <summary>
        /// Rebuilds the queue from its first _HistoryCap entries in their original order, which are
        /// the oldest ones kept.
        /// </summary>
        private void ClearStateHistory(object obj)
        {
            var oldStates = _StateNameHistory.ToList();
            _StateNameHistory.Clear();
            var upperBound = oldStates.Count > _HistoryCap ? _HistoryCap : oldStates.Count;
            for (var i =0; i < upperBound; i++)
            {
                _StateNameHistory.Enqueue(oldStates[i]);
            }
        }

        public override void Dispose() 
        {
            // Base Dispose is not called, so the printer, the container and both event hooks are
            // released here.
            _Disposed = true;
            _StateNamePrinter?.Dispose();
            _Container?.Dispose();
            EventsService.UnHookEvent(GameStateEvents.StateBegin, StateEntered);
            EventsService.UnHookEvent(SlotEvents.GameRoundStarted, ClearStateHistory);
        }
    }
}
