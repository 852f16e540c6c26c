/*
 * Wraps a character actor and its thought bubble. ShowBottle asks the bubble to show a bottle and
 * sets the actor to bark and then idle. When the bubble reports that the bottle has been shown,
 * every registered IBonzoListener is told which bottle is required. Bottle sprites are indexed by
 * the number in their names when the object is built.
 */
using System;
using System.Collections.Generic;
using Core.Common.Objects.Animations;
using HF06.Stage1.Interfaces.Bonzo;
using HF06.Stage1.Interfaces.ThoughtBubble;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic;
using JetBrains.Annotations;

namespace HF06.Stage1.Objects
{
  [ObjectTag("HF06Bonzo")]
  public sealed class HF06Bonzo : CustomObject, IBonzo
  {

    private Actor _Actor;
    private IThoughtBubble _ThoughtBubble;
    
    private Dictionary<int, Sprite> _Bottles = new Dictionary<int, Sprite>();
    private readonly List<IBonzoListener> _Listeners = new List<IBonzoListener>();

    public HF06Bonzo([NotNull] ParsedPackage package) : base(package, true, false)
    {
      _Actor = Get<Actor>(Name + "-Actor");
      foreach (Sprite bottle in GetAll<Sprite>(s => s.Name.StartsWith(Name + "Bottle")))
      {
        // For Name "Bonzo", a sprite called "BonzoBottle3" gets id 3; a non-numeric suffix makes
        // int.Parse throw, and a repeated number makes Dictionary.Add throw.
        int id = int.Parse(bottle.Name.Replace(Name + "Bottle", ""));
        _Bottles.Add(id, bottle);
      }

      _ThoughtBubble = Get<HF06ThoughtBubble>(Name + "-ThoughtBubble");
    }

    public void ShowBottle(int bottleID)
    {
      // BottleShown is handed over as a callback, so listeners hear about the bottle only when the
      // bubble calls it back, not when this call is made.
      _ThoughtBubble.ShowBottle(bottleID, BottleShown);
      _Actor.SetNextAnimation(new [] { "Bark", "Idle" });
    }

    public void HideBottle()
    {
      _ThoughtBubble.StopBottle();
    }

    private void BottleShown(int bottleID)
    {
      // Iterating from the end lets a listener deregister itself during the callback without
      // causing a later listener to be skipped.
      for (int i = _Listeners.Count - 1; i >= 0; i--)
      {
        _Listeners[i].BottleRequired(bottleID);
      }
    }

    public override void Update(TimeSpan timeSinceLastUpdate)
    {
      
    }


    #region IBonzo
    
    public void RegisterListener(IBonzoListener listener)
    {
      // Registering the same listener twice is ignored, so each listener is notified at most once
      // per event.
      if (_Listeners.Contains(listener))
      {
        return;
      }

      _Listeners.Add(listener);
    }

    public void DeregisterListener(IBonzoListener listener)
    {
      if (!_Listeners.Contains(listener))
      {
        return;
      }

      _Listeners.Remove(listener);
    }

    #endregion

  }
}
