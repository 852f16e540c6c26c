/*
 * Drives reel teasing: for each TeaseData it counts the target symbol as reels land, lets that
 * data start, move or stop its animation, and can lock later reels from the spin start. StartSpin
 * is given the target window, resets counts and sets SpinLock on reels chosen from it. The
 * callback registered on every parent reel in the constructor handles each POSTSPIN while Active,
 * and the last reel's landing calls OnReelsetComplete, which resets and stops animations. Skip
 * unlocks every reel, stops animations and clears Active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kraken.Core.GameLogic.Reels;
using Kraken.Core.GameLogic.Reels.Controllers;
using Kraken.Core.Layout;
using OpenTK;

namespace Kraken.Core.SlotTemplate.Reels.Teaser
{
    public class ReelTeaser : GameLogic.GameObject
    {
        public virtual bool Active { get; set; }

        protected List<TeaseData> _TeaseData;

        protected readonly ReelSet _ParentReelset;

        /// <summary>
        /// One flag per reel for the reels this spin should hold locked; Reset replaces it with all
        /// false.
        /// </summary>
        private bool[] _LockedReels;

        #region Constructors + Deconstructors

        public ReelTeaser(List<TeaseData> teaseData, ReelSet parentReelset) : base(true, false)
        {
            _TeaseData = teaseData;
            _ParentReelset = parentReelset;
            
            // Only reels that already exist on the parent reelset get the callback.
            foreach (var reel in _ParentReelset.GetReels())
            {
                reel.AddStateChangeAction(OnStateChange);
            }

            _LockedReels = new bool[_ParentReelset.GetReels().Length];
        }

        #endregion

        #region Target Window Processing

        public virtual void StartSpin(char[][] window)
        {
            Reset();
            foreach (var data in _TeaseData.Where(s => s.LockReels))
            {
                // Counts reels whose column holds the symbol, not symbols: two on one reel count
                // once. Locking starts when only one more is needed.
                if (window.Count(t => t.Contains(data.Symbol)) >= data.MinimumSymbolCount - 1)
                {
                    var symbolCount = 0;
                    var reel = 0;
                    // Finds the reel after the one holding the (MinimumSymbolCount - 1)th match;
                    // e.g. Min 3 with the symbol on reels 0 and 2 gives reel 3. With Min 1 no
                    // match occurs and reel stays 0.
                    for (var i = 0; i < window.Length; i++)
                    {
                        if (!window[i].Contains(data.Symbol)) continue;
                        symbolCount++;
                        if (symbolCount != data.MinimumSymbolCount - 1) continue;
                        reel = i + 1;
                        break;
                    }

                    // Locks only reels from that index on that are listed in PossibleReels.
                    for (var i = reel; i < _ParentReelset.GetReels().Length; i++)
                    {
                        if (!data.PossibleReels.Contains(i)) continue;
                        _ParentReelset.GetReel(i).SpinLock = true;
                        _LockedReels[i] = true;
                    }
                }
            }
            
            
        }

        #endregion

        #region Logic

        protected virtual void OnStateChange(Reel.SpinState state, Reel reel)
        {
            // Only landing (POSTSPIN) events count, and nothing happens while inactive.
            if (state != Reel.SpinState.POSTSPIN || !Active) return;
            var reelId = reel.GetReelsetPositionID();

            // When reel 0 lands, the flags from StartSpin are reapplied to every reel, which also
            // clears SpinLock on unflagged reels.
            if (reelId < 1)
            {
                for (int i = 0; i < _ParentReelset.GetReels().Length; i++)
                {
                    _ParentReelset.GetReels()[i].SpinLock = _LockedReels[i];
                }
            }


            foreach (var teaseData in _TeaseData.Where(s => s.PossibleReels.Contains(reelId)))
            {
                if (reel.GetTargetWindow().Contains(teaseData.Symbol))
                {
                    teaseData.CurrentSymbolCount++;

                    // Fires while the minimum is still reachable: with PossibleReels {0,2,4} and
                    // Min 3, a symbol on reel 0 gives 2 later reels + 1 = 3.
                    if (teaseData.PossibleReels.Count(s => s > reelId) + teaseData.CurrentSymbolCount >= teaseData.MinimumSymbolCount)
                    {
                        teaseData.OnSymbolLand(_ParentReelset, reelId);
                    }
                }

                // No animation check until at least one symbol for this data has landed.
                if (teaseData.CurrentSymbolCount <= 0)
                {
                    continue;
                }

                teaseData.CheckTeaseAnimation(_ParentReelset, reelId);
            }

            // The highest position ID ends the spin.
            if (reel.GetReelsetPositionID() == _ParentReelset.GetReels().Length - 1)
            {
                OnReelsetComplete();
            }
        }
        #endregion

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        public virtual void OnReelsetComplete()
        {
            // Reset clears counts and flags but leaves each reel's SpinLock as it is.
            Reset();
            foreach (var teaseData in _TeaseData.Where(s => s.TeaseAnimation != null && s.TeaseAnimation.Playing))
            {
                teaseData.TeaseAnimation?.StopAnimation(_ParentReelset);
            }
        }

        public void Reset()
        {
            foreach (var teaseData in _TeaseData)
            {
                teaseData.ResetCount();
            }
            // Sized to the parent's current reel count.
            _LockedReels = new bool [_ParentReelset.GetReels().Length];
        }

        public void Skip()
        {
            // Unlike Reset, this clears SpinLock on the reels themselves.
            for (int i = 0; i < _ParentReelset.GetReels().Length; i++)
            {
                _ParentReelset.GetReel(i).SpinLock = false;
            }
            Reset();
            foreach (var teaseData in _TeaseData.Where(s => s.TeaseAnimation != null && s.TeaseAnimation.Playing))
            {
                teaseData.TeaseAnimation?.StopAnimation(_ParentReelset);
            }
            // Until Active is set again, OnStateChange ignores every reel.
            Active = false;
        }

        public override void Dispose()
        {
            base.Dispose();
            // Each TeaseData, and with it its animation, is disposed together with the teaser.
            foreach (var teaseData in _TeaseData)
            {
                teaseData.Dispose();
            }
            _TeaseData.Clear();
        }
    }
}
