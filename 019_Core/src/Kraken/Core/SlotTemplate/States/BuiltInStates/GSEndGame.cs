/*
 * Ends a game round. On entry it asks the platform connector to end the round, and the connector's
 * callback sets EndState. In SGI modes with a positive round win, the state also waits for the
 * PayoutEnd event, which is hooked on entry and unhooked on exit. The state completes only when
 * both conditions hold.
 */
using Kraken.Core.Events;
using Kraken.Core.Events;
using Ipub2 = Kraken.Core.Events.Defined.Ipub2;
using Kraken.Core.GameLogic;
using Kraken.Core.Platform;
using Kraken.Core.SlotTemplate.States.DefaultStates;

namespace Kraken.Core.SlotTemplate.States.BuiltInStates
{
    public class GSEndGame : BaseState
    {
        private bool _PlatformComplete;

        public GSEndGame(string name = "Template-EndGame") : base(name)
        {
        }

        protected override void OnEnter()
        {
            // The base call resets EndState to false, so it must run before EndGameRound;
            // otherwise a callback that fires at once would have its true value wiped out.
            base.OnEnter();
            NativeGame.Connector.EndGameRound(() => { EndState = true; });
            // Any game mode not listed in the switch keeps this true, so such a state waits only
            // on the connector callback.
            _PlatformComplete = true;
            switch (GameCore.CurrentGameMode)
            {
                case GameCore.GameMode.DESKTOP:
                case GameCore.GameMode.VIDEOBET:
                case GameCore.GameMode.ANDROID:
                case GameCore.GameMode.IOS:
                case GameCore.GameMode.OGAPI:
                    _PlatformComplete = true;
                    break;
                case GameCore.GameMode.SGI:
                case GameCore.GameMode.SGI_SIM:
                    // A win of zero or less leaves nothing to pay out, so the state completes as
                    // soon as EndState is set. A win of 5, for example, keeps this false until
                    // PayoutEnd arrives.
                    _PlatformComplete = NativeGame.Connector.GameRoundWinnings <= new Currency(0L);
                    EventsService.HookEvent(Ipub2.PayoutEnd, PlatformComplete);
                    break;
            }
        }

        private void PlatformComplete(object obj)
        {
            _PlatformComplete = true;
        }

        public override bool IsComplete()
        {
            // Both the connector callback and the platform payout condition are required before
            // the state machine may leave this state.
            return base.IsComplete() && _PlatformComplete;
        }

        protected override void OnExit()
        {
            base.OnExit();
            switch (GameCore.CurrentGameMode)
            {
                case GameCore.GameMode.SGI:
                case GameCore.GameMode.SGI_SIM:
                    // This mirrors the hook in OnEnter, so the handler is removed in the same
                    // modes that added it.
                    EventsService.UnHookEvent(Ipub2.PayoutEnd, PlatformComplete);
                    break;
            }
        }
    }
}
