/*
 * Makes the heist countdown UI visible on entry, registers this state as its listener and starts
 * it. When the countdown reports completion, the state marks itself ended and hides the UI. On
 * exit the countdown is reset and the listener removed.
 */
using Core.Interfaces.Core;
using Core.Interfaces.Heist.UI.CountDown;

namespace HeistCore.States.Heist
{
    /// <inheritdoc cref="IHFUICountDownListener" />
    // ReSharper disable once InconsistentNaming
    public class HSCountDownStart : HeistState, IHFUICountDownListener
    {
        private IHFUICountDown _CountDown;

        /// <inheritdoc />
        public HSCountDownStart( string name ) : base( name )
        {
        }

        /// <inheritdoc />
        protected override void OnEnter()
        {
            base.OnEnter();
            _CountDown = GetUIComponent<IHFUICountDown>();
            _CountDown.Visible = true;
            _CountDown.RegisterListener( this );
            _CountDown.Start(0);
        }

        /// <inheritdoc />
        public void CountDownComplete()
        {
            // The UI is hidden here, on completion, while OnExit only resets it and unhooks the
            // listener.
            EndState = true;
            _CountDown.Visible = false;
        }

        /// <inheritdoc />
        protected override void OnExit()
        {
            base.OnExit();
            _CountDown.Reset();
            _CountDown.DeregisterListener( this );
        }
    }
}
