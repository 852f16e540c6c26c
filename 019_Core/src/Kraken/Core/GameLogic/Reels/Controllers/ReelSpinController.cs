/*
 * Moves each reel through a spin: it waits out a start delay, speeds up to a target speed, spins
 * for a set time, slows while placing the final window symbols, bounces and then stops. Each
 * reel's motion state is kept in a SpinReelData, stored in a dictionary keyed by reel. The
 * dictionary is filled by AddReel and AddReels and emptied by RemoveReel and Dispose. Each On
 * handler calls a Logic method that returns true while the current phase should go on; when it
 * returns false, the handler moves the reel to its next SpinState. OnRunning turns speed into a
 * fractional ReelOffset and rotates the symbol array each time a whole symbol has passed.
 * UpdateSymbolPosition then places the symbols using that offset.
 */
using System;
using System.Globalization;
using System.Xml.Linq;
using OpenTK;

namespace Kraken.Core.GameLogic.Reels.Controllers {
  public class ReelSpinController : ReelController {

    /// <summary>
    /// Time the reel stays in SPIN. RunLogic compares it with reel.CurrentRunTime, which OnStart
    /// resets to zero when the spin begins.
    /// </summary>
    protected TimeSpan _SpinDuration;
    protected readonly double _BounceStrength;
    protected readonly double _BounceDuration;

    /// <summary>
    /// Every handler reads this with the indexer, so a reel must first be added through AddReel or
    /// AddReels.
    /// </summary>
    protected System.Collections.Generic.Dictionary<Reel, SpinReelData> _SpinReelData = new System.Collections.Generic.Dictionary<Reel, SpinReelData>();


    public ReelSpinController(string name, double accelerationRate, double decelerationRate, double targetSpeed, double spinDurInSec, double bounceStength, double bounceDuration) : base(name) {
      this._Acceleration = accelerationRate;
      this._Deceleration = decelerationRate;
      this._TargetSpeed = targetSpeed;
      this._BounceStrength = bounceStength;
      this._BounceDuration = bounceDuration;
      this._SpinDuration = TimeSpan.FromSeconds(spinDurInSec);
    }

    /// <summary>
    /// Child element names are lowercased before matching, so their case doesn't matter, and
    /// elements with other names are ignored. Values are parsed with the invariant culture, so
    /// "0.5" reads the same in any locale.
    /// </summary>
    public ReelSpinController(XElement node) : base(node) {
      foreach (XElement element in node.Elements()) {
        switch (element.Name.ToString().ToLower()) {
          case "targetspeed":
            _TargetSpeed = Double.Parse(element.Value, CultureInfo.InvariantCulture.NumberFormat);
            break;
          case "acceleration":
            _Acceleration = Double.Parse(element.Value, CultureInfo.InvariantCulture.NumberFormat);
            break;
          case "deceleration":
            _Deceleration = Double.Parse(element.Value, CultureInfo.InvariantCulture.NumberFormat);
            break;
          case "bouncestrength":
            _BounceStrength = Double.Parse(element.Value, CultureInfo.InvariantCulture.NumberFormat);
            break;
          case "bounceduration":
            _BounceDuration = Double.Parse(element.Value, CultureInfo.InvariantCulture.NumberFormat);
            break;
          case "spindurationinseconds":
            _SpinDuration = TimeSpan.FromSeconds(Double.Parse(element.Value, CultureInfo.InvariantCulture.NumberFormat));
            break;
        }
      }
    }

    public override void OnStopped(Reel reel, TimeSpan timeSinceUpdate) {
    }


    /// <summary>
    /// Keeps the reel waiting until its run time passes its own start delay. For example, with a
    /// 200 ms delay the state changes on the first frame after 200 ms.
    /// </summary>
    public override void OnPreStart(Reel reel, TimeSpan timeSinceUpdate) {
      if (!PreStart(reel)) {
        return;
      }

      reel.SetSpinState(Reel.SpinState.SPINSTART);
    }

    protected virtual bool PreStart(Reel reel) {
      return reel.CurrentRunTime.TotalMilliseconds > reel.GetSpinStartDelayMs();
    }

    /// <summary>
    /// When StartLogic reports the target speed has been reached, the run time is reset so that
    /// RunLogic measures the spin duration from this moment.
    /// </summary>
    public override void OnStart(Reel reel, TimeSpan timeSinceUpdate) {
      if (StartLogic(reel, timeSinceUpdate)) {
        return;
      }

      reel.SetSpinState(Reel.SpinState.SPIN);
      reel.CurrentRunTime = System.TimeSpan.Zero;
    }

    protected bool StartLogic(Reel reel, TimeSpan timeSinceUpdate) {
      SpinReelData spinReelData = _SpinReelData[reel];
      if (spinReelData == null) {
        throw new System.IO.InvalidDataException("Cannot Find SpinReelData in 'StartLogic'\nReel Name: " + reel.Name);
      }

      if (spinReelData.Speed < _TargetSpeed) {
        // Scales the increase by frame time against a 16.67 ms (60 fps) frame. With acceleration
        // 0.5, a 33 ms frame adds about 0.99. Milliseconds is only the 0–999 component of the
        // TimeSpan, not the total.
        spinReelData.Speed += _Acceleration * (timeSinceUpdate.Milliseconds / 16.666666f);
        return true;
      }
      // Snaps an overshoot down to exactly the target speed.
      spinReelData.Speed = _TargetSpeed;
      return false;
    }

    public override void OnPostStart(Reel reel, TimeSpan timeSinceUpdate) {
      // Resetting TargetWindowOffset to 0 starts the count of final symbols that OnRunning feeds
      // in during SPINEND. It also resets the bounce timer and direction for BounceLogic.
      if (RunLogic(reel)) {
        return;
      }

      reel.SetSpinState(Reel.SpinState.SPINEND);

      SpinReelData spinReelData = _SpinReelData[reel];
      if (spinReelData != null) {
        spinReelData.TimeTilBounceEnd = TimeSpan.Zero;
        spinReelData.IsBouncingDownward = true;
        spinReelData.TargetWindowOffset = 0;
      }
    }

    /// <summary>
    /// SkipSpin ends the timed spin at once.
    /// </summary>
    protected virtual bool RunLogic(Reel reel) {
      if (reel.SkipSpin) {
        return false;
      }
      return reel.CurrentRunTime < _SpinDuration;
    }

    /// <summary>
    /// Once every symbol position has been replaced, each window symbol is told it has landed.
    /// </summary>
    public override void OnEnd(Reel reel, TimeSpan timeSinceUpdate) {
      if (EndLogic(reel, timeSinceUpdate)) {
        return;
      }

      reel.SetSpinState(Reel.SpinState.POSTSPIN);

      foreach (Symbol symbol in reel.GetWindowSymbols()) {
        symbol.FireLandedOnReel(reel);
      }
    }

    protected virtual bool EndLogic(Reel reel, System.TimeSpan timeSinceLastUpdate) {
      SpinReelData spinReelData = _SpinReelData[reel];
      if (spinReelData == null) {
        throw new System.IO.InvalidDataException("Invalid reel passed to 'EndLogic'\nReel Name: " + reel.Name);
      }
      int totalSymbols = reel.TotalSymbols;
      // TargetWindowOffset goes up by one for each symbol inserted during SPINEND. Once it passes
      // TotalSymbols - 1, IsBouncing is set, which stops OnRunning from moving the offset.
      if (spinReelData.TargetWindowOffset > totalSymbols - 1) {
        spinReelData.IsBouncing = true;
        return false;
      }
      if (_Deceleration > 0 && !reel.SkipSpin) {
        int i = 0;
        double num2 = 1.0 - ((spinReelData.TargetWindowOffset + i) / ((double)reel.TotalSymbols));
        num2 = System.Math.Max(0, num2);
        num2 = System.Math.Min(1, num2);
        // Speed shrinks in step with the fraction of symbols still to place. With target 0.5,
        // deceleration 0.2, 10 symbols and offset 4: (0.3 + 0.5) * 0.6 + 0.01 = 0.49. The extra
        // 0.01 keeps the reel moving when the fraction reaches 0.
        spinReelData.Speed = ((((this._TargetSpeed * 3.0) * _Deceleration) + this._TargetSpeed) * num2) + 0.01f;
      }
      return true;
    }

    public override void OnPostSpin(Reel reel, TimeSpan timeSinceUpdate) {
      SpinReelData spinReelData = _SpinReelData[reel];
      int totalSymbols = reel.TotalSymbols;
      double distanceFromTarget = 1.0 - (((spinReelData.TargetWindowOffset + spinReelData.ReelOffset)) / ((double)(totalSymbols)));
      distanceFromTarget = System.Math.Max(0, distanceFromTarget);
      distanceFromTarget = System.Math.Min(1, distanceFromTarget);
      // After the bounce, the offset and speed are set to zero and the symbols snap to their
      // resting positions.
      if (BounceLogic(reel, distanceFromTarget, timeSinceUpdate)) {
        return;
      }
      spinReelData.ReelOffset = 0.0;
      spinReelData.Speed = 0;
      UpdateSymbolPosition(reel);

      reel.SetSpinState(Reel.SpinState.STOPPED);
    }

    protected virtual bool BounceLogic(Reel reel, double distanceFromTartget, TimeSpan timeSinceLastUpdate) {
      SpinReelData spinReelData = _SpinReelData[reel];
      if (reel.SkipSpin) {
        spinReelData.IsBouncing = false;
        return false;
      }

      if (spinReelData == null) {
        throw new System.IO.InvalidDataException("Invalid reel passed to 'EndLogic'\nReel Name: " + reel.Name);
      }
      // The bounce has two legs. The downward leg counts time up to _BounceDuration, with the
      // offset rising toward _BounceStrength. The return leg counts time back down until the
      // offset reaches 0.
      if (spinReelData.IsBouncingDownward) {
        spinReelData.TimeTilBounceEnd += timeSinceLastUpdate;
        spinReelData.ReelOffset = GetProportion(spinReelData.TimeTilBounceEnd, true, timeSinceLastUpdate);
        if (spinReelData.TimeTilBounceEnd.TotalSeconds >= _BounceDuration) {
          spinReelData.IsBouncingDownward = false;
          // Clamps the time so the return leg starts from exactly the full duration.
          spinReelData.TimeTilBounceEnd = TimeSpan.FromSeconds(_BounceDuration);
        }
      } else {
        spinReelData.TimeTilBounceEnd -= timeSinceLastUpdate;
        spinReelData.ReelOffset = GetProportion(spinReelData.TimeTilBounceEnd, false, timeSinceLastUpdate);
        // If _BounceDuration is 0 and the time is 0, GetProportion computes 0/0, which gives NaN.
        if (Double.IsNaN(spinReelData.ReelOffset)) {
          spinReelData.ReelOffset = 0;
        }
        if (spinReelData.ReelOffset <= 0.0) {
          spinReelData.ReelOffset = 0.0;
        }
      }

      // An offset of effectively zero ends the bounce.
      if (System.Math.Abs(spinReelData.ReelOffset) < 1.1754943508222875e-38) {
        spinReelData.IsBouncing = false;
        return false;
      }
      return true;
    }

    /// <summary>
    /// The offset only moves while the reel is not bouncing, using the same 60 fps scaling as
    /// acceleration.
    /// </summary>
    public override void OnRunning(Reel reel, TimeSpan timeSinceUpdate) {
      Symbol[] symbols = reel.GetAllSymbols();
      SpinReelData spinReelData = _SpinReelData[reel];
      if (!spinReelData.IsBouncing) {
        spinReelData.ReelOffset += spinReelData.Speed * (timeSinceUpdate.Milliseconds / 16.666666f);
      }

      // Each whole symbol of offset disposes the bottom symbol, shifts the rest down one slot and
      // creates a new symbol at index 0.
      while (spinReelData.ReelOffset > 1) {
        spinReelData.ReelOffset -= 1;
        symbols[symbols.Length - 1].Dispose();
        symbols[symbols.Length - 1] = null;

        //Move all the symbols down the reel
        for (int a = symbols.Length - 1; a > 0; a--) {
          symbols[a] = symbols[a - 1];
        }
        //Clear the first space in the array for the new symbol
        symbols[0] = null;

        // During SPINEND the new symbol is chosen by TargetWindowOffset. For example, with
        // TopSymbolsOffset 1 and WindowHeight 3: offset 0 takes the next strip symbol, 1–3 take
        // final window symbols, and 4 or more take after-window symbols.
        if (reel.CurrentState == Reel.SpinState.SPINEND) {

          if (spinReelData.TargetWindowOffset >= reel.TopSymbolsOffset) {
            if (spinReelData.TargetWindowOffset - reel.TopSymbolsOffset < reel.WindowHeight) {


              symbols[0] = this.GetFinalWindowSymbol(reel, spinReelData.TargetWindowOffset).Copy(reel);
            } else {
              symbols[0] = this.GetAfterFinalWindowSymbol(reel, symbols, 1).Copy(reel);
            }
          } else {
            symbols[0] = this.GetNextSymbol(reel, 1).Copy(reel);
          }
          spinReelData.TargetWindowOffset++;

        } else {
          symbols[0] = this.GetNextSymbol(reel, 1).Copy(reel);
        }

        symbols[0].Visible = reel.Visible;
        reel.PostSymbolCreate(symbols[0]);
      }

      // Negative offsets are brought back above -1 without moving any symbols.
      while (spinReelData.ReelOffset < -1) {
        spinReelData.ReelOffset += 1;
      }

      this.UpdateSymbolPosition(reel);
    }

    public override void UpdateSymbolPosition(Reel reel) {
      Symbol[] symbols = reel.GetAllSymbols();
      SpinReelData spinReelData = _SpinReelData[reel];
      if (symbols == null) {
        return;
      }
      for (int a = 0; a < symbols.Length; a++) {

        if (symbols[a] != null && !symbols[a].IsDisposed()) {
          double height = reel.SymbolHeight();

          // Each symbol sits one symbol height per index below the reel top, shifted by the shared
          // offset. For example, height 100, offset 0.25 and index 2 give reel.Y + 225 plus the
          // symbol Y offset and padding.
          double y = reel.Y + ((spinReelData.ReelOffset) * height + (height) * (a) + reel.ComputedSymbolYOffset + reel.TopSymPadding());

          symbols[a].UpdatePosition(new Vector2(reel.X, (float)y), reel.GetZ());
        }
      }
    }

    /// <summary>
    /// A reel that is added again keeps its existing state.
    /// </summary>
    public override void AddReel(Reel reel) {
      base.AddReel(reel);
      if (this._SpinReelData.ContainsKey(reel)) {
        return;
      }
      this._SpinReelData.Add(reel, new SpinReelData(reel));
    }

    public override void AddReels(System.Collections.Generic.IEnumerable<Reel> reels) {
      base.AddReels(reels);
      foreach (Reel reel in reels) {
        if (this._SpinReelData.ContainsKey(reel)) {
          continue;
        }
        this._SpinReelData.Add(reel, new SpinReelData(reel));
      }
    }

    /// <summary>
    /// After removal, any handler call for this reel fails at the dictionary lookup.
    /// </summary>
    public override void RemoveReel(Reel reel) {
      base.RemoveReel(reel);
      this._SpinReelData.Remove(reel);
    }

    /// <summary>
    /// Adds or subtracts the frame time once more, so the result runs one frame ahead of the stored
    /// time. The ratio is capped at 1 but has no lower limit, which is why the return leg clamps
    /// values at or below zero.
    /// </summary>
    protected virtual double GetProportion(TimeSpan timeTillBounceEnd, bool increase, TimeSpan timeSinceLastUpdate) {
      if (increase) {
        timeTillBounceEnd += timeSinceLastUpdate;
      } else {
        timeTillBounceEnd -= timeSinceLastUpdate;
      }
      double val = System.Math.Min(timeTillBounceEnd.TotalSeconds / _BounceDuration, 1) * this._BounceStrength;
      return val;
    }

    public override void Dispose() {
      base.Dispose();
      _SpinReelData.Clear();
    }

  }
}
