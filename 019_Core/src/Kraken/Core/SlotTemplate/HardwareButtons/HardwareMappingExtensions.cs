/*
 * Keeps, for each hardware button, a stack of UI Buttons so that only the most recently mapped
 * Button is wired to the native input slot, and removing it hands the slot back to the Button
 * beneath. Every add or remove first turns the hardware button into a platform-dependent native
 * index from GameCore.CurrentGameMode, then pairs InputManager.RemoveNativeButtonMapping and
 * AddNativeButtonMapping calls so one Button per index stays mapped. The stacks live in one static
 * dictionary shared by all callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kraken.Core.ErrorManagement;
using Kraken.Core.GameLogic;
using Kraken.Core.Input;

namespace Kraken.Core.SlotTemplate.HardwareButtons {
    public static class HardwareMappingExtensions {
        public enum HardwareButton {
            START,
            MENU,
            COLLECT,
            ADD_AUTOPLAY
        }

        /// <summary>
        /// One stack per hardware button; its top is the Button currently mapped natively, and the
        /// entries below wait to be restored.
        /// </summary>
        private static readonly
            Dictionary<HardwareButton, Stack<Button>> _MappedButtons = new Dictionary<HardwareButton, Stack<Button>>();

        /// <summary>
        /// The index starts at 0, so any case not set explicitly maps to 0: MENU on every mode, and
        /// START or COLLECT off DESKTOP. For example, COLLECT on DESKTOP gives 7 and ADD_AUTOPLAY
        /// on OGAPI gives 1.
        /// </summary>
        private static int CalcualteHardwareIndex(HardwareButton hardwareButton) {
            var hardwareIndex = 0;
            switch (hardwareButton) {
                case HardwareButton.START:
                    if (GameCore.CurrentGameMode == GameCore.GameMode.DESKTOP) {
                        hardwareIndex = 3;
                    };
                    break;
                case HardwareButton.MENU:
                    if (GameCore.CurrentGameMode == GameCore.GameMode.DESKTOP) {
                        hardwareIndex = 0;
                    }
                    break;
                case HardwareButton.COLLECT:
                    if (GameCore.CurrentGameMode == GameCore.GameMode.DESKTOP) {
                        hardwareIndex = 7;
                    }
                    break;
                case HardwareButton.ADD_AUTOPLAY:
                    switch (GameCore.CurrentGameMode) {
                        case GameCore.GameMode.DESKTOP:
                            hardwareIndex = 6;
                            break;
                        case GameCore.GameMode.OGAPI:
                            hardwareIndex = 1;
                            break;
                        case GameCore.GameMode.SGI:
                        case GameCore.GameMode.SGI_SIM:
                            hardwareIndex = -1;
                            break;
                    }
                    break;
            }

            // Only ADD_AUTOPLAY on SGI or SGI_SIM reaches here, with -1, and makes both adding and
            // removing throw.
            if (hardwareIndex < 0) {
                throw new Exception(
                    $"You are trying to map a hardware button that is not supported on this platform, {hardwareButton.ToString()} is not supported on {GameCore.CurrentGameMode}");
            }

            return hardwareIndex;
        }

        /// <summary>
        /// The index is computed before any state changes, so an unsupported platform throws
        /// without touching the stack.
        /// </summary>
        public static void AddHardwareMapping(this Button button, HardwareButton hardwareButton) {
            if (null == button) {
                throw new Exception("You are trying to add hardware mapping to a Button that is null");
            }
            var hardwareIndex = CalcualteHardwareIndex(hardwareButton);

            // make sure there is a stack for this hardware button
            if (!_MappedButtons.ContainsKey(hardwareButton)) {
                _MappedButtons.Add(hardwareButton, new Stack<Button>());
            }

            // A duplicate is only logged; the Button is still pushed again and then occupies two
            // stack entries.
            if (_MappedButtons[hardwareButton].Contains(button)) {
                Logger.Log(Logger.LogType.DEBUG,
                    $"{button} is already mapped to hardware button {hardwareButton}, you have duplicates on the hardware stack");
            }

            // check to see if we need to remove a button mapping
            var tempTop = _MappedButtons[hardwareButton];
            // The previous top is unmapped natively before the push. For example, with A mapped,
            // adding B unmaps A, leaves the stack as B over A, and maps B.
            if(tempTop.Count > 0) {
                InputManager.RemoveNativeButtonMapping(hardwareIndex, tempTop.Peek());
            }
            
            // Add mapping
            _MappedButtons[hardwareButton].Push(button);
            InputManager.AddNativeButtonMapping(hardwareIndex, button);
        }

        /// <summary>
        /// Throws if the Button is not in the stack; a hardware button that was never added has no
        /// dictionary entry, so the indexer throws KeyNotFoundException.
        /// </summary>
        public static void RemoveHardwareMapping(this Button button, HardwareButton hardwareButton) {
            if (null == button) {
                throw new Exception("You are trying to remove hardware mapping to a Button that is null");
            }
            var hardwareIndex = CalcualteHardwareIndex(hardwareButton);

            if (!_MappedButtons[hardwareButton].Contains(button)) {
                throw new Exception($"{button} has not been mapped, there is no need to remove it");
            }
            
            // see if this button is the active mapped button
            var topButton = _MappedButtons[hardwareButton].Peek();
            // A Button below the top is removed without changing the native mapping.
            if (!topButton.Equals(button)) {
                // If it isn't, just find the one that is and remove it without changing the active mapping
                topButton = _MappedButtons[hardwareButton].FirstOrDefault(s => s.Equals(button));
                if (null == topButton) {
                    throw new Exception("You are trying to remove buttonToRemove from being hardware mapped, but it isn't in the hardware stack");
                }
                // ToArray lists the stack top first, so pushing the reversed array keeps the
                // order. Every entry equal to the Button is skipped, removing all of its
                // duplicates: C, B, A with B removed becomes C, A.
                var tempStack = _MappedButtons[hardwareButton].ToArray();
                _MappedButtons[hardwareButton].Clear();
                foreach (var b in tempStack.Reverse()) {
                    if (b.Equals(topButton)) {
                        continue;
                    }
                    _MappedButtons[hardwareButton].Push(b);
                }
                
                // First() on a stack returns its top.
                Logger.Log(Logger.LogType.DEBUG, $"{button} was removed from the middle of the stack when mapped to {hardwareButton}. {_MappedButtons[hardwareButton].First()} was on top.");
                return;
            }

            // remove the old mapping
            _MappedButtons[hardwareButton].Pop();
            InputManager.RemoveNativeButtonMapping(hardwareIndex, button);

            // check to see that there is something left
            if (_MappedButtons[hardwareButton].Count == 0) {
                return;
            }

            // remap the next one if there is something left
            var mapButton = _MappedButtons[hardwareButton].Peek();
            Logger.Log(Logger.LogType.DEBUG, $"Hardware mapping for {hardwareButton} returned to {mapButton}");
            // The Button now on top takes over the native index.
            InputManager.AddNativeButtonMapping(hardwareIndex, mapButton);
        }

        public static void RemoveAllHardwareMappings(HardwareButton hardwareButton) {
            if (!_MappedButtons.ContainsKey(hardwareButton)) {
                return;
            }
            // The snapshot is needed because each removal changes the stack. Removing from the top
            // down briefly remaps each lower Button until the stack is empty.
            foreach (var b in _MappedButtons[hardwareButton].ToArray()) {
                RemoveHardwareMapping(b, hardwareButton);
            }
        }

        /// <summary>
        /// Returns the Button currently mapped, or null if no Button has been mapped or all have
        /// been removed.
        /// </summary>
        public static Button RetrieveHardwareMapping(HardwareButton hardwareButton) {
            if (!_MappedButtons.ContainsKey(hardwareButton) || !_MappedButtons[hardwareButton].Any()) {
               return null;
            }

            return _MappedButtons[hardwareButton].Peek();
        }
    }
}
