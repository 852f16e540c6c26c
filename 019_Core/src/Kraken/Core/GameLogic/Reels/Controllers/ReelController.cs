/*
 * Drives a group of reels through their spin states once per frame. Update visits each registered
 * reel, adds the elapsed time to its run time, calls the abstract hook for the reel's current
 * state, and then calls OnRunning for any reel that is not stopped. Subclasses supply the
 * behaviour for each state and the symbol movement. This base class holds the reel list, the
 * motion parameters and the flag that CanUpdate reports. The helpers at the end read a reel's
 * target window to find the symbols it should land on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Kraken.Core.Interfaces;

namespace Kraken.Core.GameLogic.Reels.Controllers
{
    public abstract class ReelController : ParsedObject, IUpdateable
    {
        /// <summary>
        /// CanUpdate returns this flag. InitialiseVariables sets it to false, and nothing else in
        /// this class changes it.
        /// </summary>
        protected bool _IsSet;
        /// <summary>
        /// The reels in the order Update visits them. AddReel and AddReels use Contains to skip a
        /// reel that is already in the list, so no reel is updated twice in one frame.
        /// </summary>
        protected List<Reel> _Reels;
        protected double _Acceleration;
        protected double _Deceleration;
        /// <summary>
        /// InitialiseVariables does not reset this field, so it keeps the double default of 0 until
        /// something assigns it.
        /// </summary>
        protected double _TargetSpeed;

        protected ReelController(string name) : base(name)
        {
            Name = name;
            InitialiseVariables();
        }

        /// <summary>
        /// Builds the controller from XML. An attribute named referencename, matched in any letter
        /// case, replaces Name. If both ReferenceName and referencename are present, the later one
        /// in document order wins.
        /// </summary>
        protected ReelController(XElement node) : base(node)
        {
            InitialiseVariables();

            foreach (var attr in node.Attributes())
            {
                if (attr.Name.ToString().ToLower() == "referencename")
                {
                    Name = attr.Value;
                }
            }
        }

        /// <summary>
        /// Both constructors call this before anything reads _Reels, so the list is never null
        /// afterwards.
        /// </summary>
        private void InitialiseVariables()
        {
            _IsSet = false;
            _Reels = new List<Reel>();
            _Acceleration = 0;
            _Deceleration = 0;
        }

        public void Update(TimeSpan timeSinceLastUpdate)
        {
            foreach (var reel in _Reels)
            {
                // Run time grows in every case except one: a reel that is spin-locked and also in
                // SPIN. Such a reel's clock stops for as long as it stays in SPIN, and a locked
                // reel in any other state keeps counting.
                if (!reel.SpinLock || reel.CurrentState != Reel.SpinState.SPIN)
                {
                    reel.CurrentRunTime += timeSinceLastUpdate;
                }

                // Exactly one state hook runs for each reel on each call. A hook may change
                // CurrentState, and the check before OnRunning reads the new state. So a reel that
                // OnStopped moves out of STOPPED also gets OnRunning in the same frame.
                switch (reel.CurrentState)
                {
                    case Reel.SpinState.STOPPED:
                        OnStopped(reel, timeSinceLastUpdate);
                        break;
                    case Reel.SpinState.PRESPINSTART:
                        OnPreStart(reel, timeSinceLastUpdate);
                        break;
                    case Reel.SpinState.SPINSTART:
                        OnStart(reel, timeSinceLastUpdate);
                        break;
                    case Reel.SpinState.SPIN:
                        OnPostStart(reel, timeSinceLastUpdate);
                        break;
                    case Reel.SpinState.SPINEND:
                        OnEnd(reel, timeSinceLastUpdate);
                        break;
                    case Reel.SpinState.POSTSPIN:
                        OnPostSpin(reel, timeSinceLastUpdate);
                        break;
                    default:
                        // A state outside the six handled values throws, and the remaining reels
                        // in this frame are not updated.
                        throw new ArgumentOutOfRangeException();
                }

                // ReSharper disable once InvertIf
                if (reel.CurrentState != Reel.SpinState.STOPPED)
                {
                    OnRunning(reel, timeSinceLastUpdate);
                }
            }
        }

        public abstract void OnStopped(Reel reel, TimeSpan timeSinceUpdate);
        public abstract void OnPreStart(Reel reel, TimeSpan timeSinceUpdate);
        public abstract void OnStart(Reel reel, TimeSpan timeSinceUpdate);
        public abstract void OnPostStart(Reel reel, TimeSpan timeSinceUpdate);
        public abstract void OnEnd(Reel reel, TimeSpan timeSinceUpdate);
        public abstract void OnPostSpin(Reel reel, TimeSpan timeSinceUpdate);
        public abstract void OnRunning(Reel reel, TimeSpan timeSinceUpdate);

        public abstract void UpdateSymbolPosition(Reel reel);

        public virtual void AddReel(Reel reel)
        {
            if (_Reels.Contains(reel))
            {
                return;
            }

            _Reels.Add(reel);
        }

        /// <summary>
        /// Applies the same duplicate rule as AddReel, but adds to _Reels directly, so a subclass
        /// override of AddReel is not called for these reels.
        /// </summary>
        public virtual void AddReels(IEnumerable<Reel> reels)
        {
            foreach (var reel in reels)
            {
                if (!_Reels.Contains(reel))
                {
                    _Reels.Add(reel);
                }
            }
        }

        /// <summary>
        /// Removing a reel that is not in the list does nothing. If a state hook calls this or
        /// AddReel while Update is iterating _Reels, the foreach enumerator becomes invalid and
        /// throws.
        /// </summary>
        public virtual void RemoveReel(Reel reel)
        {
            _Reels.Remove(reel);
        }

        public bool CanUpdate()
        {
            return _IsSet;
        }

        protected virtual Symbol GetNextSymbol(Reel reel, int direction)
        {
            return reel.GetNextSymbol(direction);
        }

        /// <summary>
        /// Maps an offset, counted from TopSymbolsOffset, onto the window from the bottom upward.
        /// For example, with WindowHeight 3 and TopSymbolsOffset 1, offset 1 reads index 2 and
        /// offset 3 reads index 0. The offset must lie between TopSymbolsOffset and
        /// TopSymbolsOffset + WindowHeight - 1.
        /// </summary>
        protected Symbol GetFinalWindowSymbol(Reel reel, int targetWindowOffset)
        {
            // ReSharper disable once IdentifierTypo
            var finalsymchar = reel.GetTargetWindow()[reel.WindowHeight - 1 - (targetWindowOffset - reel.TopSymbolsOffset)];
            return reel.GetDefinedSymbol(finalsymchar);
        }

        // ReSharper disable once UnusedParameter.Local
        protected Symbol GetAfterFinalWindowSymbol(Reel reel, Symbol[] symbols, int direction)
        {
            // Delegates to the virtual GetNextSymbol, so a subclass override of that method
            // changes this result too.
            return GetNextSymbol(reel, direction);
        }

        /// <summary>
        /// Fills the visible window in one pass from the target window, index by index. If a
        /// character has no defined symbol it throws, and the slots before it have already been
        /// replaced.
        /// </summary>
        protected void FastSymbolPopulate(int reelIndex, Reel reel)
        {
            for (var i = 0; i < reel.WindowHeight; i++)
            {
                var symbolstring = reel.GetTargetWindow()[i];
                var symbol = reel.GetDefinedSymbol(symbolstring);
                if (symbol == null)
                {
                    throw new InvalidDataException($"The symbol {symbolstring} has not been defined in the reelband.");
                }
                // The slot receives the result of symbol.Copy(reel), not the symbol returned by
                // the lookup.
                reel.GetWindowSymbols()[i] = symbol.Copy(reel);
            }
        }

        /// <summary>
        /// Only marks the controller as disposed. The reels in _Reels are left untouched.
        /// </summary>
        public override void Dispose()
        {
            _Disposed = true;
        }
    }
}
