using System;
using Core.Common.Helper;
using Core.Common.Objects.PlayerAlert;
using Core.Interfaces;
using Core.Interfaces.Core.Animations;
using Core.Interfaces.Core.Data;
using Core.Interfaces.GameStructure;
using Core.Interfaces.Scenes;
using Core.Interfaces.Server;
using Core.Interfaces.UI.Popups;
using Core.Interfaces.UI.Popups.Listeners;
using Core.Resources;
using Kraken.Core;
using Kraken.Core.Events;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic;
using Kraken.Core.Layout;

namespace LobbyCore.Startup
{
    /// <summary>
    /// Scene that manages displaying alerts to the player, such as server disconnect notifications and update requests, including message text.
    /// </summary>
    public sealed class PlayerAlertScene : Scene, IServerWatcherListener, IPopupDismissedListener, IPlayerAlert, IServerFailureListener, IServerListener
    {
        /// <summary>
        /// All auto-hide timers share this group, so a new message or an explicit hide cancels any
        /// pending timeout.
        /// </summary>
        private const string ALERT_GROUP = "PlayerAlertCallbackGroup";

        private readonly ServerWatcher _Watcher;
        private readonly ITextBox      _TextBox;
        private readonly IPopup        _ConnectionPrompt;

        private bool _Dismissing = false;

        public PlayerAlertScene() : base("PlayerAlertScene", true, false)
        {
            _Watcher          = this.Get<ServerWatcher>("AlertServerWatcher");
            // Registered at construction so long-delay and reconnect events arrive from the start.
            _Watcher.RegisterListener(this); 

            _TextBox          = this.Get<ITextBox>("AlertTextBox");
            _ConnectionPrompt = this.Get<IPopup>("AlertConnectionPrompt");
        }

        /// <summary>
        /// Sets the service mediator object, required to monitor the server connection state.
        /// </summary>
        /// <param name="mediator">Service mediator containing the IServer object.</param>
        public void SetMediator(IMediator mediator)
        {
            // Must be called before the watcher and server notifications can work.
            _Watcher.SetMediator(mediator);
            mediator.GetService<IServer>().RegisterListener(this);
        }

        /// <summary>
        /// Displays a message to the player using the existing on-screen generic alert textbox popup.
        /// </summary>
        /// <param name="message">Text to be displayed. Do not use string Empty for this parameter, use the HideMessage function instead.</param>
        /// <param name="changeTime">Animation in time for the prompt appearing. Typically use TimeSpan.FromSeconds(0.2).</param>
        /// <param name="displayDuration">Time that the message will remain on screen before automatically disappearing. TimeSpan.Zero will disable the timeout.</param>
        public void DisplayMessage(string message, TimeSpan changeTime, TimeSpan displayDuration)
        {
            // Set while a message is shown and cleared again in HideMessage.
            _Watcher.ForcedShow = true;
            _TextBox.Visible        = true;

            // Cancels the previous message's timeout so it cannot hide this newer message early.
            TimedCallbackManager.CancelGroup(ALERT_GROUP);
            var duration = displayDuration;

            // The timeout starts only after the change animation finishes. For example, with
            // changeTime 0.2s and displayDuration 3s, hiding starts about 3.2s after this call and
            // then animates out over 200ms.
            _TextBox.ChangeText(message, changeTime, () => OnTextDisplayed(duration));
        }

        /// <summary>
        /// Triggered as soon as the text box has completed its animation.
        /// </summary>
        /// <param name="displayDuration">Timeout value for the message, provided by the DisplayMessage function.</param>
        private void OnTextDisplayed(TimeSpan displayDuration)
        {
            // If the callback duration is zero or less, ignore it
            if (displayDuration <= TimeSpan.Zero)
                return;

            // Create a timed countdown callback that will hide the text once the desired display duration has ended 
            // The group limits this countdown to this certain situation so values can be overwritten by subsequent messages
            TimedCallback _prompt_hider = new TimedCallback(displayDuration,
                                                            () => HideMessage(TimeSpan.FromMilliseconds(200)),
                                                            ALERT_GROUP);
        }

        /// <summary>
        /// Changes the currently displayed message to empty, hiding it.
        /// </summary>
        /// <param name="changeTime">Animation time for the change.</param>
        public void HideMessage(TimeSpan changeTime)
        {
            _Watcher.ForcedShow = false;

            //Cancel any active timeout for this message.
            TimedCallbackManager.CancelGroup(ALERT_GROUP);
            // Visibility is switched off only after the text has animated out.
            _TextBox.ChangeText(string.Empty, changeTime, OnMessageHide);
        }

        /// <summary>
        /// Deactivates the visibility of the textbox.
        /// </summary>
        private void OnMessageHide()
        {
            _TextBox.Visible = false;
        }

        /// <remarks>
        /// Do not need to implement this method, scene does not have any updating behavior.
        /// </remarks>
        public override void Update(TimeSpan timeSinceLastUpdate) { }

        #region IServerWatcherListener implementation

        /// <summary>
        /// Automatically display connection prompt if on long delay.
        /// </summary>
        public void OnLongDelay()
        {
            _ConnectionPrompt.Visible = true;
            // Reset so the reconnect after this long delay can dismiss the prompt again.
            _Dismissing               = false;
            _ConnectionPrompt.Display();
        }

        /// <summary>
        /// Dismiss the connection prompt once the connection is restored.
        /// </summary>
        public void OnReconnect()
        {
            // Ignore the event if the prompt is not showing or is already being dismissed, so
            // Dismiss runs only once per display.
            if (!_ConnectionPrompt.Visible || _Dismissing)
                return;

            _Dismissing = true;
            // Must clear the errors message bar message so it isn't resurrected later
            _TextBox.ChangeText(string.Empty, TimeSpan.FromSeconds(0.1), OnMessageHide);
            _ConnectionPrompt.Dismiss();
        }

        #endregion

        #region IPopupDismissedListener implementation

        /// <summary>
        /// Hide the connection prompt when it is removed.
        /// </summary>
        public void OnPopupDismissed(IPopup popup)
        {
            // Clears the state so the next OnLongDelay starts fresh. The popup argument is not
            // checked.
            _ConnectionPrompt.Visible = false;
            _Dismissing               = false;
        }

        #endregion

        public void OnServerFailed(IServer server, int failCode, string payload)
        {
        }
    }
}
