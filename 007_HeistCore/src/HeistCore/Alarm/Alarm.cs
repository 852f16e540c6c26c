/*
 * Runs an on-screen alarm: the constructor gathers the package's sound effect and sprites,
 * stretching those whose names end in LeftAlarm or RightAlarm to the ScreenContainer height and
 * mirroring the right one. Start plays the sound and shows every sprite with an alpha tween, while
 * Stop stops the sound and fades each sprite out, hiding it when the fade ends. _Playing records
 * which of the two ran last, and IsPlaying returns it. Dispose also disposes the shared tweener.
 */
using System;
using System.Collections.Generic;
using Core.Interfaces.Core.Audio;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using HeistCore.Interfaces.Alarm;
using Kraken.Core.Layout;

namespace HeistCore.Alarm
{
    [ObjectTag("Alarm")]
    public class Alarm : CustomObject, IAlarm
    {
        private readonly List<Sprite> _AlarmSprites = new List<Sprite>();
        private readonly Core.Interfaces.Core.Audio.ISoundEffect _AlarmSound;
        private readonly Tweener _Tweener = new Tweener();
        private bool _Playing;

        public Alarm(ParsedPackage package) : base(package)
        {
            _AlarmSound = Get<ISoundEffect>();
            _AlarmSprites = GetAll<Sprite>();
            foreach (var sprite in _AlarmSprites)
                if (sprite.Name.EndsWith("LeftAlarm"))
                    sprite.ScaleY = Container.GetContainerByName("ScreenContainer").Height;
                else if (sprite.Name.EndsWith("RightAlarm"))
                {
                    sprite.ScaleX = -1;
                    sprite.ScaleY = Container.GetContainerByName("ScreenContainer").Height;
                }
        }

        public void Start()
        {
            _Playing = true;
            _AlarmSound.Play();
            _AlarmSprites.ForEach(sprite =>
            {
                // Repeat(-1) with Reflect keeps the alpha swinging back and forth toward 1 in
                // 0.5-second legs until Stop cancels it.
                _Tweener.Tween(sprite, new {Alpha = 1f}, 0.5f).Repeat(-1).Reflect();
                sprite.Visible = true;
            });
        }

        public void Stop()
        {
            _Playing = false;
            _AlarmSound.Stop();
            foreach (var sprite in _AlarmSprites)
            {
                // The endless pulse from Start is cancelled before the fade-out, so the two tweens
                // never drive Alpha at the same time.
                _Tweener.TargetCancel(sprite);
                _Tweener.Tween(sprite, new {Alpha = 0f}, 0.5f).OnComplete(() =>
                {
                    sprite.Visible = false;
                });
            }
        }

        public bool IsPlaying()
        {
            return _Playing;
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        public override void Dispose()
        {
            base.Dispose();
            _AlarmSprites.Clear();
            _Tweener.Dispose();
        }
    }
}
