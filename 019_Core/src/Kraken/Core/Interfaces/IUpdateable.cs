/*
 * Update takes the elapsed time as a TimeSpan, and CanUpdate returns a bool alongside it.
 */
using System;

namespace Kraken.Core.Interfaces
{
    public interface IUpdateable
    {
        void Update(TimeSpan timeSinceUpdate);

        bool CanUpdate();
    }
}
