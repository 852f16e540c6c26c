/*
 * Drives tumbling reels: a spin speeds up the current symbols and disposes them past an end
 * offset, then refills each reel with the final window's symbols, which drop in from a staggered
 * start offset, land and may bounce before the reel stops. Each per-reel method finds the reel's
 * slot through GetReelIndex and uses a parallel TumbleReelData entry plus one TumbleSymbolData per
 * symbol slot, holding speed and offset in symbol heights that UpdateSymbolPositions turns into
 * screen positions. The callbacks step the reel through SPINSTART, SPIN, SPINEND, POSTSPIN and
 * STOPPED, and StartWinfall reuses the landing and bounce path to refill only the disposed slots.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Kraken.Core.Platform;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Kraken.Core.GameLogic.Reels.Controllers
{
    public class ReelTumbleController : ReelController
    {
        public const string PARSEDPACKAGE = "ReelTumbleController";
        private readonly TimeSpan _SpinDuration;
        protected readonly List<List<TumbleSymbolData>> _TumbleSymbolDatas;
        protected readonly List<TumbleReelData> _TumbleReelData;
        protected readonly double _TumbleStartYOffset;
        /// <summary>
        /// Outside SPINEND, OnRunning disposes any falling symbol whose offset exceeds this value.
        /// </summary>
        public readonly double _TumbleEndYOffset;
        /// <summary>
        /// Added once per reel index to the start offset in OnPostStart, which staggers when each
        /// reel's symbols arrive.
        /// </summary>
        protected double _TumbleStartIncrement;
        protected TimeSpan _SymbolDropDelay;
        protected readonly double _TumbleSpeedAccelleration;

        protected readonly double _BounceDuration;
        protected readonly double _BounceStrength;

        /// <summary>
        /// Set by StartWinfall and cleared in OnPreStart; EndLogic makes landed symbols bounce only
        /// while it is set.
        /// </summary>
        private bool _WinFalling;
        private bool _PreventTumbleLand;

        private bool _SkipStart;

        /// <summary>
        /// When true, a reel in SPINEND hides and disposes all its symbols and goes straight to
        /// STOPPED instead of landing new ones.
        /// </summary>
        public bool PreventTumbleLand
        {
            get { return _PreventTumbleLand; }
            set { _PreventTumbleLand = value; }
        }

        public ReelTumbleController(string name, double startYOffset, double endYOffset, double tumbleStartIncrement, TimeSpan symbolDropDelay,
                                    double accelerationRate, double decelerationRate, double targetSpeed, double spinDurInSec,
                                    double tumbleSpeedAccelleration, double bounceStrength, double bounceDuration)
            : base(name)
        {
            _TumbleStartYOffset = startYOffset;
            _TumbleEndYOffset = endYOffset;
            _TumbleStartIncrement = tumbleStartIncrement;
            _SymbolDropDelay = symbolDropDelay;
            _Acceleration = accelerationRate;
            _Deceleration = decelerationRate;
            _TargetSpeed = targetSpeed;
            _SpinDuration = TimeSpan.FromSeconds(spinDurInSec);
            _TumbleSpeedAccelleration = tumbleSpeedAccelleration;
            _BounceStrength = bounceStrength;
            _BounceDuration = bounceDuration;
            _TumbleSymbolDatas = new List<List<TumbleSymbolData>>();
            _TumbleReelData = new List<TumbleReelData>();
        }

        /// <summary>
        /// Child elements are matched by lower-cased name and parsed with the invariant culture.
        /// Unknown elements are ignored, and a missing one leaves its field at zero, so without
        /// spindurationinseconds RunLogic ends the spin phase at once. A malformed number throws
        /// from double.Parse.
        /// </summary>
        public ReelTumbleController(XElement node) : base(node)
        {
            foreach (XElement e in node.Elements())
            {
                switch (e.Name.ToString().ToLower())
                {
                    case "targetspeed":
                        _TargetSpeed = double.Parse(e.Value, CultureInfo.InvariantCulture.NumberFormat);
                        break;

                    case "acceleration":
                        _Acceleration = double.Parse(e.Value, CultureInfo.InvariantCulture.NumberFormat);
                        break;

                    case "deceleration":
                        _Deceleration = double.Parse(e.Value, CultureInfo.InvariantCulture.NumberFormat);
                        break;

                    case "bouncestrength":
                        _BounceStrength = double.Parse(e.Value, CultureInfo.InvariantCulture.NumberFormat);
                        break;
                    case "bounceduration":
                        _BounceDuration = double.Parse(e.Value, CultureInfo.InvariantCulture.NumberFormat);
                        break;
                    case "tumbleacceleration":
                        _TumbleSpeedAccelleration = double.Parse(e.Value, CultureInfo.InvariantCulture.NumberFormat);
                        break;
                    case "tumblestartyoffset":
                        _TumbleStartYOffset = double.Parse(e.Value, CultureInfo.InvariantCulture.NumberFormat);
                        break;
                    case "tumbleendyoffset":
                        _TumbleEndYOffset = double.Parse(e.Value, CultureInfo.InvariantCulture.NumberFormat);
                        break;
                    case "tumblestartincrement":
                        _TumbleStartIncrement = double.Parse(e.Value, CultureInfo.InvariantCulture.NumberFormat);
                        break;

                    case "symboldropdelaytime":
                        _SymbolDropDelay = TimeSpan.FromSeconds(double.Parse(e.Value, CultureInfo.InvariantCulture.NumberFormat));
                        break;
                    case "spindurationinseconds":
                        _SpinDuration = TimeSpan.FromSeconds(double.Parse(e.Value, CultureInfo.InvariantCulture.NumberFormat));
                        break;
                }
            }
            _TumbleSymbolDatas = new List<List<TumbleSymbolData>>();
            _TumbleReelData = new List<TumbleReelData>();
        }

        public override void OnStopped(Reel reel, TimeSpan timeSinceUpdate)
        {
        }

        public override void OnPreStart(Reel reel, TimeSpan timeSinceUpdate)
        {
            // Nothing happens until the reel's run time passes its spin start delay.
            if (!PreStart(reel))
                return;
            _WinFalling = false;

            int index = GetReelIndex(reel);
            TumbleReelData trd = _TumbleReelData[index];
            reel.SetSpinState(Reel.SpinState.SPINSTART);
            // Points TargetSymbolInc at the last slot and restarts the drop timer;
            // TargetWindowOffset is zeroed separately because Reset leaves it alone, and
            // CalculateTumble counts from it.
            trd.Reset(_Acceleration, _SymbolDropDelay, reel.TotalSymbols);
            trd.TargetWindowOffset = 0;
            SetSymbolSpeeds(reel, 0);
        }

        public override void OnStart(Reel reel, TimeSpan timeSinceUpdate)
        {
            if (StartLogic(reel, timeSinceUpdate))
                return;
            reel.SetSpinState(Reel.SpinState.SPIN);
            // Restarting the run time makes the spin duration that RunLogic checks count from the
            // moment the reel enters SPIN.
            reel.CurrentRunTime = TimeSpan.Zero;
        }

        protected virtual bool PreStart(Reel reel)
        {
            return reel.CurrentRunTime.TotalMilliseconds > reel.GetSpinStartDelayMs();
        }

        /// <summary>
        /// Returns false at once in fast play. Otherwise it speeds up each undisposed symbol
        /// through MoveSymbol and returns true, keeping the start phase going, until every symbol
        /// has been disposed.
        /// </summary>
        protected virtual bool StartLogic(Reel reel, TimeSpan timeSinceLastUpdate)
        {
            int index = GetReelIndex(reel);

            if (reel.IsFastPlay)
                return false;
            Symbol[] symbols = reel.GetAllSymbols();

            List<TumbleSymbolData> tsds = _TumbleSymbolDatas[index];
            TumbleReelData trd = _TumbleReelData[index];
            bool willContinue = false;

            for (int i = 0; i < symbols.Length; i++)
            {
                if (symbols[i].IsDisposed())
                {
                    continue;
                }
                MoveSymbol(reel, trd, tsds, i, timeSinceLastUpdate);
                willContinue &= tsds[i].Speed >= _TargetSpeed;
            }
            willContinue |= !symbols.Any(s => !s.IsDisposed());
            return !willContinue;
        }

        public override void OnPostStart(Reel reel, TimeSpan deltaTime)
        {
            if (RunLogic(reel))
                return;
            int reelIndex = GetReelIndex(reel);
            TumbleReelData trd = _TumbleReelData[reelIndex];
            reel.SetSpinState(Reel.SpinState.SPINEND);
            // The reel acceleration is 0 here, so while the new symbols drop in, MoveSymbol gains
            // speed from the tumble acceleration alone.
            trd.Reset(0, _SymbolDropDelay, reel.TotalSymbols);
            // Runs after the reset so that TargetSymbolInc points at the last slot and every slot
            // is refilled; ResetSymbolData then clears the landed and stopped flags for the new
            // symbols.
            CalculateTumble(reel);
            ResetSymbolData(reel);

            // For example, a start offset of -3 and an increment of -0.5 put reel 2's symbols at
            // -4, so that reel has further to travel before reaching offset 0 and landing.
            double baseOffset = _TumbleStartYOffset + (reelIndex * _TumbleStartIncrement);
            SetSymbolOffset(reel, baseOffset);
        }

        protected bool RunLogic(Reel reelIndex)
        {
            return reelIndex.CurrentRunTime < _SpinDuration && !reelIndex.IsFastPlay;
        }

        public override void OnEnd(Reel reel, TimeSpan deltaTime)
        {
            int reelIndex = GetReelIndex(reel);
            List<TumbleSymbolData> tsds = _TumbleSymbolDatas[reelIndex];

            // Fast play skips landing and bouncing: FastSymbolPopulate places the final symbols at
            // zero offset and the reel goes straight to POSTSPIN.
            if (reel.IsFastPlay)
            {
                if (reelIndex == _Reels.Count - 1)
                    _SkipStart = false;
                FastSymbolPopulate(reelIndex, reel);
                SetSymbolOffset(reel, 0);
                reel.SetSpinState(Reel.SpinState.POSTSPIN);
                return;
            }

            int symbolCount = reel.TotalSymbols;
            // Only landed symbols that have not stopped are checked, and only slot 0 passing
            // EndLogic moves the reel to POSTSPIN.
            for (int i = 0; i < symbolCount; i++)
            {
                if (tsds[i].GetStopped())
                    continue;
                if (!tsds[i].GetLanded())
                    continue;
                if (EndLogic(reel, deltaTime, i))
                    continue;
                if (reelIndex == _Reels.Count - 1)
                    _SkipStart = false;
                if (i == 0)
                    reel.SetSpinState(Reel.SpinState.POSTSPIN);
            }
        }


        /// <summary>
        /// Each landed symbol runs BounceLogic until its offset is back at 0 and is then marked
        /// stopped; slot 0 stopping sets the reel to STOPPED. Because GetProportion yields 0 for a
        /// zero TimeTillBounceEnd, a symbol that never started a bounce stops on its first frame
        /// here.
        /// </summary>
        public override void OnPostSpin(Reel reel, TimeSpan deltaTime)
        {
            int reelIndex = GetReelIndex(reel);
            List<TumbleSymbolData> tsds = _TumbleSymbolDatas[reelIndex];
            int symbolCount = reel.TotalSymbols;
            for (int i = 0; i < symbolCount; i++)
            {
                if (tsds[i].GetStopped())
                    continue;
                if (!tsds[i].GetLanded())
                    continue;
                if (BounceLogic(reel, deltaTime, i))
                    continue;
                tsds[i].SetStopped();
                if (i == 0)
                    reel.SetSpinState(Reel.SpinState.STOPPED);
            }
        }

        public override void OnRunning(Reel reel, TimeSpan deltaTime)
        {
            int reelIndex = GetReelIndex(reel);
            TumbleReelData trd = _TumbleReelData[reelIndex];
            List<TumbleSymbolData> tsds = _TumbleSymbolDatas[reelIndex];
            Symbol[] symbols = reel.GetAllSymbols();

            for (int i = 0; i < symbols.Length; i++)
            {
                if (!tsds[i].Bouncing)
                {
                    float spdMultiply = reel.IsFastPlay ? 10 : 1;
                    // Speed is measured per main-loop period, so scaling by deltaTime/MAIN_LOOP_MS
                    // keeps movement independent of frame rate; for example, speed 0.2 over two
                    // loop periods adds 0.4 symbol heights.
                    double spdIncrement = tsds[i].Speed * spdMultiply * (deltaTime.TotalMilliseconds / GameCore.MAIN_LOOP_MS);
                    tsds[i].Offset += spdIncrement;
                }

                // Called inside the per-symbol loop, so each frame the drop timer is reduced by
                // deltaTime once for every slot.
                ProcessDropTime(deltaTime, trd);
                if (reel.CurrentState == Reel.SpinState.SPINEND && tsds[i].GetLanded() == false)
                {
                    // The first unlanded symbol clears and stops the whole reel, and the return
                    // skips the position update.
                    if (_PreventTumbleLand)
                    {
                        ClearReel(reel);
                        reel.SetSpinState(Reel.SpinState.STOPPED);
                        return;
                    }
                    // Passing offset 0 means the symbol has reached its slot: it snaps there,
                    // fires its landed event and advances TargetWindowOffset.
                    if (tsds[i].Offset > 0)
                    {
                        tsds[i].SetLanded();

                        symbols[i].FireLandedOnReel(reel);
                        ++trd.TargetWindowOffset;
                        continue;
                    }
                    if (!tsds[i].Bouncing) //Move non-landed symbols
                    {
                        if (symbols[i].IsDisposed())
                            continue;

                        MoveSymbol(reel, trd, tsds, i, deltaTime);


                    }
                }
                // No symbol is disposed during SPINEND, so the arriving symbols survive even past
                // the end offset.
                while (reel.CurrentState != Reel.SpinState.SPINEND && symbols[i].IsDisposed() == false && tsds[i].Offset > _TumbleEndYOffset)
                {
                    DisposeSymbol(reel, i);
                }
            }

            UpdateSymbolPositions(reel);
        }

        private void ClearReel(Reel reel)
        {
            var syms = reel.GetAllSymbols();
            for (int i = 0; i < syms.Length; ++i)
            {
                if (syms[i] != null && !syms[i].IsDisposed())
                {
                    syms[i].Hide();
                    syms[i].Dispose();
                }
            }
        }

        /// <summary>
        /// Refills the disposed slots after a win. Surviving symbols move down the array by the
        /// number of disposed slots at higher indices and get a matching negative offset, so they
        /// fall from where they were, while new symbols from newWindow fill the top slots. For
        /// example, with five slots and slots 1 and 3 disposed, slot 0 moves to 2 with offset -2,
        /// slot 2 moves to 3 with offset -1, and slots 0 and 1 get new symbols.
        /// </summary>
        public virtual void StartWinfall(char[][] newWindow)
        {
            _WinFalling = true;

            for (int reelIndex = 0; reelIndex < _Reels.Count; ++reelIndex)
            {
                Reel reel = _Reels.ElementAt(reelIndex);
                var syms = reel.GetAllSymbols();
                Symbol[] newSyms = new Symbol[syms.Length];

                TumbleReelData trd = _TumbleReelData.ElementAt(reelIndex);
                trd.Reset(0, _SymbolDropDelay, 4);
                List<TumbleSymbolData> tsds = _TumbleSymbolDatas.ElementAt(reelIndex);

                //Work out count of symbols that need replacing
                int replaceCount = 0;
                //Calc how far to push down each symbol 
                int replaceHigh = 0;
                for (var i = 0; i < syms.Length; i++)
                {
                    if (!syms[i].IsDisposed())
                        continue;
                    replaceCount++;
                    replaceHigh = i;
                }

                //Count of replaced symbols passed so far
                int revealedBefore = 0;
                
                //Move non-revealed symbols
                for (var i = 0; i < replaceHigh; i++)
                {
                    if (syms[i].IsDisposed())
                    {
                        revealedBefore++;
                        continue;
                    }
                    // The count of disposed slots at higher indices than i, which is how many
                    // slots this symbol must drop.
                    int newSymbolOffset = (replaceCount - revealedBefore);
                    int newSymId = i + newSymbolOffset;
                    newSyms[newSymId] = syms[i];
                    tsds[newSymId].Reset();
                    tsds[newSymId].Offset = newSymbolOffset * -1;
                }

                // The moves are copied back only afterwards, so a moved symbol never overwrites
                // one the shifting loop has yet to read.
                for (int i = 0; i < newSyms.Length; i++)
                {
                    if (newSyms[i] != null)
                        syms[i] = newSyms[i];
                }

                for (var i = replaceCount - 1; i > -1; --i)
                {
                    syms[i] = reel.GetDefinedSymbol(newWindow[GetReelIndex(reel)][i]).Copy(reel);
                    syms[i].Show();

                    tsds[i].Reset();
                    // Each later reel starts one symbol height further from its slot; for example,
                    // a start offset of -2 gives reel 3 an offset of -5.
                    tsds[i].Offset = _TumbleStartYOffset - reelIndex;
                }
                reel.UpdateClipperBounds(false);
                // SPINEND hands the landing to OnRunning; a reel with no disposed slots keeps its
                // state.
                if (replaceCount > 0)
                    reel.SetSpinState(Reel.SpinState.SPINEND);
            }
        }


        /// <summary>
        /// Raises a symbol's speed toward _TargetSpeed by the reel acceleration and the tumble
        /// acceleration, each scaled by the frames elapsed. The tumble part is divided by the
        /// number of slots from this one to the end, so in a five-slot reel slot 4 gets all of it
        /// and slot 0 a fifth, and lower slots trail behind. An overshoot is set back to the target
        /// on the next call, as is any speed while the reel is STOPPED.
        /// </summary>
        protected virtual void MoveSymbol(Reel reel, TumbleReelData tumbleReelData, List<TumbleSymbolData> tumbleSymbolData, int symbolId, TimeSpan timeSinceUpdate)
        {
            if (reel.CurrentState != Reel.SpinState.STOPPED && tumbleSymbolData[symbolId].Speed < _TargetSpeed)
            {
                double speedIncrement = tumbleReelData.CurrentSpeedAcceleration * timeSinceUpdate.TotalMilliseconds /
                                        GameCore.MAIN_LOOP_MS;
                double spdAccel = _TumbleSpeedAccelleration * timeSinceUpdate.TotalMilliseconds /
                                        GameCore.MAIN_LOOP_MS;
                if (speedIncrement > _TargetSpeed)
                {
                    tumbleSymbolData[symbolId].Speed = _TargetSpeed;
                    return;
                }
                tumbleSymbolData[symbolId].Speed += speedIncrement;
                if (spdAccel > _TargetSpeed)
                {
                    tumbleSymbolData[symbolId].Speed = _TargetSpeed;
                    return;
                }
                tumbleSymbolData[symbolId].Speed += spdAccel / (tumbleSymbolData.Count - symbolId);
                return;
            }
            tumbleSymbolData[symbolId].Speed = _TargetSpeed;
        }

        protected virtual void ProcessDropTime(TimeSpan deltaTime, TumbleReelData data)
        {
            // Counts the timer down; only once it reaches zero or below does TargetSymbolInc drop
            // by one, and never below 0.
            if (data.TimeTilNextSymbolDrop.TotalMilliseconds > 0)
            {
                data.TimeTilNextSymbolDrop -= deltaTime;
                return;
            }

            if (data.TargetSymbolInc > 0)
            {
                --data.TargetSymbolInc;
            }
            // Adding rather than assigning carries any overshoot into the next interval; for
            // example, a 100 ms delay with the timer at -20 ms leaves 80 ms.
            data.TimeTilNextSymbolDrop += _SymbolDropDelay;

        }

        #region Add & Remove

        public override void AddReel(Reel reel)
        {
            // Entries are appended in the order reels are added, so index i of both data lists
            // belongs to the same reel.
            base.AddReel(reel);
            int numSymbols = reel.TotalSymbols;
            _TumbleReelData.Add(new TumbleReelData(reel));
            List<TumbleSymbolData> tsds = new List<TumbleSymbolData>();
            for (int i = 0; i < numSymbols; i++)
            {
                tsds.Add(new TumbleSymbolData());
            }
            _TumbleSymbolDatas.Add(tsds);
        }

        public override void AddReels(IEnumerable<Reel> reels)
        {
            base.AddReels(reels);
            foreach (Reel reel in reels)
            {
                // Skips reels that are already tracked, so no reel gets a second data entry.
                if (_TumbleReelData.FirstOrDefault(trd => trd.ReelRef == reel) != null)
                    continue;
                AddReel(reel);
            }
        }

        public override void RemoveReel(Reel reel)
        {
            base.RemoveReel(reel);
            // The index comes from _TumbleReelData rather than the base list, so it is still found
            // after base.RemoveReel; reels that were never tracked are ignored.
            if (_TumbleReelData.FirstOrDefault(s => s.ReelRef == reel) == null)
                return;
            int reelIndex = GetReelIndex(reel);
            _TumbleReelData.RemoveAt(reelIndex);
            _TumbleSymbolDatas.RemoveAt(reelIndex);
        }
        #endregion

        protected virtual void SetSymbolOffset(Reel reel, double value)
        {
            int reelIndex = GetReelIndex(reel);
            List<TumbleSymbolData> tsds = _TumbleSymbolDatas[reelIndex];
            int symCount = reel.TotalSymbols;
            for (int i = 0; i < symCount; i++)
            {
                tsds[i].Offset = value;
            }
        }

        protected virtual void SetSymbolSpeeds(Reel reel, double value)
        {
            int reelIndex = GetReelIndex(reel);
            List<TumbleSymbolData> tsds = _TumbleSymbolDatas[reelIndex];
            int symCount = reel.TotalSymbols;
            for (int i = 0; i < symCount; i++)
            {
                tsds[i].Speed = value;
            }
        }

        protected virtual void ResetSymbolData(Reel reel)
        {
            int reelIndex = GetReelIndex(reel);
            List<TumbleSymbolData> tsds = _TumbleSymbolDatas[reelIndex];
            int symCount = tsds.Count;
            for (int i = 0; i < symCount; i++)
            {
                tsds[i].Reset();
            }
        }

        /// <summary>
        /// Refills every slot from the last index back to slot 0. For each slot it disposes the old
        /// symbol and places a copy of the final-window symbol at TargetWindowOffset, which then
        /// advances; on a 4-slot reel starting from 0, slot 3 gets window position 0 and slot 0
        /// gets position 3. If GetFinalWindowSymbol returns null, the slot keeps its disposed
        /// symbol and the window position does not advance.
        /// </summary>
        protected virtual void CalculateTumble(Reel reel)
        {
            int reelIndex = GetReelIndex(reel);
            TumbleReelData trd = _TumbleReelData[reelIndex];
            Symbol[] newSymbols = reel.GetAllSymbols();


            for (int i = trd.TargetSymbolInc + 1, j = 0; j < i; j++)
            {
                int symbolId = trd.TargetSymbolInc - j; // move backwards from end of reel to top

                if (newSymbols[symbolId] != null && !newSymbols[symbolId].IsDisposed())
                    newSymbols[symbolId].Dispose();

                Symbol newSym = GetFinalWindowSymbol(reel, trd.TargetWindowOffset);
                if (newSym == null)
                {
                    continue;
                }

                newSymbols[symbolId] = newSym.Copy(reel);
                ++trd.TargetWindowOffset;
                UpdateSymbolPositions(reel);
                newSymbols[symbolId].Visible = reel.Visible;
            }
            reel.UpdateClipperBounds(false);
        }

        protected virtual void UpdateSymbolPositions(Reel reel)
        {
            Symbol[] symbols = reel.GetAllSymbols();
            int reelIndex = GetReelIndex(reel);
            List<TumbleSymbolData> tsds = _TumbleSymbolDatas[reelIndex];
            if (symbols == null)
                return;
            float height = (float)reel.SymbolHeight();
            for (int i = 0; i < symbols.Length; i++)
            {
                if (symbols[i] == null)
                    continue;
                if (symbols[i].IsDisposed())
                    continue;
                // For example, with a symbol height of 100, slot 2 at offset -0.5 sits 150 past
                // reel.Y before the computed offset and top padding are added.
                float yOff = reel.Y + (float)((tsds[i].Offset * height) + (height * i) + reel.ComputedSymbolYOffset + reel.TopSymPadding());
                symbols[i].UpdatePosition(new OpenTK.Vector2(reel.X, yOff), reel.Z);
            }
        }

        private static void DisposeSymbol(Reel reel, int symbolId)
        {
            Symbol[] symbols = reel.GetAllSymbols();
            if (symbols[symbolId] == null)
                return;
            if (symbols[symbolId].IsDisposed())
                return;
            symbols[symbolId].Dispose();
        }

        /// <summary>
        /// Returns true to hold a landed symbol in the end phase: always while TargetWindowOffset
        /// is 0 or less, and during a winfall while BounceLogic is still moving it. Outside a
        /// winfall the bounce flag is cleared and the symbol passes straight through.
        /// </summary>
        protected virtual bool EndLogic(Reel reel, TimeSpan timeSinceLastUpdate, int symbolIndex)
        {
            int reelIndex = GetReelIndex(reel);
            List<TumbleSymbolData> tsds = _TumbleSymbolDatas[reelIndex];
            TumbleReelData trd = _TumbleReelData[reelIndex];

            if (reel.IsFastPlay)
                return false;

            if (trd.TargetWindowOffset <= 0)
                return true;

            if (!_WinFalling)
            {
                tsds[symbolIndex].Bouncing = false;
                return false;
            }

            tsds[symbolIndex].Bouncing = true;
            return BounceLogic(reel, timeSinceLastUpdate, symbolIndex);
        }

        /// <summary>
        /// Moves a symbol out to _BounceStrength symbol heights over _BounceDuration and back to 0,
        /// returning true until the offset is 0. For example, with a duration of 0.2 s, strength
        /// 0.1, 0.05 s frames and a stored time of 0.05 s, the offsets run 0.05, 0.075, 0.1 on the
        /// way out, then 0.075, 0.05, 0.025 and 0.
        /// </summary>
        protected virtual bool BounceLogic(Reel reel, TimeSpan timeSinceLastUpdate, int symbolIndex)
        {
            int reelIndex = GetReelIndex(reel);
            List<TumbleSymbolData> tsds = _TumbleSymbolDatas[reelIndex];
            if (tsds[symbolIndex].BouncingDown)
            {
                tsds[symbolIndex].Offset = GetProportion(tsds[symbolIndex].TimeTillBounceEnd, true, timeSinceLastUpdate);
                tsds[symbolIndex].TimeTillBounceEnd += timeSinceLastUpdate;
                if (tsds[symbolIndex].TimeTillBounceEnd.TotalSeconds >= _BounceDuration)
                {
                    tsds[symbolIndex].BouncingDown = false;
                    tsds[symbolIndex].TimeTillBounceEnd = TimeSpan.FromSeconds(_BounceDuration);
                }
            }
            else
            {
                tsds[symbolIndex].Offset = GetProportion(tsds[symbolIndex].TimeTillBounceEnd, false, timeSinceLastUpdate);
                tsds[symbolIndex].TimeTillBounceEnd -= timeSinceLastUpdate;
                // Clamps to 0 once the return pass crosses the rest position; which side counts as
                // crossing depends on the sign of the strength.
                if ((_BounceStrength < 0 && tsds[symbolIndex].Offset >= 0) || (_BounceStrength > 0 && tsds[symbolIndex].Offset <= 0))
                {
                    tsds[symbolIndex].Offset = 0;
                }
            }

            if (Math.Abs(tsds[symbolIndex].Offset) != 0)
                return true;
            tsds[symbolIndex].Bouncing = false;
            return false;
        }

        /// <summary>
        /// TimeSpan is a value type, so the change below only samples one frame ahead or behind,
        /// and the caller advances its stored time itself. The result is the elapsed share of the
        /// duration, capped at 1, times the strength.
        /// </summary>
        protected virtual double GetProportion(TimeSpan timeTillBounceEnd, bool increase, TimeSpan deltaTime)
        {
            if (timeTillBounceEnd == TimeSpan.Zero)
                return 0;
            if (increase)
            {
                timeTillBounceEnd += deltaTime;
            }
            else
            {
                timeTillBounceEnd -= deltaTime;
            }
            return Math.Min(timeTillBounceEnd.TotalSeconds / _BounceDuration, 1) * _BounceStrength;
        }

        /// <summary>
        /// Symbol positions are set instead by UpdateSymbolPositions, called from OnRunning.
        /// </summary>
        public override void UpdateSymbolPosition(Reel reel)
        {
            //Not needed
        }

        /// <summary>
        /// A linear search on ReelRef; an unknown reel throws InvalidDataException, so every
        /// per-reel method needs the reel to have been added first.
        /// </summary>
        protected virtual int GetReelIndex(Reel reel)
        {
            for (int i = 0; i < _TumbleReelData.Count; i++)
            {
                if (_TumbleReelData[i].ReelRef == reel)
                {
                    return i;
                }
            }
            throw new InvalidDataException("Reel passed to 'GetReelIndex' in 'ReelTumbleController' is not present in list");
        }
    }
}
