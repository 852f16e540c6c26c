using System;
using Kraken.Core.Audio.Interfaces;

namespace Kraken.Core.Audio
{
	/// <summary>
	/// Front of the engine's audio: hands out the platform's audio manager (SystemTypes.AudioManager)
	/// </summary>
	public static class AudioService
	{
		#region Enums

		public enum Channels
		{
			CHANNEL_ANY = -1,
			FIRST_AVAILABLE = -2,
			SOUND_EFFECT = 0,
			RESERVED_TENTH = 10,
			RESERVED_ELEVENTH = 11,
			Music = 12,
			NextMusic = 13,
			CHANNEL_14 = 14,
			CHANNEL_15 = 15,
			CHANNEL_16 = 16,
			Music2 = 17,
			Music3 = 18,
			Ambient = 19
		}

		public enum Category
		{
			MUSIC,
			EFFECT
		}

		#endregion

		#region Members

		private static IAudioManager _Instance;

		#endregion

		#region Properties

		/// <summary>
		/// The audio manager of the platform, created on first use
		/// </summary>
		public static IAudioManager Instance
		{
			get
			{
				// Rebuilt whenever it is missing or disposed, so fetch Instance each time instead
				// of keeping a reference. Passing true allows a non-public constructor.
				if (_Instance == null || _Instance.IsDisposed())
					_Instance = (IAudioManager)Activator.CreateInstance(SystemTypes.AudioManager, true);
				return _Instance;
			}
		}

		#endregion
	}
}
