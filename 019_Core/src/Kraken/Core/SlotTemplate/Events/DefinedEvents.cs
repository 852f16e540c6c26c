/*
 * Declares the template's event handles as public static fields, grouped into nested classes by
 * area. Each handle is created with the string name it will be registered under. Code hooks,
 * unhooks and invokes events through these fields. NativeEventDefinition.DefineAllEvents reads the
 * field values by reflection and defines them with EventsService as game events. Only public
 * static fields of exactly type EventHandle inside nested classes are picked up, so a handle
 * declared directly in DefinedTemplateEvents would never be defined. The registration strings, not
 * the field names, must be unique across every class passed to DefineAllEvents, or it throws.
 */
using Kraken.Core.Events;

namespace Kraken.Core.SlotTemplate.Events
{
    /*
     * +-+-+-+-+-+-+ +-+-+-+-+-+
     * |E|v|e|n|t|s| |A|P|I|   |
     * +-+-+-+-+-+-+ +-+-+-+-+-+
     *
     * The event handler class, "EventsService", provides the ability to define events, hook and unhook from them
     * as well as invoke them from anywhere in the codebase with the bonus ability of passing a data object also.
     *
     * Template events are declared in this class as static EventHandle fields inside nested classes.
     * NativeEventDefinition registers every one of them, so all of them are defined, and the static
     * fields can be used to hook the events from anywhere.
     *
     * Eg (in the event definition class):
     * public static EventHandle MyCoolEvent = new EventHandle("MyCoolEvent");
     *
     * Eg2 (in your code):
     * EventsService.HookEvent(DefinedTemplateEvents.SlotEvents.GameRoundFound, MyCoolMethod);
     * ...
     * private void MyCoolMethod(object my_cool_data)
     * {
     *     YourMethod((something)my_cool_data);
     * }
     */

    public class DefinedTemplateEvents
    {
        #region Game Events

        /// <summary>
        /// Game-level handles. InitialLoadingComplete registers under "InitialGameLoadComplete", a
        /// different string from its field name. These fields are not readonly, and DefineAllEvents
        /// reads their values once, so each field must keep its handle after that call.
        /// </summary>
        public class GameEvents
        {
            public static EventHandle InitialLoadingComplete = new EventHandle("InitialGameLoadComplete");
            public static EventHandle GameRoundCalculated = new EventHandle("GameRoundCalculated");

            /// <summary>
            /// Carries a class-name prefix, unlike the two handles above; the prefix is part of the
            /// string compared for uniqueness.
            /// </summary>
            public static EventHandle DebugCreditForce = new EventHandle("GameEvents-DebugCreditForce");
        }

        #endregion

        #region Gamble Events

        /// <summary>
        /// Gamble handles. Every registered string here except GambleStateChangedTo carries a
        /// prefix, and that prefix text is taken literally when names are compared.
        /// </summary>
        public class GambleEvents
        {
            public static EventHandle GambleStateChangedTo = new EventHandle("GambleStateChangedTo");

            public static EventHandle OnEnterGamble = new EventHandle("GambleEvents-OnEnterGamble");
            public static EventHandle OnPerformGamble = new EventHandle("GambleEvets-OnPerformGamble");
            public static EventHandle OnGambleSuccess = new EventHandle("GambleEvents-OnGambleSuccess");
            public static EventHandle OnGambleLose = new EventHandle("GambleEvets-OnGambleLose");
            public static EventHandle OnGambleSave = new EventHandle("GambleEvets-OnGambleSave");
            public static EventHandle OnGambleCollect = new EventHandle("GambleEvents-OnGambleCollect");
            public static EventHandle OnExitGamble = new EventHandle("GambleEvents-OnExitGamble");
        }

        #endregion

        #region Button Panel Events

        /// <summary>
        /// Button panel handles, each registered with the "ButtonPanelEvents-" prefix, which keeps
        /// them apart from bare names such as those in SlotEvents.
        /// </summary>
        public class ButtonPanelEvents
        {
            public static EventHandle ButtonPanelChanged = new EventHandle("ButtonPanelEvents-ButtonPanelChanged");
            public static EventHandle ButtonPanelPressed = new EventHandle("ButtonPanelEvents-ButtonPanelPressed");
            public static EventHandle ReapplyButtonPanelState = new EventHandle("ButtonPanelEvents-ReapplyButtonPanelState");
        }

        #endregion

        #region Slot Events

        /// <summary>
        /// Slot round and reel handles. RedoScenario hooks GameRoundFound and casts its data to
        /// ISlotGameStats, so whoever invokes that event must pass a value of that type.
        /// </summary>
        public class SlotEvents
        {
            public static EventHandle GameRoundCalculating = new EventHandle("GameRoundCalculating");
            public static EventHandle GameRoundFound = new EventHandle("GameRoundFound");
            public static EventHandle GameRoundStarted = new EventHandle("GameRoundStarted");
            public static EventHandle GameRoundEndProcess = new EventHandle("SlotEvents-GameRoundEndProcess");
            public static EventHandle GameRoundEnded = new EventHandle("GameRoundEnded");
            /// <summary>
            /// Registered as "SlotEvents-ReelsStarted"; that string, not the field name, is what
            /// DefineAllEvents checks for duplicates.
            /// </summary>
            public static EventHandle ReelsetStarted = new EventHandle("SlotEvents-ReelsStarted");
            public static EventHandle ReelLanded = new EventHandle("SlotEvents-ReelLanded");
            public static EventHandle ReelSettled = new EventHandle("SlotEvents-ReelSettled");
            public static EventHandle EndOfWinShowing = new EventHandle("EndOfWinShowing");
            public static EventHandle FeatureStarted = new EventHandle("FeatureStarted");
            public static EventHandle FeatureEnded = new EventHandle("FeatureEnded");
        }
        #endregion

        #region Autoplay Events

        /// <summary>
        /// Autoplay handles under bare names with no class prefix, so a handle in any other class
        /// using the same bare string would make DefineAllEvents throw.
        /// </summary>
        public class AutoplayEvents
        {
            public static EventHandle AutoplayConsumed = new EventHandle("AutoplayConsumed");
            public static EventHandle AutoplaysReady = new EventHandle("AutoplaysReady");
            public static EventHandle AutoplaysCancelled = new EventHandle("AutoplaysCancelled");
        }

        #endregion

        #region Stake Events

        /// <summary>
        /// Single stake handle, registered under the bare name "StakeChangedTo".
        /// </summary>
        public class StakeEvents
        {
            public static EventHandle StakeChangedTo = new EventHandle("StakeChangedTo");
        }

        #endregion

        #region Idle Events
        /// <summary>
        /// Idle handles, all prefixed "IdleEvents-".
        /// </summary>
        public class IdleEvents
        {
            public static EventHandle IdleStateEntered = new EventHandle("IdleEvents-IdleStateEntered");
            public static EventHandle IdleStarted = new EventHandle("IdleEvents-IdleStarted");
            public static EventHandle IdleIntervalReached = new EventHandle("IdleEvents-IdleIntervalReached");
            public static EventHandle IdleSoftExit = new EventHandle("IdleEvents-IdleSoftExit");
            public static EventHandle IdleHardExit = new EventHandle("IdleEvents-IdleHardExit");
            public static EventHandle IdleStateExitted = new EventHandle("IdleEvents-IdleStateExitted");
        }
        #endregion

        #region Win Events
        /// <summary>
        /// Win display handles under bare names, which share the uniqueness check with every other
        /// class given to DefineAllEvents.
        /// </summary>
        public class WinEvents
        {
            public static EventHandle WinDisplayStart = new EventHandle("WinDisplayStart");
            public static EventHandle WinDisplayStop = new EventHandle("WinDisplayStop");
            public static EventHandle WinDisplaySkipped = new EventHandle("WinDisplaySkipped");
            public static EventHandle WinDisplayFinished = new EventHandle("WinDisplayFinished");
        }
        #endregion

        #region Force Events
        /// <summary>
        /// Single handle registered as "ActiveForcersChanged", with no prefix.
        /// </summary>
        public class ForceEvents
        {
            public static EventHandle ActiveForcersChanged = new EventHandle("ActiveForcersChanged");
        }
        #endregion

        #region Error Events
        /// <summary>
        /// Error message handles, both prefixed "ErrorEvents-".
        /// </summary>
        public class ErrorEvents
        {
            public static EventHandle ErrorMessageShown = new EventHandle("ErrorEvents-ErrorMessageShown");
            public static EventHandle ErrorMessageRemoved = new EventHandle("ErrorEvents-ErrorMessageRemoved");
        }
        #endregion

        #region Payout Events
        /// <summary>
        /// Payout handles, both prefixed "PayoutEvents-".
        /// </summary>
        public class PayoutEvents
        {
            public static EventHandle PayoutActive = new EventHandle("PayoutEvents-PayoutActive");
            public static EventHandle PayoutDeactive = new EventHandle("PayoutEvents-PayoutDeactive");
        }
        #endregion

        #region Credit Events
        /// <summary>
        /// Credit handles. CreditVisible registers as "CreditEvents-CreditHidden", and the
        /// On-prefixed fields drop the "On" in their registration strings.
        /// </summary>
        public class CreditEvents
        {
            public static EventHandle CreditVisible = new EventHandle("CreditEvents-CreditHidden");
            public static EventHandle OnCreditRequired = new EventHandle("CreditEvents-CreditRequired");
            public static EventHandle OnChangeStakeRequired = new EventHandle("CreditEvents-ChangeStakeRequired");
            public static EventHandle OnCreditGameReady = new EventHandle("CreditEvents-CreditGameReady");
        }
        #endregion

        #region Credit Stake Events
        /// <summary>
        /// Its CreditRequired does not clash with CreditEvents.OnCreditRequired, because the class
        /// prefixes make the strings "CreditStakeEvents-CreditRequired" and
        /// "CreditEvents-CreditRequired".
        /// </summary>
        public class CreditStakeEvents
        {
            public static EventHandle CreditRequired = new EventHandle("CreditStakeEvents-CreditRequired");
            public static EventHandle StakeChangedRequired = new EventHandle("CreditStakeEvents-StakeChangedRequired");
            public static EventHandle CreditStakeHidden = new EventHandle("CreditStakeEvents-CreditStakeHidden");
        }
        #endregion
    }
}
