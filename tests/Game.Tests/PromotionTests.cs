// Promotions: the web platform's Daily Like and Once Invite, taken on the promotion screen the way
// the game takes them, and today's list following each one's frequency.
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PromotionTests {

	[Fact]
	public void LikeOnThePromotionScreenCreditsItsCoinsOnceForTheDay() {
		Game game = Harness.Start();
		Harness.Press("_comic[0]");
		Harness.Press("_introPromo");
		Assert.Equal(GameState.PROMO, game.state);
		int credits = game.playerData.credits;
		Harness.Press("like");
		Assert.Equal(credits + 500, game.playerData.credits);
		Assert.Equal(-1, GUIRecorder.FindButton("like"));
		Assert.True(GUIRecorder.FindButton("invite") >= 0);
		Harness.Run(5f);

		game = Harness.Restart();
		Harness.Press("_introPromo");
		Assert.Equal(-1, GUIRecorder.FindButton("like"));
		Assert.Equal(credits + 500, game.playerData.credits);
	}

	[Fact]
	public void DailyPromotionComesBackADayLaterAndOncePromotionNever() {
		// On the first run's comic, which (unlike the intro) leaves Game.today as it is.
		Game game = Harness.Start();
		PlayerData data = game.playerData;
		game.today = DateTime.Now.AddDays(-2);
		int credits = data.credits;
		int keys = data.keys;
		foreach (PromoDef promo in data.GetTodaysPromotions()) {
			data.ApplyPromotion(promo);
		}
		Assert.Equal(credits + 500, data.credits);
		Assert.Equal(keys + 5, data.keys);
		Assert.Empty(data.GetTodaysPromotions());
		game.today = DateTime.Now;
		List<PromoDef> today = data.GetTodaysPromotions();
		Assert.Single(today);
		Assert.Equal("like", today[0].id);
	}
}
