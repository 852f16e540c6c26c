/*
 * Link to a slot game. The host supplies three callbacks: a JavaScript runner, a game loader and a
 * game unloader. It drives the game: loading, stake and limits, stopping autoplays, level-up
 * notice, locking input, muting music and sound, refreshing credit and exiting. Events from the
 * game go to ISlotMessageListener observers.
 */
using Core.Interfaces.Core;
using System;

namespace Core.Interfaces.Slots.Messengers
{
    public interface ISlotMessenger : INotifier<ISlotMessageListener>
    {
        void SetJavascripAction(Action<string,Action> javascriptAction);
        void SetSlotGameLoader(Action<string,Action> loadSlotGame);
        void SetSlotGameUnloader(Action<Action> unloadSlotGame);
        void LoadGame(string url);
        void SetStakeLimits(long minStake, long maxStake);
        void SetStake(long stake);
        void StopAutoplays();
        void NotifyLevelUp();
        void LockGameInput();
        void UnlockGameInput();
        void ToggleMusic(bool mute);
        void ToggleSound(bool mute);
        void UpdateSlotCredit(bool forced, Action onComplete);
        void ExitGame();
    }
}
