/*
 * Base for a slot reelset built from layout data: the constructor loads the reelset node, stores
 * the optional ReelTeaser, runs Init, sets Z and the losing window, and subscribes to round-start
 * and idle events. Init takes symbols from the abstract GetAllStatSymbols and GetSymbolFor pair,
 * hides every symbol definition, and builds one reel per index with its band and a state callback
 * that turns STOPPED and POSTSPIN into ReelSettled and ReelLanded events. It then runs the base
 * Init before creating the win-line container. Both subscribed events clear win-line highlights
 * and set _InsideIdleState; Dispose unsubscribes them.
 */
using System.Collections.Generic;
using System.Linq;
using Kraken.Core.Events;
using Kraken.Core.GameLogic.Reels;
using Kraken.Core.GameModel;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using Kraken.Core.SlotTemplate.Events;
using Kraken.Core.SlotTemplate.Reels.Teaser;
using OpenTK;

namespace Kraken.Core.SlotTemplate.Reels
{
    public abstract class BaseGameReelSet : ReelSet
    {
        public ReelTeaser ReelTeaser { get; private set; }
        private readonly ReelsetData _ReelsetData;

        /// <summary>
        /// Symbols from GetSymbolDefinitions keyed by stats character; Init copies them into
        /// SymbolDefinitions.
        /// </summary>
        private Dictionary<char, Symbol> _NormalSymbols;

        /// <summary>
        /// True from IdleStateEntered until the next GameRoundStarted.
        /// </summary>
        protected bool _InsideIdleState = false;

        protected BaseGameReelSet(ReelsetData reelsetData, ReelTeaser reelTeaser = null) : base(LayoutIo.GetLoadedNode(reelsetData.ReelsetName))
        {
            _ReelsetData = reelsetData;

            ReelTeaser = reelTeaser;
            // ReelTeaser is already set when Init and the overridable methods it calls run.
            Init();
            Z = reelsetData.ReelsetZ;
            // Virtual and empty here; called after Init, before the derived constructor body runs.
            SetLosingWindow();

            EventsService.HookEvent(DefinedTemplateEvents.SlotEvents.GameRoundStarted, GameRoundStart);
            EventsService.HookEvent(DefinedTemplateEvents.IdleEvents.IdleStateEntered, GameIdleStarted);

        }

        #region Base Method Override

        public override void Init()
        {
            //Set the symbol names to the correct ones
            _NormalSymbols = GetSymbolDefinitions();



            foreach (var symbolDefinition in _NormalSymbols)
            {
                // Dictionary.Add throws if the key already exists in SymbolDefinitions.
                SymbolDefinitions.Add(symbolDefinition.Key, symbolDefinition.Value);
            }

            foreach (var symbol in SymbolDefinitions)
            {
                // Hides every entry in SymbolDefinitions, not just those added above.
                symbol.Value.Visible = false;
            }

            // Reels are built only after the symbol definitions are filled, because DefineReel
            // hands _SymbolDefinitions to each reel.
            SetReels(ApplyReelsetData(_ReelsetData), true);

            base.Init();

            //This MUST be called after `base.Init()` as `CreateWinlineContainer` calls `GetSymbolFor`
            // which uses `Symbol.Owner` to find the reelset and then `reelset.ApplyWindowToSymbols` which
            // then uses the reels `ReelWindow` which is setup in the `base.init` 
            CreateWinlineContainer();

        }

        private Reel[] ApplyReelsetData(ReelsetData reelsetData)
        {
            // One reel per index from 0 to TotalReels - 1; a TotalReels of 0 gives an empty array.
            var reels = new Reel[reelsetData.TotalReels];
            for (var i = 0; i < reelsetData.TotalReels; i++)
            {
                reels[i] = DefineReel(CreateReel(reelsetData, i),i);
            }
            return reels;
        }

        /// <summary>
        /// Looks up the layout node named ReelsetName-index, e.g. Base-2 for reel 2 of a reelset
        /// named Base; overrides may return a BaseReel subclass.
        /// </summary>
        protected virtual BaseReel CreateReel(ReelsetData data, int reelIndex) => new BaseReel(LayoutIo.GetLoadedNode(string.Format("{0}-{1}", data.ReelsetName, reelIndex)), this);

        private BaseReel DefineReel(BaseReel reel, int reelIndex)
        {
            reel.DefineSymbols(_SymbolDefinitions);
            reel.SetReelBand(GetReelBand(reelIndex));


            //Forward the reel's landed and settled states to the event system.
            reel.AddStateChangeAction((state, changedReel) =>
                                      {
                                          // Other spin states raise no event.
                                          switch (state)
                                          {
                                              case Reel.SpinState.STOPPED:
                                                  EventsService.TriggerEvent(DefinedTemplateEvents.SlotEvents.ReelSettled, changedReel);
                                                break;
                                              case Reel.SpinState.POSTSPIN:
                                                  EventsService.TriggerEvent(DefinedTemplateEvents.SlotEvents.ReelLanded, changedReel);
                                                break;
                                          }
                                      });
            
            return reel;
        }

        /// <summary>
        /// By default each reel's band comes from the game connector by reel index.
        /// </summary>
        protected virtual ReelBand GetReelBand(int reelIndex) => NativeGame.Connector.GetReelBand(reelIndex);

        /// <summary>
        /// ToDictionary throws if GetAllStatSymbols returns the same character twice.
        /// </summary>
        protected virtual Dictionary<char, Symbol> GetSymbolDefinitions() => GetAllStatSymbols().ToDictionary(statsSymbol => statsSymbol, GetSymbolFor);

        public override void Spin(char[][] targetWindow)
        {
            base.Spin(targetWindow);
            // Raised after base.Spin has started the reels, with this reelset as payload.
            EventsService.TriggerEvent(DefinedTemplateEvents.SlotEvents.ReelsetStarted, this);
        }

        private void GameRoundStart(object obj)
        {
            _InsideIdleState = false;
            // Does nothing when no win-line container is present.
            GetWinLineContainer()?.ClearHighlights(true);
        }

        private void GameIdleStarted(object obj)
        {
            _InsideIdleState = true;
            GetWinLineContainer()?.ClearHighlights(true);
        }

        public override void Dispose()
        {
            base.Dispose();
            EventsService.UnHookEvent(DefinedTemplateEvents.SlotEvents.GameRoundStarted, GameRoundStart);
            EventsService.UnHookEvent(DefinedTemplateEvents.IdleEvents.IdleStateEntered, GameIdleStarted);
        }
        #endregion

        #region Overridable Parts
        protected abstract char[] GetAllStatSymbols();
        protected abstract Symbol GetSymbolFor(char statSymbol);
        protected abstract void CreateWinlineContainer();
        public virtual void SetLosingWindow()
        {
        }
        #endregion

    }
}
