/*
 * Checks that a non-number inside the server's heist XML makes HF04Model.ParseData throw a
 * FormatException whose message names both the parser and the bad element.
 */
using System;
using HF04;
using Xunit;

namespace CopsWorldTour.Tests.Heists
{
	public class HF04ParserErrorTests
	{
		[Fact]
		public void AMalformedServerStringFailsTheParseNamingTheBadElement()
		{
			var model = new HF04Model();

			var error = Assert.Throws<FormatException>(() => model.ParseData("<Heist><Timer>20</Timer><TillHits>30,x</TillHits><CashHits>2,3</CashHits><TwoStarThreshold>0.6</TwoStarThreshold></Heist>", 500));

			Assert.Contains("Hf04ShopParser", error.Message);
			Assert.Contains("<TillHits>", error.Message);
		}
	}
}
