/*
 * Flashes a red and a blue light sprite in opposite alpha directions and plays a siren sound while
 * active. SetActive starts or stops lights and sound together, while SetIdleAudioActive switches
 * only the sound. Reset stops everything and puts the lights back at their starting alphas.
 */
using Core.Interfaces.Core.Audio;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using System;
using Kraken.Core.Graphics.Glide;

namespace HF12.Stage4.Objects
{
    [ObjectTag("HF12CopCarSiren")]
    public class HF12CopCarSiren : CustomObject
    {
        private readonly Sprite _BlueLight;
        private readonly Sprite _RedLight;

        private readonly ISoundEffect _SirenSfx;

        private readonly Tweener _Tweener = new Tweener();

        [PackageData(Alias = new string[] { "SirenDuration" })]
        private float _SirenDuration;
        [PackageData(Alias = new string[] { "MinAlpha" })]
        private float _MinAlpha;
        [PackageData(Alias = new string[] { "MaxAlpha" })]
        private float _MaxAlpha;

        public HF12CopCarSiren(ParsedPackage package)
            : base(package, true, false) 
        {
            this._BlueLight = this.Get<Sprite>(this.Name + "-BlueLight");
            this._RedLight = this.Get<Sprite>(this.Name + "-RedLight");
            this._SirenSfx = this.Get<ISoundEffect>(this.Name + "-Sfx");
        }

        public void SetActive(bool active)
        {
            if (active)
            {
                // Red tweens toward _MaxAlpha while blue tweens toward _MinAlpha over the same
                // duration, and both reflect. Starting from Reset's values (red at min, blue at
                // max), one light is bright while the other is dim.
                this._Tweener.Tween(this._RedLight, new { Alpha = this._MaxAlpha }, this._SirenDuration).Repeat().Reflect();
                this._Tweener.Tween(this._BlueLight, new { Alpha = this._MinAlpha }, this._SirenDuration).Repeat().Reflect();
                this._SirenSfx.Play();
            }
            else
            {
                // Cancelling leaves each light at whatever alpha it had reached, and only Reset
                // restores the starting values.
                this._Tweener.TargetCancel(this._RedLight);
                this._Tweener.TargetCancel(this._BlueLight);
                this._SirenSfx.Stop();
            }
        }

        public void SetIdleAudioActive(bool active)
        {
            // Affects only the sound, so the lights keep their current state.
            if (active)
                this._SirenSfx.Play();
            else
                this._SirenSfx.Stop();
        }

        public void Reset()
        {
            this._Tweener.TargetCancel(this._RedLight);
            this._Tweener.TargetCancel(this._BlueLight);

            this._RedLight.Alpha = this._MinAlpha;
            this._BlueLight.Alpha = this._MaxAlpha;

            this._SirenSfx.Stop();
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            return;
        }
    }
}
