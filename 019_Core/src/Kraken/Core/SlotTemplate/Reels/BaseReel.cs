/*
 * Reel subclass with a Highlight switch that decides whether newly created symbols are dimmed,
 * plus a way to drop all registered state-change callbacks.
 */
using System.Xml.Linq;
using Kraken.Core.GameLogic.Reels;

namespace Kraken.Core.SlotTemplate.Reels
{
    public class BaseReel : Reel
    {
        public virtual void RemoveAllStateChangeCallbacks()
        {
            // Does nothing when the callback list was never created.
            _StateChangeEvents?.Clear();
        }

        public bool Highlight { get; set; } = true;
        public BaseReel(XElement node, ReelSet parentReelSet) : base(node, parentReelSet)
        {
        }

        public override void Spin(char[] targetWindow)
        {
            base.Spin(targetWindow);
        }

        protected internal override void PostSymbolCreate(Symbol sym)
        {
            // Checked as each symbol is created: true clears dimming, false dims it with 0.4.
            if(Highlight)
                sym.DimStop();
            else
                sym.DimStart(.4f);
            base.PostSymbolCreate(sym);
        }
    }
}
