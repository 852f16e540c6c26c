/*
 * Maps JSON view data to objects through Json.NET. Each property is bound by its JsonProperty
 * attribute to an upper-case key, so the C# names can differ from the wire names. Viewdata holds
 * state values and lists and nests VdtRules and VdtTriggeringEvent. VdtRules in turn nests VdrVr
 * entries, each with active and highlighted flags, and every property is public and settable so
 * Json.NET can fill it.
 */
using System.Collections.Generic;
using Core.Data.Web.ActionEvents;
using Core.Data.Web.API;
using Newtonsoft.Json;

namespace Core.Data.Web.API {
    public class Viewdata {
        /// <summary>
        /// The attribute string, not the C# name, decides which JSON key fills this property;
        /// renaming the property leaves the mapping unchanged.
        /// </summary>
        [JsonProperty("VDT_SERVERSTATE")]
        public long VdtServerstate{ get; set; }
        
        [JsonProperty("VDT_GAMEMODE")]
        public long VdtGamemode { get; set; }
        
        [JsonProperty("VDT_AUTOPLAY_COUNTER")]
        public long VdtAutoplayCounter { get; set; }
        
        [JsonProperty("VDT_AUTOPLAY_RUNNING")]
        public bool VdtAutoplayRunning { get; set; }

        /// <summary>
        /// Credit, win and bet values are held as longs, so they are whole numbers.
        /// </summary>
        [JsonProperty("VDT_CREDIT")]
        public long VdtCredit { get; set; }

        [JsonProperty("VDT_LASTWIN")]
        public long VdtLastwin { get; set; }

        [JsonProperty("VDT_WIN")]
        public long VdtWin { get; set; }

        [JsonProperty("VDT_NUMBEROFLINES")]
        public long VdtNumberoflines { get; set; }

        
        [JsonProperty("VDT_BASEBET")]
        public long VdtBasebet { get; set; }

        
        [JsonProperty("VDT_TOTALBET")]
        public long VdtTotalbet { get; set; }

        
        /// <summary>
        /// The round id is kept as a string, unlike the numeric fields around it.
        /// </summary>
        [JsonProperty("VDT_ROUNDID")]
        public string VdtRoundid { get; set; }

        
        [JsonProperty("VDT_PAYTABLE_OPEN")]
        public bool VdtPaytableOpen { get; set; }

        
        /// <summary>
        /// List-valued keys deserialize into new lists; a missing key or a JSON null leaves the
        /// property null, not an empty list.
        /// </summary>
        [JsonProperty("VDT_PLAYLINES")]
        public List<long> VdtPlaylines { get; set; }

        
        /// <summary>
        /// The singular and plural keys are separate properties: VDT_BET_MULTIPLIER is one long and
        /// VDT_BET_MULTIPLIERS is a list.
        /// </summary>
        [JsonProperty("VDT_BET_MULTIPLIER")]
        public long VdtBetMultiplier { get; set; }

        
        [JsonProperty("VDT_BET_MULTIPLIERS")]
        public List<long> VdtBetMultipliers { get; set; }

        
        [JsonProperty("VDT_GAMEMODES")]
        public List<long> VdtGamemodes { get; set; }

        
        /// <summary>
        /// For bool properties a missing key leaves the value false, which cannot be told apart
        /// from an explicit false.
        /// </summary>
        [JsonProperty("VDT_FSRUNNING")]
        public bool VdtFsrunning { get; set; }

        
        [JsonProperty("VDT_FSPLAYED")]
        public long VdtFsplayed { get; set; }

        
        [JsonProperty("VDT_FSTFW")]
        public long VdtFstfw { get; set; }

        
        [JsonProperty("VDT_FSWON")]
        public long VdtFswon { get; set; }

        
        [JsonProperty("VDT_FSWON_NOW")]
        public long VdtFswonNow { get; set; }

        
        [JsonProperty("VDT_VISIBLE_AREA")]
        public string VdtVisibleArea { get; set; }

        
        [JsonProperty("VDT_FRWON")]
        public long VdtFrwon { get; set; }

        
        [JsonProperty("VDT_FRPLAYED")]
        public long VdtFrplayed { get; set; }

        
        [JsonProperty("VDT_FRTFW")]
        public long VdtFrtfw { get; set; }

        
        [JsonProperty("VDT_VERSION")]
        public string VdtVersion { get; set; }

        
        /// <summary>
        /// A nested object filled as a VdtRules instance; it is null if the key is absent.
        /// </summary>
        [JsonProperty("VDT_RULES")]
        public VdtRules VdtRules { get; set; }

        
        [JsonProperty("VDT_KEEP_DIALOGS_OPEN")]
        public bool VdtKeepDialogsOpen { get; set; }

        
        [JsonProperty("VDT_UPDATE_REASON")]
        public string VdtUpdateReason { get; set; }

        
        [JsonProperty("VDT_BASE_BETS")]
        public List<long> VdtBaseBets { get; set; }

        
        /// <summary>
        /// A nested object holding a consoleComponentKey string.
        /// </summary>
        [JsonProperty("VDT_TRIGGERING_EVENT")]
        public VdtTriggeringEvent VdtTriggeringEvent { get; set; }
        
        /// <summary>
        /// The triggering time is held as a string.
        /// </summary>
        [JsonProperty("VDT_TRIGGERING_TIME")]
        public string VdtTriggeringTime { get; set; }
    }
    
    /// <summary>
    /// Mostly boolean flags and VdrVr entries, plus one long offset and one string id, each bound
    /// to its own JSON key.
    /// </summary>
    public class VdtRules {
        [JsonProperty("EXIT_ALLOWED")]
        public bool ExitAllowed { get; set; }

        [JsonProperty("REPLAY_ALLOWED")]
        public bool ReplayAllowed { get; set; }

        
        [JsonProperty("PAYIN_ALLOWED")]
        public bool PayinAllowed { get; set; }

        
        /// <summary>
        /// The attribute strings differ in prefix, and each one alone decides its key.
        /// </summary>
        [JsonProperty("VDR_VR_SPECTATOR")]
        public bool VdrVrSpectator { get; set; }
        
        [JsonProperty("VDR_VR_GAME_ACTION_DISABLED")]
        public bool VdrVrGameActionDisabled { get; set; }

        
        [JsonProperty("SOUND_ALLOWED")]
        public bool SoundAllowed { get; set; }

        
        [JsonProperty("MUSIC_ALLOWED")]
        public bool MusicAllowed { get; set; }

        
        [JsonProperty("FULLSCREEN")]
        public bool Fullscreen { get; set; }

        
        [JsonProperty("VDR_COLLECT_WIN")]
        public bool VdrCollectWin { get; set; }

        
        /// <summary>
        /// Each VdrVr entry is a separate instance; an absent key leaves the property null rather
        /// than holding an inactive entry.
        /// </summary>
        [JsonProperty("VDR_VR_GAMBLE")]
        public VdrVr VdrVrGamble { get; set; }

        
        [JsonProperty("VDR_VR_START")]
        public VdrVr VdrVrStart { get; set; }

        
        [JsonProperty("VDR_VR_START_AUTO")]
        public VdrVr VdrVrStartAuto { get; set; }

        
        [JsonProperty("VDR_VR_PAYTABLE")]
        public VdrVr VdrVrPaytable { get; set; }

        
        [JsonProperty("VDR_VR_BET")]
        public VdrVr VdrVrBet { get; set; }

        
        [JsonProperty("VDR_VR_MAXBET")]
        public VdrVr VdrVrMaxbet { get; set; }

        
        [JsonProperty("VDR_VR_LINE")]
        public VdrVr VdrVrLine { get; set; }

        
        [JsonProperty("VDR_VR_COLLECT")]
        public VdrVr VdrVrCollect { get; set; }

        
        [JsonProperty("VDR_VR_STOP")]
        public VdrVr VdrVrStop { get; set; }

        
        [JsonProperty("VDR_VR_STOP_AUTO")]
        public VdrVr VdrVrStopAuto { get; set; }

        
        [JsonProperty("VDR_VR_MENU")]
        public VdrVr VdrVrMenu { get; set; }

        
        /// <summary>
        /// Held as a long, unlike the flags around it.
        /// </summary>
        [JsonProperty("VDR_FREE_SPIN_OFFSET")]
        public long VdrFreeSpinOffset { get; set; }

        
        [JsonProperty("VDR_GUISTATE_CONSOLE_ID")]
        public string VdrGuistateConsoleId { get; set; }
    }
    
    /// <summary>
    /// A pair of flags read from the lower-case keys active and highlighted; a missing key leaves
    /// its flag false.
    /// </summary>
    public class VdrVr {
        [JsonProperty("active")]
        public bool Active { get; set; }

        
        [JsonProperty("highlighted")]
        public bool Highlighted { get; set; }
    }

    /// <summary>
    /// A single-field wrapper for the consoleComponentKey string.
    /// </summary>
    public class VdtTriggeringEvent{
        [JsonProperty("consoleComponentKey")]
        public string ConsoleComponentKey{ get; set; }
    }
}
