/*
 * State that searches for a generated game round that passes a validation check, spreading the
 * work across updates. ValidateGameRound stores the generator, validator and callback and
 * activates the search. Each Update then generates and tests up to
 * _GamesCheckedBeforeUpdateAllowed rounds; on the first valid one it passes that round to the
 * callback, deactivates and exits the state.
 */
using System;
using Kraken.Core.GameLogic.States;
using Kraken.Core.SlotTemplate.Stats;

namespace Kraken.Core.SlotTemplate.States.BuiltInStates
{
    public class ValidateForcer : TState<ValidateForcer>
    {
        #region Fields

        private bool _Active;
        private ISlotGameStats _StatsObject;
        private Func<ISlotGameStats> _GenerateStatsObject;
        private Func<ISlotGameStats, bool> _ValidateGameRound;
        private Action<ISlotGameStats> _GameConnectorCallback;
        private int _CurrentGamesChecked;
        private int _GamesCheckedBeforeUpdateAllowed = 1000;
        #endregion

        /// <summary>
        /// Any budget left from an earlier search is not reset here.
        /// </summary>
        public void ValidateGameRound(Func<ISlotGameStats> generateStatsGameRound, Func<ISlotGameStats, bool> validateGameRound, Action<ISlotGameStats> generateGameRoundStates)
        {
            _GenerateStatsObject = generateStatsGameRound;
            _ValidateGameRound = validateGameRound;
            _GameConnectorCallback = generateGameRoundStates;
            _Active = true;
        }

        private bool CheckValidGameRound()
        {
            return _ValidateGameRound(_StatsObject);
        }

        public override void Update(TimeSpan timeSinceUpdate)
        {
            if (!_Active) return;
            // The budget starts at 0, so the first Update after activation tests nothing and only
            // refills it; later updates test up to 1000 rounds each.
            while (_CurrentGamesChecked > 0)
            {
                _CurrentGamesChecked--;
                _StatsObject = _GenerateStatsObject();
                if (CheckValidGameRound())
                {

                    _GameConnectorCallback(_StatsObject);
                    _Active = false;
                    GameStateService.ExitState(this);
                    return;
                }
            }

            // Reached only when the budget runs out without a valid round.
            _CurrentGamesChecked = _GamesCheckedBeforeUpdateAllowed;
        }
    }
}
