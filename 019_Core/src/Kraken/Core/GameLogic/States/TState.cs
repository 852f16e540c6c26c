/*
 * Keeps one lazily created instance per state type T, made through Activator, so T needs a public
 * parameterless constructor. Disposing the state, which exiting does, clears the instance so the
 * next access builds a fresh one.
 */
using System;

namespace Kraken.Core.GameLogic.States
{
    public class TState<T> : GameState where T : GameState
    {
        private static T _Singleton;

        public static T Instance => _Singleton ?? (_Singleton = Activator.CreateInstance(typeof(T)) as T);

        protected TState() : base(typeof(T).Name)
        {
        }

        protected override void OnEnter()
        {
        }

        protected override void OnExit()
        {
            Dispose();
        }

        public static bool Exists()
        {
            return _Singleton != null;
        }

        public override void Dispose()
        {
            _Singleton = default(T);
            base.Dispose();
        }
    }
}
