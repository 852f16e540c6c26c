/*
 * Plain mutable holders for reel animation state: SpinReelData for a spinning reel, and, for
 * ReelTumbleController, one TumbleReelData per reel and one TumbleSymbolData per symbol slot.
 * ReelRef ties an entry to its reel, and the controller uses it to find a reel's index.
 */
using System;

namespace Kraken.Core.GameLogic.Reels.Controllers
{
    public class SpinReelData
    {
        public int TargetWindowOffset;
        public TimeSpan TimeTilBounceEnd;
        public bool IsBouncing;
        public bool IsBouncingDownward;
        public double Speed;
        public double ReelOffset;
        public Reel ReelRef;

        public SpinReelData(Reel refReel)
        {
            TimeTilBounceEnd = new TimeSpan();
            ReelRef = refReel;
        }

        /// <summary>
        /// Leaves Speed, ReelOffset, IsBouncing and ReelRef unchanged; the next bounce starts in
        /// its downward phase.
        /// </summary>
        public void Reset()
        {
            TargetWindowOffset = 0;
            IsBouncingDownward = true;
            TimeTilBounceEnd = new TimeSpan(0);
        }
    }

    public class TumbleReelData
    {
        public int TargetWindowOffset;
        public int TargetSymbolInc;
        public TimeSpan TimeTilNextSymbolDrop;
        public double CurrentSpeedAcceleration;
        public readonly Reel ReelRef;

        public TumbleReelData(Reel reel)
        {
            TimeTilNextSymbolDrop = new TimeSpan();
            ReelRef = reel;
        }

        /// <summary>
        /// TargetSymbolInc becomes the last slot index (for example, 5 symbols give 4), and the
        /// drop timer restarts at one full delay; TargetWindowOffset is left unchanged.
        /// </summary>
        public void Reset(double accelleration, TimeSpan dropDelay, int targetSymbols)
        {
            TargetSymbolInc = (targetSymbols - 1);
            CurrentSpeedAcceleration = accelleration;
            TimeTilNextSymbolDrop = new TimeSpan(0);
            TimeTilNextSymbolDrop += dropDelay;
        }
    }

    public class TumbleSymbolData
    {
        public Boolean Landed;
        public double Speed;
        public double Offset;
        public Boolean Bouncing;
        public Boolean BouncingDown;
        private Boolean _Stopped;
        public TimeSpan TimeTillBounceEnd;

        public TumbleSymbolData()
        {
            TimeTillBounceEnd = TimeSpan.Zero;
        }
        public bool GetStopped()
        {
            return _Stopped;
        }
        public void SetStopped()
        {
            _Stopped = true;
            Offset = 0;
            Speed = 0;
        }

        public bool GetLanded()
        {
            return Landed;
        }
        /// <summary>
        /// Landing and stopping both zero the offset and speed, so the symbol rests exactly on its
        /// slot.
        /// </summary>
        public void SetLanded()
        {
            Landed = true;
            Offset = 0;
            Speed = 0;
        }

        /// <summary>
        /// BouncingDown starts true so that BounceLogic begins with its outward phase.
        /// </summary>
        public void Reset()
        {
            TimeTillBounceEnd = new TimeSpan(0);
            Landed = false;
            _Stopped = false;
            BouncingDown = true;
            Bouncing = false;
            Offset = 0;
            Speed = 0;
        }
    }
}
