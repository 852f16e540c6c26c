/*
 * Sends commands to an embedded slot game as JavaScript strings and reports their completion to
 * ISlotMessageListener instances. The host supplies three delegates through the Set methods: a
 * script runner, a game loader and an unloader, each taking a callback to run when its work
 * finishes. These must be set before any method that uses them is called, or Invoke on the null
 * field throws. Most methods build a SLOT.setProperty script, hand it to the script runner and
 * notify listeners from the completion callback.
 */
using System;
using System.Collections.Generic;
using Core.Data.Slots;
using Core.Interfaces.Core;
using Core.Interfaces.Slots.Messengers;
using Kraken.Core.Events;

namespace Core.Common.Slots {
    public class CoreSlotMessenger : ISlotMessenger, INotifier<ISlotMessageListener> {
        /// <summary>
        /// Takes a script and an optional completion callback; several callers pass null when they
        /// need no follow-up.
        /// </summary>
        Action<string, Action> _JavascriptAction;
        Action<string, Action> _LoadSlotGame;
        Action<Action>         _UnloadSlotGame;

        public void SetJavascripAction(Action<string, Action> javascriptAction) {
            this._JavascriptAction = javascriptAction;
        }

        public void SetSlotGameLoader(Action<string, Action> loadSlotGame) {
            this._LoadSlotGame = loadSlotGame;
        }

        public void SetSlotGameUnloader(Action<Action> unloadSlotGame) {
            this._UnloadSlotGame = unloadSlotGame;
        }


        /// <summary>
        /// OnSlotGameLoaded is raised with the same url, but only when the loader signals
        /// completion.
        /// </summary>
        public void LoadGame(string url) {
            this._LoadSlotGame.Invoke(url, () => {
                for (var i = this._Listeners.Count - 1; i >= 0; i--) this._Listeners[i].OnSlotGameLoaded(url);
            });
        }

        /// <summary>
        /// For example, 10 and 500 produce SLOT.setProperty("OVERRIDE_MINBET","10"); followed by
        /// SLOT.setProperty("OVERRIDE_MAXBET", "500");, run together as one script.
        /// </summary>
        public void SetStakeLimits(long minStake, long maxStake) {
            var javascript = $"SLOT.setProperty(\"OVERRIDE_MINBET\",\"{minStake}\");";
            javascript += $"SLOT.setProperty(\"OVERRIDE_MAXBET\", \"{maxStake}\");";
            this._JavascriptAction.Invoke(javascript, () => {
                                              for (var i = this._Listeners.Count - 1; i >= 0; i--)
                                                  this._Listeners[i].OnStakeLimitsSet(minStake, maxStake);
                                          });
        }

        /// <summary>
        /// Listeners hear OnStakeSet only after the script runner reports completion, not at the
        /// moment of the call.
        /// </summary>
        public void SetStake(long stake) {
            const string bet = "BET";

            var javascript = $"SLOT.setProperty(\"{bet}\", \"{stake}\");";
            this._JavascriptAction.Invoke(javascript, () => {
                                              for (var i = this._Listeners.Count - 1; i >= 0; i--)
                                                  this._Listeners[i].OnStakeSet(stake);
                                          });
        }

        public void StopAutoplays() {
            var javascript = $"SLOT.setProperty(\"AUTOPLAYOFF\",\"*\");";
            this._JavascriptAction.Invoke(javascript, null);
        }

        public void NotifyLevelUp() {
            var javascript = $"levelUp=true";
            this._JavascriptAction.Invoke(javascript, null);
        }

        public void LockGameInput() {
        }

        public void UnlockGameInput() {
        }

        /// <summary>
        /// The property means enabled, so muting sends "FALSE"; ToggleMusic(true) yields
        /// SLOT.setProperty("MUSIC","FALSE");.
        /// </summary>
        public void ToggleMusic(bool mute) {
            var active   = mute ? "FALSE" : "TRUE";
            var music = $"SLOT.setProperty(\"MUSIC\",\"" + active + "\");";
            this._JavascriptAction.Invoke(music, null);
        }

        public void ToggleSound(bool mute) {
            var active  = mute ? "FALSE" : "TRUE";
            var sound = $"SLOT.setProperty(\"SOUND\",\"" + active + "\");";
            this._JavascriptAction.Invoke(sound, null);
        }

        /// <summary>
        /// Forced mode closes the game's connection, waits 1000 ms, reconnects, then waits 2000 ms
        /// before onComplete. Otherwise it posts a balance message, waits 500 ms and refreshes the
        /// console state, passing onComplete as that script's callback.
        /// </summary>
        public void UpdateSlotCredit(bool forced, Action onComplete) {
            if (forced) {
                var msDelayBeforeReconnecting = 1000;
                var msDelayBeforeResumeRender = 2000;

                // Each step starts inside the previous step's completion callback, so each delay
                // counts from when the previous script finished.
                this._JavascriptAction.Invoke("CONFIG.CLIENTSLOTAPPLET.closeConnection_0();", () => {
                                                  new TimedCallback(TimeSpan.FromMilliseconds(msDelayBeforeReconnecting),
                                                                    () => {
                                                                        this._JavascriptAction.Invoke("CONFIG.CLIENTSLOTAPPLET.startConnecting_1();",
                                                                                                      () => {
                                                                                                          new TimedCallback(TimeSpan
                                                                                                             .FromMilliseconds(msDelayBeforeResumeRender),
                                                                                                             onComplete.Invoke);
                                                                                                      });
                                                                    });
                                              });
            } else {
                this._JavascriptAction.Invoke("postMessage('!BALANCE:1','*')", () => {
                                                  new TimedCallback(TimeSpan.FromMilliseconds(500),
                                                                    () => {
                                                                        this._JavascriptAction.Invoke("CONFIG.CLIENTSLOTAPPLET._Console.RefreshConsoleState_0();", onComplete);
                                                                    });
                                              });
            }
        }

        /// <summary>
        /// Unloading and the LEAVE_GAME script are both started here and share the local Exit
        /// callback, so OnGameExitted is raised only after both have completed.
        /// </summary>
        public void ExitGame() {
            var count = 0;

            this._UnloadSlotGame.Invoke(Exit);
            var javascript = "SLOT.setProperty(\"LEAVE_GAME\", \"\");";
            this._JavascriptAction.Invoke(javascript, Exit);

            void Exit() {
                // The first call raises count to 1 and returns; the second makes it 2 and notifies
                // listeners, and any further call would notify again.
                if (++count <= 1) return;

                for (var i = this._Listeners.Count - 1; i >= 0; i--) this._Listeners[i].OnGameExitted();
            }
        }

        /// <summary>
        /// Iterated from the end so a listener can deregister during its callback.
        /// </summary>
        readonly        List<ISlotMessageListener> _Listeners = new List<ISlotMessageListener>();

        /// <summary>
        /// Duplicate registrations are ignored.
        /// </summary>
        public void RegisterListener(ISlotMessageListener listener) {
            if (!this._Listeners.Contains(listener))
                this._Listeners.Add(listener);
        }

        public void DeregisterListener(ISlotMessageListener listener) {
            if (this._Listeners.Contains(listener))
                this._Listeners.Remove(listener);
        }
    }
}
