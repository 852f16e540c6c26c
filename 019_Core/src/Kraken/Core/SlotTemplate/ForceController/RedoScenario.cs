/*
 * A scenario named and categorised "REDO" that stores the ISlotGameStats passed with each
 * GameRoundFound event and counts as usable once any has arrived. ApplyScenario ignores its
 * argument and returns that usability, negated when Inverted. It hooks the event in its
 * constructor and unhooks it in Dispose, so each instance must be disposed to stop receiving
 * rounds.
 */
using Kraken.Core.Events;
using Kraken.Core.SlotTemplate.Events;
using Kraken.Core.SlotTemplate.Stats;

namespace Kraken.Core.SlotTemplate.ForceController
{
    class RedoScenario : ForceScenario
    {
        public const string REDO_NAME = "REDO";
        private ISlotGameStats _Stats;
        public override bool CanUse => _Stats!=null;

        public RedoScenario() : base(REDO_NAME, new ForceCategory(REDO_NAME))
        {
            EventsService.HookEvent(DefinedTemplateEvents.SlotEvents.GameRoundFound,GameRoundFound);
        }

        private void GameRoundFound(object data)
        {
            _Stats = (ISlotGameStats)data;
        }

        public override bool ApplyScenario(ISlotGameStats gameRound)
        {
            if(Inverted)return !CanUse;
            return CanUse;
        }

        public override void Dispose()
        {
            base.Dispose();
            EventsService.UnHookEvent(DefinedTemplateEvents.SlotEvents.GameRoundFound, GameRoundFound);
        }
    }
}
