/*
 * Adjusts popup scene objects keyed by string and exposes a float HeightDifference.
 */
using System.Collections.Generic;
using Kraken.Core.GameLogic;

namespace Core.Interfaces.UI.Popups
{
    public interface IPopupResizer
    {
        float HeightDifference { get; }
        void Apply(Dictionary<string, GameObject> sceneObjects);
    }
}
