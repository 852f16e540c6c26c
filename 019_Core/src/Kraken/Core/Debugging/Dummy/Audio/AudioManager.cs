using System;
using System.Collections.Generic;
using OpenTK;
using Kraken.Core.Assets;
using Kraken.Core.Audio;
using Kraken.Core.Audio.Interfaces;
using Kraken.Core.ErrorManagement;
using Kraken.Core.Sys;

namespace Kraken.Core.Debugging.Dummy.Audio
{
	class AudioManager : IAudioManagerInternal
    {
		#region Members

		/// <summary>
		/// Set only by Dispose and read back by IsDisposed; no other member checks it, so calls
		/// after Dispose behave exactly as before.
		/// </summary>
		private bool _IsDisposed;
		/// <summary>
		/// Holds whatever SetMasterVolume last received, with no clamping; it reads 0 until set.
		/// </summary>
		private float _MasterVolume;
		/// <summary>
		/// Keeps the last value set for each category; categories never set are absent from the
		/// dictionary.
		/// </summary>
		private readonly Dictionary<AudioService.Category, float> _CategoryVolumes = new Dictionary<AudioService.Category, float>();
		
		#endregion

		#region Init

		#region Constructor

		internal AudioManager()
	    {
			   
	    }

		#endregion

		#region Init

		public void Init()
		{
			
	    }

		#endregion

		#endregion

		#region Load Audio

		public void LoadSound(string filePath)
	    {
		    
	    }

		#endregion

		#region AudioData

		/// <summary>
		/// Always null, and AudioDataLoaded is always false, so nothing is ever reported as loaded,
		/// whatever LoadSound or LoadPack were given.
		/// </summary>
		public AudioData GetAudioData(string filePath)
		{
			return null;
		}

		#endregion


		#region Properties
		#region Master Volume

		public void SetMasterVolume(float vol)
		{
			_MasterVolume = vol;
		}

		public float GetMasterVolume()
		{
			return _MasterVolume;
		}

		#endregion

		#endregion

		#region Update

		public void Update(TimeSpan timeSinceUpdate)
		{
	    }

		#endregion

		#region Category Volumes

		#region Set

		/// <summary>
		/// The indexer adds a new category or overwrites an old one, so repeated calls keep only
		/// the last value, stored without any range check.
		/// </summary>
		public void SetCategoryVolume(AudioService.Category cat, float mod)
		{
			_CategoryVolumes[cat] = mod;
	    }

		#endregion

		#region Get

		public float GetCategoryVolume(AudioService.Category cat)
		{
			// GetValueOrDefault yields 0f for a category that was never set, instead of throwing.
			return _CategoryVolumes.GetValueOrDefault(cat);
		}

		#endregion

		#endregion

		public void ReserveChannel(AudioService.Channels channel)
	    {
		    
	    }

	    public void UnReserveChannel(AudioService.Channels channel)
	    {
		    
	    }

	    #region Disposal

	    public void Dispose()
	    {
		    _IsDisposed = true;
	    }


	    public void PauseAllChannels(bool pause)
	    {
		    
	    }

		public bool AudioDataLoaded(string filePath)
	    {
		    return false;
	    }

	    public bool IsDisposed()
	    {
		    return _IsDisposed;
	    }

		#endregion

		#region CreateAudioPlayer

		/// <summary>
		/// Both overloads ignore every argument and return a fresh AudioPlayer that is registered
		/// nowhere, so playOnStart has no effect and onComplete is never invoked.
		/// </summary>
		public IAudioPlayer CreateAudioPlayer(AudioData data, bool playOnStart = false,
		    AudioService.Channels audioChannel = AudioService.Channels.CHANNEL_ANY,
		    Action onComplete = null, float timeInSec = 10,
		    bool disposeOnComplete = true, float volume = 1f)
		{
			return new AudioPlayer();
        }

	    public IAudioPlayer CreateAudioPlayer(string filepath, bool playOnStart = false,
		    AudioService.Channels audioChannel = AudioService.Channels.CHANNEL_ANY, Action onComplete = null,
		    float timeInSec = 10, bool disposeOnComplete = true, float volume = 1f)
	    {
		    return new AudioPlayer();
	    }

	    #endregion

	    #region LoadPack

	    public void LoadPack(byte[] data, string filePath)
	    {
		    
	    }

	    #endregion

	    #region AudioPlayers

	    #region Register

	    public bool RegisterAudioPlayer(IAudioPlayer audioPlayer)
	    {
		    return false;
	    }

	    #endregion
	    #region Stop

		public int GetSourceID(AudioService.Channels channel)
	    {
		    return 0;
	    }
	    #endregion
	    #region Unregister
	    public void UnregisterAudioPlayer(IAudioPlayer audioPlayer, bool stopAudio = true)
		{
			
		}
	    #endregion

	    #endregion

	    #region Debug

	    /// <summary>
	    /// SystemMonitor shows this text in its audio debug panel while AudioDebugEnabled is set.
	    /// </summary>
	    public string GetDebugData()
	    {
		    return @"DUMMY";
	    }

		#endregion
	    #region Dispose

	    public void DisposeAudioData(string filePath)
	    {
		    
	    }

	    #endregion

	    #region ChangeState

	    #region Pause

	    public void PauseChannels(object data)
	    {
		    
	    }

		#endregion
	    #region Resume

	    public void ResumeChannels(object data)
	    {
		    
	    }

		#endregion

		#endregion

		#region API Layer

		/// <summary>
		/// Returns an empty array for any count, including counts above zero.
		/// </summary>
		public int[] APIGenBuffers(int count)
	    {
		    return new int[0];
	    }

	    public void APIBufferData(int bid, int format, byte[] buffer, int size, int freq)
	    {
		    
	    }

	    public int APIGetBufferFrequency(int bufferID)
	    {
		    return 0;
	    }

	    public void SetMute(bool mute)
	    {
		   
	    }

		#endregion

	}

	/// <summary>
	/// The player returned by the dummy manager. Settable properties keep what is assigned, and
	/// playback methods through either interface do nothing.
	/// </summary>
	class AudioPlayer : IAudioPlayerInternal
    {
	    #region Properties
	    public AudioData Data { get; set; }
	    public bool DisposeOnComplete { get; set; }
	    /// <summary>
	    /// A get-only property that nothing assigns, so Channel, Playing and Paused always read as
	    /// their type defaults.
	    /// </summary>
	    public AudioService.Channels Channel { get; }
	    public AudioService.Channels AssignedChannel { get; set; }
	    public float Volume { get; set; }

	    /// <summary>
	    /// Always reports complete and discards any assigned value, so a player looks finished as
	    /// soon as it exists.
	    /// </summary>
	    public bool Complete
	    {
		    get { return true; }
		    set {  }
	    }

	    public bool Looping { get; set; }
	    public float Pitch { get; set; }
	    public bool Playing { get; }
	    public bool Paused { get; }
	    public AudioService.Category Category { get; set; }

		#region Disposal
		/// <summary>
		/// Shared by the Dispose and IsDisposed implementations of both interfaces. Disposing
		/// through either IAudioPlayer or IAudioPlayerInternal therefore makes IsDisposed true
		/// through both.
		/// </summary>
		private bool _IsDisposed;

		void IAudioPlayer.Play()
	    {
		    
	    }

	    void IAudioPlayerInternal.Stop()
	    {
		    
	    }

	    void IAudioPlayerInternal.Pause()
	    {
		    
	    }

	    void IAudioPlayerInternal.Resume()
	    {
		    
	    }

	    void IAudioPlayerInternal.SetFade(float target, TimeSpan timeInSec)
	    {
		    
	    }

	    void IAudioPlayerInternal.Dispose()
	    {
		    _IsDisposed = true;
	    }

	    bool IAudioPlayerInternal.IsDisposed()
	    {
		    return _IsDisposed;
	    }

		#endregion

        public void SetRequireUpdate()
        {
        }

        #endregion

        public void Update(TimeSpan timeSinceLastUpdate)
        {
        }

		 void IAudioPlayerInternal.Play()
        {
        }

        void IAudioPlayer.Stop()
        {
        }

        void IAudioPlayer.Pause()
        {
        }

        void IAudioPlayer.Resume()
        {
        }

        #region Dummies

        void IAudioPlayer.SetFade(float target, TimeSpan timeInSec)
        {
        }

        void IAudioPlayer.Dispose()
        {
            _IsDisposed = true;
        }

        bool IAudioPlayer.IsDisposed()
        {
            return _IsDisposed;
        }

        #endregion

        

    }
}
