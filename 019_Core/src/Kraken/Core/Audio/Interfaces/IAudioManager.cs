/*
 * Declares the audio manager contract. The public interface loads sound data, controls master,
 * category and mute volume, reserves channels and creates players. The internal extension adds
 * pack loading, player registration, channel pause and resume, and raw buffer calls that take and
 * return integer IDs.
 */
namespace Kraken.Core.Audio.Interfaces
{
    public interface IAudioManager
    {
        void Init();
        void LoadSound(string filePath);
        AudioData GetAudioData(string filePath);
        void SetMasterVolume(float vol);
        float GetMasterVolume();
        void SetMute(bool mute);
        void Update(System.TimeSpan timeSinceUpdate);
        void SetCategoryVolume(AudioService.Category cat, float mod);
        float GetCategoryVolume(AudioService.Category cat);
        void ReserveChannel(AudioService.Channels channel);
        void UnReserveChannel(AudioService.Channels channel);
        void Dispose();
        void PauseAllChannels(bool pause);
        bool AudioDataLoaded(string filePath);
        bool IsDisposed();
        /// <summary>
        /// Both overloads share the same defaults: the player does not start, may use any channel,
        /// has no completion callback, has a timeInSec of 10, disposes itself on completion and
        /// plays at volume 1. One overload takes loaded AudioData and the other takes a file path.
        /// </summary>
        IAudioPlayer CreateAudioPlayer(AudioData data, bool playOnStart = false, AudioService.Channels audioChannel = AudioService.Channels.CHANNEL_ANY, System.Action onComplete = null, float timeInSec = 10f, bool disposeOnComplete = true, float volume = 1);
        IAudioPlayer CreateAudioPlayer(string filepath, bool playOnStart = false, AudioService.Channels audioChannel = AudioService.Channels.CHANNEL_ANY, System.Action onComplete = null, float timeInSec = 10f, bool disposeOnComplete = true, float volume = 1);
    }

    internal interface IAudioManagerInternal : IAudioManager
    {
        void LoadPack(byte[] data, string filePath);
        bool RegisterAudioPlayer(IAudioPlayer audioPlayer);
        int GetSourceID(AudioService.Channels channel);
        void UnregisterAudioPlayer(IAudioPlayer audioPlayer, bool stopAudio = true);
        string GetDebugData();
        void DisposeAudioData(string filePath);
        void PauseChannels(object data);
        void ResumeChannels(object data);
        ///API calls
        int[] APIGenBuffers(int count);
        void APIBufferData(int bid, int format, byte[] buffer, int size, int freq);
        int APIGetBufferFrequency(int bufferID);
    }
}
