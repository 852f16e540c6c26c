/*
 * Wraps a child Button so that each press briefly tints its lit sprite with an HSV shader and then
 * notifies the registered listeners. The constructor reads the shader offset and the starting
 * button state from the package and hooks the press handler. SetActive switches both input and the
 * displayed state. Each press cancels any pending flash reset before scheduling a new one, so only
 * the latest press decides when the tint is removed.
 */
using HF12.Stage4.Interfaces;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Events;
using Kraken.Core.Graphics.Shaders;
using Kraken.Core.GameLogic;
using Kraken.Core.Input;
using System;
using System.Collections.Generic;
using System.Linq;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Graphics.Glide;

namespace HF12.Stage4.Objects
{
    [ObjectTag("HF12AccelerateButton")]
    public class HF12AccelearateButton : CustomObject, IAccelerateButton
    {
        /// <summary>
        /// Callback group key made from this object's name, so cancelling it touches only this
        /// button's pending flash reset.
        /// </summary>
        private readonly string FLASH_CALLBACKS;
        private readonly List<IAccelerateButtonListener> _Listeners = new List<IAccelerateButtonListener>();
        private readonly Button _Button;

        private readonly Sprite _LitSprite;
        private readonly HsvShader _FlashShader = new HsvShader();

        private readonly Tweener _Tweener = new Tweener();

        [PackageData(Alias = new string[] { "FlashDuration" })]
        private float _FlashDuration;

        public HF12AccelearateButton(ParsedPackage package)
            : base(package, true, false) 
        {
            this.FLASH_CALLBACKS = this.Name + "_FlashCallbacks";
            this._Button = this.Get<Button>();
            this._LitSprite = this._Button.GetSprite(Button.ButtonSprites.LIT);
            this._FlashShader.HSVOffset = this.GetValue<OpenTK.Vector3>("ShaderOffset");
            this._Button.State = this.GetValue<Button.ButtonState>("ButtonInitialState");

            this._Button.OnPress += _Button_OnPress;
        }
        public void SetActive(bool active)
        {
            this._Button.InputEnabled = active;
            // An inactive button both ignores input and shows the INACTIVE state, and an active
            // one shows ON.
            this._Button.State = active ? Button.ButtonState.ON : Button.ButtonState.INACTIVE;
        }

        private void _Button_OnPress(ClickableObject obj)
        {
            // Cancelling first makes rapid presses restart the timer; otherwise an earlier reset
            // would strip the shader before the new flash had lasted _FlashDuration.
            TimedCallbackManager.CancelGroup(this.FLASH_CALLBACKS);

            // The shader is cleared and then set again, so every press reapplies it even while a
            // flash is still showing.
            this._LitSprite.SetCustomShader(null);
            this._LitSprite.SetCustomShader(this._FlashShader);

            new TimedCallback(TimeSpan.FromSeconds(this._FlashDuration),
                () => this._LitSprite.SetCustomShader(null),
                this.FLASH_CALLBACKS);

            // Walking backwards lets a listener deregister itself inside its callback without the
            // loop skipping another listener.
            for (var i = this._Listeners.Count - 1; i >= 0; i--)
                this._Listeners[i].OnAcceleratePressed(this);
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            return;
        }

        public void RegisterListener(IAccelerateButtonListener listener)
        {
            // Registration is idempotent, so a listener added twice is still called only once per
            // press.
            if (!this._Listeners.Contains(listener))
                this._Listeners.Add(listener);
        }
        public void DeregisterListener(IAccelerateButtonListener listener)
        {
            if (this._Listeners.Contains(listener))
                this._Listeners.Remove(listener);
        }
    }
}
