/*
 * Sign light pattern: GetCurrentLights returns the current lights as ints, ChangeLight advances
 * the pattern, TimeTilChange gives the wait before the next change, and listeners are told when
 * the pattern completes.
 */
using System;
using System.Collections.Generic;
using Core.Interfaces.Core;
using Core.Interfaces.Towns.Listeners;

namespace Core.Interfaces.Towns.Objects.Buildings.Sign
{
    public interface ILightPattern : INotifier<ILightPatternListener>
    {
        TimeSpan TimeTilChange { get; }
        void Reset();
        void ChangeLight();
        List<int> GetCurrentLights();
    }
}
