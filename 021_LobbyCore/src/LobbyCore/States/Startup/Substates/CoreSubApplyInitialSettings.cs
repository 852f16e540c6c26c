/*
 * Applies saved audio and performance settings once at startup and then ends at once. Music and
 * master volume are read from the game data store, saved as 1.0 when absent, and passed to the
 * audio service. The power-saver flag, false when absent, picks the LOW or HIGH platform
 * performance index.
 */
using System;
using Core;
using Core.Interfaces;
using Kraken.Core.Audio;
using Kraken.Core.GameLogic;
using Kraken.Core.GameLogic.States;
using Kraken.Core.Platform;
using Kraken.Core.Platform.Pals;
using Kraken.Core.SlotTemplate.States.DefaultStates;

namespace LobbyCore.States.Startup.Substates
{
    public sealed class CoreSubApplyInitialSettings : BaseState
    {
        private readonly IMediator _Mediator;

        public CoreSubApplyInitialSettings(IMediator mediator)
            :base("CoreSubApplyInitialSettings")
        {
            _Mediator = mediator;
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            UpdateMusicVolume();
            UpdateMasterVolume();

            UpdatePowerSaving();
            Kraken.Core.ErrorManagement.Logger.Log("Startup: initial settings applied");

            EndState = true;
        }

        private static void UpdatePowerSaving()
        {
            object powerSavingEnabled = DataManager.GetGameValue("PowerSaverEnabled");
            // A missing value counts as off, so a first run uses the HIGH performance index.
            bool powerSaveEnabled = (bool)(powerSavingEnabled ?? false);

            DataManager.SetGameValue("PowerSaverEnabled", powerSaveEnabled); //Make sure we actually set the value in the datamanager even if we haven't touched the tweaks panel. 

            PalGateway.ActivePal.ForcePlatformIndex(powerSaveEnabled ? BasePal.PlatformPerformanceIndex.LOW : BasePal.PlatformPerformanceIndex.HIGH);

        }
        
        private static void UpdateMasterVolume()
        {
            float masterVolume = 1.0f;
            object val = DataManager.GetGameValue("SoundVolume");

            if (val != null)
            {
                // Caps the stored value at 1.0 without writing it back: a stored 1.5 plays at 1.0,
                // while a stored 0.4 plays at 0.4.
                masterVolume = Math.Min(masterVolume, (float) val);
            }
            else
            {
                // The default is saved only when no value exists, so later runs take the branch
                // above.
                DataManager.SetGameValue("SoundVolume", 1.0f);
            }
            AudioService.Instance.SetMasterVolume(masterVolume);
        }

        private static void UpdateMusicVolume()
        {
            object value = DataManager.GetGameValue("MusicVolume");
            if (value != null)
            {
                // Unlike master volume, the stored music value is passed through with no cap.
                AudioService.Instance.SetCategoryVolume(AudioService.Category.MUSIC, (float) value);
                return;
            }

            DataManager.SetGameValue("MusicVolume", 1.0f);
            AudioService.Instance.SetCategoryVolume(AudioService.Category.MUSIC, 1.0f);
        }

    }



}
