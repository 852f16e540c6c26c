/*
 * Drives an on-screen alarm made of a sound effect and a set of sprites taken from the object's
 * package. The constructor sizes the sprites to the screen. Start plays the sound and makes every
 * sprite pulse in alpha, and Stop stops the sound and fades the sprites out. IsPlaying reports a
 * flag that only Start and Stop change.
 */
using System;
using System.Collections.Generic;
using HeistCore.Interfaces.Alarm;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic;
using Core.Interfaces.Core.Audio;
using Kraken.Core.Events;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using OpenTK;

namespace HF06.Stage1.Objects
{
  [ObjectTag("HF06Alarm")]
  public class HF06Alarm : CustomObject, IAlarm {
    
    private readonly List<Sprite> _AlarmSprites;
    private readonly ISoundEffect _AlarmSound;

    public HF06Alarm(ParsedPackage package) : base(package, true, false) {
      _AlarmSound = Get<ISoundEffect>();

      _AlarmSprites = GetAll<Sprite>();
      foreach (Sprite alarmSprite in _AlarmSprites) {
        if (alarmSprite.Name.EndsWith("LeftAlarm")) {
          // Setting ScaleY to the screen container's height stretches this strip to the screen's
          // height rather than by a fixed factor.
          alarmSprite.ScaleY = Container.GetContainerByName("ScreenContainer").Height;
        }
        else if (alarmSprite.Name.EndsWith("RightAlarm")) {
          // A ScaleX of -1 mirrors the right-hand strip horizontally so it faces the left one.
          alarmSprite.ScaleX = -1;
          alarmSprite.ScaleY = Container.GetContainerByName("ScreenContainer").Height;
        }
      }
    }


    private readonly Tweener _Tweener = new Tweener(true);
    private bool _Playing;
    
    public void Start() { 
      _Playing = true;
      _AlarmSound.Play();
      foreach (Sprite alarmSprite in _AlarmSprites) {
        // Repeat plus Reflect runs the alpha tween to 1 over half a second and back again,
        // endlessly, so the sprite keeps pulsing until Stop cancels it.
        _Tweener.Tween(alarmSprite, new {Alpha = 1f}, .5f).Repeat().Reflect();  
        alarmSprite.Visible = true;
      }
    }

    public void Stop() { 
      _Playing = false;
      _AlarmSound.Stop();
      foreach (Sprite alarmSprite in _AlarmSprites) {
        // The repeating pulse tween is cancelled first so it cannot fight the fade to zero alpha
        // that follows.
        _Tweener.TargetCancel(alarmSprite);
        _Tweener.Tween(alarmSprite, new {Alpha = 0f}, .5f).OnComplete(() => alarmSprite.Visible = false);
      }
    }

    /// <summary>
    /// This returns the flag kept by Start and Stop, not the state of the sound itself.
    /// </summary>
    public bool IsPlaying() {
      return _Playing;
    }

    public override void Update(TimeSpan timeSinceLastUpdate) {
      
    }

    public override void Dispose() {
      base.Dispose();
      _AlarmSprites.Clear();
      _Tweener.Dispose();
    }
  }
}
