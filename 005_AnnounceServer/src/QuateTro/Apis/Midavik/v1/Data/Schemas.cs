/*
 * Defines the JSON data contracts for one service API's responses, mapping each C# property to a
 * JSON key through Newtonsoft's JsonPropertyAttribute. Every class implements
 * IDirectResponseSchema and adds an ETag property. Classes nest inside one another; for example,
 * InitialConnectionResponse holds CurrentStakes, GetTownDataResponse, UserCredit and other
 * objects, so deserializing the outer object fills the whole tree in one pass. Value fields are
 * nullable (long?, bool?, int?, double?), so a key that is absent or null in the JSON stays null
 * rather than becoming zero or false. The only logic is the DueDate accessor on BonusVoucher,
 * which converts to and from its raw string on every access.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Google;
using Google.Apis;
using Google.Apis.Discovery;
using Google.Apis.Requests;
using Google.Apis.Upload;
using Google.Apis.Util;
using Newtonsoft.Json;

namespace QuateTro.Apis.Midavik.v1.Data
{
	/// <summary>
	/// Holds a list of GetTownDataResponse entries, each pairing a TownData with its unlock cost
	/// lists. A null Towns means the key was missing or null, which is not the same as an empty
	/// array.
	/// </summary>
	public class AllTownsResponse : IDirectResponseSchema
    {
		[JsonPropertyAttribute("Towns")]
		public virtual IList<GetTownDataResponse> Towns { get; set; }
		/// <summary>
		/// ETag has no JsonProperty attribute, so Newtonsoft's default opt-out member serialization
		/// matches it to a JSON key with the same name, ETag. The same holds for the ETag in every
		/// class below.
		/// </summary>
		public virtual string ETag{ get; set; }
	}
	/// <summary>
	/// Version is a string here, while AssetVersionsData.Version and AppVersion are long?, so
	/// comparing them needs an explicit parse first.
	/// </summary>
	public class AppData : IDirectResponseSchema
    {
		/// <summary>
		/// DBKey is a plain string here, but in AssetVersionsData it is a structured Key object, so
		/// JSON shaped for one will not deserialize into the other.
		/// </summary>
		[JsonPropertyAttribute("DBKey")]
		public virtual string DBKey { get; set; }
		[JsonPropertyAttribute("Endpoint")]
		public virtual string Endpoint { get; set; }
		[JsonPropertyAttribute("Package")]
		public virtual string Package { get; set; }
		[JsonPropertyAttribute("Platform")]
		public virtual string Platform { get; set; }
		[JsonPropertyAttribute("Version")]
		public virtual string Version { get; set; }
		[JsonPropertyAttribute("VersionState")]
		public virtual long? VersionState { get; set; }
		public virtual string ETag{ get; set; }
	}
	/// <summary>
	/// Bundles an AppData record, the list of asset versions and a VersionData object, so one
	/// response describes the app, its assets and its server compatibility.
	/// </summary>
	public class AppDetailsResponse : IDirectResponseSchema
    {
		[JsonPropertyAttribute("CurrentAppData")]
		public virtual AppData CurrentAppData { get; set; }
		[JsonPropertyAttribute("CurrentAssetVersionData")]
		public virtual IList<AssetVersionsData> CurrentAssetVersionData { get; set; }
		/// <summary>
		/// The attribute string is the wire name and must match the incoming key character for
		/// character. Renaming the C# property is harmless, but editing this string stops the value
		/// from being read.
		/// </summary>
		[JsonPropertyAttribute("ServerCompatiblity")]
		public virtual VersionData ServerCompatiblity { get; set; }
		public virtual string ETag{ get; set; }
	}
	/// <summary>
	/// Unlike most classes here, the keys are lower camelCase, so attribute strings cannot be
	/// derived from property names by a single rule.
	/// </summary>
	public class AppLogLine : IDirectResponseSchema
    {
		[JsonPropertyAttribute("logLevel")]
		public virtual string LogLevel { get; set; }
		[JsonPropertyAttribute("logMessage")]
		public virtual string LogMessage { get; set; }
		[JsonPropertyAttribute("timeUsec")]
		public virtual long? TimeUsec { get; set; }
		public virtual string ETag{ get; set; }
	}
	/// <summary>
	/// DBKey is a nested Key, so its JSON value must be an object with fields such as kind, id or
	/// name, not a string.
	/// </summary>
	public class AssetVersionsData : IDirectResponseSchema
    {
		[JsonPropertyAttribute("AppVersion")]
		public virtual long? AppVersion { get; set; }
		[JsonPropertyAttribute("DBKey")]
		public virtual Key DBKey { get; set; }
		[JsonPropertyAttribute("MD5")]
		public virtual string MD5 { get; set; }
		[JsonPropertyAttribute("Name")]
		public virtual string Name { get; set; }
		[JsonPropertyAttribute("Package")]
		public virtual string Package { get; set; }
		[JsonPropertyAttribute("Platform")]
		public virtual string Platform { get; set; }
		[JsonPropertyAttribute("Version")]
		public virtual long? Version { get; set; }
		public virtual string ETag{ get; set; }
	}
	/// <summary>
	/// A voucher carrying both a CashBonus and a KeyBonus amount plus a Wheel flag; all are
	/// nullable, so a voucher may carry any subset of them.
	/// </summary>
	public class BonusVoucher : IDirectResponseSchema
    {
		[JsonPropertyAttribute("BonusID")]
		public virtual string BonusID { get; set; }
		[JsonPropertyAttribute("CashBonus")]
		public virtual long? CashBonus { get; set; }
		/// <summary>
		/// Only DueDateRaw is serialized; it holds the date exactly as the JSON string sent it.
		/// </summary>
		[JsonPropertyAttribute("DueDate")]
		public virtual string DueDateRaw { get; set; }
		[JsonIgnore]
		public virtual System.DateTime? DueDate {
			  get { return Utilities.GetDateTimeFromString(DueDateRaw); }
			  set {this.DueDateRaw = Utilities.GetStringFromDateTime(value);}
		}
		[JsonPropertyAttribute("KeyBonus")]
		public virtual long? KeyBonus { get; set; }
		[JsonPropertyAttribute("Message")]
		public virtual string Message { get; set; }
		[JsonPropertyAttribute("Town")]
		public virtual string Town { get; set; }
		[JsonPropertyAttribute("UserGUID")]
		public virtual string UserGUID { get; set; }
		[JsonPropertyAttribute("Wheel")]
		public virtual bool? Wheel { get; set; }
		public virtual string ETag{ get; set; }
	}
	/// <summary>
	/// Nests a ChangeTownResponse as PostClaimLocation and a UserCredit after the claim, so one
	/// claim can report a move and a balance together.
	/// </summary>
	public class BonusVoucherClaimResponse : IDirectResponseSchema
    {
		[JsonPropertyAttribute("ClaimedVoucher")]
		public virtual BonusVoucher ClaimedVoucher { get; set; }
		[JsonPropertyAttribute("DidSucceed")]
		public virtual bool? DidSucceed { get; set; }
		[JsonPropertyAttribute("PostClaimLocation")]
		public virtual ChangeTownResponse PostClaimLocation { get; set; }
		[JsonPropertyAttribute("PostClaimUserCredit")]
		public virtual UserCredit PostClaimUserCredit { get; set; }
		[JsonPropertyAttribute("ServerTime")]
		public virtual long? ServerTime { get; set; }
		public virtual string ETag{ get; set; }
	}
	/// <summary>
	/// Success is a bool? here, while CreditIntervals uses a DidSucceed object under the same key
	/// name, so the shape for this key differs between classes.
	/// </summary>
	public class ChangeTownResponse : IDirectResponseSchema
    {
		[JsonPropertyAttribute("ServerTime")]
		public virtual long? ServerTime { get; set; }
		[JsonPropertyAttribute("Success")]
		public virtual bool? Success { get; set; }
		[JsonPropertyAttribute("UserTownProgression")]
		public virtual UserTownProgression UserTownProgression { get; set; }
		public virtual string ETag{ get; set; }
	}
	/// <summary>
	/// Multiplier and TypeClaimed are int?, whereas FreeCreditWheelValuesResponse.Multiplier is
	/// long?. A JSON number outside the int range cannot be stored in these two fields.
	/// </summary>
	public class ClaimFreeCreditResponse : IDirectResponseSchema
    {
		[JsonPropertyAttribute("CurrentCredit")]
		public virtual UserCredit CurrentCredit { get; set; }
		[JsonPropertyAttribute("CurrentFreeCreditTimers")]
		public virtual UserFreeCreditTimers CurrentFreeCreditTimers { get; set; }
		[JsonPropertyAttribute("DidSucceed")]
		public virtual bool? DidSucceed { get; set; }
		[JsonPropertyAttribute("Multiplier")]
		public virtual int? Multiplier { get; set; }
		[JsonPropertyAttribute("ProgressionData")]
		public virtual UserProgressionData ProgressionData { get; set; }
		[JsonPropertyAttribute("ServerTime")]
		public virtual long? ServerTime { get; set; }
		[JsonPropertyAttribute("TypeClaimed")]
		public virtual int? TypeClaimed { get; set; }
		public virtual string ETag{ get; set; }
	}
	public class CodeResponse : IDirectResponseSchema
    {
		[JsonPropertyAttribute("Code")]
		public virtual string Code { get; set; }
		public virtual string ETag{ get; set; }
	}
	/// <summary>
	/// CreditAmounts is a list of long?, so individual entries can be null. For example, [100,
	/// null, 250] yields three elements with the middle one null.
	/// </summary>
	public class CreditIntervals : IDirectResponseSchema
    {
		[JsonPropertyAttribute("CreditAmounts")]
		public virtual IList<long?> CreditAmounts { get; set; }
		/// <summary>
		/// This JSON value must be an object with ServerTime and Success, not a bare true or false.
		/// </summary>
		[JsonPropertyAttribute("Success")]
		public virtual DidSucceed Success { get; set; }
		public virtual string ETag{ get; set; }
	}
	/// <summary>
	/// Nothing in the type enforces Min ≤ Default ≤ Max; the values are stored exactly as received.
	/// </summary>
	public class CurrentStakes : IDirectResponseSchema
    {
		/// <summary>
		/// The JSON key is "Default", while code refers to the property as Default__; the attribute
		/// links the two.
		/// </summary>
		[JsonPropertyAttribute("Default")]
		public virtual long? Default__ { get; set; }
		[JsonPropertyAttribute("Max")]
		public virtual long? Max { get; set; }
		[JsonPropertyAttribute("Min")]
		public virtual long? Min { get; set; }
		public virtual string ETag{ get; set; }
	}
	public class DefaultStakeResponse : IDirectResponseSchema
    {
		[JsonPropertyAttribute("DefaultStake")]
		public virtual long? DefaultStake { get; set; }
		public virtual string ETag{ get; set; }
	}
	/// <summary>
	/// Shares its name with the bool? DidSucceed properties in other classes. Inside those classes,
	/// the name refers to the property, not to this type.
	/// </summary>
	public class DidSucceed : IDirectResponseSchema
    {
		[JsonPropertyAttribute("ServerTime")]
		public virtual long? ServerTime { get; set; }
		[JsonPropertyAttribute("Success")]
		public virtual bool? Success { get; set; }
		public virtual string ETag{ get; set; }
	}
	/// <summary>
	/// Properties is typed as JsonMap, which declares only ETag. Newtonsoft skips unknown members
	/// by default, so any other keys inside "properties" are dropped during deserialization.
	/// </summary>
	public class EmbeddedEntity : IDirectResponseSchema
    {
		[JsonPropertyAttribute("key")]
		public virtual Key Key { get; set; }
		[JsonPropertyAttribute("properties")]
		public virtual JsonMap Properties { get; set; }
		[JsonPropertyAttribute("propertiesFrom")]
		public virtual PropertyContainer PropertiesFrom { get; set; }
		public virtual string ETag{ get; set; }
	}
	public class EventLogResponse : IDirectResponseSchema
    {
		[JsonPropertyAttribute("Events")]
		public virtual IList<LoggedEvent> Events { get; set; }
		public virtual string ETag{ get; set; }
	}
	/// <summary>
	/// Each wheel is a JSON array of arrays, and the type does not fix the length of the inner
	/// arrays.
	/// </summary>
	public class FreeCreditWheelValuesResponse : IDirectResponseSchema
    {
		[JsonPropertyAttribute("Multiplier")]
		public virtual long? Multiplier { get; set; }
		/// <summary>
		/// For example, [[5,10],[20]] becomes two inner lists holding 2 items and 1 item. A null
		/// inner entry becomes a null list, not an empty one.
		/// </summary>
		[JsonPropertyAttribute("StandardWheel")]
		public virtual IList<IList<long?>> StandardWheel { get; set; }
		[JsonPropertyAttribute("SuperMultiplier")]
		public virtual long? SuperMultiplier { get; set; }
		[JsonPropertyAttribute("SuperWheel")]
		public virtual IList<IList<long?>> SuperWheel { get; set; }
		public virtual string ETag{ get; set; }
	}
	public class GameLaunchURLResponse : IDirectResponseSchema
    {
		[JsonPropertyAttribute("GamePresentationURL")]
		public virtual string GamePresentationURL { get; set; }
		[JsonPropertyAttribute("Success")]
		public virtual bool? Success { get; set; }
		public virtual string ETag{ get; set; }
	}
	public class GetAllUsersResponse : IDirectResponseSchema
    {
		[JsonPropertyAttribute("Users")]
		public virtual IList<string> Users { get; set; }
		public virtual string ETag{ get; set; }
	}
	public class GetAssetVersionsResponse : IDirectResponseSchema
    {
		[JsonPropertyAttribute("Versions")]
		public virtual IList<AssetVersionsData> Versions { get; set; }
		public virtual string ETag{ get; set; }
	}
	public class GetModuleAssetVersionsResponse : IDirectResponseSchema
    {
		[JsonPropertyAttribute("Versions")]
		public virtual IList<ModuleAssetVersionsData> Versions { get; set; }
		public virtual string ETag{ get; set; }
	}
	/// <summary>
	/// Returns game references and town data as two independent lists; nothing in the type links an
	/// entry in one list to an entry in the other.
	/// </summary>
	public class GetStaticDataResponse : IDirectResponseSchema
    {
		[JsonPropertyAttribute("GameData")]
		public virtual IList<SlotGameReference> GameData { get; set; }
		[JsonPropertyAttribute("TownData")]
		public virtual IList<TownData> TownData { get; set; }
		public virtual string ETag{ get; set; }
	}
	public class GetStoreDataResponse : IDirectResponseSchema
    {
		[JsonPropertyAttribute("AndroidPackageIDs")]
		public virtual IList<string> AndroidPackageIDs { get; set; }
		[JsonPropertyAttribute("CoinMultipliers")]
		public virtual IList<long?> CoinMultipliers { get; set; }
		[JsonPropertyAttribute("KeyMultipliers")]
		public virtual IList<long?> KeyMultipliers { get; set; }
		[JsonPropertyAttribute("ProductBestValue")]
		public virtual int? ProductBestValue { get; set; }
		[JsonPropertyAttribute("ProductLimitedTimeOffer")]
		public virtual int? ProductLimitedTimeOffer { get; set; }
		/// <summary>
		/// This field is a double?, so it accepts fractional values, unlike the neighbouring
		/// integer fields.
		/// </summary>
		[JsonPropertyAttribute("ProductLimitedTimeOfferPercentage")]
		public virtual double? ProductLimitedTimeOfferPercentage { get; set; }
		/// <summary>
		/// The JSON key starts with lowercase "iOS", while the property starts with "IOS"; the
		/// attribute bridges the casing difference.
		/// </summary>
		[JsonPropertyAttribute("iOSPackageIDs")]
		public virtual IList<string> IOSPackageIDs { get; set; }
		public virtual string ETag{ get; set; }
	}
	public class GetTownDataResponse : IDirectResponseSchema
    {
		[JsonPropertyAttribute("Data")]
		public virtual TownData Data { get; set; }
		/// <summary>
		/// GameUnlockCosts and HeistUnlockCosts are separate lists, and nothing here ties their
		/// lengths to each other or to Data.
		/// </summary>
		[JsonPropertyAttribute("GameUnlockCosts")]
		public virtual IList<long?> GameUnlockCosts { get; set; }
		[JsonPropertyAttribute("HeistUnlockCosts")]
		public virtual IList<long?> HeistUnlockCosts { get; set; }
		public virtual string ETag{ get; set; }
	}
	/// <summary>
	/// Describes a heist before play, while HeistInstance describes one played instance; both carry
	/// SkillWin and TwoStarThreshold, typed alike.
	/// </summary>
	public class HeistInfo : IDirectResponseSchema
    {
		[JsonPropertyAttribute("GameSpecific")]
		public virtual string GameSpecific { get; set; }
		[JsonPropertyAttribute("InitialWin")]
		public virtual long? InitialWin { get; set; }
		[JsonPropertyAttribute("KeyCost")]
		public virtual long? KeyCost { get; set; }
		[JsonPropertyAttribute("SkillWin")]
		public virtual long? SkillWin { get; set; }
		/// <summary>
		/// TwoStarThreshold is a double?, so it can hold a fractional threshold.
		/// </summary>
		[JsonPropertyAttribute("TwoStarThreshold")]
		public virtual double? TwoStarThreshold { get; set; }
		public virtual string ETag{ get; set; }
	}
	public class HeistInstance : IDirectResponseSchema
    {
		[JsonPropertyAttribute("Cheated")]
		public virtual bool? Cheated { get; set; }
		/// <summary>
		/// CustomData is a list of free-form strings with no structure imposed here.
		/// </summary>
		[JsonPropertyAttribute("CustomData")]
		public virtual IList<string> CustomData { get; set; }
		[JsonPropertyAttribute("SkillWin")]
		public virtual long? SkillWin { get; set; }
		[JsonPropertyAttribute("Stake")]
		public virtual long? Stake { get; set; }
		[JsonPropertyAttribute("TwoStarThreshold")]
		public virtual double? TwoStarThreshold { get; set; }
		public virtual string ETag{ get; set; }
	}
	/// <summary>
	/// FailureReason and Successful are independent fields, and nothing enforces that one is set
	/// only when the other is false.
	/// </summary>
	public class HeistInstanceResponse : IDirectResponseSchema
    {
		[JsonPropertyAttribute("FailureReason")]
		public virtual string FailureReason { get; set; }
		[JsonPropertyAttribute("Instance")]
		public virtual HeistInstance Instance { get; set; }
		[JsonPropertyAttribute("PostGameUserCredit")]
		public virtual UserCredit PostGameUserCredit { get; set; }
		[JsonPropertyAttribute("ServerTime")]
		public virtual long? ServerTime { get; set; }
		[JsonPropertyAttribute("SkillWinVoucherID")]
		public virtual string SkillWinVoucherID { get; set; }
		/// <summary>
		/// The result flag is named Successful here, Success in several other classes and
		/// DidSucceed in others. Each attribute must match its own key.
		/// </summary>
		[JsonPropertyAttribute("Successful")]
		public virtual bool? Successful { get; set; }
		[JsonPropertyAttribute("TownProgressionData")]
		public virtual UserTownProgression TownProgressionData { get; set; }
		[JsonPropertyAttribute("UserProgressionData")]
		public virtual UserProgressionData UserProgressionData { get; set; }
		public virtual string ETag{ get; set; }
	}
	public class HeistVoucherClaimResponse : IDirectResponseSchema
    {
		[JsonPropertyAttribute("DidSucceed")]
		public virtual bool? DidSucceed { get; set; }
		[JsonPropertyAttribute("PostClaimUserCredit")]
		public virtual UserCredit PostClaimUserCredit { get; set; }
		[JsonPropertyAttribute("ServerTime")]
		public virtual long? ServerTime { get; set; }
		public virtual string ETag{ get; set; }
	}
	/// <summary>
	/// Holds a single nullable flag. A missing key leaves HighRoller null, which callers must treat
	/// separately from false.
	/// </summary>
	public class HighRollerCheckResponse : IDirectResponseSchema
    {
		[JsonPropertyAttribute("HighRoller")]
		public virtual bool? HighRoller { get; set; }
		public virtual string ETag{ get; set; }
	}
	public class HighRollerThresholdResponse : IDirectResponseSchema
    {
		[JsonPropertyAttribute("FirstHighRollerLevel")]
		public virtual long? FirstHighRollerLevel { get; set; }
		[JsonPropertyAttribute("ThresholdValue")]
		public virtual long? ThresholdValue { get; set; }
		public virtual string ETag{ get; set; }
	}
	/// <summary>
	/// The largest aggregate: one reply carries the user's credit, progression, timers, town data,
	/// stakes and several expiry values alongside ServerTime.
	/// </summary>
	public class InitialConnectionResponse : IDirectResponseSchema
    {
		[JsonPropertyAttribute("CurrentApplicationVersion")]
		public virtual string CurrentApplicationVersion { get; set; }
		[JsonPropertyAttribute("CurrentStakes")]
		public virtual CurrentStakes CurrentStakes { get; set; }
		[JsonPropertyAttribute("CurrentTownData")]
		public virtual GetTownDataResponse CurrentTownData { get; set; }
		[JsonPropertyAttribute("CurrentUserCredit")]
		public virtual UserCredit CurrentUserCredit { get; set; }
		[JsonPropertyAttribute("CurrentUserData")]
		public virtual UserData CurrentUserData { get; set; }
		[JsonPropertyAttribute("CurrentUserFreeCreditTimers")]
		public virtual UserFreeCreditTimers CurrentUserFreeCreditTimers { get; set; }
		[JsonPropertyAttribute("CurrentUserProgressionData")]
		public virtual UserProgressionData CurrentUserProgressionData { get; set; }
		[JsonPropertyAttribute("CurrentUserTownProgression")]
		public virtual UserTownProgression CurrentUserTownProgression { get; set; }
		/// <summary>
		/// CurrentVersion and CurrentApplicationVersion are separate keys and are filled
		/// independently.
		/// </summary>
		[JsonPropertyAttribute("CurrentVersion")]
		public virtual string CurrentVersion { get; set; }
		/// <summary>
		/// All five *ExpiryTime fields are long? and may each be absent on their own, independently
		/// of ServerTime.
		/// </summary>
		[JsonPropertyAttribute("EconomyExpiryTime")]
		public virtual long? EconomyExpiryTime { get; set; }
		[JsonPropertyAttribute("HeistExpiryTime")]
		public virtual long? HeistExpiryTime { get; set; }
		[JsonPropertyAttribute("LevelsPerCity")]
		public virtual long? LevelsPerCity { get; set; }
		[JsonPropertyAttribute("PlusRedeemed")]
		public virtual LevelPlusBonus PlusRedeemed { get; set; }
		[JsonPropertyAttribute("ServerTime")]
		public virtual long? ServerTime { get; set; }
		[JsonPropertyAttribute("SlotExpiryTime")]
		public virtual long? SlotExpiryTime { get; set; }
		[JsonPropertyAttribute("StoreExpiryTime")]
		public virtual long? StoreExpiryTime { get; set; }
		[JsonPropertyAttribute("TownExpiryTime")]
		public virtual long? TownExpiryTime { get; set; }
		[JsonPropertyAttribute("UserExpiryTime")]
		public virtual long? UserExpiryTime { get; set; }
		public virtual string ETag{ get; set; }
	}
	/// <summary>
	/// Declares no properties other than ETag, so deserializing into it keeps no data from the JSON
	/// object.
	/// </summary>
	public class JsonMap : IDirectResponseSchema
    {
		public virtual string ETag{ get; set; }
	}
	/// <summary>
	/// Parent is itself a Key, so deserialization follows nested "parent" objects until one is
	/// absent or null. A three-level path therefore becomes a chain of three Key objects.
	/// </summary>
	public class Key : IDirectResponseSchema
    {
		[JsonPropertyAttribute("appId")]
		public virtual string AppId { get; set; }
		[JsonPropertyAttribute("complete")]
		public virtual bool? Complete { get; set; }
		[JsonPropertyAttribute("id")]
		public virtual long? Id { get; set; }
		[JsonPropertyAttribute("kind")]
		public virtual string Kind { get; set; }
		[JsonPropertyAttribute("name")]
		public virtual string Name { get; set; }
		/// <summary>
		/// The JSON key is lowercase "namespace", and code refers to it through Namespace__.
		/// </summary>
		[JsonPropertyAttribute("namespace")]
		public virtual string Namespace__ { get; set; }
		[JsonPropertyAttribute("parent")]
		public virtual Key Parent { get; set; }
		public virtual string ETag{ get; set; }
	}
	/// <summary>
	/// Used both as InitialConnectionResponse.PlusRedeemed and as
	/// LevelVoucherClaimResponse.RevertBonus, so changes to it affect both responses.
	/// </summary>
	public class LevelPlusBonus : IDirectResponseSchema
    {
		[JsonPropertyAttribute("Awarded")]
		public virtual bool? Awarded { get; set; }
		[JsonPropertyAttribute("CreditWon")]
		public virtual long? CreditWon { get; set; }
		[JsonPropertyAttribute("LevelsRedeemed")]
		public virtual long? LevelsRedeemed { get; set; }
		public virtual string ETag{ get; set; }
	}
	public class LevelProgressResponse : IDirectResponseSchema
    {
		[JsonPropertyAttribute("LevelCap")]
		public virtual long? LevelCap { get; set; }
		[JsonPropertyAttribute("UserProgressionData")]
		public virtual UserProgressionData UserProgressionData { get; set; }
		public virtual string ETag{ get; set; }
	}
	/// <summary>
	/// Reports a level claim with credit before and after, bonus amounts, unlocked slots and stake
	/// changes.
	/// </summary>
	public class LevelVoucherClaimResponse : IDirectResponseSchema
    {
		/// <summary>
		/// CurrentSlotStakeRange and StakeRange are both CurrentStakes under different keys, and
		/// each is filled only from its own key.
		/// </summary>
		[JsonPropertyAttribute("CurrentSlotStakeRange")]
		public virtual CurrentStakes CurrentSlotStakeRange { get; set; }
		[JsonPropertyAttribute("DidSucceed")]
		public virtual bool? DidSucceed { get; set; }
		[JsonPropertyAttribute("LevelCreditBonus")]
		public virtual long? LevelCreditBonus { get; set; }
		[JsonPropertyAttribute("LevelKeyBonus")]
		public virtual long? LevelKeyBonus { get; set; }
		[JsonPropertyAttribute("LevelTicketBonus")]
		public virtual long? LevelTicketBonus { get; set; }
		[JsonPropertyAttribute("PostClaimUserCredit")]
		public virtual UserCredit PostClaimUserCredit { get; set; }
		[JsonPropertyAttribute("PreClaimUserCredit")]
		public virtual UserCredit PreClaimUserCredit { get; set; }
		[JsonPropertyAttribute("RevertBonus")]
		public virtual LevelPlusBonus RevertBonus { get; set; }
		[JsonPropertyAttribute("ServerTime")]
		public virtual long? ServerTime { get; set; }
		[JsonPropertyAttribute("Slots")]
		public virtual IList<UnlockedSlotData> Slots { get; set; }
		[JsonPropertyAttribute("StakeRange")]
		public virtual CurrentStakes StakeRange { get; set; }
		[JsonPropertyAttribute("StakeUpdates")]
		public virtual StakeChangeResponse StakeUpdates { get; set; }
		/// <summary>
		/// The wire key is the short "UPD", though its type is the same UserProgressionData used
		/// under longer keys elsewhere.
		/// </summary>
		[JsonPropertyAttribute("UPD")]
		public virtual UserProgressionData UPD { get; set; }
		public virtual string ETag{ get; set; }
	}
	public class LogEntries : IDirectResponseSchema
    {
		[JsonPropertyAttribute("Logs")]
		public virtual IList<RequestLogs> Logs { get; set; }
		/// <summary>
		/// Offset is a string, not a number, so any paging value passed back must keep its exact
		/// text.
		/// </summary>
		[JsonPropertyAttribute("Offset")]
		public virtual string Offset { get; set; }
		public virtual string ETag{ get; set; }
	}
}
