/*
 * Resettable heist cash display: SetCash sets an amount against a maximum, and ChangeCash moves to
 * an amount over a TimeSpan.
 */
using Core.Interfaces.Core;
using System;
namespace Core.Interfaces.Heist.UI.Gold
{
    public interface IHFUICashMeter : IHFUIComponent,IResettable
    {
        long Cash { get; }

        void SetCash(long cash, long maxCash);
        void ChangeCash(long cash, TimeSpan updateTime);
    }
}
