/*
 * Named, disposable scaler that exposes its Scale and applies it to scene objects keyed by string.
 */
using System.Collections.Generic;
using Kraken.Core.GameLogic;
using Kraken.Core.Interfaces;

namespace Core.Interfaces.UI.Layout
{
    public interface ISceneScalar : INameable, IDisposable
    {
        float Scale { get; }
        void ApplyScale(Dictionary<string, GameObject> sceneObjects);
    }
}
