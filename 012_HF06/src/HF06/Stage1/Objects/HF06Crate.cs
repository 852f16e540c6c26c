/*
 * Collects bottles into a grid and shows a count text. GiveBottle removes the bottle's glow and
 * places it in the next grid cell, starting at BottleStart and stepping by BottleIncrement. Its Z
 * comes from a per-row format. The text is then refreshed and listeners hear BottleCollected with
 * the new total. Reset and Dispose dispose every held bottle and empty the list.
 */
using System;
using System.Collections.Generic;
using Core.Data;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Animations;
using HF06.Stage1.Interfaces.Bottle;
using HF06.Stage1.Interfaces.Crate;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic;
using Kraken.Core.Layout;
using OpenTK;
using JetBrains.Annotations;

namespace HF06.Stage1.Objects
{
  [ObjectTag("HF06Crate")]
  public sealed class HF06Crate : CustomObject, ICrate
  {
    private readonly Vector2 _BottleStart;
    private readonly int _Columns;
    private readonly Vector2 _BottleIncrement;
    private readonly string _ZFormat;

    private readonly Sprite _Glow;
    private readonly TextPrinter _Text;
    private readonly string _TextFormat;

    private Hitbox _Hitbox;
    public Rect HitBox { get { return _Hitbox.GetGlobalRect(); } }
    
    private int _MaxBottles;
    public int MaxBottles { get { return _MaxBottles; } set { _MaxBottles = value; UpdateCrateText(); } }

    private readonly List<IBottle> _Bottles = new List<IBottle>();


    public HF06Crate([NotNull] ParsedPackage package) : base(package, true, false)
    {
      _Hitbox = Get<Hitbox>(Name + "-Hitbox");

      _BottleStart = GetValue<Vector2>("BottleStart");
      _Columns = GetValue<int>("Columns");
      _BottleIncrement = GetValue<Vector2>("BottleIncrement");
      _ZFormat = GetValue<string>("BottleZFormat");

      _Glow = Get<Sprite>(Name + "-Glow");
      _Text = Get<TextPrinter>(Name + "-Text");
      // The text the printer holds when it is loaded is kept as a format string; {0} is later
      // filled with the bottle count and {1} with MaxBottles.
      _TextFormat = _Text.Text;
    }

    private void UpdateCrateText()
    {
      _Text.Text = string.Format(_TextFormat, _Bottles.Count, MaxBottles);
    }

    public override void Update(TimeSpan timeSinceLastUpdate)
    {
    }

    public void ShowText()
    {
      _Text.Visible = true;
    }

    public void GiveBottle(IBottle bottle)
    {
      // The glow is removed before the duplicate check, so a rejected bottle still loses its glow.
      bottle.RemoveGlow();

      if (_Bottles.Contains(bottle))
      {
        // Giving the same bottle twice throws rather than placing it in a second cell.
        throw new Exception(string.Format("{0} has already been added, you cannot add it again", bottle));
      }

      // With Columns 4, the sixth bottle (index 5) gets row 1 and col 1, so it goes one increment
      // right and one increment down from the start.
      int index = _Bottles.Count;
      int row = (int)(index / (float)_Columns);
      int col = (int)(index % (float)_Columns);
      bottle.Z = LayoutOrders.GetZValue(string.Format(_ZFormat, row));
      // The start is offset from the parent anchor's absolute position, or from the origin when
      // there is no parent anchor.
      Vector2 startPosition = (ParentAnchor?.GetAbsolutePosition() ?? Vector2.Zero) + _BottleStart;
      bottle.Position = startPosition + new Vector2(col * _BottleIncrement.X, row * _BottleIncrement.Y);
      _Bottles.Add(bottle);
      UpdateCrateText();

      for (int i = _Listeners.Count - 1; i >= 0; i--)
      {
        _Listeners[i].BottleCollected(bottle, _Bottles.Count);
      }
    }

    public void Highlight(bool active)
    {
      _Glow.Visible = active;
    }


    #region ICrate

    private readonly List<ICrateListener> _Listeners = new List<ICrateListener>();
    public void RegisterListener(ICrateListener listener)
    {
      if (_Listeners.Contains(listener))
      {
        return;
      }

      _Listeners.Add(listener);
    }

    public void DeregisterListener(ICrateListener listener)
    {
      if (!_Listeners.Contains(listener))
      {
        return;
      }

      _Listeners.Remove(listener);
    }

    public void Reset()
    {
      foreach (IBottle bottle in _Bottles)
      {
        bottle.Dispose();
      }
      _Bottles.Clear();
      // Assigning MaxBottles to itself runs its setter, which rewrites the text so the count shows
      // zero after the clear.
      MaxBottles = MaxBottles;
      _Glow.Visible = false;
    }


    #endregion
    

    public override void Dispose()
    {
      base.Dispose();

      // Bottles handed to the crate are disposed with it.
      foreach (IBottle bottle in _Bottles)
      {
        bottle.Dispose();
      }
      _Bottles.Clear();
    }
  }
}
