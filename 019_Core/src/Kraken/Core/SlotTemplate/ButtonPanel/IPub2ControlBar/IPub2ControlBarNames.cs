/*
 * Holds the names under which control bar objects are added to and looked up in the scene.
 * ControlBarPanel.GetControlBarObjects reads every public static string field here by reflection.
 * Any constant added here is therefore treated as a control bar object whenever a scene object has
 * that name.
 */
namespace Kraken.Core.SlotTemplate.ButtonPanel.IPub2ControlBar
{
    public class IPub2ControlBarNames
    {
        public const string CONTROL_SKIP_BUTTON                 = "SkipButton";
        public const string CONTROL_CHANGE_STAKE_BUTTON         = "ChangeStakeButton";
        public const string CONTROL_GAMBLE_BUTTON               = "GambleButton";
        public const string CONTROL_ADD_AUTOPLAY_BUTTON         = "AddAutoplayButton";
        public const string CONTROL_AUTOPLAY_MANAGER            = "AutoplayButtonManager";

        public const string CONTROL_MAIN_MENU_BUTTON            = "MainMenuButton";
        public const string CONTROL_VOLUME_BUTTON               = "VolumeControlButton";

        public const string CONTROL_AUTOPLAY_CANCEL_BOX         = "AutoplayCancelBox";
        public const string CONTROL_AUTOPLAY_CANCEL_BUTTON      = "AutoplayCancelButton";
        public const string CONTROL_AUTOPLAY_VALUE_TEXT         = "ControlBarAutoplayAmount";

        public const string CONTROL_HELP_BUTTON                 = "HelpButton";
        public const string CONTROL_GAMCARE_BUTTON              = "GamcareButton";

        /// <summary>
        /// These three values match the literal names ControlBarPanel gives the nine-patch
        /// backgrounds, so a change here needs the same change there.
        /// </summary>
        public const string CONTROL_CREDIT_BOX_BACKGROUND       = "CreditBoxBackground";
        public const string CONTROL_TOTAL_WON_BOX_BACKGROUND    = "TotalWonBoxBackground";
        public const string CONTROL_CONSOLE_BACKGROUND          = "MessageBoxBackground";
        public const string CONTROL_CONSOLE_TEXT                = "ControlBarConsoleOuput";
        /// <summary>
        /// Values are matched exactly as written, so changing any string renames the lookup for
        /// every user of the constant.
        /// </summary>
        public const string CONTROL_CREDIT_LABEL                = "ContorlBarCreditLabel";
        public const string CONTROL_CREDIT_TEXT                 = "ControlBarCreditText";
        public const string CONTROL_TOTAL_WON_LABEL             = "ContorlBarTotalWonLabel";
        public const string CONTROL_TOTAL_WON_TEXT              = "ControlBarTotalWonText";
        public const string CONTROL_TOTAL_WON_COUNTER           = "ControlBarTotalWonCounter";
        public const string CONTROL_CREDIT_BOX_MANAGER          = "ControlCreditBox";
        public const string CONTROL_TOUCH_CREDIT_HIDE           = "ControlBarTouchHideCredit";
        public const string CONTROL_TOUCH_CREDIT_SHOW           = "ControlBarTouchShowCredit";
        public const string CONTROL_CREDIT_HIDDEN               = "ContorlBarCreditHiddenLabel";
        public const string CONTROL_CREDIT_TOGGLE_BUTTON        = "ControlBarCreditToggle";

        public const string CONTROL_HELP_HIDDEN_MENU_BUTTON     = "ControlHelpHiddenMenu";
        /// <summary>
        /// This name is also used to attach the hardware collect mapping in ControlBarPanel.
        /// </summary>
        public const string CONTROL_COLLECT_BUTTON              = "ControlCollectButton";
    }
}
