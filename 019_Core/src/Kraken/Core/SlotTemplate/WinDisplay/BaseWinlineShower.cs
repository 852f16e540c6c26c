/*
 * Highlights a winning line on its reel set's win line container when WinDisplayStart fires, and
 * stops the highlight on WinDisplayStop. Events for other reel sets, and wins that are not
 * LineWin, are ignored.
 */
using Kraken.Core.GameLogic;
using Kraken.Core.GameLogic.Reels;
using System;
using Kraken.Core.GameModel.Wins;
using Kraken.Core.Events;
using Kraken.Core.SlotTemplate.Events;

namespace Kraken.Core.SlotTemplate.WinDisplay
{
    public class BaseWinlineShower : GameObject
    {
        private readonly ReelSet _Reelset;
        protected readonly bool _WithPips;
        protected readonly bool _IncludeSymbols;

        public BaseWinlineShower(ReelSet reelset, bool withPips = false, bool includeSymbols = false):base()
        {
            _Reelset = reelset;
            _WithPips = withPips;
            _IncludeSymbols = includeSymbols;
            EventsService.HookEvent(DefinedTemplateEvents.WinEvents.WinDisplayStart, ShowWinline);
            EventsService.HookEvent(DefinedTemplateEvents.WinEvents.WinDisplayStop, RemoveWinline);
        }

        private void ShowWinline(object obj)
        {
            WinDispatched data = (WinDispatched)obj;
            if(!data.ReelSet.Equals(_Reelset))
                return;
            if(!(data.Win is LineWin win))
                return;
            // With no container nothing happens. Symbols are highlighted only when includeSymbols
            // was set, passing the win's SymbolCount, otherwise 0.
            _Reelset.GetWinLineContainer()?.StartHighlightWinLine(win.WinLine, _WithPips, _IncludeSymbols?win.SymbolCount:0);
        }
        
        private void RemoveWinline(object obj)
        {
            WinDispatched data = (WinDispatched)obj;
            if(!data.ReelSet.Equals(_Reelset))
                return;
            if(!(data.Win is LineWin win))
                return;
            // Stopping passes the same pip flag but no symbol count.
            _Reelset.GetWinLineContainer()?.StopHighlightWinLine(win.WinLine, _WithPips);
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            
        }
        
        public override void Dispose()
        {
            base.Dispose(); ;
            EventsService.UnHookEvent(DefinedTemplateEvents.WinEvents.WinDisplayStart, ShowWinline);
            EventsService.UnHookEvent(DefinedTemplateEvents.WinEvents.WinDisplayStop, RemoveWinline);
        }
    }
}
