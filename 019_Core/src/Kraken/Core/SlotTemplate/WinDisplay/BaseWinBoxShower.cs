/*
 * Draws box sprites over the symbols of a winning line for as long as that win is displayed. It
 * listens for WinDisplayStart and WinDisplayStop, ignores other reel sets and any win that is not
 * a LineWin, and keeps each win's sprites in a dictionary so the stop event can dispose them. One
 * box uses the value texture and the rest use the normal texture. Subclasses can reposition boxes
 * through ValueBoxCreated and WinBoxCreated, and clean up extra visuals in RemoveWinlineExtras.
 */
using Kraken.Core.Assets;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.GameLogic.Reels;
using Kraken.Core.GameModel.Wins;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.SlotTemplate.Connector;
using Kraken.Core.SlotTemplate.Events;
using Kraken.Core.SlotTemplate.ExtensionMethods;
using System;
using System.Collections.Generic;

namespace Kraken.Core.SlotTemplate.WinDisplay
{
    public class BaseWinBoxShower : GameObject
    {
        protected readonly ReelSet _Reelset;

        private readonly Texture _ValueBoxTexture;
        private readonly Texture _NormalBoxTexture;
        private readonly int _BoxZValue;
        private readonly uint _ValueBoxIndex;
        /// <summary>
        /// Keyed by LineWin instance, with one sprite per affected symbol, in the order
        /// GetEffectedSymbolsOnLine returns them.
        /// </summary>
        private readonly Dictionary<LineWin, Sprite[]> _WinBoxes = new Dictionary<LineWin, Sprite[]>();

        public BaseWinBoxShower(ReelSet reelset, string valueBoxPath, string normalBoxPath, int boxZValue, uint valueBoxIndex = 0):base()
        {
            _Reelset = reelset;
            _ValueBoxTexture = TextureManager.GetTexture(valueBoxPath);
            _NormalBoxTexture = TextureManager.GetTexture(normalBoxPath);
            _BoxZValue = boxZValue;
            _ValueBoxIndex = valueBoxIndex;
            EventsService.HookEvent(DefinedTemplateEvents.WinEvents.WinDisplayStart, ShowWinBoxes);
            EventsService.HookEvent(DefinedTemplateEvents.WinEvents.WinDisplayStop, RemoveWinBoxes);
        }

        private void ShowWinBoxes(object obj)
        {
            WinDispatched data = (WinDispatched)obj;
            if(!data.ReelSet.Equals(_Reelset))
                return;
            if(!(data.Win is LineWin win))
                return;
            Symbol[] boxedSymbols = _Reelset.GetEffectedSymbolsOnLine(win, NativeGame.Connector.GetWinlines());
            // A repeated start for the same win first disposes the old boxes. Without this,
            // Dictionary.Add below would throw on the duplicate key.
            if (_WinBoxes.ContainsKey(win)) 
                RemoveWinBoxes(data);
            int boxCount = boxedSymbols.Length;
            _WinBoxes.Add(win, new Sprite[boxCount]);
            // An out-of-range index falls back to the first box. For example, _ValueBoxIndex 4 on
            // a three-symbol win uses index 0.
            uint valueIndex = _ValueBoxIndex >= boxCount ? 0 : _ValueBoxIndex;
            _WinBoxes[win][valueIndex] = new Sprite(_ValueBoxTexture, 0, 0)
            {
                Z = _BoxZValue
            };
            // Every slot not taken by the value box gets a normal-texture sprite.
            for (int i = 0; i < boxCount; i++)
            {
                if(_WinBoxes[win][i] == null)
                    _WinBoxes[win][i] = new Sprite(_NormalBoxTexture, 0, 0)
                    {
                        Z = _BoxZValue
                    };
            }
            // The value box callback runs first, then each other box in symbol order.
            ValueBoxCreated(_WinBoxes[win][valueIndex], boxedSymbols[valueIndex], win);
            for (int i = 0; i < boxCount; i++)
            {
                if (i == valueIndex)
                    continue;
                WinBoxCreated(_WinBoxes[win][i], boxedSymbols[i], win);
            }
        }

        protected virtual void ValueBoxCreated(Sprite valueBox, Symbol onSymbol,LineWin lineWin)
        {
            valueBox.VerticalAlign = Sprite.VerticalAlignment.CENTER;
            valueBox.HorizontalAlign = Sprite.HorizontalAlignment.CENTER;
            valueBox.Position = onSymbol.GetCenterPosition();
            valueBox.Visible = true;
        }

        protected virtual void WinBoxCreated(Sprite winBox, Symbol onSymbol, LineWin lineWin)
        {
            winBox.VerticalAlign = Sprite.VerticalAlignment.CENTER;
            winBox.HorizontalAlign = Sprite.HorizontalAlignment.CENTER;
            winBox.Position = onSymbol.GetCenterPosition();
            winBox.Visible = true;
        }

        private void RemoveWinBoxes(object obj)
        {
            WinDispatched data = (WinDispatched)obj;
            if(!data.ReelSet.Equals(_Reelset))
                return;
            if(!(data.Win is LineWin win))
                return;
            // RemoveWinlineExtras still runs even when no boxes were stored for the win.
            if (_WinBoxes.ContainsKey(win) && _WinBoxes[win] != null)
            {
                foreach (Sprite si in _WinBoxes[win])
                {
                    si.Dispose();
                }
                _WinBoxes.Remove(win);
            }

            RemoveWinlineExtras(win);
        }

        protected virtual void RemoveWinlineExtras(LineWin lineWin)
        {
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            
        }

        public override void Dispose()
        {
            base.Dispose(); ;
            EventsService.UnHookEvent(DefinedTemplateEvents.WinEvents.WinDisplayStart, ShowWinBoxes);
            EventsService.UnHookEvent(DefinedTemplateEvents.WinEvents.WinDisplayStop, RemoveWinBoxes);
        }
    }
}
