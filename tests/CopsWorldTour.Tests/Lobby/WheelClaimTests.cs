using System;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using Core.Data.Server.FreeCredit;
using CreditWheel.Data;
using MidavikServer;
using QuateTro.Apis.Midavik.v1.Data;
using Server;
using Xunit;

namespace CopsWorldTour.Tests.Lobby
{
	public class WheelClaimTests
	{
		[Fact]
		public void AClaimAddsTheWinOfTheWheelsSegmentToTheCreditAndRestartsTheTimerSoThatAClaimRightAfterIsRefused()
		{
			var api = new MidavikApi(GameData.Load(Path.Combine(AppContext.BaseDirectory, "MidavikData.json")));
			var query = new NameValueCollection { ["GUID"] = "wheel-player", ["type"] = "2" };
			long credit = (long)api.Call("GET", "users.getcredit", query)["C1"];
			var wheels = api.Call("GET", "users.getfreecreditwheels", query).ToObject<FreeCreditWheelValuesResponse>();
			var claim = api.Call("GET", "users.claimfreecredit", query).ToObject<ClaimFreeCreditResponse>();
			var refused = api.Call("GET", "users.claimfreecredit", query).ToObject<ClaimFreeCreditResponse>();

			// the client's wheel as GSWheelWaitingSpin sets it from the claim
			var wheel = (WheelData)typeof(CoreServer).Assembly.GetType("Server.Helper.ServerConversion")
				.GetMethod("ToData", BindingFlags.NonPublic | BindingFlags.Static, new[] { typeof(FreeCreditWheelValuesResponse) })
				.Invoke(null, new object[] { wheels });
			// The wheel comes from the server client's private conversion, called through
			// reflection; the model takes the standard wheel and then the claimed multiplier.
			var model = new CreditWheelModel();
			model.SetData(wheel.StandardWheelSegments, wheel.StandardMultiplier);
			model.SetWinnings(claim.Multiplier.Value);
			model.CalculateTargetSegments();

			Assert.True(claim.DidSucceed);
			// The last target segment, on the last wheel in SegmentData, must carry the claimed
			// multiplier as its amount.
			Assert.Equal(claim.Multiplier, (int)model.SegmentData[model.TargetSegments.Count - 1][model.TargetSegments[^1]].Amount);
			// The credit read before the claim plus the model's total win must equal the credit
			// the claim returns.
			Assert.Equal(credit + model.TotalWon, claim.CurrentCredit.C1);
			// The timer is expected to restart beyond the server time, and the immediate second
			// claim to fail and leave the credit as it was.
			Assert.True(claim.CurrentFreeCreditTimers.NextIntervalCredit > claim.ServerTime);
			Assert.False(refused.DidSucceed);
			Assert.Equal(claim.CurrentCredit.C1, refused.CurrentCredit.C1);
		}
	}
}
