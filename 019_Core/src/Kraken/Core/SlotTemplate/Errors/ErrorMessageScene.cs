/*
 * Shows an error background and message on top of the game and announces when the message appears
 * or goes away. In SGI and SGI_SIM modes, platform error events open the message at priority 10
 * and removal events close it; on desktop the E and R keys do the same on each update. Other code
 * can open a message at priority 0 with ShowErrorMessage. A lower-priority message cannot replace
 * a higher one until RemoveErrorMessage resets the priority.
 */
using Kraken.Core.Assets;
using Kraken.Core.Events;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using static Kraken.Core.SlotTemplate.Events.DefinedTemplateEvents;

using System;

namespace Kraken.Core.SlotTemplate.Errors
{
    public sealed class ErrorMessageScene : Scene
    {
        /// <summary>
        /// Computed once per process from a string hash. Listeners should read this field rather
        /// than store the number, as string hashes are not guaranteed to be stable between runs.
        /// </summary>
        public static readonly int DisableLockID = "ERROR_SCENE".GetHashCode();

        public bool Active { get; private set; }

        private readonly Sprite _ErrorBackground;
        private readonly TextPrinter _ErrorMessage;

        private int _CurrentMessagePriority;

        private ErrorMessageTheme _Theme;

        public ErrorMessageScene(ErrorMessageTheme theme) : base(nameof(ErrorMessageScene), false)
        {
            _Theme = theme;
            AddSprite(_ErrorBackground = _Theme.BackgroundSprite);
            AddSprite(_ErrorMessage = CreateErrorTextPrinter());

            switch (GameLogic.GameCore.CurrentGameMode)
            {
                case GameLogic.GameCore.GameMode.SGI:
                case GameLogic.GameCore.GameMode.SGI_SIM:
                {
                    EventsService.HookEvent(Defined.Ipub2.ErrorTriggered, EventErrorTriggered);
                    EventsService.HookEvent(Defined.Ipub2.ErrorRemoved, new EventsService.Event(EventErrorRemoved));
                    break;
                }
            }
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            if (GameLogic.GameCore.CurrentGameMode != GameLogic.GameCore.GameMode.DESKTOP)
                return;

            // E is checked first and returns, so pressing both keys in one frame only triggers an
            // error.
            if (Keyboard.IsKeyPressed(Keyboard.Key.E))
            {
                EventErrorTriggered("Keyboard Event Error Triggered");
                return;
            }
            if (Keyboard.IsKeyPressed(Keyboard.Key.R))
            {
                EventErrorRemoved(null);
                return;
            }
        }

        private TextPrinter CreateErrorTextPrinter()
        {
            Rect textRect = _Theme.TextBox;
            return new TextPrinter(int.MaxValue, _Theme.ErrorFont)
            {
                Text = "Error Message Test",
                TextContainer = new Container(null, null, textRect.Width, textRect.Height)
                { Position = new OpenTK.Vector2(textRect.X, textRect.Y) },
                TextAlign = TextPrinter.TextAlignment.CENTER,
                HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
                VerticalAlign = Sprite.VerticalAlignment.CENTER,
                Scale = 100
            };
        }

        /// <summary>
        /// The event data must be the message string.
        /// </summary>
        private void EventErrorTriggered(object data) => DisplayErrorMessage((string)data, 10);

        private void EventErrorRemoved(object data) => RemoveErrorMessage();

        private void DisplayErrorMessage(string errorMessage, int priority)
        {
            // Equal priority replaces: with a priority-10 message up, another priority-10 error
            // replaces it, while ShowErrorMessage at 0 is ignored until RemoveErrorMessage sets
            // the priority back to 0.
            if (_CurrentMessagePriority > priority)
                return;

            _CurrentMessagePriority = priority;

            _ErrorMessage.Text = errorMessage;
            _ErrorMessage.Visible = true;
            _ErrorBackground.Visible = true;

            Visible = true;
            Active = true;

            // The shown event carries DisableLockID and is queued through a zero-length
            // TimedCallback rather than triggered inline.
            new TimedCallback(TimeSpan.Zero, () => EventsService.TriggerEvent(ErrorEvents.ErrorMessageShown, DisableLockID));
        }

        /// <summary>
        /// Displays an error message on top of the stack, once closed send a Disable event with the DisableLockID to continue.
        /// </summary>
        public void ShowErrorMessage(string errorMessage) => DisplayErrorMessage(errorMessage, 0);

        /// <summary>
        /// Disables the Error Message Display and sends the EndError event to check the variables were stored and restores profile.
        /// </summary>
        public void RemoveErrorMessage()
        {
            // Resetting to 0 lets the next message be shown, whatever its priority.
            _CurrentMessagePriority = 0;

            _ErrorMessage.Text = "";
            _ErrorMessage.Visible = false;
            _ErrorBackground.Visible = false;

            Visible = false;
            Active = false;

            new TimedCallback(TimeSpan.Zero, () => EventsService.TriggerEvent(ErrorEvents.ErrorMessageRemoved, DisableLockID));
        }

        public override void Dispose()
        {
            // The text container built in CreateErrorTextPrinter is disposed explicitly before the
            // scene.
            _ErrorMessage.TextContainer.Dispose();
            base.Dispose();

            // Mirrors the constructor's mode switch, so only the hooks that were added get
            // removed.
            switch (GameLogic.GameCore.CurrentGameMode)
            {
                case GameLogic.GameCore.GameMode.SGI:
                case GameLogic.GameCore.GameMode.SGI_SIM:
                {
                    EventsService.UnHookEvent(Defined.Ipub2.ErrorTriggered, EventErrorTriggered);
                    EventsService.UnHookEvent(Defined.Ipub2.ErrorRemoved, new EventsService.Event(EventErrorRemoved));
                    break;
                }
            }
        }
    }
}
