/*
 * Converts response objects from the QuateTro API client into the app's Core.Data.Server models
 * through static extension methods, all named ToData and chosen by the overload of the source
 * type. Nullable numbers are flattened with GetValueOrDefault, so a missing value becomes zero,
 * false or a fallback set for that field instead of throwing. The larger conversions are built
 * from the smaller ones: town data converts each game reference, while level-up and
 * initial-connection data reuse the stake, credit, progression and timer converters. Message
 * checks convert each voucher the same way. No state is kept between calls, so the methods can be
 * called in any order.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Data.Server.Enums;
using Core.Data.Server.FreeCredit;
using Core.Data.Server.HighRoller;
using Core.Data.Server.Messages;
using Core.Data.Server.Responses;
using Core.Data.Server.Store;
using Core.Data.Server.Town;
using Core.Data.Server.User;
using QuateTro.Apis.Midavik.v1;
using QuateTro.Apis.Midavik.v1.Data;
using ApiData = QuateTro.Apis.Midavik.v1.Data;
using UnlockedSlotData = Core.Data.Server.User.UnlockedSlotData;
using UserProgressionData = Core.Data.Server.User.UserProgressionData;
using Version = System.Version;

namespace Server.Helper
{
    /// <summary>
    /// Because every overload shares the name ToData, calls such as ToData(s) inside a lambda are
    /// resolved by the argument's static type, so changing a source type can silently switch which
    /// overload runs.
    /// </summary>
    internal static class ServerConversion
    {
        #region Custom Data

        /// <summary>
        /// Each missing version part becomes 0. For example, a MinVersion of Major 2 with null
        /// Minor and Patch gives 2.0.0. Both MinVersion and MaxVersion must be non-null, because
        /// their parts are read without a null check. Each part is cast from long to int for the
        /// System.Version constructor.
        /// </summary>
        internal static ClientCompatibilityResponse ToData(this VersionData serverCompat)
        {
            ApiData.Version min = serverCompat.MinVersion;
            Version minVersion = new Version((int) min.Major.GetValueOrDefault(), (int) min.Minor.GetValueOrDefault(),
                (int) min.Patch.GetValueOrDefault());

            ApiData.Version max = serverCompat.MaxVersion;
            Version maxVersion = new Version((int) max.Major.GetValueOrDefault(), (int) max.Minor.GetValueOrDefault(),
                (int) max.Patch.GetValueOrDefault());
            return new ClientCompatibilityResponse(minVersion, maxVersion);
        }

        /// <summary>
        /// Any missing minimum, maximum or default stake becomes 0. Default__ is the generated name
        /// for the default stake field.
        /// </summary>
        internal static StakeData ToData(this CurrentStakes stakes)
        {
            return new StakeData(stakes.Min.GetValueOrDefault(), stakes.Max.GetValueOrDefault(),
                stakes.Default__.GetValueOrDefault());
        }

        /// <summary>
        /// Each flag is true only when the server sent true. A missing flag reads as no change.
        /// </summary>
        internal static StakeChangesData ToData(this StakeChangeResponse stakes)
        {
            return new StakeChangesData(stakes.MinChanged.GetValueOrDefault(), stakes.MaxChanged.GetValueOrDefault(),
                stakes.DefaultChanged.GetValueOrDefault());
        }

        /// <summary>
        /// Missing C1 and C2 become 0. C3 is cast to short to match the UserCreditData constructor.
        /// </summary>
        internal static UserCreditData ToData(this UserCredit credit)
        {
            return new UserCreditData(credit.C1.GetValueOrDefault(), credit.C2.GetValueOrDefault(),
                (short) credit.C3.GetValueOrDefault());
        }

        /// <summary>
        /// The town name, ID lists and type come from the nested Data member, but the heist and
        /// game unlock costs are read from the response itself. In the three number lists, each
        /// null entry becomes 0 instead of being dropped, so positions stay aligned with the game
        /// and heist lists. For example, costs [100, null, 300] become [100, 0, 300].
        /// </summary>
        internal static TownStaticData ToData(this GetTownDataResponse townData)
        {
            return new TownStaticData(townData.Data.Name, townData.Data.HumanName,
                townData.Data.Games.Select(s => ToData(s)).ToList(),
                townData.Data.HeistIDs.ToList(), townData.Data.HeistNames.ToList(), townData.HeistUnlockCosts.Select(s => s.GetValueOrDefault(0)).ToList(), townData.GameUnlockCosts.Select(s => s.GetValueOrDefault(0)).ToList(), townData.Data.SlotStakes.Select(s => s.GetValueOrDefault(0)).ToList(), townData.Data.Type);
        }

        /// <summary>
        /// Builds each town exactly as the single-town overload does, but inline, so a change to
        /// one should be mirrored in the other. A response with an empty Towns list gives an empty
        /// list.
        /// </summary>
        internal static List<TownStaticData> ToData(this AllTownsResponse allTownsData)
        {
            List<TownStaticData> retVal = new List<TownStaticData>();
            foreach (GetTownDataResponse townData in allTownsData.Towns)
            {
                retVal.Add(new TownStaticData(townData.Data.Name, townData.Data.HumanName,
                    townData.Data.Games.Select(s => ToData(s)).ToList(), townData.Data.HeistIDs.ToList(),
                    townData.Data.HeistNames.ToList(), townData.HeistUnlockCosts.Select(s => s.GetValueOrDefault(0)).ToList(),
                    townData.GameUnlockCosts.Select(s => s.GetValueOrDefault(0)).ToList(),
                    townData.Data.SlotStakes.Select(s => s.GetValueOrDefault(0)).ToList(), townData.Data.Type));
            }

            return retVal;
        }

        /// <summary>
        /// Null entries become false or 0 in place, so index n in each list still refers to the
        /// same game or heist as in the server data.
        /// </summary>
        internal static TownProgressionData ToData(this UserTownProgression progressionData)
        {
            List<bool> gamesUnlocked = progressionData.GamesUnlocked.Select(slot => slot.GetValueOrDefault()).ToList();
            List<long> heistCounts = progressionData.HeistsCounts.Select(heist => heist.GetValueOrDefault()).ToList();
            List<long> heistStars = progressionData.HeistStars.Select(heist => heist.GetValueOrDefault()).ToList();
            return new TownProgressionData(progressionData.Town, gamesUnlocked, heistCounts, heistStars,
                progressionData.Unlocked.GetValueOrDefault());
        }

        internal static SlotStaticData ToData(this SlotGameReference gameInfo)
        {
            // ID, Name and NRGSID are copied as they are, with no null handling.
            return new SlotStaticData(gameInfo.ID, gameInfo.Name, gameInfo.NRGSID);
        }

        internal static HeistStaticData ToData(this HeistInfo heistInfo)
        {
            // Missing win and cost values default to 0. GameSpecific is passed through unchanged.
            return new HeistStaticData(heistInfo.InitialWin.GetValueOrDefault(0),
                heistInfo.SkillWin.GetValueOrDefault(0), heistInfo.KeyCost.GetValueOrDefault(0), heistInfo.GameSpecific);
        }

        #endregion

        #region Free Credit

        /// <summary>
        /// All three credit types always get an entry. A missing timer is stored as int.MaxValue
        /// (2147483647) widened to long, not as 0, so an absent value reads as the far future.
        /// </summary>
        internal static FreeCreditTimerData ToData(this UserFreeCreditTimers freeCreditTimers)
        {
            return new FreeCreditTimerData(
                new Dictionary<FreeCreditType, long>
                {
                    {
                        FreeCreditType.FACEBOOK,
                        freeCreditTimers.NextFacebookCredit.GetValueOrDefault(int.MaxValue)
                    },
                    {FreeCreditType.TWITTER, freeCreditTimers.NextTwitterCredit.GetValueOrDefault(int.MaxValue)},
                    {
                        FreeCreditType.WHEEL,
                        freeCreditTimers.NextIntervalCredit.GetValueOrDefault(int.MaxValue)
                    }
                });
        }

        internal static WheelData ToData(this FreeCreditWheelValuesResponse wheelData)
        {
            // The standard and super wheels go through the same segment parsing. Missing
            // multipliers become 0.
            return new WheelData(ParseWheelData(wheelData.StandardWheel), ParseWheelData(wheelData.SuperWheel),
                wheelData.Multiplier.GetValueOrDefault(), wheelData.SuperMultiplier.GetValueOrDefault());
        }

        /// <summary>
        /// Keeps the order of both the outer list of wheels and the segments inside each one. Any
        /// value of 0 or less, or a null, becomes an ARROW segment with value -1. Each positive
        /// value becomes a MULTIPLIER segment carrying that value. For example, [5, 0, null, 10]
        /// gives MULTIPLIER 5, ARROW -1, ARROW -1, MULTIPLIER 10.
        /// </summary>
        private static List<List<WheelSegmentData>> ParseWheelData(IList<IList<long?>> wheelData)
        {
            List<List<WheelSegmentData>> packet = new List<List<WheelSegmentData>>();
            foreach (IList<long?> wheelList in wheelData)
            {
                List<WheelSegmentData> list = new List<WheelSegmentData>();
                foreach (long? wheelSegment in wheelList)
                {
                    if (wheelSegment.GetValueOrDefault() <= 0)
                        list.Add(new WheelSegmentData(WheelSegmentType.ARROW, -1));
                    else
                        list.Add(new WheelSegmentData(WheelSegmentType.MULTIPLIER, wheelSegment.GetValueOrDefault()));
                }

                packet.Add(list);
            }

            return packet;
        }

        #endregion

        #region User

        internal static UserProgressionData ToData(this ApiData.UserProgressionData userProgression)
        {
            string currentTown = userProgression.CurrentTown;
            long level = userProgression.Level.GetValueOrDefault();
            long keyProgTotal = userProgression.KeyProgressionTotal.GetValueOrDefault();
            long keyProgRemaining = userProgression.KeyProgressionRemaining.GetValueOrDefault();
            long freeCreditClaimCount = userProgression.FreeCreditWheelsClaimed.GetValueOrDefault();
            bool wheelSuper = userProgression.NextFreeCreditWheelSuper.GetValueOrDefault();
            IList<string> unlockedTowns = userProgression.UnlockedTowns;
            // These two steps turn a missing unlocked-town list into an empty array, so callers
            // never receive null here.
            string[] uTowns = unlockedTowns == null ? null : unlockedTowns.ToArray();
            uTowns = uTowns == null ? new string[0] : uTowns;
            UserProgressionData retVal = new UserProgressionData(currentTown, level, keyProgTotal, keyProgRemaining,
                freeCreditClaimCount, wheelSuper, uTowns, userProgression.PrestigeLevel.GetValueOrDefault(),
                userProgression.VIPProgressionTotal.GetValueOrDefault(), userProgression.VIPProgressionRemaining.GetValueOrDefault());
            return retVal;
        }

        #endregion

        #region High Roller

        internal static HighRollerThresholdData ToData(this HighRollerThresholdResponse highRollerThresholdResponse)
        {
            // A missing threshold or first high-roller level becomes 0.
            return new HighRollerThresholdData(highRollerThresholdResponse.ThresholdValue.GetValueOrDefault(),
                highRollerThresholdResponse.FirstHighRollerLevel.GetValueOrDefault());
        }

        internal static ConfirmHighRollerData ToData(this HighRollerCheckResponse highRollerCheckResponse)
        {
            // A missing flag is read as not a high roller.
            return new ConfirmHighRollerData(highRollerCheckResponse.HighRoller.GetValueOrDefault());
        }

        #endregion

        #region Store

        internal static StoreServerData ToData(this GetStoreDataResponse storeResponse)
        {
            List<StoreElementData> elements = new List<StoreElementData>();
            // Android package IDs are used when present, and iOS IDs otherwise. Whichever list is
            // chosen sets the number and order of store elements.
            IList<string> storeIds = storeResponse.AndroidPackageIDs ?? storeResponse.IOSPackageIDs;
            for (int i = 0; i < storeIds.Count; i++)
            {
                string id = storeIds[i];
                // Any ID containing "creditpack" is a coin pack. Every other ID counts as a key
                // pack.
                StoreElementType type = id.Contains("creditpack") ? StoreElementType.COINS : StoreElementType.KEYS;
                // The best-value and limited-offer indexes default to -1 when missing, and since i
                // is never -1, no element is flagged then. The offer percentage is copied to every
                // element. The multiplier is read at the same index i from the coin or key list,
                // so that list must be at least as long as the ID list. For example, IDs
                // ["x.creditpack1", "x.keypack1"] with ProductBestValue 1 make the second element
                // a best-value KEYS item whose multiplier is KeyMultipliers[1].
                elements.Add(new StoreElementData(type, id, i == storeResponse.ProductBestValue.GetValueOrDefault(-1),
                    i == storeResponse.ProductLimitedTimeOffer.GetValueOrDefault(-1), storeResponse.ProductLimitedTimeOfferPercentage.GetValueOrDefault(0),
                    type == StoreElementType.COINS ? storeResponse.CoinMultipliers[i].GetValueOrDefault() : storeResponse.KeyMultipliers[i].GetValueOrDefault()));
            }

            return new StoreServerData(elements);
        }

        #endregion

        #region Level Up Data

        internal static LevelUpData ToData(this LevelVoucherClaimResponse levelData)
        {
            // A missing slot list stays null and is not replaced by an empty list.
            List<UnlockedSlotData> slots =
                levelData.Slots?.Select(s => new UnlockedSlotData(s.ID, s.Town, s.Name))
                    .ToList();
            // StakeRange, StakeUpdates, UPD and both credit snapshots must be non-null, because
            // they are converted or read without a null check.
            StakeData stakes = ToData(levelData.StakeRange);
            StakeChangesData stakesUpdate = ToData(levelData.StakeUpdates);
            long creditBonus = levelData.LevelCreditBonus.GetValueOrDefault();
            long keyBonus = levelData.LevelKeyBonus.GetValueOrDefault();
            long level = levelData.UPD.Level.GetValueOrDefault();
            long prestigeLevel = levelData.UPD.PrestigeLevel.GetValueOrDefault();
            // The first argument is always true. The credit bonus and key bonus sit between the
            // pre-claim and post-claim credit, and a missing ticket bonus becomes 0.
            return new LevelUpData(true, level, prestigeLevel, ToData(levelData.PreClaimUserCredit), creditBonus,
                ToData(levelData.PostClaimUserCredit), keyBonus, slots, stakes, stakesUpdate, levelData.LevelTicketBonus.GetValueOrDefault(0));
        }

        #endregion

        #region Server Request

        internal static InitialConnectionData ToData(this InitialConnectionResponse initialResponse)
        {
            // The result is always marked successful. This conversion has no failure path.
            bool success = true;
            long levelsPerCity = initialResponse.LevelsPerCity.GetValueOrDefault();
            // CurrentUserData must be present, because its GUID is read without a null check.
            string userGUID = initialResponse.CurrentUserData.GUID;

            // Each optional section is converted only when it was sent and is passed on as null
            // otherwise. CurrentStakes has no such guard and must be non-null.
            TownStaticData currentTownData = initialResponse.CurrentTownData == null
                ? null
                : ToData(initialResponse.CurrentTownData);
            UserCreditData userCreditData = initialResponse.CurrentUserCredit == null
                ? null
                : ToData(initialResponse.CurrentUserCredit);
            FreeCreditTimerData freeCreditData = initialResponse.CurrentUserFreeCreditTimers == null
                ? null
                : ToData(initialResponse.CurrentUserFreeCreditTimers);
            UserProgressionData userProgressionData = initialResponse.CurrentUserProgressionData == null
                ? null
                : ToData(initialResponse.CurrentUserProgressionData);
            TownProgressionData townProgressionData = initialResponse.CurrentUserTownProgression == null
                ? null
                : ToData(initialResponse.CurrentUserTownProgression);
            StakeData stakes = ToData(initialResponse.CurrentStakes);

            // The server sends these lifetimes as whole seconds. A missing value becomes 0, which
            // gives TimeSpan.Zero. For example, 3600 turns into a one-hour TimeSpan.
            long economyExpiryTime = initialResponse.EconomyExpiryTime.GetValueOrDefault();
            long heistExpiryTime = initialResponse.HeistExpiryTime.GetValueOrDefault();
            long slotExpiryTime = initialResponse.SlotExpiryTime.GetValueOrDefault();
            long storeExpiryTime = initialResponse.StoreExpiryTime.GetValueOrDefault();
            long townExpiryTime = initialResponse.TownExpiryTime.GetValueOrDefault();
            long userExpiryTime = initialResponse.UserExpiryTime.GetValueOrDefault();
            return new InitialConnectionData(success, levelsPerCity, userGUID, currentTownData, userCreditData,
                freeCreditData, userProgressionData, townProgressionData, stakes, System.TimeSpan.FromSeconds(economyExpiryTime),
                System.TimeSpan.FromSeconds(heistExpiryTime), System.TimeSpan.FromSeconds(slotExpiryTime),
                System.TimeSpan.FromSeconds(storeExpiryTime), System.TimeSpan.FromSeconds(townExpiryTime), System.TimeSpan.FromSeconds(userExpiryTime));
        }

        #endregion

        #region Assets

        internal static AssetVersionData ToData(this AssetVersionsData versionData)
        {
            // A missing asset version defaults to 1 and a missing app version to 0.
            return new AssetVersionData(versionData.Name, versionData.Platform,
                versionData.Version.GetValueOrDefault(1), versionData.AppVersion.GetValueOrDefault(0));
        }

        internal static ModuleAssetVersionData ToData(this ModuleAssetVersionsData versionData)
        {
            // A missing module version defaults to 1, while a missing version or patch defaults to
            // 0. Endpoint is passed through unchanged.
            return new ModuleAssetVersionData(versionData.Name, versionData.Platform,
                versionData.ModuleVersion.GetValueOrDefault(1),
                versionData.Version.GetValueOrDefault(0), versionData.Patch.GetValueOrDefault(0), versionData.Endpoint);
        }

        #endregion

        #region Heists

        internal static HeistPlayData ToData(this HeistInstance heistData)
        {
            // Joins the custom data strings in order with no separator, so ["ab", "cd"] gives
            // "abcd" and an empty list gives "". CustomData must be non-null.
            string slotSettings = heistData.CustomData.Aggregate("", (current, customData) => current + customData);
            return new HeistPlayData(heistData.SkillWin.GetValueOrDefault(), slotSettings);
        }

        #endregion

        #region Server Messages

        internal static ServerMessagesData ToData(this MessageCheckResponse response)
        {
            ServerMessagesData messages = new ServerMessagesData();
            // A missing bonus or promotion list stays null rather than becoming empty.
            messages.Bonuses = response.Bonuses?.Select(s => ToData(s)).ToList();
            messages.Promotions = response.Promotions?.Select(s => ToData(s)).ToList();
            return messages;
        }

        internal static ServerBonusData ToData(this MessageDataBonusVoucher msgData)
        {
            // Voucher must be non-null, because it is converted directly.
            return new ServerBonusData {Code = msgData.Code, BonusVoucher = ToData(msgData.Voucher)};
        }

        internal static ServerBonusVoucherData ToData(this BonusVoucher voucher)
        {
            // A missing cash or key bonus becomes -1, so an absent value can be told apart from a
            // real 0. A missing wheel flag becomes false.
            return new ServerBonusVoucherData
            {
                Town = voucher.Town, BonusID = voucher.BonusID, CashBonus = voucher.CashBonus.GetValueOrDefault(-1),
                KeyBonus = voucher.KeyBonus.GetValueOrDefault(-1), Wheel = voucher.Wheel.GetValueOrDefault(false),
                Message = voucher.Message
            };
        }

        internal static ServerPromitionData ToData(this MessageDataPromotionalVoucher voucher)
        {
            // The nested promotional voucher goes through the overload below, so Voucher must be
            // non-null.
            return new ServerPromitionData {Code = voucher.Code, PromotionVoucher = ToData(voucher.Voucher)};
        }

        internal static ServerPromotionVoucherData ToData(this PromotionalVoucher voucher)
        {
            // A missing multiplier defaults to 1, which keeps any scaling neutral. Missing keys
            // become 0, and a missing due date becomes DateTime.MinValue.
            return new ServerPromotionVoucherData
            {
                PromotionID = voucher.PromotionID, Multiplier = voucher.Multiplier.GetValueOrDefault(1),
                Message = voucher.Message, Keys = voucher.Keys.GetValueOrDefault(), Package = voucher.Package,
                DueDate = voucher.DueDate.GetValueOrDefault(System.DateTime.MinValue)
            };
        }

        internal static BonusClaimedData ToData(this BonusVoucherClaimResponse claim)
        {
            BonusClaimedData retVal = new BonusClaimedData();
            // When no voucher was claimed, BonusVoucher is left null.
            retVal.BonusVoucher = claim.ClaimedVoucher == null ? null : ToData(claim.ClaimedVoucher);
            return retVal;
        }

        #endregion
    }
}
