/*
 * Builds the slot control bar and drives its buttons and status text. CreateAdditionalSceneObjects
 * adds buttons, box backgrounds, a winnings counter, a credit box and two hidden buttons to the
 * scene, each under a name from IPub2ControlBarNames. AfterInitialisation finds those objects by
 * the same names, so the objects must already exist when it runs. It attaches press handlers, most
 * of which play a shared click sound, and it hooks template events. Credit and stake changes pass
 * through DetermineCreditVisibility, while events and idle entry write messages through
 * DisplayInfo. Dispose removes the hooks.
 */
using OpenTK;
using Kraken.Core.Audio;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.GameLogic.Misc;
using Kraken.Core.GameLogic.States;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using Kraken.Core.Platform;
using Kraken.Core.SlotTemplate.Autoplay;
using Kraken.Core.SlotTemplate.ButtonPanel.IPub2ControlBar.Autoplay;
using Kraken.Core.SlotTemplate.ButtonPanel.IPub2ControlBar.CreditBox;
using Kraken.Core.SlotTemplate.Buttons;
using Kraken.Core.SlotTemplate.Constants;
using Kraken.Core.SlotTemplate.Controllers;
using Kraken.Core.SlotTemplate.CreditBoxes;
using Kraken.Core.SlotTemplate.Events;
using Kraken.Core.SlotTemplate.HardwareButtons;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kraken.Core.SlotTemplate.ButtonPanel.IPub2ControlBar
{
    public class ControlBarPanel : BaseButtonPanel
    {
        /// <summary>
        /// Cache filled on the first call to GetControlBarObjects and returned as-is afterwards; it
        /// is only assigned there, so it stays null until that first call.
        /// </summary>
        private GameObject[] _ControlBarObjects;

        /// <summary>
        /// Only the panel name is passed to the base; all scene content is created in the overrides
        /// below.
        /// </summary>
        public ControlBarPanel() :
            base("ButtonPanel")
        {
            
        }

        /// <summary>
        /// Order matters here: WinningsBox and ControlBarCreditBox look up text objects by name
        /// when constructed, and the credit toggle button is added just before the credit box so
        /// GetButton can find it.
        /// </summary>
        override protected void CreateAdditionalSceneObjects()
        {
            // Get containers
            Container reelContainer = Container.GetContainerByName("ReelScreenContainer");                  // Used to position the volume button
            // The reel container anchors only the volume button; every other visible button hangs
            // off this container's top-left anchor with a fixed pixel offset.
            Container butttonContainer = Container.GetContainerByName("ButtonPanelContainer");            // Use to position Buttons
            
            // State gettting
            Currency currentStake = NativeGame.Connector.CurrentStakeValue;
            // Read once at build time and handed to GambleButton as an int; later changes come
            // through the gamble press handler.
            GambleStateController.GambleState currentState = NativeGame.Connector.GambleState;

            // Z Orders
            int backgroundZOrder = LayoutOrders.GetZValue("ControlBarBackgrounds");
            // These numeric z values are used by the nine-patch backgrounds and the volume button;
            // the other buttons are given a layout name and resolve their own z value.
            int buttonZOrder = LayoutOrders.GetZValue("ControlBarButtons");


            // Named so the start, add-autoplay and cancel-autoplay handlers in AfterInitialisation
            // can find it; it receives this panel and is initialised before being added.
            ControlBarAutoplayManager autoplayButtonManager = new ControlBarAutoplayManager(this)
            {
                Name = IPub2ControlBarNames.CONTROL_AUTOPLAY_MANAGER
            };
            
            autoplayButtonManager.Init();

            AddObjectToScene(autoplayButtonManager);

            // Add start button
            AddObjectToScene(new ControlBarStartButton(
                "ControlBarButtons",
                "Graphics/ControlBar/Start",
                Kraken.Core.SlotTemplate.Constants.GameConstants.StartButtonName
            )
            {
                ParentAnchor = butttonContainer.TopLeftAnchor,
                Offset = new Vector2(1747, 974)
            });

            // Add main menu button
            AddObjectToScene(new MainMenuButton(
                "Buttons",
				"Graphics/ControlBar/Menu/Menu_On.png",
				"Graphics/ControlBar/Menu/Menu_Pressed.png",
				"Graphics/ControlBar/Menu/Menu_Inactive.png",
				null,
                "Graphics/ControlBar/Menu/Menu_On.png",
                null,
                IPub2ControlBarNames.CONTROL_MAIN_MENU_BUTTON
            )
            {
                ParentAnchor = butttonContainer.TopLeftAnchor,
                Offset = new Vector2(0, 974)
            });

            // Add Sound and Game Setting Button
            string[] volumeSpritePaths = new string[4];
            // The array is filled from the highest level down: l runs 3,2,1,0 while i runs 0..3,
            // so index 0 holds Volume_3.png and index 3 holds Volume_0.png.
            int i = 0;
            for (int l = 3; l >= 0; l--)
            {
                volumeSpritePaths[i] = "Graphics/ControlBar/Sound_Button/Volume_" + l + ".png";
                i++;
            }

            // Starts at full level but hidden and with input disabled, positioned against the reel
            // container rather than the button panel.
            AddObjectToScene(new VolumeButton(
                buttonZOrder,
                reelContainer.TopLeftAnchor,
                volumeSpritePaths
            )
            {
                CurrentLevel = VolumeControl.VolumeLevel.FULL,
                Offset = new Vector2(27, 202),
                Visible = false,
                InputEnabled = false,
                Name = IPub2ControlBarNames.CONTROL_VOLUME_BUTTON
            });

            // Passing true selects the multiple-stakes mode, so all four sprite states are loaded
            // from per-stake folders under the root path, starting with the current stake.
            AddObjectToScene(new ControlBarStakeButton(
                    true,
                    currentStake,
                    $"Graphics/ControlBar/Stake_Buttons",
                    "ControlBarButtons",
                    IPub2ControlBarNames.CONTROL_CHANGE_STAKE_BUTTON
                )
            {
                ParentAnchor = butttonContainer.TopLeftAnchor,
                Offset = new Vector2(1537, 973)
            });

            // Add Gamble Button
            AddObjectToScene(new GambleButton(
                (int)currentState,
                "Graphics/ControlBar/Gamble_Buttons/",
                null,
                "Buttons")
            {
                ParentAnchor = butttonContainer.TopLeftAnchor,
                Offset = new Vector2(150, 972),
                Name = IPub2ControlBarNames.CONTROL_GAMBLE_BUTTON
            });

			// Add 9 Patch Background Credit
			Container CreditBoxContainer = new Container(null, butttonContainer.TopLeftAnchor, 270f, 93, 365f, 981, Container.HAlignment.LEFT, Container.VAlignment.TOP);
			// The credit texture is loaded once and reused for the total-won background; both use
			// 15-pixel nine-patch borders, while the message box uses its own texture with
			// 20-pixel borders.
			Texture NinePatchCreditTex = TextureManager.GetTexture("Graphics/ControlBar/Bank/Bank_Box/MessageWindow.png", true);
         	AddObjectToScene(new NinePatchSprite(backgroundZOrder, NinePatchCreditTex, CreditBoxContainer, 15,15,15,15)
            {
                Name = "CreditBoxBackground"
            });
            // These background names match the box-background constants in IPub2ControlBarNames,
            // so GetControlBarObjects picks them up.
            Container MessageBoxContainer = new Container(null, butttonContainer.TopLeftAnchor, 652, 93, 634f, 980, Container.HAlignment.LEFT, Container.VAlignment.TOP);
            Texture NinePatchMessageBoxTex = TextureManager.GetTexture("Graphics/ControlBar/Message_Box/MessageWindow.png", true);
            AddObjectToScene(new NinePatchSprite(backgroundZOrder, NinePatchMessageBoxTex, MessageBoxContainer, 20,20,20,20)
            {
                Name = "MessageBoxBackground"
            });
            Container TotalWonContainer = new Container(null, butttonContainer.TopLeftAnchor, 261, 93, 1286, 981, Container.HAlignment.LEFT, Container.VAlignment.TOP);
            AddObjectToScene(new NinePatchSprite(backgroundZOrder, NinePatchCreditTex, TotalWonContainer, 15,15,15,15)
            {
                Name = "TotalWonBoxBackground"
            });

            // Add box showing wins then counting up
            AddObjectToScene(new WinningsBox(
                GetObjectFromScene<TextPrinter>(IPub2ControlBarNames.CONTROL_TOTAL_WON_TEXT),
                TimeSpan.FromSeconds(1))
            {
                Name = IPub2ControlBarNames.CONTROL_TOTAL_WON_COUNTER
            });

            // Add hidden button that turns the toggle back on
            AddObjectToScene(new Button(
                LayoutOrders.GetZValue("ControlBarButtons"),
                new Sprite(
                    TextureManager.GetTransparentPixel(),
                    0f,
                    0f,
                    true
                ),
                container: Container.GetContainerByName("ControlBarToggleCreditContainer"),
                uniqueName: IPub2ControlBarNames.CONTROL_CREDIT_TOGGLE_BUTTON
            ));

            // Add credit box touch control
            AddObjectToScene(new ControlBarCreditBox(
                GetObjectFromScene<TextPrinter>(IPub2ControlBarNames.CONTROL_CREDIT_TEXT),
                GetObjectFromScene(IPub2ControlBarNames.CONTROL_CREDIT_HIDDEN),
                GetObjectFromScene(IPub2ControlBarNames.CONTROL_TOUCH_CREDIT_HIDE),
                GetObjectFromScene(IPub2ControlBarNames.CONTROL_TOUCH_CREDIT_SHOW),
                GetButton(IPub2ControlBarNames.CONTROL_CREDIT_TOGGLE_BUTTON)
            )
            {
                Name = IPub2ControlBarNames.CONTROL_CREDIT_BOX_MANAGER,
                Visible = false
            });

            // Add Non-Visible Simulator Buttons
            
            AddObjectToScene(new Button(
                LayoutOrders.GetZValue("ControlBarButtons"),
                new Sprite(
                    TextureManager.GetTransparentPixel(),
                    0f,
                    0f,
                    true
                )
                {Size = new Vector2(11,11)}
            )
            {
                // Both hidden buttons are 11x11 transparent sprites parked at (-1920, -1080); the
                // help menu one also has input disabled, while the collect one keeps input enabled
                // so its hardware mapping can still fire.
                Name = IPub2ControlBarNames.CONTROL_HELP_HIDDEN_MENU_BUTTON,
                Position = new Vector2(-1920, -1080),
                Visible = false,
                InputEnabled = false
            });
            AddObjectToScene(new Button(
                LayoutOrders.GetZValue("ControlBarButtons"),
                new Sprite(
                    TextureManager.GetTransparentPixel(),
                    0f,
                    0f,
                    true
                )
                {Size = new Vector2(11,11)}
            )
            {
                Name = IPub2ControlBarNames.CONTROL_COLLECT_BUTTON,
                Position = new Vector2(-1920, -1080),
                Visible = false,
                InputEnabled = true
            });

            // The panel is shown only after every object above has been added.
            this.Visible = true;
        }

        protected override void AfterInitialisation()
        {
            // The base runs first; the handlers below look up objects that earlier setup has
            // already placed in the scene.
            base.AfterInitialisation();
            
			// CHANGE STAKE
			AddOnPress(IPub2ControlBarNames.CONTROL_CHANGE_STAKE_BUTTON, (s) =>
            {
                // Only the stake button's graphics are redrawn with the next stake; the click
                // sound is requested right after.
                ChangeStake();
				AudioService.Instance.CreateAudioPlayer("Content/Audio/AControlBar/button.wav");
            });
            // GAMBLE BUTTON
            AddOnPress(IPub2ControlBarNames.CONTROL_GAMBLE_BUTTON, (s) =>
            {
                // The gamble button redraws from the state passed back to the callback; the cast
                // gives null if the sender is not a GambleButton, and then the redraw is skipped.
                NativeGame.Connector.RequestNextGambleState(
                    (g) =>
                    {
                        (s as GambleButton)?.UpdateGameGraphics(g);
                    });
				AudioService.Instance.CreateAudioPlayer("Content/Audio/AControlBar/button.wav");
            });
            // ADD AUTPLAY BUTTON
            AddOnPress(IPub2ControlBarNames.CONTROL_ADD_AUTOPLAY_BUTTON, (s) =>
            {
                // If the manager is missing or not a BaseAutoplayButtonManager the call is
                // skipped, but the click sound still plays.
                GetObjectFromScene<BaseAutoplayButtonManager>(IPub2ControlBarNames.CONTROL_AUTOPLAY_MANAGER)?.AddAutoplays();
				AudioService.Instance.CreateAudioPlayer("Content/Audio/AControlBar/button.wav");
            });
            // CANCEL AUTPLAY BUTTON
            AddOnPress(IPub2ControlBarNames.CONTROL_AUTOPLAY_CANCEL_BUTTON, (s) =>
            {
                GetObjectFromScene<BaseAutoplayButtonManager>(IPub2ControlBarNames.CONTROL_AUTOPLAY_MANAGER)?.CancelAutoplays();
				AudioService.Instance.CreateAudioPlayer("Content/Audio/AControlBar/button.wav");
            });
            // SPIN BUTTON
            AddOnPress(GameConstants.StartButtonName, (s) =>
            {
                // The press is forwarded to the autoplay manager together with the sender, and the
                // manager handles it.
                GetObjectFromScene<BaseAutoplayButtonManager>(IPub2ControlBarNames.CONTROL_AUTOPLAY_MANAGER)?.OnStartButtonPressed(s);
				AudioService.Instance.CreateAudioPlayer("Content/Audio/AControlBar/button.wav");
            });
            // ADD SKIP BUTTON
            AddOnPress(IPub2ControlBarNames.CONTROL_SKIP_BUTTON, (s) =>
            {
				// Only the click sound is handled here; the skip and info buttons get no other
				// action from this panel.
				AudioService.Instance.CreateAudioPlayer("Content/Audio/AControlBar/button.wav");
            });
            // TOGGLE CREDIT BUTTON
            AddOnPress(IPub2ControlBarNames.CONTROL_CREDIT_TOGGLE_BUTTON, (s) =>
            {
                GetObjectFromScene<ControlBarCreditBox>(IPub2ControlBarNames.CONTROL_CREDIT_BOX_MANAGER)?.ToggleCredit();
				AudioService.Instance.CreateAudioPlayer("Content/Audio/AControlBar/button.wav");
            });
            // HELP, GAMCARE

			AddOnPress(IPub2ControlBarNames.CONTROL_HELP_BUTTON, (s) =>
				{
					AudioService.Instance.CreateAudioPlayer("Content/Audio/AControlBar/button.wav");
				}
			);

			AddOnPress(IPub2ControlBarNames.CONTROL_GAMCARE_BUTTON, (s) =>
				{
					AudioService.Instance.CreateAudioPlayer("Content/Audio/AControlBar/button.wav");
				}
			);

            // COLLECT BUTTON ------------
			AddOnPress(IPub2ControlBarNames.CONTROL_COLLECT_BUTTON, (s) =>
				{
					// Below a credit bank of Currency(100) the handler returns before the collect
					// sound, so nothing is played.
					if (PalGateway.ActivePal.GetCreditBank() < new Currency(100)) {
						return;
					}
					AudioService.Instance.CreateAudioPlayer("Content/Audio/AControlBar/collect.wav");
				}
			);

			// Map the collect button to the hardware collect button
			GetButton(IPub2ControlBarNames.CONTROL_COLLECT_BUTTON)
				.AddHardwareMapping(HardwareMappingExtensions.HardwareButton.COLLECT);

            // Set Starting Credit
            OnCreditChanged(PalGateway.ActivePal.GetCreditBank());

            // The cancel box and each sprite of the cancel button get fixed scale origins; either
            // step is skipped if the object is missing or of another type.
            Sprite cancelBox = GetObjectFromScene(IPub2ControlBarNames.CONTROL_AUTOPLAY_CANCEL_BOX) as Sprite;
            if (cancelBox != null)
            {
                cancelBox.ScaleOrigin = new Vector2(106, 274);
            }

            Button b = GetObjectFromScene(IPub2ControlBarNames.CONTROL_AUTOPLAY_CANCEL_BUTTON) as Button;
            if (b != null)
            {
                foreach (Sprite so in b.GetSprites())
                {
                    so.ScaleOrigin = new Vector2(67, 222);
                }
            }

            // Every Button in the panel, hidden ones included, gets the same hitbox margin.
            foreach (GameObject go in GetAllObjects())
            {
                Button butt = go as Button;
                if (butt != null)
                {
                    butt.HitboxMargin = new Vector4(0, 0, 10, 10);
                }
            }

            // Each hook here has a matching UnHookEvent in Dispose; a new hook needs one there
            // too.
            EventsService.HookEvent(DefinedTemplateEvents.SlotEvents.ReelsetStarted, ReelsetStarted);
            EventsService.HookEvent(DefinedTemplateEvents.CreditEvents.OnChangeStakeRequired, ChangeStakeRequired);
            EventsService.HookEvent(DefinedTemplateEvents.CreditEvents.OnCreditRequired, CreditRequired);
            EventsService.HookEvent(DefinedTemplateEvents.CreditEvents.OnCreditGameReady, CreditGameReady);
        }

        /// <summary>
        /// The four event handlers ignore their data and only replace the console text.
        /// </summary>
        private void ReelsetStarted(object data)
        {
            DisplayInfo("GOOD LUCK!");
        }

        private void CreditGameReady(object data)
        {
            DisplayInfo("PRESS START TO PLAY!");
        }

        private void CreditRequired(object data)
        {
            DisplayInfo("INSERT CREDIT TO PLAY!");
        }

        private void ChangeStakeRequired(object data)
        {
            DisplayInfo("CHANGE STAKE TO PLAY!");
        }

        /// <summary>
        /// Unlike DisplayInfo there is no null check, so the credit text object must be in the
        /// scene before the first credit change; AfterInitialisation calls this once to set the
        /// starting credit.
        /// </summary>
        protected override void OnCreditChanged(Currency credit)
        {
            base.OnCreditChanged(credit);

            GetObjectFromScene<TextPrinter>(IPub2ControlBarNames.CONTROL_CREDIT_TEXT).Text = credit.ToString(Currency.SupportedRegion.GBP);

            DetermineCreditVisibility(credit, NativeGame.Connector.CurrentStakeValue);
        }

        /// <summary>
        /// The new stake is checked against the current credit bank, as a credit change is checked
        /// against the current stake.
        /// </summary>
        override protected void OnStakeChanged(Currency stake)
        {
            base.OnStakeChanged(stake);

            DetermineCreditVisibility(PalGateway.ActivePal.GetCreditBank(), stake);
        }

        /// <summary>
        /// Only the shortfall case signals: credit 50 against stake 100 fires CreditVisible with
        /// true, credit 100 against stake 100 returns. The event is never fired with false here.
        /// </summary>
        private void DetermineCreditVisibility(Currency credit, Currency stake)
        {
            if (credit >= stake)
            {
                return;
            }

            // Make credit area visible
            EventsService.TriggerEvent(DefinedTemplateEvents.CreditEvents.CreditVisible, true);
        }

        /// <summary>
        /// The next stake is fetched even when the stake button is missing; the button, if found,
        /// redraws for that value.
        /// </summary>
        protected void ChangeStake()
        {
            Currency nextStake = NativeGame.Connector.GetNextStake();

            ControlBarStakeButton csb = GetObjectFromScene<ControlBarStakeButton>(IPub2ControlBarNames.CONTROL_CHANGE_STAKE_BUTTON);
            csb?.UpdateStake(nextStake);
        }

        /// <summary>
        /// These template hooks take no action in this panel.
        /// </summary>
        override protected void GameRoundStarted()
        {
        }

        override protected void GameRoundEnded()
        {
        }

        override protected void OnGameStartRequested()
        {
        }

        override protected void EnterState(GameState state)
        {
        }

        override protected void ExitState(GameState state)
        {

        }

        /// <summary>
        /// Credit below the stake shows the insert-credit message and returns. Otherwise the start
        /// prompt shows only when autoplay is off, so during autoplay the console keeps its
        /// previous text.
        /// </summary>
        override protected void IdleStateEntered()
        {

            Currency currentStake = NativeGame.Connector.CurrentStakeValue;
            Currency credit = PalGateway.ActivePal.GetCreditBank();
            bool autoplayActive = NativeGame.AutoplayController.AutoplayActive;

            if (credit < currentStake)
            {
                DisplayInfo("INSERT CREDIT TO PLAY!");
                return;
            }
            if (credit >= currentStake && !autoplayActive)
            {
                DisplayInfo("PRESS START TO PLAY!");
            }
        }

        /// <summary>
        /// A missing console object, or one that is not a TextPrinter, makes this return quietly,
        /// so messages are dropped rather than throwing.
        /// </summary>
        private void DisplayInfo(string info)
        {

            TextPrinter tp = GetObjectFromScene(IPub2ControlBarNames.CONTROL_CONSOLE_TEXT) as TextPrinter;
            if (tp == null)
            {
                return;
            }

            tp.Text = info;
        }

        /// <summary>
        ///     Returns a list of all the objects creatord by create controlbar.
        /// </summary>
        /// <returns>All ControlBar Objects</returns>
        public GameObject[] GetControlBarObjects()
        {
            // If we've already got our list, return it.
            if (_ControlBarObjects != null)
            {
                return _ControlBarObjects;
            }

            // Create List
            List<GameObject> controlBarObjects = new List<GameObject>();

            // Go though all the static string names and add them
            foreach (System.Reflection.FieldInfo fi in typeof(IPub2ControlBarNames)
                .GetFields(
                    System.Reflection.BindingFlags.Static |
                    System.Reflection.BindingFlags.Public
                )
                .Where(
                    f => f.FieldType == typeof(string)
                )
            )
            {
                // Const fields are public static, so each name constant is read here with a null
                // target.
                string objName = (string)fi.GetValue(null);
                GameObject go = GetObjectFromScene(objName);

                if (go == null)
                {
                    // Names with no object in the scene are skipped, so the array holds only
                    // objects that existed at the first call.
                    continue;
                }
                controlBarObjects.Add(go);
            }

            // Once cached, objects added later are not picked up, and removed objects stay in the
            // array.
            _ControlBarObjects = controlBarObjects.ToArray();

            // Now lets return it.
            return _ControlBarObjects;
        }

        /// <summary>
        /// The base is disposed first, then the four handlers hooked in AfterInitialisation are
        /// removed.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            EventsService.UnHookEvent(DefinedTemplateEvents.SlotEvents.ReelsetStarted, ReelsetStarted);
            EventsService.UnHookEvent(DefinedTemplateEvents.CreditEvents.OnChangeStakeRequired, ChangeStakeRequired);
            EventsService.UnHookEvent(DefinedTemplateEvents.CreditEvents.OnCreditRequired, CreditRequired);
            EventsService.UnHookEvent(DefinedTemplateEvents.CreditEvents.OnCreditGameReady, CreditGameReady);
        }
    }
}
