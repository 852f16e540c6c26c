/*
 * A draggable bottle built from a normal sprite and a glow sprite, both parented to a private
 * Anchor that carries the bottle's position. PickUp detaches the anchor from its shelf parent and
 * hooks mouse move and release events. Events whose mouse id matches then move the bottle, keeping
 * the offset from the grab point, and listeners hear BottleMoved and BottleDropped. Drop tweens
 * the bottle off the bottom of the screen, hides it, reattaches the shelf parent and reports
 * BottleSmashed. Reset and Dispose unhook the mouse events if a drag is still in progress.
 */
using System;
using System.Collections.Generic;
using Core.Common.Helper;
using Core.Interfaces.Core;
using Core.Interfaces.Interaction;
using HF06.Stage1.Interfaces.Bottle;
using Kraken.Core;
using Kraken.Core.Events;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Shaders;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic;
using JetBrains.Annotations;
using Kraken.Core.Layout;
using OpenTK;

namespace HF06.Stage1.Objects
{
  public sealed class HF06Bottle : CustomObject, IBottle
  {
    private readonly Tweener _Tweener;

    private readonly Anchor _Anchor;

    private readonly Sprite _Bottle;
    private readonly Sprite _Glow;
    private readonly HsvShader _GlowShader;

    private int _MouseID;
    private Vector2 _MousePosition;
    private Vector2 _MouseOffset;
    private bool _Held;
    private bool _Collected;

    private readonly int _DefaultZ;
    private readonly int _MovingZ;
    private Anchor _ShelfParentAnchor;

    /// <summary>
    /// The width comes from the bottle sprite, but a set goes to the base object, so a written
    /// value is not what a later read returns.
    /// </summary>
    public override float Width
    {
      get { return _Bottle.Width; }
      set { base.Width = value; }
    }

    public Rect HitBox
    {
      get { return new Rect(_Bottle.TopLeft, _Bottle.Size); }
    }

    public int ID { get; private set; }

    /// <summary>
    /// A bottle counts as active only while it is visible, not held and not collected.
    /// </summary>
    public bool Active
    {
      get { return (!_Held) && (!_Collected) && (Visible); }
    }

    public bool Highlighted { get; private set; }
    public float FailGlowSeconds { get; set; }

    /// <summary>
    /// Once the anchor exists, position reads and writes go through it, so both sprites move
    /// together.
    /// </summary>
    public override Vector2 Position
    {
      get { return _Anchor?.Position ?? base.Position; }
      set
      {
        if (_Anchor != null)
        {
          _Anchor.Position = value;
        }
        else
        {
          base.Position = value;
        }
      }
    }

    /// <summary>
    /// Offset is unsupported; all placement goes through Position and ParentAnchor on the anchor.
    /// </summary>
    public override Vector2 Offset
    {
      get { throw new NotSupportedException(); }
      set { throw new NotSupportedException(); }
    }

    public override Anchor ParentAnchor
    {
      get { return _Anchor?.ParentAnchor ?? base.ParentAnchor; }
      set
      {
        if (_Anchor != null)
        {
          _Anchor.ParentAnchor = value;
        }
        else
        {
          base.ParentAnchor = value;
        }
      }
    }

    public HF06Bottle(Sprite bottle, Sprite glow, int id, int movingZ) : base(true, false)
    {
      Add(_Anchor = new Anchor());

      ID = id;
      Add(_Bottle = bottle);
      _Bottle.ParentAnchor = _Anchor;
      // The bottle's starting Z is remembered so Collect and Reset can lower it again after a drag
      // has raised it to the moving Z.
      _DefaultZ = _Bottle.Z;

      Add(_Glow = glow);
      _Glow.ParentAnchor = _Anchor;
      _MovingZ = movingZ;

      _GlowShader = new HsvShader()
      {
        HSVOffset = new Vector3(-ConversionMethods.PaintHueToHsvHue(124), 1, 1)
      };

      _Tweener = new Tweener(true);
    }


    public override void Update(TimeSpan timeSinceLastUpdate)
    {
    }

    public void Glow(bool success)
    {
      Highlighted = true;
      _Bottle.Visible = false;
      _Glow.Visible = true;
      // A success glow uses no custom shader; a failure glow is tinted by the HSV shader and
      // clears itself after FailGlowSeconds.
      _Glow.SetCustomShader(success ? null : _GlowShader);
      // Cancelling first stops an earlier failure timer from removing this new glow early.
      _Tweener.Cancel();
      if (!success)
      {
        _Tweener.Timer(FailGlowSeconds).OnComplete(RemoveGlow);
      }
    }

    public void RemoveGlow()
    {
      Highlighted = false;
      _Glow.Visible = false;
      _Bottle.Visible = true;
    }

    public void PickUp(Vector2 mousePosition, int mouseId)
    {
      // A second PickUp during a drag is ignored, so the shelf anchor saved below is not
      // overwritten by null.
      if (_Held)
      {
        return;
      }
      _Held = true;

      _ShelfParentAnchor = _Anchor.ParentAnchor;
      // With no parent, Position is no longer relative to the shelf, so mouse coordinates can be
      // applied to it directly.
      _Anchor.ParentAnchor = null;

      EventsService.HookEvent(Defined.Input.MouseMoved, MouseMoved);
      EventsService.HookEvent(Defined.Input.MouseReleased, MouseReleased);
      _MouseID = mouseId;

      _Glow.Z = _MovingZ;
      _Bottle.Z = _MovingZ;

      _MousePosition = mousePosition;
      // Example: a bottle at (100, 200) grabbed at (110, 230) keeps offset (-10, -30); a move to
      // (150, 260) then places it at (140, 230).
      _MouseOffset = Position - mousePosition;
    }

    public void Collect()
    {
      _Collected = true;
      _Bottle.Z = _DefaultZ;
    }

    private void MouseMoved(object data)
    {
      if (!_Held)
      {
        return;
      }
      object[] dataArray = data as object[];
      if (dataArray == null)
      {
        return;
      }
      // The event data is read as an object array of x, y and mouse id; events from a different
      // mouse id are ignored, so only the pointer that picked the bottle up drags it.
      int mouseID = (int) dataArray[2];
      if (_MouseID != mouseID)
      {
        return;
      }

      _MousePosition = new Vector2((float) dataArray[0], (float) dataArray[1]);
      Position = _MousePosition + _MouseOffset;
      // Listeners are walked from the end so one may deregister during the callback without
      // another being skipped.
      for (int i = _Listeners.Count - 1; i >= 0; i--)
      {
        _Listeners[i].BottleMoved(this);
      }
    }

    private void MouseReleased(object data)
    {
      if (!_Held)
      {
        return;
      }
      object[] dataArray = data as object[];
      if (dataArray == null)
      {
        return;
      }
      int mouseID = (int) dataArray[2];
      if (_MouseID != mouseID)
      {
        return;
      }

      _MousePosition = new Vector2((float) dataArray[0], (float) dataArray[1]);
      Position = _MousePosition + _MouseOffset;
      // The drag ends here, but the bottle stays where it was released; listeners decide in
      // BottleDropped whether to collect it or call Drop.
      _Held = false;
      EventsService.UnHookEvent(Defined.Input.MouseMoved, MouseMoved);
      EventsService.UnHookEvent(Defined.Input.MouseReleased, MouseReleased);

      for (int i = _Listeners.Count - 1; i >= 0; i--)
      {
        _Listeners[i].BottleDropped(this);
      }
    }

    public void Drop()
    {
      _Held = false;
      _Collected = false;
      EventsService.UnHookEvent(Defined.Input.MouseMoved, MouseMoved);
      EventsService.UnHookEvent(Defined.Input.MouseReleased, MouseReleased);
      RemoveGlow();

      Container screen = Container.GetContainerByName("ScreenContainer");
      // The tween moves only Y, taking the bottle straight down to the screen height over 0.2
      // seconds.
      _Tweener.Tween(this, new {Position = new Vector2(Position.X, screen.Height)}, .2f).OnComplete(() =>
      {
        Visible = false;
        // The shelf parent saved in PickUp is restored only once the bottle is hidden, so a later
        // reuse starts from the shelf.
        _Anchor.ParentAnchor = _ShelfParentAnchor;

        for (int i = _Listeners.Count - 1; i >= 0; i--)
        {
          _Listeners[i].BottleSmashed(this);
        }
      });
    }

    public void Reset()
    {
      // Mouse events are unhooked only when a drag was in progress, because PickUp is the only
      // place that hooks them.
      if (_Held)
      {
        EventsService.UnHookEvent(Defined.Input.MouseMoved, MouseMoved);
        EventsService.UnHookEvent(Defined.Input.MouseReleased, MouseReleased);
      }
      _Held = false;
      _Collected = false;
      RemoveGlow();
      _Bottle.Z = _DefaultZ;
    }

    public override void Dispose()
    {
      base.Dispose();
      if (_Held)
      {
        EventsService.UnHookEvent(Defined.Input.MouseMoved, MouseMoved);
        EventsService.UnHookEvent(Defined.Input.MouseReleased, MouseReleased);
      }
      _Held = false;
    }

    public override string ToString()
    {
      return string.Format("Bottle-{0}", ID);
    }

    
    /// <summary>
    /// The listener list is shared by the move, drop and smash notifications, and a duplicate
    /// registration is ignored.
    /// </summary>
    private readonly List<IBottleListener> _Listeners = new List<IBottleListener>();
    public void RegisterListener(IBottleListener listener)
    {
      if (_Listeners.Contains(listener))
      {
        return;
      }

      _Listeners.Add(listener);
    }

    public void DeregisterListener(IBottleListener listener)
    {
      if (!_Listeners.Contains(listener))
      {
        return;
      }

      _Listeners.Remove(listener);
    }

  }
}
