/*
 * Plays a one-shot spark effect when its button is released. It plays a sound, starts the particle
 * system, tints the button and flashes it back toward white. Timed callbacks then stop emission
 * after one particle lifetime and re-enable the button after a cooldown. The button stays disabled
 * from the press until the cooldown ends, so the effects cannot overlap. Dispose cancels any
 * callbacks still pending.
 */
using System;
using Core.Common.Helper;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Core.Input;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Events;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites.Effects;
using Kraken.Core.Input;
using Kraken.Core.GameLogic;

namespace T01.Objects.Ambients
{
    [ObjectTag("T01ElectricBox")]
    public sealed class ElectricalBox : CustomObject, IEnable
    {
        private readonly Tweener _Tweener = new Tweener(true);

        private readonly Button _ElectricalSparkButton;
        private readonly CpuParticleSystem _ElectricalParticleSystem;
        private readonly ISoundEffect _SparkSound;

        private readonly Colour _SparkColour;
        private readonly TimeSpan _Cooldown;
        private readonly float _FlashDuration;
        private readonly float _FlashSpeed;

        public ElectricalBox(ParsedPackage package) : base(package, true, true)
        {
            // Takes the first Button, particle system and sound effect among the children;
            // OnSparkButton uses all three, so the layout must provide them.
            _ElectricalSparkButton = Get<Button>();
            _ElectricalParticleSystem = Get<CpuParticleSystem>();
            _ElectricalSparkButton.OnRelease += OnSparkButton;

            _SparkSound = Get<ISoundEffect>();
            _SparkColour = GetValue<Colour>("SparkColour");

            // CooldownTime is in seconds, so 2.5 gives a 2500 ms cooldown.
            _Cooldown = TimeSpan.FromSeconds(GetValue<float>("CooldownTime"));
            _FlashDuration = GetValue<float>("FlashDuration");
            _FlashSpeed = GetValue<float>("FlashSpeed");
        }

        private void OnSparkButton(ClickableObject obj)
        {
            // Input goes off first, so repeated releases cannot stack sounds, particles or
            // callbacks before the cooldown ends.
            _ElectricalSparkButton.InputEnabled = false;

            // Spark sound effect & particle system
            _SparkSound.Play();
            _ElectricalParticleSystem.Emitting = true;
            _ElectricalParticleSystem.Visible = true;

            // Spark colour and flash effect
           _ElectricalSparkButton.Colour = _SparkColour;
            // The colour was just set to the spark colour, so this flash tween toward white starts
            // from it.
            _Tweener.Tween(_ElectricalSparkButton, 
                new {Colour = Colour.White },
                0f,0f,
                true).Flash(_FlashDuration, _FlashSpeed);


            // Stop emitting after one particle lifetime
            new TimedCallback(
                TimeSpan.FromSeconds(_ElectricalParticleSystem.ParticleAge),
                () => _ElectricalParticleSystem.Emitting = false,
                "T01ElectricBox");

            // Cooldown
            new TimedCallback(
                _Cooldown,
                () => _ElectricalSparkButton.InputEnabled = true,
                "T01ElectricBox");
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {

        }

        /// <summary>
        /// The spark button is what is used to animate
        /// </summary>
        /// <param name="toEnable"></param>
        public void SetEnabled(bool toEnable)
        {
            _ElectricalSparkButton.InputEnabled = toEnable;
        }

        public override void Dispose()
        {
            base.Dispose();
            _Tweener.Dispose();
            // Uses the same group name as the callbacks in OnSparkButton, so none of them fires
            // after disposal.
            TimedCallbackManager.CancelGroup("T01ElectricBox");
        }
    }
}
