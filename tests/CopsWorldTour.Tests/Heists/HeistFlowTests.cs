using System;
using System.IO;
using System.Threading;
using Core.Data.Server.Responses;
using Core.Interfaces.Server;
using Core.Interfaces.Server.Heist;
using CopsWorldTour.Tests.Server;
using HF01;
using MidavikServer;
using Server;
using Xunit;

namespace CopsWorldTour.Tests.Heists
{
	public class HeistFlowTests
	{
		[Fact]
		public void AConfirmedHeistSpendsItsKeysPlaysTheServersModelAndClaimsItsWinOnceCappedByTheMaxWin()
		{
			IServerHeist heist = InProcessServer.Connect(new MidavikApi(GameData.Load(Path.Combine(AppContext.BaseDirectory, "MidavikData.json")))).Heist;

			PlayHeistResponse played = InProcessServer.Answer<PlayHeistResponse>(done => heist.PlayHeist("HF01", done));
			var model = new HF01Model();
			model.ParseData(played.PlayData.ModelData, played.PlayData.MaxWin);
			model.SequenceStarted();
			model.SequenceComplete(true);
			HeistCompleteResponse claimed = InProcessServer.Answer<HeistCompleteResponse>(done => heist.PostHeistComplete(model.CurrentWin, played.SkillWinVoucherID, done));
			HeistCompleteResponse again = InProcessServer.Answer<HeistCompleteResponse>(done => heist.PostHeistComplete(model.CurrentWin, played.SkillWinVoucherID, done));
			// The inner Answer plays HF01 again to get a new voucher, which spends a key (9 to 8).
			// The 1,000,000 claimed is expected to add only 30,000 coins.
			HeistCompleteResponse greedy = InProcessServer.Answer<HeistCompleteResponse>(done => heist.PostHeistComplete(1000000, InProcessServer.Answer<PlayHeistResponse>(d => heist.PlayHeist("HF01", d)).SkillWinVoucherID, done));

			Assert.True(played.Success);
			Assert.Equal((100000L, 9L), (played.CreditData.Coins, played.CreditData.Keys));
			Assert.Equal((5, 6000L), (model.MaxAttempts, model.CurrentWin));
			Assert.Equal((true, 106000L), (claimed.Success, claimed.CreditData.Coins));
			Assert.Equal((false, 106000L), (again.Success, again.CreditData.Coins));
			Assert.Equal((136000L, 8L), (greedy.CreditData.Coins, greedy.CreditData.Keys));
			// HF03 is expected to play twice and then be refused on the third try.
			for (int i = 0; i < 2; i++) Assert.True(InProcessServer.Answer<PlayHeistResponse>(done => heist.PlayHeist("HF03", done)).Success);
			Assert.False(InProcessServer.Answer<PlayHeistResponse>(done => heist.PlayHeist("HF03", done)).Success);
		}
	}
}
