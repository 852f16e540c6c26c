/*
 * Adds the connector's per-frame debug hook, gamble entry and exit, the choice of round-end
 * payout, an animated forced exit and teardown. When debugging is enabled and the round is idle,
 * Update polls the C key each frame and plays a free round. That round takes the same
 * PlatformStartGameRound, ProcessGameRound and EndGamePlatform path as a normal round, with a
 * fixed 1000 win and a zero stake. Gamble calls log through NativeGame.LogController and raise
 * gamble events. Dispose undoes the update registration made by the constructor and the event
 * hooks added in Init.
 */
using System;
using Kraken.Core.Assets;
using Kraken.Core.ErrorManagement;
using Kraken.Core.Events;
using Kraken.Core.Events;
using Pal = Kraken.Core.Events.Defined.Pal;
using Kraken.Core.GameLogic;
using Kraken.Core.GameLogic.Gambles;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Platform;
using Kraken.Core.SlotTemplate.Constants;
using Kraken.Core.SlotTemplate.Controllers;
using Kraken.Core.SlotTemplate.Events;
using Kraken.Core.SlotTemplate.Stats;
using OpenTK;
using Keyboard = Kraken.Core.Input.Keyboard;

namespace Kraken.Core.SlotTemplate.Connector
{
    partial class GameConnector
    {
        /// <summary>
        /// Guards ForcedFreeGame against re-entry. It is set before the platform call and cleared
        /// only in the end-of-round callback, so repeated C presses while a forced round is pending
        /// do nothing.
        /// </summary>
        private bool _FreeGameForcing;
        public void Update(TimeSpan timeSinceUpdate)
        {
            // Runs on every update tick because the constructor registers this object with
            // UpdateService. Holding C just retries ForcedFreeGame, whose own guards turn the
            // extra calls into no-ops.
            if (!Keyboard.IsKeyPressed(Keyboard.Key.C))
                return;
            ForcedFreeGame();
        }

        public bool CanUpdate() => true;

        public void ForcedFreeGame()
        {
            if (!GameConstants.EnableDebugging) return;
            // Only starts from IDLE, so it cannot overlap a round begun by RequestNewGameRound,
            // which has already moved the state to IN_PROGRESS.
            if (_FreeGameForcing || _GameRoundState != GameState.IDLE) return;

            _FreeGameForcing = true;
            var given = new Currency(1000);
            var stake = new Currency(0);

            _GameRoundState = GameState.IN_PROGRESS;
            // The nested callbacks run only when PlatformStartGameRound and EndGamePlatform invoke
            // their actions, which the shown code does in desktop mode. That is where the 1000 win
            // is banked against a zero stake and where both flags are reset.
            PlatformStartGameRound(stake, delegate
            {
                ProcessGameRound(given, stake);
                EndGamePlatform(given, () =>
                {
                    _FreeGameForcing = false;
                    _GameRoundState = GameState.IDLE;
                });
            });
        }
        /// <summary>
        /// &amp;&amp; binds tighter than ||, so this reads as ON, or OVER_VALUE with a total win of
        /// at least 10000. CanEnterGamble instead takes its OVER_VALUE threshold from
        /// CanGambleIfOverValue and also requires a positive win.
        /// </summary>
        public bool IsGambleAvailable() => GambleState == GambleStateController.GambleState.ON
                                           || GambleState == GambleStateController.GambleState.OVER_VALUE
                                           && CurrentGameRoundData.TotalWin >= new Currency(10000);

        /// <summary>
        /// Advances the gamble controller, hands the new state to the optional caller callback
        /// first, then broadcasts it as GambleStateChangedTo.
        /// </summary>
        public void RequestNextGambleState(Action<GambleStateController.GambleState> newGambleStateAction = null)
        {
            var newState = GambleController.GotoNextGambleState();
            newGambleStateAction?.Invoke(newState);
            EventsService.TriggerEvent(DefinedTemplateEvents.GambleEvents.GambleStateChangedTo, newState);
        }
        public GambleStateController.GambleState GambleState => GambleController.GetGambleState();

        #region Gambling

        public void PlayerEnterGamble(PieGambleScene gambleScene)
        {
            // The whole TotalWin of the round becomes the gamble bank; the same amount is then
            // sent with OnEnterGamble and the entry is logged with the round data.
            gambleScene.StartGamble(CurrentGameRoundData.TotalWin);
            EventsService.TriggerEvent(DefinedTemplateEvents.GambleEvents.OnEnterGamble, CurrentGameRoundData.TotalWin);
            NativeGame.LogController.EnterGamble(CurrentGameRoundData);
        }

        public bool StartGamble(Currency staked, Currency gambleTo, Currency saved, bool redToWin)
        {
            // The outcome comes only from the derived class's GetGambleResult; redToWin reaches
            // the log but does not affect the result here.
            var won = GetGambleResult(staked, gambleTo, saved);
            NativeGame.LogController.LogGambleRound(staked, gambleTo, saved, redToWin, won);
            return won;
        }

        protected abstract bool GetGambleResult(Currency staked, Currency gambleTo, Currency saved);

        public void PlayerExitGamble(Currency postGambleWinnings)
        {
            // Records the post-gamble amount on the round data before logging and raising
            // OnExitGamble, so the log and listeners see the updated round.
            CurrentGameRoundData.GambleExitted(postGambleWinnings);
            NativeGame.LogController.ExitGamble(CurrentGameRoundData, postGambleWinnings);
            EventsService.TriggerEvent(
                DefinedTemplateEvents.GambleEvents.OnExitGamble, postGambleWinnings);
        }
        #endregion


        /// <summary>
        /// When Paystake is on (CreatePlatformMonitor sets it for the SGI modes), the round reports
        /// the current stake instead of PostGambleWin. Both EndGameRound and OnGameRoundGenerated
        /// take their payout from here.
        /// </summary>
        protected virtual Currency CalculateRoundEndWinnings(ISlotGameStats statsObject)
        {
            if (!GameConfigurables.Paystake)
                return statsObject.PostGambleWin;

            return CurrentStakeValue;
        }
        public virtual void ForceExit()
        {
            Logger.Log(Logger.LogType.PLATFORM, "Safely Exiting game");
            InputManager.ToggleInputLock(true);
            // i is captured by the closures of every window, so it counts flash completions across
            // all windows; only the first completion passes the check and exits.
            byte i = 0;
            foreach (var window in GraphicsManager.GetWindows())
            {
                var dimesion = window.GetTargetSize();
                // Each window gets two black halves that start at zero scale and fully
                // transparent, drawn at Z one below the flash's int.MaxValue. This first half is
                // anchored at the window's left edge.
                var blackOut = new Sprite(TextureManager.GetBlackPixel())
                {
                    Z = 2147483646,
                    Width = dimesion.Width / 2f, 
                    Height = dimesion.Height, 
                    Visible = true, 
                    Alpha = 0, 
                    Position = new Vector2(dimesion.X, dimesion.Y),
                    ScaleX = 0 
                };
                // The second half is placed at x equal to the window width and tweened to ScaleX
                // -1, so it mirrors back across the right half.
                var blackOut2 = new Sprite(TextureManager.GetBlackPixel())
                {
                    Z = 2147483646,
                    Width = dimesion.Width / 2f, 
                    Height = dimesion.Height, 
                    Visible = true, 
                    Alpha = 0, 
                    Position = new Vector2(dimesion.Width, dimesion.Y),
                    ScaleX = 0 
                };


                new Tweener(true).Tween(blackOut, new { ScaleX = 1, Alpha = 1 }, 0.33f);
                new Tweener(true).Tween(blackOut2, new { ScaleX = -1, Alpha = 1 }, 0.33f)
                    .OnComplete(() =>
                    {
                        // Once the halves finish (0.33 s), a thin white strip is centred on the
                        // window. For a 1920-wide target it is 1920 × 0.0025 + 1 = 5.8 wide, and
                        // it fades from 0.6 to 0 over 0.16 s.
                        var flash = new Sprite(TextureManager.GetWhitePixel())
                        {
                            Z = int.MaxValue,
                            Width = dimesion.Width * 0.0025f + 1f,
                            Height = dimesion.Height,
                            Alpha = 0.6f,
                            Visible = true,
                            VerticalAlign = Sprite.VerticalAlignment.CENTER,
                            HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
                            Position = new Vector2(dimesion.X + dimesion.Width / 2f,
                                dimesion.Y + dimesion.Height / 2f)
                        };
                        new Tweener(true).Tween(flash, new {Alpha = 0}, 0.16f)
                            .OnComplete(() =>
                            {
                                if(i++ > 0) 
                                    return;
                                // Only the listed modes call Exit; in any other mode the game is
                                // left with input locked and the screen blacked out.
                                switch (GameCore.CurrentGameMode)
                                {
                                    case GameCore.GameMode.DESKTOP:
                                    case GameCore.GameMode.VIDEOBET:
                                    case GameCore.GameMode.ANDROID:
                                    case GameCore.GameMode.IOS:
                                    case GameCore.GameMode.SGI:
                                    case GameCore.GameMode.SGI_SIM:
                                    case GameCore.GameMode.OGAPI:
                                        GameCore.GetInstance().Exit();
                                        break;
                                }
                            });
                    });
            }
        }


        public override void Dispose()
        {
            // Reverses the UpdateService registration made in the constructor and the three event
            // hooks added in Init.
            UpdateService.UnRegisterUpdateableObject(this);
            EventsService.UnHookEvent(DefinedTemplateEvents.IdleEvents.IdleStateEntered, IdleEntered);
            EventsService.UnHookEvent(DefinedTemplateEvents.StakeEvents.StakeChangedTo, ChangeStake);
            EventsService.UnHookEvent(Pal.OnCreditChange, CreditChanged);
        }
    }
}
