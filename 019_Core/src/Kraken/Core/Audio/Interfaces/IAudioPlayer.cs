/*
 * Declares the audio player contract. The public interface covers data, volume, pitch, looping,
 * category, play, stop, pause, resume and fades. The internal one adds a settable assigned
 * channel, a per-tick Update and SetRequireUpdate.
 */
using System;

namespace Kraken.Core.Audio.Interfaces
{
    public interface IAudioPlayer
    {
        AudioData Data { get; set; }
        bool DisposeOnComplete { get; set; }
        AudioService.Channels Channel { get; }
        float Volume { get; set; }
        bool Complete { get; set; }
        bool Looping { get; set; }
        float Pitch { get; set; }
        bool Playing { get; }
        bool Paused { get; }
        AudioService.Category Category { get; set; }
        void Play();
        void Stop();
        void Pause();
        void Resume();
        void SetFade(float target, TimeSpan timeInSec);
        void Dispose();
        bool IsDisposed();
    }

    internal interface IAudioPlayerInternal : IAudioPlayer
    {
        /// <summary>
        /// Members marked new are separate from those of IAudioPlayer. A class that implements one
        /// of them explicitly must also implement its base counterpart, or calls through the two
        /// interfaces reach different code.
        /// </summary>
        new AudioData Data { get; set; }
        new bool DisposeOnComplete { get; set; }
        new AudioService.Channels Channel { get; }
        AudioService.Channels AssignedChannel { get; set; }
        new float Volume { get; set; }
        new bool Complete { get; set; }
        new bool Looping { get; set; }
        new float Pitch { get; set; }
        new bool Playing { get; }
        new bool Paused { get; }
        new AudioService.Category Category { get; set; }
        new void Play();
        new void Stop();
        new void Pause();
        new void Resume();
        new void Update(TimeSpan timeSinceLastUpdate);
        new void SetFade(float target, TimeSpan timeInSec);
        void SetRequireUpdate();
        new void Dispose();
        new bool IsDisposed();
    }
}
