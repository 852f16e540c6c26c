/*
 * The abstract platform input backend: InputManager creates one by reflection, updates it every
 * frame and asks it to drop native button calls.
 */
using System;
using System.Collections.Generic;

namespace Kraken.Core.Input {
    abstract class InputHandler : IDisposable {
        internal abstract void Update();

        internal abstract List<Keyboard.Key> GetPressedKeys();

        internal virtual void RemoveButtonCall(Button btn) {
        }

        abstract public void Dispose();
    }
}
