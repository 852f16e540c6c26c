/*
 * Tests for moving between towns. Two tests query the in-process Midavik server built from
 * MidavikData.json, covering the high roller confirmation and travel rules and concurrent town
 * data requests. The third builds HighRollerPopupImpl from inline XML in the headless engine,
 * drives its private tweener, and records through a listener how the popup was dismissed.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using CALLANIX.Modules.UI.Popups.HighRoller;
using Core.Data.Server.HighRoller;
using Core.Data.Server.Responses;
using Core.Data.Server.Town;
using Core.Interfaces.Server;
using Core.Interfaces.UI.Popups;
using CopsWorldTour.Tests.Server;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic;
using Kraken.Core.Layout;
using MidavikServer;
using OpenTK;
using QuateTro.Apis.Midavik.v1.Data;
using Server;
using Xunit;

namespace CopsWorldTour.Tests.Towns
{
	public class TownTravelTests
	{
		/// <summary>
		/// The town-to-town route's server half, as GSTownMain takes it to the high roller town: the client's
		/// users.confirmhighroller (ServerUser) and users.requesttowntravel (ServerTown) answered by the server stand-in's rules
		/// </summary>
		[Fact]
		public void APlayerPastTheHighRollerThresholdIsConfirmedAndTravelsToTheHighRollerTownAPoorerOneStays()
		{
			string file = Path.Combine(AppContext.BaseDirectory, "MidavikData.json");
			// The poor player uses the default data. The rich player's new-player data puts C1 at
			// the high roller ThresholdValue and the level at FirstHighRollerLevel.
			var poor = InProcessServer.Connect(new MidavikApi(GameData.Load(file)));
			var data = GameData.Load(file);
			data.NewPlayer.C1 = data.HighRollerThreshold["ThresholdValue"];
			data.NewPlayer.Level = data.HighRollerThreshold["FirstHighRollerLevel"];
			var rich = InProcessServer.Connect(new MidavikApi(data));

			// Travel to T05 is refused until the high roller status has been confirmed, even for a
			// player who qualifies.
			Assert.False(InProcessServer.Answer<TownTravelResponseData>(a => rich.Town.RequestTownTravel(a, "T05")).Success);
			Assert.True(InProcessServer.Answer<ConfirmHighRollerData>(a => rich.User.ConfirmHighRoller(a)).HighRoller);
			var travel = InProcessServer.Answer<TownTravelResponseData>(a => rich.Town.RequestTownTravel(a, "T05"));
			Assert.True(travel.Success);
			Assert.Equal("T05", travel.TownProgressionData.ID);

			// Without the threshold the confirmation is refused, and so is the travel.
			Assert.False(InProcessServer.Answer<ConfirmHighRollerData>(a => poor.User.ConfirmHighRoller(a)).HighRoller);
			Assert.False(InProcessServer.Answer<TownTravelResponseData>(a => poor.Town.RequestTownTravel(a, "T05")).Success);
		}

		/// <summary>
		/// Stores the arguments of the last dismissal, and stays null if the popup was never
		/// dismissed.
		/// </summary>
		private sealed class PopupListener : IHighRollerPopupListener
		{
			public (bool Travel, string Town)? Dismissed;
			public void OnHighRollerPopupDismissed(IHighRollerPopup popup, bool travelConfirmed, string destination) => Dismissed = (travelConfirmed, destination);
		}

		/// <summary>
		/// The high roller invitation (HighRollerPopup) from a layout without its spotlights: it opens, scales its art in, and a
		/// tap outside its Enter button dismisses it without travelling
		/// </summary>
		[Fact]
		public void AHighRollerInvitationWithoutSpotlightsOpensAndATapElsewhereDismissesIt()
		{
			HeadlessEngine.Start();
			// The screen container is created only if absent, and only a container made here is
			// disposed.
			Container screen = Container.GetContainerByName("ScreenContainer") == null ? new Container("ScreenContainer", 0, 0, 1920, 1080) : null;
			HeadlessEngine.LoadPacks("Graphics/Fonts", "Graphics/HighRollerPopup");
			CustomObjectStorage.Register(new[] { typeof(HighRollerPopupImpl).Assembly });
			var anchor = new Anchor("PlainInvite-Anchor", 0, 0);
			// Builds a visible sprite hung from the test anchor, with the given texture from the
			// HighRollerPopup pack.
			string Art(string name, string texture) => $"<Sprite ReferenceName='PlainInvite-{name}'><Visible>true</Visible><Texture>HighRollerPopup/{texture}</Texture><ParentAnchor>PlainInvite-Anchor</ParentAnchor></Sprite>";
			// The XML holds art, the Enter button, its text and a particle sprite, but no
			// spotlight objects.
			var popup = new ParsedPackage("Scene") { Values = Scene.GetObjectsFromXML(XElement.Parse(
				"<Scene><CustomObject Type='HighRollerPopup' ReferenceName='PlainInvite'><TownId>T05</TownId><ScaleAnimationDuration>0.3</ScaleAnimationDuration><TopBarOffsetY>48</TopBarOffsetY>" +
				"<ButtonLightShimmer>HighRollerPopup/Shimmer</ButtonLightShimmer><TitleTextLightShimmer>HighRollerPopup/Shimmer</TitleTextLightShimmer>" +
				"<ShimmerThickness>0.2</ShimmerThickness><ShimmerSpeedButton>0.2</ShimmerSpeedButton><ShimmerSpeedTitle>0.2</ShimmerSpeedTitle><ShimmerMinTime>3500</ShimmerMinTime><ShimmerMaxTime>7000</ShimmerMaxTime>" +
				Art("FadeBackground", "Fade") + Art("HighRollerPopupBase", "Base") + Art("Banner", "Banner") + Art("MonteCarlo", "Title") + Art("HighRollerButton", "Button") + Art("HighRollerButtonPressed", "Button") +
				"<Button ReferenceName='PlainInvite-EnterButton'><Visible>true</Visible><ParentAnchor>PlainInvite-Anchor</ParentAnchor><Offset X='330' Y='440'/><ButtonSprite Type='LIT'><SpriteName>HighRollerPopup/Button</SpriteName></ButtonSprite></Button>" +
				"<TextPrinter ReferenceName='PlainInvite-HighRollerPopup_0-EnterButton-Text'><Visible>true</Visible><FontName>Fonts/Plain</FontName><Text>Enter</Text><ParentAnchor>PlainInvite-Anchor</ParentAnchor></TextPrinter>" +
				"<AnimSprite ReferenceName='PlainInvite-ParticleExplosion'><FrameList><Frame>HighRollerPopup/Particles</Frame></FrameList></AnimSprite>" +
				"</CustomObject></Scene>")) }.GetAllObjects().OfType<HighRollerPopupImpl>().Single();
			var tweener = (Tweener)typeof(HighRollerPopupImpl).GetField("_Tweener", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(popup);
			var listener = new PopupListener();
			popup.RegisterListener(listener);

			popup.Display();
			// One second is past the 0.3 s ScaleAnimationDuration, so the banner is back at full
			// scale.
			tweener.Update(TimeSpan.FromSeconds(1));
			Assert.Equal(1f, popup.Get<Sprite>("PlainInvite-Banner").ScaleX);
			// (100, 100) lies away from the Enter button, which sits at offset (330, 440).
			popup.OnMousePress(1, new Vector2(100, 100), out _);
			tweener.Update(TimeSpan.FromSeconds(1));
			// The dismissal is already recorded at this point, so disposing before the assert
			// leaves it unchanged.
			popup.Dispose();
			anchor.Dispose();
			screen?.Dispose();

			// Not travelling gives false, and the destination is the popup's TownId, T05.
			Assert.Equal((false, "T05"), listener.Dismissed);
		}

		/// <summary>
		/// Two towns' data asked for at once (ServerTown, as the full data the start and the high roller service ask for):
		/// each caller gets its own town's, the second once the first's request is answered
		/// </summary>
		[Fact]
		public void TwoTownsDataAskedForAtOnceEachGetTheirOwnTown()
		{
			var server = InProcessServer.Connect(new MidavikApi(GameData.Load(Path.Combine(AppContext.BaseDirectory, "MidavikData.json"))));
			// Captures the first request's answer so it can be read after the second request has
			// been made.
			var first = new TaskCompletionSource<TownStaticData>();

			// The T01 request is made without waiting. The T02 answer is then read first, and
			// T01's result is checked afterwards.
			server.Town.GetTownData("T01", first.SetResult, false);
			Assert.Equal("T02", InProcessServer.Answer<TownStaticData>(a => server.Town.GetTownData("T02", a, false)).ID);
			Assert.Equal("T01", first.Task.Result.ID);
		}
	}
}
