/*
 * Builds a static debug overlay and runs its buttons. Init makes a corner toggle button, a
 * see-through black backdrop, and titled sections of labels and text buttons, all hung from
 * MenuContainer's top-left anchor. Each element except the toggle goes into _BtnList,
 * _TxtPrinterList or _GameObjects, so SetMenuVisible can show or hide the whole set and
 * StaticDispose can release it. Button handlers are lambdas that change the engine speed
 * multiplier, flip SystemMonitor flags, move credit through the active PAL, clear DataManager and
 * exit, or open the gyro controller. Init must run before SetRenderWindow, Visible or
 * StaticDispose, because they use the fields it fills.
 */
using System;
using System.Collections.Generic;
using Kraken.Core.Assets;
using Kraken.Core.Audio;
using Kraken.Core.Debugging;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using Kraken.Core.Platform;
using OpenTK;

namespace Kraken.Core.Debugging
{
    public static class DebugController
    {

        /// <summary>
        /// Scale for section titles; buttons and the speed readout use this times a local
        /// multiplier of 2, so they draw at scale 4.
        /// </summary>
        private const float MENU_SCALE = 2.0f;

        /// <summary>
        /// Depths are taken as _Z minus these offsets. With _Z at 32767 the backdrop sits at 32764
        /// and section elements at 32765, which keeps them at distinct depths below the toggle
        /// button at 32767.
        /// </summary>
        private const int Z_BACKGROUND = 3;        
        private const int Z_ELEMENT_1 = Z_BACKGROUND - 1;
        private const int Z_ELEMENT_2 = Z_BACKGROUND - 2;
        private const int Z_ELEMENT_3 = Z_BACKGROUND - 3;

        /// <summary>
        /// Menu size, fixed in Init at 720 by 1920; every section position and the backdrop scale
        /// are derived from these two values.
        /// </summary>
        private static float _Height;
        private static float _Width;

        private static bool _Visible;
        /// <summary>
        /// Window id given to the gyro controller in Init. Only SetRenderWindow assigns it, so Init
        /// uses whatever value it holds at that moment, 0 if SetRenderWindow has not run.
        /// </summary>
        private static int _Window;
        private static List<GameObject> _GameObjects;

        /// <summary>
        /// Top depth of the menu, set to Int16.MaxValue (32767) so that subtracting the small
        /// offsets still leaves positive depths.
        /// </summary>
        private static int _Z;

        private static Button _MenuButton;

        public static Container MenuContainer;

        /// <summary>
        /// Set to 1000 in CreateCreditInfo and used twice: for the "Add 1000" label and as the
        /// amount cast to Currency when that button is pressed.
        /// </summary>
        private static int _AddCreditAmount;

        private static GyroController _GyroController;

        /// <summary>
        /// Registries for visibility switching and disposal; an element missing from these lists
        /// would neither hide with the menu nor be disposed.
        /// </summary>
        private static List<Kraken.Core.Input.Button> _BtnList;
        private static List<TextPrinter> _TxtPrinterList;

        public static void Init()
        {
            Vector2 topLeftPos = new Vector2(0, 0);
            _Height = 720 * 1;
            _Width = 1920 * 1;
            // Every element's depth is taken relative to this value, so it must be set before any
            // Create method runs.
            _Z = Int16.MaxValue;
            MenuContainer = new Container("Debug_Menu", topLeftPos.X, topLeftPos.Y, _Height, _Width);
                     _BtnList   = new List<Button>();
            _TxtPrinterList = new List<TextPrinter>();

            _GameObjects = new List<GameObject>();

            // The lists and sizes above must exist first, because every Create method reads _Width
            // and _Height and adds to the lists.
            CreateMenuButton();
            CreateMenuBackground();

            CreateEngineSpeed();
            CreateDebugInfo();
            CreateCreditInfo();
            CreateDataManagerInfo();
            // Passes _Window as it stands now; a later SetRenderWindow call does not reach the
            // controller built here.
            CreateGyroController(_Window);

            // In both SGI modes the container moves 1080 units down, and every element follows
            // because each one is anchored to it.
            if (GameCore.CurrentGameMode == GameCore.GameMode.SGI ||
                GameCore.CurrentGameMode == GameCore.GameMode.SGI_SIM)
            {
                MenuContainer.Position += new Vector2(0, 1080);
            }

            // Goes through the property, so every registered element starts hidden with input off;
            // the toggle button is untouched and stays usable.
            Visible = false;
        }

        /// <summary>
        /// Removes the toggle handler before disposing the button, then disposes each registered
        /// element and empties its list.
        /// </summary>
        public static void StaticDispose()
        {
            _MenuButton.OnPress -= Menu_OnPress;
            _MenuButton.Dispose();

            foreach (TextPrinter tp in _TxtPrinterList)
            {
                tp.Dispose();
            }
            _TxtPrinterList.Clear();

            foreach (Button btn in _BtnList)
            {
                btn.Dispose();
            }
            _BtnList.Clear();

            foreach(GameObject go in _GameObjects)
            {
                go.Dispose();
            }
            _GameObjects.Clear();
        }

        /// <summary>
        /// The setter routes through SetMenuVisible, so the flag and the elements' state always
        /// change together.
        /// </summary>
        public static bool Visible
        {
            get
            {
                return _Visible;
            }

            set
            {
                SetMenuVisible(value);
            }
        }

        /// <summary>
        /// Buttons get InputEnabled tied to visibility, so hidden buttons cannot be pressed.
        /// _MenuButton is in none of these lists, so it is never hidden here and can always reopen
        /// the menu.
        /// </summary>
        public static void SetMenuVisible(bool vis)
        {
            _Visible = vis;

            foreach(Button btn in _BtnList)
            {
                btn.Visible = vis;
                btn.InputEnabled = vis;
            }

            foreach(TextPrinter tp in _TxtPrinterList)
            {
                tp.Visible = vis;
            }

            foreach(GameObject go in _GameObjects)
            {
                go.Visible = vis;
            }
        }

        public static void SetRenderWindow(int windowID)
        {
            // Replaces the container position outright with the window's view offset, so it
            // overrides the SGI shift applied in Init.
            MenuContainer.Position = GraphicsManager.GetWindow(windowID).GetViewOffset();
            _Window = windowID;
        }

        /// <summary>
        /// Flips the menu through the property, so the toggle opens and closes everything
        /// registered.
        /// </summary>
        private static void Menu_OnPress(ClickableObject btn)
        {
            Visible = !Visible;
        }

        private static void CreateMenuButton()
        {
            // One tenth of the menu in each direction: 192 by 72.
            Sprite btnSprite = new Sprite() { Width = _Width / 10, Height = _Height / 10 };
            Button btn = new Button(_Z, btnSprite);
            btn.ParentAnchor = MenuContainer.TopLeftAnchor;

            _MenuButton = btn;

            // Puts the toggle on the top row against the right edge; with a hit box as wide as its
            // 192-wide sprite, x is 1920 - 192 = 1728.
            _MenuButton.SetOffset(_Width - _MenuButton.HitBoxWidth, 0);
            _MenuButton.OnPress += Menu_OnPress;
        }

        private static void CreateMenuBackground()
        {
            // A black pixel scaled to 1920 by 720 covers the whole menu, and alpha 0.4 keeps the
            // game visible behind it.
            Sprite background = new Sprite(_Z - Z_BACKGROUND, TextureManager.GetBlackPixel(), 0, 0, true)
            {
                ScaleX = _Width,
                ScaleY = _Height,
                Visible = false,
                Alpha = 0.4f,
                ParentAnchor = MenuContainer.TopLeftAnchor
            };
            _GameObjects.Add(background);
        }

        /// <summary>
        /// Top-left section: a title, then "-", the percentage readout and "+" in one row, with
        /// Reset and Pause stacked under "-".
        /// </summary>
        private static void CreateEngineSpeed()
        {
            const float textMultiplier = 2.0f;
            Vector2 position = new Vector2(0, 0);

            TextPrinter tp = new TextPrinter(_Z - Z_ELEMENT_1);
            tp.SetFont(TextureManager.GetDebugFontAddress());
            tp.Text     = "Engine Speed: ";
            tp.ParentAnchor = MenuContainer.TopLeftAnchor;
            tp.ScaleX   = MENU_SCALE;
            tp.ScaleY   = MENU_SCALE;
            tp.Offset = position;
            tp.Visible    =false;
            _TxtPrinterList.Add(tp);

            Button decSpeed = new TextButton(_Z - Z_ELEMENT_1, TextureManager.GetDebugFontAddress(), new Sprite(TextureManager.GetTransparentPixel()) { Width = 35, Height = 15})
            {
                ParentAnchor = MenuContainer.TopLeftAnchor,
                Text = "-",
                ScaleX = MENU_SCALE * textMultiplier, ScaleY = MENU_SCALE * textMultiplier,
                Visible = false
            };
            // Starts "-" where the title ends, using the title's width times its scale.
            decSpeed.Offset = tp.Offset + new Vector2(tp.Width * tp.ScaleX, 0);
            _BtnList.Add(decSpeed);

            TextPrinter engineSpeed = new TextPrinter(_Z - Z_ELEMENT_1);
            engineSpeed.SetFont(TextureManager.GetDebugFontAddress());
            // Shows the multiplier as a whole percentage, e.g. 1.0 gives "100%".
            engineSpeed.Text   = (GameCore.GetInstance().EngineSpeedMultiplier * 100).ToString("0") + "%";
            engineSpeed.ParentAnchor = MenuContainer.TopLeftAnchor;
            engineSpeed.Visible   = false;
            engineSpeed.Offset = decSpeed.Offset + new Vector2(decSpeed.HitBoxWidth, 0);
            engineSpeed.ScaleX     = MENU_SCALE * textMultiplier;
            engineSpeed.ScaleY     = MENU_SCALE * textMultiplier;
            _TxtPrinterList.Add(engineSpeed);


            Button incSpeed = new TextButton(_Z - Z_ELEMENT_1, TextureManager.GetDebugFontAddress(), new Sprite(TextureManager.GetTransparentPixel()) {Width = 35, Height = 15})
            {
                ParentAnchor = MenuContainer.TopLeftAnchor,
                Text = "+",
                ScaleX = MENU_SCALE * textMultiplier, ScaleY = MENU_SCALE * textMultiplier,
                Visible = false
            };
            // "+" follows the readout's drawn width, so it must be moved again whenever the
            // readout text changes length.
            incSpeed.Offset = engineSpeed.Offset + new Vector2(engineSpeed.Width * engineSpeed.ScaleX, 0);
            _BtnList.Add(incSpeed);

            Button reset = new TextButton(_Z - Z_ELEMENT_1, TextureManager.GetDebugFontAddress(), new Sprite(TextureManager.GetTransparentPixel()) {Width = 70, Height = 20})
            {
                ParentAnchor    = MenuContainer.TopLeftAnchor,
                Text      = "Reset",
                ScaleX    = MENU_SCALE * textMultiplier, ScaleY = MENU_SCALE * textMultiplier,
                Visible   = false
            };
            // Reset goes directly below "-", one hit box height down.
            reset.Offset = decSpeed.Offset + new Vector2(0, decSpeed.HitBoxHeight);
            _BtnList.Add(reset);

            Button pause = new TextButton(_Z - Z_ELEMENT_1, TextureManager.GetDebugFontAddress(), new Sprite(TextureManager.GetTransparentPixel()){Width = 70, Height = 20})
            {
                ParentAnchor    = MenuContainer.TopLeftAnchor,
                Text      = "Pause",
                ScaleX    = MENU_SCALE * textMultiplier, ScaleY = MENU_SCALE * textMultiplier,
                Visible   = false
            };
            pause.Offset = reset.Offset + new Vector2(0, reset.HitBoxHeight);
            _BtnList.Add(pause);

            // Every speed handler rewrites the readout and then moves "+", because the new text
            // can be narrower or wider, e.g. "100%" becomes "91%".
            decSpeed.OnPress += (button) =>
            {
                // Presses compound: one press gives 1/1.1 ≈ 0.909 ("91%"), two give 1/1.21 ≈ 0.826
                // ("83%").
                GameCore.GetInstance().EngineSpeedMultiplier /= 1.1f;
                engineSpeed.Text = (GameCore.GetInstance().EngineSpeedMultiplier * 100).ToString("0") + "%";
                incSpeed.Offset = engineSpeed.Offset + new Vector2(engineSpeed.Width * engineSpeed.ScaleX, 0);
            };

            incSpeed.OnPress += (button) =>
            {
                // Multiplies, so after Pause has set 0 the value stays 0 on + or - until Reset
                // restores 1.0.
                GameCore.GetInstance().EngineSpeedMultiplier *= 1.1f;
                engineSpeed.Text = (GameCore.GetInstance().EngineSpeedMultiplier * 100).ToString("0") + "%";
                incSpeed.Offset = engineSpeed.Offset + new Vector2(engineSpeed.Width * engineSpeed.ScaleX, 0);
            };

            reset.OnPress += (button) =>
            {
                GameCore.GetInstance().EngineSpeedMultiplier = 1.0f;
                engineSpeed.Text = (GameCore.GetInstance().EngineSpeedMultiplier * 100).ToString("0") + "%";
                incSpeed.Offset = engineSpeed.Offset + new Vector2(engineSpeed.Width * engineSpeed.ScaleX, 0);
            };

            pause.OnPress += (button) =>
            {
                GameCore.GetInstance().EngineSpeedMultiplier = 0.0f;
                // The "0.##" format still prints the zero multiplier as "0%".
                engineSpeed.Text = (GameCore.GetInstance().EngineSpeedMultiplier * 100).ToString("0.##") + "%";
                incSpeed.Offset = engineSpeed.Offset + new Vector2(engineSpeed.Width * engineSpeed.ScaleX, 0);
            };
        }

        /// <summary>
        /// Top-right section starting at x = 960; its two buttons each flip one SystemMonitor flag
        /// per press.
        /// </summary>
        private static void CreateDebugInfo()
        {
            Vector2 position = new Vector2(_Width/ 2, 0);
            float txtMult = 2.0f;

            TextPrinter tp = new TextPrinter(_Z - Z_ELEMENT_1);
            tp.SetFont(TextureManager.GetDebugFontAddress());
            tp.Text = "Debug Info: ";
            tp.ParentAnchor = MenuContainer.TopLeftAnchor;
            tp.ScaleX = MENU_SCALE;
            tp.ScaleY = MENU_SCALE;
            tp.Offset = position;
            tp.Visible = false;
            _TxtPrinterList.Add(tp);

            Button GameBTN = new TextButton(_Z - Z_ELEMENT_1, TextureManager.GetDebugFontAddress(), new Sprite(TextureManager.GetTransparentPixel()) { Width = 60, Height = 18 })
            {
                ParentAnchor = MenuContainer.TopLeftAnchor,
                Text = "Game",
                ScaleX     = MENU_SCALE * txtMult, ScaleY = MENU_SCALE * txtMult,
                Visible = false
            };
            // Game starts where the title's scaled width ends.
            GameBTN.Offset = tp.Offset + new Vector2((tp.Width * tp.ScaleX), 0);
            _BtnList.Add(GameBTN);

            Button Audio = new TextButton(_Z - Z_ELEMENT_1, TextureManager.GetDebugFontAddress(), new Sprite(TextureManager.GetTransparentPixel()) { Width = 70, Height = 18 })
            {
                ParentAnchor = MenuContainer.TopLeftAnchor,
                Text = "Audio",
                ScaleX = MENU_SCALE * txtMult, ScaleY = MENU_SCALE * txtMult,
                Visible = false
            };
            // Audio goes straight under Game, one hit box height lower, at the same x.
            Audio.Offset = new Vector2(GameBTN.XOffset, GameBTN.YOffset + GameBTN.HitBoxHeight);
            _BtnList.Add(Audio);

            GameBTN.OnPress += (button) =>
            {
                SystemMonitor.SystemTextEnabled = !SystemMonitor.SystemTextEnabled;
            };

            Audio.OnPress += (button) =>
            {
                SystemMonitor.AudioDebugEnabled = !SystemMonitor.AudioDebugEnabled;
            };
        }

        /// <summary>
        /// Section at y = 240 (720 / 3) for changing credit through PalGateway.ActivePal.
        /// </summary>
        private static void CreateCreditInfo()
        {
            Vector2 position = new Vector2(0, _Height / 3); 
            float txtMult = 2.0f;
            _AddCreditAmount = 1000;

            TextPrinter tp = new TextPrinter(_Z - Z_ELEMENT_1);
            tp.SetFont(TextureManager.GetDebugFontAddress());
            tp.Text = "Credit: ";
            tp.ParentAnchor = MenuContainer.TopLeftAnchor;
            tp.ScaleX = MENU_SCALE;
            tp.ScaleY = MENU_SCALE;
            tp.Offset = position;
            tp.Visible = false;
            _TxtPrinterList.Add(tp);

            Button AddCredit = new TextButton(_Z - Z_ELEMENT_1, TextureManager.GetDebugFontAddress(), new Sprite(TextureManager.GetTransparentPixel()) { Width = 70, Height = 18 })
            {
                ParentAnchor = MenuContainer.TopLeftAnchor,
                Text = "Add " + _AddCreditAmount,
                ScaleX = MENU_SCALE * txtMult, ScaleY = MENU_SCALE * txtMult,
                Visible = false
            };
            // Shifted right from the title's origin by the button's own hit box width, not by the
            // title's width as in other sections.
            AddCredit.Offset = tp.Offset + new Vector2(AddCredit.HitBoxWidth, 0);
            _BtnList.Add(AddCredit);

            Button clear = new TextButton(_Z - Z_ELEMENT_1, TextureManager.GetDebugFontAddress(), new Sprite(TextureManager.GetTransparentPixel()) { Width = 70, Height = 18 })
            {
                ParentAnchor = MenuContainer.TopLeftAnchor,
                Text = "Clear",
                ScaleX = MENU_SCALE * txtMult, ScaleY = MENU_SCALE * txtMult,
                Visible = false
            };
            clear.Offset = AddCredit.Offset + new Vector2(0, AddCredit.HitBoxHeight);
            _BtnList.Add(clear);

            // Acts only when no game is running, and wraps the bank win in its own StartGame and
            // EndGame pair; a press during a game does nothing.
            AddCredit.OnPress += (button) =>
            {
                if(!PalGateway.ActivePal.IsInGame())
                {
                    PalGateway.ActivePal.StartGame();
                    PalGateway.ActivePal.NormalBankWin((Currency)_AddCreditAmount, true);
                    PalGateway.ActivePal.EndGame(null);
                }
            };

            clear.OnPress += (button) =>
            {
                if (!PalGateway.ActivePal.IsInGame())
                {
                    PalGateway.ActivePal.StartGame();
                    // Stakes the amount that GetCreditBank(true) returns, inside the same start
                    // and end wrapper as the add button.
                    PalGateway.ActivePal.NormalBankStake(PalGateway.ActivePal.GetCreditBank(true), true);
                    PalGateway.ActivePal.EndGame(null);
                }
            };
        }

        /// <summary>
        /// Section at (960, 240) with a single button that wipes stored data.
        /// </summary>
        private static void CreateDataManagerInfo()
        {
            Vector2 position = new Vector2(_Width / 2, _Height / 3);
            const float txtMult = 2.0f;

            TextPrinter tp = new TextPrinter(_Z - Z_ELEMENT_1);
            tp.SetFont(TextureManager.GetDebugFontAddress());
            tp.Text = "Data manager: ";
            tp.ParentAnchor = MenuContainer.TopLeftAnchor;
            tp.ScaleX = MENU_SCALE;
            tp.ScaleY = MENU_SCALE;
            tp.Offset = position;
            tp.Visible = false;
            _TxtPrinterList.Add(tp);

            Button clear = new TextButton(_Z - Z_ELEMENT_1, TextureManager.GetDebugFontAddress(), new Sprite(TextureManager.GetTransparentPixel()) { Width = 70, Height = 15 })
            {
                ParentAnchor = MenuContainer.TopLeftAnchor,
                Text = "Clear",
                ScaleX = MENU_SCALE * txtMult, ScaleY = MENU_SCALE * txtMult,
                Visible = false
            };
            clear.Offset = tp.Offset + new Vector2(tp.Width * tp.ScaleX, 0);
            _BtnList.Add(clear);

            // DataManager.Clear runs before Exit, so the clear completes before the shutdown
            // request.
            clear.OnPress += (button) =>
            {
                DataManager.Clear();
                GameCore.GetInstance().Exit();
            };
        }

        /// <summary>
        /// Section at y = 480 (720 / 3 * 2); the gyro controller is built here at depth 32765 and
        /// stays in _GyroController for the button handler.
        /// </summary>
        private static void CreateGyroController(int windowID)
        {
            _GyroController = new GyroController(_Z - 2, windowID);

            Vector2 position = new Vector2(0, _Height / 3 * 2);
            const float txtMult = 2.0f;

            TextPrinter tp = new TextPrinter(_Z - Z_ELEMENT_1);
            tp.SetFont(TextureManager.GetDebugFontAddress());
            tp.Text = "Gyro Menu: ";
            tp.ParentAnchor = MenuContainer.TopLeftAnchor;
            tp.ScaleX = MENU_SCALE;
            tp.ScaleY = MENU_SCALE;
            tp.Offset = position;
            tp.Visible = false;
            _TxtPrinterList.Add(tp);

            Button clear = new TextButton(_Z - Z_ELEMENT_1, TextureManager.GetDebugFontAddress(), new Sprite(TextureManager.GetTransparentPixel()) { Width = 140, Height = 15 })
            {
                ParentAnchor = MenuContainer.TopLeftAnchor,
                Text = "Activate",
                ScaleX = MENU_SCALE * txtMult, ScaleY = MENU_SCALE * txtMult,
                Visible = false
            };
            // The Activate button starts where the title's scaled width ends.
            clear.Offset = tp.Offset + new Vector2(tp.Width * tp.ScaleX, 0);
            _BtnList.Add(clear);

            // Shows the gyro controller, then hides the debug menu through the property, so its
            // buttons stop taking input while the gyro view is up.
            clear.OnPress += (button) =>
            {
                _GyroController.Visible = true;
                Visible = false;
            };
        }
    }
}
