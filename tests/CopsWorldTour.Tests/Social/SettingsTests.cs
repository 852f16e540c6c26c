using System.Runtime.CompilerServices;
using CALLANIX.Modules.UI.Popups.States;
using Core.Interfaces;
using Core.Interfaces.UI.Components;
using Core.Interfaces.UI.Popups;
using CopsWorldTour.Tests.Lobby;
using Kraken.Core.Audio;
using Kraken.Core.GameLogic;
using Kraken.Core.GameLogic.States;
using Kraken.Core.Platform;
using LobbyCore.States.Startup.Substates;
using Xunit;

namespace CopsWorldTour.Tests.Social
{
	public class SettingsTests
	{
		[Fact]
		public void SettingsKeepTheVolumesTheSlidersSetAndTheNotificationsToggleForTheNextStartWhichAppliesTheVolumes()
		{
			Kraken.Core.SystemTypes.IOInstance ??= new MemoryIo();
			// The engine's dummy audio manager, looked up by name; an audio manager already set is
			// kept.
			Kraken.Core.SystemTypes.AudioManager ??= typeof(GameCore).Assembly.GetType("Kraken.Core.Debugging.Dummy.Audio.AudioManager", true);
			DataManager.StaticInit();
			// Known starting values, so the assertions show only what the popup changed;
			// notifications start unset.
			DataManager.SetGameValue("SoundVolume", 1f);
			DataManager.SetGameValue("MusicVolume", 1f);
			DataManager.SetGameValue("NotificationsEnabled", null);

			//The popup's own sliders and toggles: the sound and music sliders, and the two toggles, are each a thing of their own
			var world = new SlotFake.World();
			ISlider music = new SlotFake.World().Get<ISlider>();
			IToggle notifications = new SlotFake.World().Get<IToggle>();
			world.Answers["ISettingsPopup.get_MusicSlider"] = a => music;
			world.Answers["ISettingsPopup.get_NotificationToggle"] = a => notifications;
			var settings = new GSSettings();
			settings.Start(world.Get<IMediator>());
			// The sound slider is the popup's own, from the world; music and notifications come
			// from the answers above.
			var popup = world.Get<ISettingsPopup>();

			//The sound knob dragged to 40%, the music knob to nothing, notifications turned off, and the popup closed
			settings.OnSliderMove(popup.SoundSlider, 0.4f);
			settings.OnSliderMove(music, 0f);
			settings.OnToggle(notifications, false);
			settings.OnPopupDismissed(popup);
			// Forget, then load: the asserted values then come only from what dismissing the popup
			// saved.
			DataManagerRestart.ForgetMemory();
			DataManagerRestart.LoadSaved();
			//The next start applies them to the new start's audio device
			RuntimeHelpers.RunClassConstructor(typeof(Kraken.Android.SystemTypes).TypeHandle);
			if (PalGateway.ActivePal == null)
				PalGateway.SetPal();
			// Disposed so the start's settings step applies the volumes to a new audio device.
			AudioService.Instance.Dispose();
			GameStateService.StartState(new CoreSubApplyInitialSettings(world.Get<IMediator>()));

			Assert.Equal((0.4f, 0f, false), ((float)DataManager.GetGameValue("SoundVolume"), (float)DataManager.GetGameValue("MusicVolume"), (bool)DataManager.GetGameValue("NotificationsEnabled")));
			Assert.Equal((0.4f, 0f), (AudioService.Instance.GetMasterVolume(), AudioService.Instance.GetCategoryVolume(AudioService.Category.MUSIC)));
			Assert.True(settings.IsComplete);
		}
	}
}
