/*
 * Named, visible store page holding a list of store elements; it has a mobile layout, an
 * in-animation, an animation cancel and a check for being in view.
 */
using Core.Interfaces.Core.Input;
using Kraken.Core.Interfaces;
using System.Collections.Generic;

namespace Core.Interfaces.Store.Objects
{
    public interface IStorePage : IEnable, INameable, IVisible
    {
        List<IStoreElement> Elements { get; }
        void SetMobileVersion();
        void AnimateIn();
        void CancelAnimation();
        bool IsInView();
    }
}
