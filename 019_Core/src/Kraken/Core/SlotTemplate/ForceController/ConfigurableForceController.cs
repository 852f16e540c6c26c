/*
 * Runs a debug "forcer" panel that lets a tester pick force scenarios, then decides whether each
 * generated game round meets every active scenario. Init builds the buttons and hooks the game
 * round events. Pressing a button, or a key handled in Update, changes the active scenario list.
 * That change updates the combined category, the visible button list and the information text.
 * GameRoundValid is called once per attempted round. It counts attempts against a limit that
 * Restart clears. The round-state events decide when the Undo and Reset buttons accept input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kraken.Core.Assets;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using Kraken.Core.SlotTemplate.Constants;
using Kraken.Core.SlotTemplate.Events;
using Kraken.Core.SlotTemplate.ForceController.Buttons;
using Kraken.Core.SlotTemplate.Stats;
using OpenTK;
using OpenTK.Graphics;
using Keyboard = Kraken.Core.Input.Keyboard;

namespace Kraken.Core.SlotTemplate.ForceController
{
    public class ConfigurableForceController : GameObject
    {
        /// <summary>
        /// The ForcedClose button has to be pressed three times: the first press counts 0 to 1 and
        /// shows "-1", the second counts 1 to 2 and shows "-0", and the third fails the check and
        /// closes. UpdateForcerButtonList puts the count back to zero.
        /// </summary>
        private const int _ForceCloseMaxCountdown = 2;

        //UI Elements
        private Container _ForceInformationContainer;
        private TextPrinter _ForceInformation;
        /// <summary>
        /// Stays null until GameRoundValid has run, and Restart sets it back to null, so
        /// ForcingStarted means a search has begun since the last restart.
        /// </summary>
        private string _PreForcerText;

        private Container _ScrollableListContainer;
        private ScrollableList _ForceButtonScrollableList;

        public bool ForcingStarted => _PreForcerText != null;

        //Buttons
        public Button TopLeftActivatorButton { get; protected set; }

        //Forcers
        protected readonly List<ForceScenario> _RegisteredForceScenarios = new List<ForceScenario>();
        /// <summary>
        /// Kept in the order scenarios were switched on, so UndoForcer removes the one added last.
        /// </summary>
        private readonly List<ForceScenario> _ActiveForceScenarios = new List<ForceScenario>();

        private readonly List<ForceButton> _AllForceButtons = new List<ForceButton>();

        //State Variables
        private bool _ForcersShowing;
        /// <summary>
        /// Once this count reaches _ForcerAttemptMax, GameRoundValid stops checking scenarios and
        /// accepts every round.
        /// </summary>
        private long _ForcerAttemptCount;
        private readonly long _ForcerAttemptMax;

        private readonly Vector2 _ActivatorButtonPosition;
        private readonly Rect _ForcerScreenDetails;

        public bool ForcerActive => _ActiveForceScenarios.Count > 0;
        public string[] CurrentForcerNames => _ActiveForceScenarios.Select(s => s.ForcerName).ToArray();
        public bool InvertSelected { get; private set; }

        //Game State
        private bool _GameRoundCalculating;
        /// <summary>
        /// Starts true, so the Undo and Reset buttons are not held in the waiting state before any
        /// round event arrives.
        /// </summary>
        private bool _GameRoundFound = true;

        protected Sprite _GreyBackground;

        /// <summary>
        /// Built by adding the categories of all active scenarios with the + operator.
        /// UpdateForcerButtonList uses it to filter which scenarios are shown.
        /// </summary>
        private ForceCategory _CurrentCombinedCategory = ForceCategory.None;

        private int _ForceCloseCount;

        /// <summary>
        /// Index into _RegisteredForceScenarios that the number keys step through in Update.
        /// </summary>
        protected int _ForceManualIndex;

        /// <summary>
        /// RedoScenario is registered first, so it always sits at index 0 of the registered list.
        /// </summary>
        public ConfigurableForceController(Vector2 activatorButtonPosition, Rect forcerScreenDetails, long forcerAttemptMax = 1000000000)
            : base(true, false)
        {
            _ActivatorButtonPosition = activatorButtonPosition;
            _ForcerScreenDetails = forcerScreenDetails;
            _ForcerAttemptMax = forcerAttemptMax;

            RegisterScenario(new RedoScenario());
        }

        public void RegisterScenario(ForceScenario scenario)
        {
            // Scenarios must be registered before Init, because Init makes buttons only for the
            // scenarios in the list at that moment.
            if (_RegisteredForceScenarios.Contains(scenario))
                throw new Exception(scenario.ForcerName + " already exists as a ForcerName, ensure all forcer names are unique");
            _RegisteredForceScenarios.Add(scenario);
        }

        /// <summary>
        /// Call this once, after all registrations: it hooks four events, which Dispose unhooks,
        /// and it fills _AllForceButtons.
        /// </summary>
        public void Init()
        {
            Vector2 currentResolution = new Vector2(_ForcerScreenDetails.Width, _ForcerScreenDetails.Height);

            AddSprite(_GreyBackground = new Sprite(TextureManager.GetBlackPixel())
            {
                Z = LayoutOrders.GetZValue("ForcerFadeBg"),
                Size = _ForcerScreenDetails.Size(),
                Position = new Vector2(_ForcerScreenDetails.X, _ForcerScreenDetails.Y),
                Alpha = .5f,
                InputEnabled = true
            });

            // A transparent 250x100 sprite makes an invisible hit area at the given activator
            // position.
            TopLeftActivatorButton = new Button(int.MaxValue, new Sprite(TextureManager.GetTransparentPixel()) { Size = new Vector2(250, 100) })
            {
                InputEnabled = true,
                Position = _ActivatorButtonPosition
            };
            TopLeftActivatorButton.OnPress += topLeftButton =>
            {
                // Each press flips the panel between open and closed.
                _ForcersShowing = !_ForcersShowing;
                ToggleForcerActive(_ForcersShowing);
            };

            //Create UI Elements
            _ForceInformationContainer =
                new Container(uniqueName: "ForceInformationContainer", parentAnchor: Anchor.GetAnchorByName("ReelScreenContainerTL", true), width: 1920, height: 50);
            // Puts the information strip along the bottom of the forcer screen: its offset is the
            // screen height minus the strip's 50 height.
            _ForceInformationContainer.Offset = new Vector2(0, currentResolution.Y - _ForceInformationContainer.Height);

            _ForceInformation = new TextPrinter(LayoutOrders.GetZValue("ForcerInformation"), "Graphics/Fonts/Arial")
            {
                Visible = true,
                Text = "No Forcer Selected",
                TextAlign = TextPrinter.TextAlignment.RIGHT,
                VerticalAlign = Sprite.VerticalAlignment.BOTTOM,
                HorizontalAlign = Sprite.HorizontalAlignment.RIGHT,
                Position = new Vector2(1920, 2160),
                TextContainer = _ForceInformationContainer
            };

            var containersHeight = 50;
            // The list sits below a 50 top band and above the 50 information strip, so its height
            // is 1080 - 50 - 50 = 980.
            _ScrollableListContainer = new Container(uniqueName: "ForceScrollableListContainer",
                parentAnchor: Anchor.GetAnchorByName("ReelScreenContainerTL", true),
                width: 1500,
                height: new Vector2(1920f, 1080).Y - _ForceInformationContainer.Height - containersHeight,
                xOffset: 0, yOffset: containersHeight);

            EventsService.HookEvent(DefinedTemplateEvents.SlotEvents.GameRoundCalculating, GameRoundCalculating);
            EventsService.HookEvent(DefinedTemplateEvents.SlotEvents.GameRoundFound, GameRoundFound);
            EventsService.HookEvent(DefinedTemplateEvents.SlotEvents.GameRoundEnded, GameRoundFinished);
            EventsService.HookEvent(DefinedTemplateEvents.ForceEvents.ActiveForcersChanged, ActiveForcersChanged);

            // Scenario buttons go into _AllForceButtons before the setting buttons.
            // AddForceSettingButton counts only ForceSettingButtons, so these do not move the
            // settings column down.
            foreach (ForceScenario scenario in _RegisteredForceScenarios)
            {
                var forceButton = scenario.CreateForceButton();
                forceButton.OnPress += ForceButtonPressed;
                forceButton.InUse = false;
                _AllForceButtons.Add(forceButton);
            }

            CreateSettingsButtons();
        }

        private void CreateSettingsButtons()
        {
            // Undo and Reset start InUse. UpdateForcerSettingsButtons sets InUse to the opposite
            // of availability, so InUse marks them as unavailable.
            AddForceSettingButton("UndoForcer", UndoForcer).InUse = true;
            AddForceSettingButton("ResetForcer", ResetForcer).InUse = true;
            // These callbacks copy the button's InUse state into the global configurables.
            AddForceSettingButton("PayStake", b => GameConfigurables.Paystake = b.InUse);
            AddForceSettingButton("ForcedAutoplay", b => GameConfigurables.ForcedAutoplay = b.InUse);
            // InUse is cleared again after the call, so this button acts as a one-shot action
            // instead of a toggle.
            AddForceSettingButton("ForceCredit", b =>
            {
                NativeGame.Connector.ForcedFreeGame();
                b.InUse = false;
            });
            AddForceSettingButton("ForcedClose", (b) =>
            {
                // Post-increment compares the old count, so the button only calls
                // ImmediateForceClose when the old count has already reached the maximum.
                if (_ForceCloseCount++ < _ForceCloseMaxCountdown)
                {
                    b.InUse = false;
                    b.DisplayName = $"{b.Name}-{(_ForceCloseMaxCountdown - _ForceCloseCount)}";
                    return;
                }

                ImmediateForceClose();
            });

            // Sets the Inverted flag that the next scenario pressed will take on. Scenarios that
            // are already active keep their flag.
            AddForceSettingButton("Invert", (s) =>
            {
                InvertSelected = !InvertSelected;
            });
        }

        /// <summary>
        /// Rebuilds the combined category from the active list, starting from None. When nothing is
        /// active the result is None and the list shows all usable scenarios again.
        /// </summary>
        private void SaveCategoryCombination()
        {
            var originalCategory = _CurrentCombinedCategory;

            _CurrentCombinedCategory = ForceCategory.None;
            foreach (var activeScenario in _ActiveForceScenarios)
            {
                var registeredScenario = _RegisteredForceScenarios.Find(f => f.ForcerName.Equals(activeScenario.ForcerName));
                _CurrentCombinedCategory += registeredScenario.ForceCategory;
            }

            // The button list is rebuilt only when the combined category has changed, which avoids
            // a dispose and recreate on every toggle.
            if (originalCategory == _CurrentCombinedCategory) return;

            UpdateForcerButtonList();
        }

        /// <summary>
        /// The scroll list is disposed on every toggle and rebuilt only when the panel opens, so
        /// while the panel is closed the list is null.
        /// </summary>
        private void ToggleForcerActive(bool forcerShowing)
        {
            _ForceButtonScrollableList?.Dispose();
            _ForceButtonScrollableList = null;

            var currentActiveForcers = _ActiveForceScenarios.Select(s => s.ForcerName).ToArray();

            foreach (var button in _AllForceButtons)
            {
                if (forcerShowing)
                    button.ForcerOpen(currentActiveForcers);
                else
                    button.ForcerClosed(currentActiveForcers);
            }

            if (forcerShowing)
            {
                UpdateForcerButtonList();
                UpdateForcerSettingsButtons(_ActiveForceScenarios);
            }

            _GreyBackground.Visible = forcerShowing;
        }

        /// <summary>
        /// Matches active scenarios to scenario buttons by name in activation order. The last match
        /// is the scenario switched on most recently, and that one is removed.
        /// </summary>
        private void UndoForcer(ForceSettingButton obj)
        {
            var forceButtons = new List<ForceButton>();

            foreach (var activeForceScenario in _ActiveForceScenarios)
            {
                forceButtons.AddRange(
                    _AllForceButtons
                        .OfType<ForceScenarioButton>()
                        .Where(forceButton => forceButton.Name.Equals(activeForceScenario.ForcerName)));
            }

            var button = forceButtons.Count > 0 ? forceButtons.Last() : null;


            // Nothing is active, so there is nothing to undo.
            if (button == null) return;

            var forceScenario = _RegisteredForceScenarios.First(a => a.ForcerName.Equals(button.Name));

            _ActiveForceScenarios.Remove(forceScenario);
            SaveCategoryCombination();

            RecalculateForcerText();

            UpdateForcerSettingsButtons(_ActiveForceScenarios);

            // The button's InUse is cleared last, after the list and text are refreshed, so the
            // button shows it is deselected.
            button.InUse = false;
        }

        /// <summary>
        /// Unlike ForceButtonPressed, this raises no ActiveForcersChanged event. The settings
        /// buttons are updated directly instead.
        /// </summary>
        private void ResetForcer(ForceSettingButton obj)
        {
            _ActiveForceScenarios.Clear();
            SaveCategoryCombination();
            RecalculateForcerText();
            UpdateForcerSettingsButtons(_ActiveForceScenarios);
        }

        protected virtual void ImmediateForceClose()
        {
            NativeGame.Connector.ForceExit();
        }

        /// <summary>
        /// Setting buttons stack down the right edge of the reel container. With width W and n
        /// setting buttons already added, the offset is (W - 175, 150n + 75), so the first is at y
        /// 75 and the second at y 225.
        /// </summary>
        private ForceSettingButton AddForceSettingButton(string name, Action<ForceSettingButton> settingToggle)
        {
            var buttonSize = new Vector2(350, 150);
            var container = Container.GetContainerByName("ReelScreenContainer");

            var forceButtonCount = _AllForceButtons.OfType<ForceSettingButton>().Count();
            var forceSettingButton = new ForceSettingButton(name, buttonSize, settingToggle)
            {
                ParentAnchor = container.TopLeftAnchor,
                Offset = new Vector2(container.Width, buttonSize.Y * forceButtonCount) + new Vector2(-buttonSize.X / 2, buttonSize.Y / 2),
                Visible = false,
                InputEnabled = false

            };

            _AllForceButtons.Add(forceSettingButton);
            return forceSettingButton;
        }

        /// <summary>
        /// Sets the information text and returns it. GameRoundValid keeps the return value as
        /// _PreForcerText. Two active scenarios A and B give "A + B", using each scenario's
        /// ToString.
        /// </summary>
        private string RecalculateForcerText()
        {
            _ForceInformation.Text = "";

            if (_ActiveForceScenarios.Count == 0) return _ForceInformation.Text = "No Available Forcer";

            if (_ActiveForceScenarios.Count == 1)
                return _ForceInformation.Text = _ActiveForceScenarios.First().ToString();

            for (int i = 0; i < _ActiveForceScenarios.Count; i++)
                _ForceInformation.Text += string.Format("{0}{1}", _ActiveForceScenarios[i], (i == _ActiveForceScenarios.Count - 1) ? "" : " + ");

            return _ForceInformation.Text;
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            // Left shift flips invert mode and keeps the Invert button's InUse in step with it.
            if (Keyboard.IsKeyPressed(Keyboard.Key.SHIFT_LEFT))
            {
                var invertButton = _AllForceButtons.FirstOrDefault(s => s.Name.Equals("Invert"));

                if (invertButton != null)
                    invertButton.InUse = InvertSelected = !InvertSelected;
            }

            bool refresh = false;
            // Key 1 steps back and key 2 steps forward through the registered scenarios, wrapping
            // at both ends and skipping any whose CanUse is false.
            if (Keyboard.IsKeyPressed(Keyboard.Key.NUMBER1) || Keyboard.IsKeyPressed(Keyboard.Key.NUMBER2))
            {
                var direction = (Keyboard.IsKeyPressed(Keyboard.Key.NUMBER1)) ? -1 : 1;

                var manualIndex = _ForceManualIndex;
                do
                {
                    manualIndex += direction;
                    // Stepping back from 0 with 4 registered gives -1, which becomes 3. Stepping
                    // forward from 3 gives 4, and 4 % 4 = 0.
                    if (manualIndex < 0)
                        manualIndex = _RegisteredForceScenarios.Count - 1;

                    manualIndex %= _RegisteredForceScenarios.Count;
                } while (!_RegisteredForceScenarios[manualIndex].CanUse);

                _ForceManualIndex = manualIndex;

                refresh = true;
            }

            if (Keyboard.IsKeyPressed(Keyboard.Key.NUMBER0))
            {
                ResetForcer(null);
                // Reset cancels any selection made by the number keys in the same frame, so the
                // last step in this method does not apply it again.
                refresh = false;
            }

            if (Keyboard.IsKeyPressed(Keyboard.Key.A))
            {
                var button = _AllForceButtons.FirstOrDefault(s => s.Name.Equals("ForcedAutoplay"));
                if (button != null)
                    button.InUse = GameConfigurables.ForcedAutoplay = !GameConfigurables.ForcedAutoplay;
            }
            if (Keyboard.IsKeyPressed(Keyboard.Key.P))
            {
                var button = _AllForceButtons.FirstOrDefault(s => s.Name.Equals("PayStake"));
                if (button != null)
                    button.InUse = GameConfigurables.Paystake = !GameConfigurables.Paystake;
            }

            if (Keyboard.IsKeyPressed(Keyboard.Key.BACK_SPACE))
            {
                UndoForcer(null);
                refresh = false;
            }

            if (!refresh) return;

            // Clamps the index in case the registered list changed size since it was last set.
            if (_ForceManualIndex < 0) _ForceManualIndex = _RegisteredForceScenarios.Count - 1;
            if (_ForceManualIndex > _RegisteredForceScenarios.Count - 1) _ForceManualIndex = 0;

            // Clears every active scenario and then presses the button of the chosen scenario, so
            // the keyboard always leaves just that one selected.
            ResetForcer(null);
            ForceButtonPressed(_AllForceButtons
                .OfType<ForceScenarioButton>()
                .First(s => s.Name.Equals(_RegisteredForceScenarios[_ForceManualIndex].ForcerName)));
        }

        /// <summary>
        /// Each call counts one attempt. The round is valid only if every active scenario applies
        /// to the stats, with the result flipped for inverted scenarios. Checking stops at the
        /// first failure.
        /// </summary>
        public bool GameRoundValid(ISlotGameStats statsObj)
        {
            bool valid = true;

            _ForcerAttemptCount++;
            _PreForcerText = RecalculateForcerText();

            if (_ForcerAttemptCount < _ForcerAttemptMax)
            {
                foreach (var forceS in _ActiveForceScenarios)
                {
                    // Active scenarios are found again in the registered list by equality. One
                    // that is not registered is skipped and does not fail the round.
                    var scenario = _RegisteredForceScenarios.FirstOrDefault(s => s.Equals(forceS));
                    if (scenario == null)
                        continue;

                    bool applied = scenario.ApplyScenario(statsObj);

                    if (scenario.Inverted) applied = !applied;

                    if (!applied)
                    {
                        valid = false;
                        break;
                    }
                }
            }

            // With ForcerOverride the text shows a searching or found status. Otherwise it shows
            // the attempt count, for example "A ( 42 )".
            _ForceInformation.Text = GameConstants.ForcerOverride ? _PreForcerText + " - ( " + ((!valid) ? "Searching " + SkippedDots() : "Found!") + " )" : $"{_PreForcerText} ( {_ForcerAttemptCount} )";

            return valid;
        }

        /// <summary>
        /// The dot count cycles from 0 to 4 once every 10000 attempts. At count 29999, 30000 /
        /// 10000 = 3, so 3 dots show. At count 49999 the result is 5 % 5 = 0, so no dots show.
        /// </summary>
        private string SkippedDots()
        {
            var dots = "";
            const float divider = 10000f;
            const int maxDots = 5;
            var dotsCount = (int)((_ForcerAttemptCount + 1) / divider % maxDots);
            for (int j = 0; j < dotsCount; j++)
                dots += ".";
            return dots;
        }

        /// <summary>
        /// Puts the attempt count back to zero and clears _PreForcerText, so ForcingStarted becomes
        /// false and the attempt limit applies again from the start.
        /// </summary>
        public void Restart()
        {
            _ForcerAttemptCount = 0;
            _PreForcerText = null;
            RecalculateForcerText();
        }

        /// <summary>
        /// Disposes and recreates the scroll list, then decides, for each scenario button, whether
        /// it is shown, whether it accepts input and whether it is marked InUse.
        /// </summary>
        private void UpdateForcerButtonList()
        {
            _ForceCloseCount = 0;

            _ForceButtonScrollableList?.Dispose();
            _ForceButtonScrollableList = new ScrollableList(
                parentAnchor: _ScrollableListContainer.TopLeftAnchor,
                width: _ScrollableListContainer.Width,
                height: _ScrollableListContainer.Height,
                containerPrefix: "ConfigForcer_",
                clipToList: true)
            {
                VerticalLock = false
            };

            var forceSettingButtons = _AllForceButtons
                .OfType<ForceScenarioButton>();

            List<ForceScenario> currentlyVisibleScenarios;
            // With no category active, only scenarios whose CanUse is true are listed. Otherwise a
            // scenario is listed when its category and the combined one contain each other in
            // either direction, and CanUse is not checked.
            if (_CurrentCombinedCategory == ForceCategory.None)
            {
                currentlyVisibleScenarios = _RegisteredForceScenarios.Where(s => s.CanUse).ToList();
            }
            else
            {
                currentlyVisibleScenarios = new List<ForceScenario>();
                foreach (var registeredScenario in _RegisteredForceScenarios)
                {
                    if (!(_CurrentCombinedCategory.Contains(registeredScenario.ForceCategory) || registeredScenario.ForceCategory.Contains(_CurrentCombinedCategory))) continue;

                    currentlyVisibleScenarios.Add(registeredScenario);
                }
            }

            foreach (var button in forceSettingButtons)
            {
                var match = currentlyVisibleScenarios.Any(s => s.ForcerName.Equals(button.Name));
                // A matching button is visible only while the panel is open. It still gets a list
                // container when the panel is closed.
                button.Visible = match && _ForcersShowing;
                button.InputEnabled = button.Visible;
                button.InUse = _ActiveForceScenarios.Any(a => a.ForcerName.Equals(button.Name));

                if (match)
                {
                    button.ClipperBounds = _ForceButtonScrollableList.GetClipperBounds();
                    // The first container is offset by half the sprite height, and each later one
                    // by the full height plus 50 of spacing.
                    var height = _ForceButtonScrollableList.Containers.Count == 0
                        ? button.CurrentSprite.Height / 2
                        : button.CurrentSprite.Height + 50;

                    _ForceButtonScrollableList.CreateContainer(
                        new List<ForceButton>() { button },
                        new Vector2(button.CurrentSprite.Width / 2, height));
                }
            }
        }

        /// <summary>
        /// Flips the button's InUse state and adds or removes the scenario to match. The scenario
        /// takes on the current invert mode each time it is pressed.
        /// </summary>
        private void ForceButtonPressed(ClickableObject button)
        {
            var forceButton = (ForceButton)button;
            forceButton.InUse = !forceButton.InUse;

            var forceScenario =
                _RegisteredForceScenarios.First(
                    s => s.ForcerName.Equals(((ForceButton)forceButton).Name));
            forceScenario.Inverted = InvertSelected;

            if (!forceButton.InUse)
                _ActiveForceScenarios.Remove(forceScenario);
            else
                _ActiveForceScenarios.Add(forceScenario);

            // SaveCategoryCombination may already have rebuilt the list. The call after it
            // rebuilds the list again, so InUse flags reflect the list just changed even when the
            // category stays the same.
            SaveCategoryCombination();
            UpdateForcerButtonList();
            RecalculateForcerText();

            // This instance handles the event in ActiveForcersChanged, which refreshes the Undo
            // and Reset buttons.
            EventsService.TriggerEvent(DefinedTemplateEvents.ForceEvents.ActiveForcersChanged, _ActiveForceScenarios);
        }

        /// <summary>
        /// A round has started calculating, so Undo and Reset stay disabled until GameRoundFound or
        /// GameRoundEnded is received.
        /// </summary>
        private void GameRoundCalculating(object obj)
        {
            _GameRoundCalculating = true;
            _GameRoundFound = false;
            UpdateForcerSettingsButtons(_ActiveForceScenarios);
        }

        private void GameRoundFound(object obj)
        {
            _GameRoundCalculating = false;
            _GameRoundFound = true;
            UpdateForcerSettingsButtons(_ActiveForceScenarios);
        }

        /// <summary>
        /// Both flags end false, which clears the waiting state just as GameRoundFound does.
        /// </summary>
        private void GameRoundFinished(object obj)
        {
            _GameRoundCalculating = false;
            _GameRoundFound = false;
            UpdateForcerSettingsButtons(_ActiveForceScenarios);
        }

        private void ActiveForcersChanged(object obj)
        {
            // The event payload must be a List<ForceScenario>; ForceButtonPressed sends the active
            // list.
            UpdateForcerSettingsButtons((List<ForceScenario>)obj);
        }

        private void UpdateForcerSettingsButtons(List<ForceScenario> activeForcers)
        {
            // Undo and Reset accept input only when at least one scenario is active, no round is
            // being calculated and the button is visible.
            var waitingForFinish = (_GameRoundCalculating && !_GameRoundFound);
            var forcersFound = activeForcers.Any();

            var buttonMatch = forcersFound && !waitingForFinish;

            var undoButton = _AllForceButtons.OfType<ForceSettingButton>().FirstOrDefault(s => s.Name.Equals("UndoForcer"));
            if (undoButton != null)
            {
                undoButton.InputEnabled = buttonMatch && undoButton.Visible;
                undoButton.InUse = !buttonMatch;
            }

            var resetButton = _AllForceButtons.OfType<ForceSettingButton>().FirstOrDefault(s => s.Name.Equals("ResetForcer"));
            if (resetButton != null)
            {
                resetButton.InputEnabled = buttonMatch && resetButton.Visible;
                resetButton.InUse = !buttonMatch;
            }
        }

        /// <summary>
        /// Disposes every button, scenario and setting buttons alike, and unhooks the four events
        /// hooked in Init.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            foreach (var forceButtons in _AllForceButtons)
                forceButtons.Dispose();

            EventsService.UnHookEvent(DefinedTemplateEvents.ForceEvents.ActiveForcersChanged, ActiveForcersChanged);
            EventsService.UnHookEvent(DefinedTemplateEvents.SlotEvents.GameRoundCalculating, GameRoundCalculating);
            EventsService.UnHookEvent(DefinedTemplateEvents.SlotEvents.GameRoundFound, GameRoundFound);
            EventsService.UnHookEvent(DefinedTemplateEvents.SlotEvents.GameRoundEnded, GameRoundFinished);
        }
    }
}
