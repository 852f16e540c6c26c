/*
 * Tests for the lobby slot and its top bar. Most tests run SlotInstance and the real
 * CoreSlotInterface bridge against SlotFake.World, which records every call and answers
 * "Interface.Method" keys with delegates that the constructor and tests set up. Page messages and
 * state changes are pushed into the bridge, and the tests then check the recorded calls and the
 * slot's data. Others build top-bar components from inline XML and drive their private tweeners,
 * or query the in-process Midavik server directly.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using CALLANIX.Modules.UI.TopBar.Components;
using CALLANIX.Modules.UI.TopBar.Components.XP;
using CopsWorldTour.Tests.Server;
using Core.Common.Slots;
using Core.Data.Slots;
using Core.Data.Server.Town;
using Core.Data.Server.User;
using Core.Data.Town;
using Core.Interfaces;
using Core.Interfaces.Slots;
using Core.Interfaces.Slots.Web;
using Core.Interfaces.Transitions;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Layout;
using LobbyCore.States.Slot;
using LobbyCore.States.Town;
using MidavikServer;
using Slots.Instance;
using Xunit;

namespace CopsWorldTour.Tests.Lobby
{
	public class SlotTests
	{
		/// <summary>
		/// xUnit creates a fresh instance for each test, so each test gets its own fake world and
		/// its own recorded calls.
		/// </summary>
		private readonly SlotFake.World _World = new SlotFake.World();

		public SlotTests()
		{
			// ??= keeps any IO or audio type already set by an earlier test.
			SystemTypes.IOInstance ??= new MemoryIo();
			SystemTypes.AudioManager ??= typeof(GameCore).Assembly.GetType("Kraken.Core.Debugging.Dummy.Audio.AudioManager", true);
			DataManager.StaticInit();
			// Clears the saved stake so a stake stored by an earlier test cannot become this
			// test's opening stake.
			DataManager.SetGameValue("PlayerCurrentStake", null);

			//The server answers: 10 000 coins, 4 000 XP to the next level, stakes 100..1000 with 200 as the slot's default
			_World.Answers["IServerUser.GetUserProgression"] = a => Answer(a, new UserProgressionData("T01", 3, 5000, 4000, 0, false, new[] { "T01" }, 0, 0, 0));
			_World.Answers["IServerUser.GetUserCredit"] = a => Answer(a, new UserCreditData(10000, 5, 0));
			_World.Answers["IServerSlot.GetSlotStakes"] = a => Answer(a, new StakeData(100, 1000, 200));
		}

		/// <summary>
		/// The faked server calls take their callback as the first argument. The callback is
		/// invoked at once with the canned data, so answers arrive synchronously.
		/// </summary>
		private static object Answer<T>(object[] args, T data)
		{
			((Action<T>)args[0])(data);
			return null;
		}

		/// <summary>
		/// Opens the slot the way CoreSlotState does, with the web game (through the real bridge) idle before its next spin
		/// </summary>
		private (SlotInstance Slot, CoreSlotInterface Web) OpenSlot()
		{
			var web = new CoreSlotInterface();
			// The bridge is registered and put into BeforeSpin before Start, so the slot opens on
			// an idle game.
			_World.Objects[typeof(ISlotInterface)] = web;
			web.StateChanged("BeforeSpin");
			var slot = new SlotInstance();
			slot.Start(_World.Get<IMediator>(), "G01", "T01");
			return (slot, web);
		}

		/// <summary>
		/// Args of the most recent call with this name. Last throws if no such call was recorded.
		/// </summary>
		private object[] LastCall(string call) => _World.Calls.Last(c => c.Call == call).Args;

		[Fact]
		public void ASpinChargesTheStakeAndEarnsItsXpAndAWinIsCreditedToTheTopBar()
		{
			var (slot, web) = OpenSlot();

			web.StateChanged("Spinning");

			// 10000 − 200 stake = 9800 coins, and 4000 − 200 = 3800 XP still to go.
			Assert.Equal(9800, slot.CreditData.Coins);
			Assert.Equal(3800, slot.ProgressionData.XpRemaining);
			Assert.Equal(new object[] { 200L }, LastCall("IXpComponent.IncreaseXP"));
			Assert.Equal(new object[] { -200L, TimeSpan.FromSeconds(0.5), false }, LastCall("ICreditComponent.AddCredit"));

			web.Win("500");
			// The balance message sets the coins to 9800 + 500 = 10300.
			web.DataReceived("BALANCE:10300");

			Assert.Equal(new object[] { 500L, TimeSpan.FromSeconds(0.5), true }, LastCall("ICreditComponent.AddCredit"));
			Assert.Equal(10300, slot.CreditData.Coins);
		}

		[Fact]
		public void AWinThatComesWhileTheStakeIsStillCountingDownLeavesTheTopBarOnStakeAndWinBoth()
		{
			HeadlessEngine.Start();
			HeadlessEngine.LoadPacks("Graphics/Fonts", "Graphics/TopBar");
			CustomObjectStorage.Register(new[] { typeof(CreditComponent).Assembly });
			// Builds a CreditComponent from inline XML through the same object storage the layouts
			// use.
			var credit = new ParsedPackage("Scene") { Values = Scene.GetObjectsFromXML(XElement.Parse(
				"<Scene><CustomObject Type='CreditComponent' ReferenceName='Credit'><CreditInGameColour R='0.5' G='0.5' B='0.5' A='1'/>" +
				"<ShimmerTexture>TopBar/Shimmer</ShimmerTexture><ShimmerThickness>0.2</ShimmerThickness><ShimmerSpeed>0.2</ShimmerSpeed><ShimmerMinTime>3500</ShimmerMinTime><ShimmerMaxTime>7000</ShimmerMaxTime>" +
				"<Sprite ReferenceName='Credit-CreditCoin'><Texture>TopBar/Coin</Texture></Sprite><TextPrinter ReferenceName='Credit-CreditText'><FontName>Fonts/Plain</FontName></TextPrinter>" +
				"</CustomObject></Scene>")) }.GetAllObjects().OfType<CreditComponent>().Single();
			var tweener = (Tweener)typeof(CreditComponent).GetField("_CreditTweener", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(credit);

			credit.SetCredit(10000, TimeSpan.Zero);
			tweener.Update(TimeSpan.FromSeconds(0.1));
			// The stake starts its 0.5 s countdown from 10000. At 0.25 s the win arrives while the
			// countdown is only half done.
			credit.AddCredit(-200, TimeSpan.FromSeconds(0.5));
			tweener.Update(TimeSpan.FromSeconds(0.25));
			credit.AddCredit(500, TimeSpan.FromSeconds(0.5), true);
			tweener.Update(TimeSpan.FromSeconds(1));

			// 10000 − 200 + 500 = 10300: the win counts on top of the stake rather than replacing
			// it.
			Assert.Equal(10300, credit.Credit);
		}

		[Fact]
		public void ARoundThatSpendsTheLastXpClaimsTheLevelFromTheServerAndCollectShowsItsRewards()
		{
			//200 XP left: one spin at the 200 stake levels up; the server's claim raises the level, the credit, the keys and the max stake
			_World.Answers["IServerUser.GetUserProgression"] = a => Answer(a, new UserProgressionData("T01", 3, 5000, 200, 0, false, new[] { "T01" }, 0, 0, 0));
			// The credit update is answered by invoking its second argument, the completion
			// callback.
			_World.Answers["ISlotMessenger.UpdateSlotCredit"] = a => { ((Action)a[1])(); return null; };
			// The claim raises the level to 4, the credit to 14800, the keys to 7 and the stake
			// range to 100..2000.
			var claim = new LevelUpData(true, 4, 0, new UserCreditData(9800, 5, 0), 5000, new UserCreditData(14800, 7, 0), 2, null, new StakeData(100, 2000, 200), new StakeChangesData(false, true, false));
			// Once the bonus is claimed, later progression and stake fetches return the
			// post-level-up values.
			_World.Answers["IServerUser.GetLevelUpBonus"] = a =>
			{
				_World.Answers["IServerUser.GetUserProgression"] = p => Answer(p, new UserProgressionData("T01", 4, 6000, 6000, 0, false, new[] { "T01" }, 0, 0, 0));
				_World.Answers["IServerSlot.GetSlotStakes"] = p => Answer(p, claim.Stakes);
				return Answer(a, claim);
			};
			var (_, web) = OpenSlot();

			web.StateChanged("Spinning");
			web.StateChanged("WinAnimations");
			// The claim is checked after the round ends and the game is back at BeforeSpin.
			web.StateChanged("BeforeSpin");

			Assert.Same(claim, LastCall("ILevelUpPopup.SetData")[0]);
			Assert.Equal(4, ((UserProgressionData)LastCall("IXpComponent.SetDisplayLevel")[0]).Level);

			// The last popup listener seen in any recorded call stands in for the popup, and
			// collecting through it applies the rewards.
			_World.Calls.SelectMany(c => c.Args).OfType<ILevelUpPopupListener>().Last().OnCollect();

			Assert.Equal(new object[] { 14800L, TimeSpan.Zero, false }, LastCall("ICreditComponent.SetCredit"));
			Assert.Equal(new object[] { 7L, TimeSpan.Zero, false }, LastCall("IKeysComponent.SetKeys"));
			Assert.Equal(new object[] { 100L, 2000L }, LastCall("ISlotMessenger.SetStakeLimits"));
		}

		[Fact]
		public void ALevelUpThatReachesPrestigeSlidesTheTopBarsLevelOutAndBackInAsPrestige()
		{
			CustomObjectStorage.Register(new[] { typeof(XpComponent).Assembly });
			var xp = new ParsedPackage("Scene") { Values = Scene.GetObjectsFromXML(XElement.Parse(
				"<Scene><Anchor ReferenceName='TopBarXpAnchor'/><CustomObject Type='XPComponent' ReferenceName='TopBarXp'>" +
				"<AnchorName>TopBarXpAnchor</AnchorName><HideOffset X='0' Y='-97'/><ShowOffset X='0' Y='0'/><TravelTime>0.3</TravelTime>" +
				"</CustomObject></Scene>")) }.GetAllObjects().OfType<XpComponent>().Single();
			var tweener = (Tweener)typeof(XpComponent).GetField("_Tweener", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(xp);
			var anchor = Anchor.GetAnchorByName("TopBarXpAnchor");
			var done = false;

			// With TravelTime 0.3, the first 0.3 s slides the anchor to HideOffset (0, −97) and
			// switches to prestige. The next 0.3 s slides it back to ShowOffset and fires the
			// callback.
			xp.AnimatePrestige(true, _ => done = true);
			tweener.Update(TimeSpan.FromSeconds(0.3));

			Assert.Equal(new OpenTK.Vector2(0, -97), anchor.Offset);
			Assert.True(xp.IsPrestiged);

			tweener.Update(TimeSpan.FromSeconds(0.3));

			Assert.Equal(new OpenTK.Vector2(0, 0), anchor.Offset);
			Assert.True(done);
		}

		[Fact]
		public void TheStakeThePlayerSetIsTheStakeWhenTheSlotOpensAgain()
		{
			var (first, firstWeb) = OpenSlot();
			// The page's BET message stores 400 as the player's stake, and the next slot opened
			// starts on it.
			firstWeb.DataReceived("BET:400");
			first.Dispose();

			var (again, _) = OpenSlot();

			Assert.Equal(400, again.StakeData.CurrentBet);
			Assert.Equal(new object[] { 400L }, LastCall("ISlotMessenger.SetStake"));
		}

		[Fact]
		public void TheFreeGamesStartMessageOfThePageStartsTheFreeSpins()
		{
			var web = new CoreSlotInterface();

			// The page's message alone moves the bridge into FREE_SPINS_START.
			web.DataReceived("FREE_GAMES_START");

			Assert.Equal(SlotState.FREE_SPINS_START, web.CurrentState);
		}

		[Fact]
		public void ASlotLeftForAnotherTownGoesOnToThatTownsState()
		{
			var state = new CoreSlotState(_World.Get<IMediator>(), "G01", "T01");

			// The destination town id is passed on to the transition and to the next state.
			state.OnSlotComplete(TravelDestination.TOWN, "T05");
			state.OnSlotToTownTransitionComplete(_World.Get<ISlotToTownTransition>());

			Assert.Equal("T05", LastCall("ISlotToTownTransition.Start")[1]);
			var town = Assert.IsType<CoreTownState>(state.GetNextGameState());
			// CoreTownState keeps the town id in a private field, so it is read by reflection.
			Assert.Equal("T05", typeof(CoreTownState).GetField("_TownId", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(town));
		}

		/// <summary>
		/// The stakes of two slots in a row (ServerSlot, as the town asks for the slot entered): the second slot's are its own,
		/// not the first's still in the cache
		/// </summary>
		[Fact]
		public void TheSecondSlotEnteredGetsItsOwnStakes()
		{
			// InProcessServer.Answer wraps the callback and returns the data it receives. G13 and
			// G14 have different minimum bets, so a cached answer would show up as a wrong MinBet.
			var server = InProcessServer.Connect(new MidavikApi(GameData.Load(Path.Combine(AppContext.BaseDirectory, "MidavikData.json"))));

			Assert.Equal(10000, InProcessServer.Answer<StakeData>(a => server.Slot.GetSlotStakes(a, "G13", false)).MinBet);
			Assert.Equal(20000, InProcessServer.Answer<StakeData>(a => server.Slot.GetSlotStakes(a, "G14", false)).MinBet);
		}
	}
}
