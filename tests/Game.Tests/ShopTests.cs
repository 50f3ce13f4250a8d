// Shop jobs: kits, modifiers and characters bought with coins and equipped, the shop's refusals, and
// coin packs bought through the billing stand-in, unpaid and paid.
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the shop through its screen buttons, using the extra content that Content adds. It covers
/// a character, a modifier and a kit bought with coins, purchases refused for lack of coins or for
/// a lock, and coin packs answered through onIAPResult, first unpaid and then paid. Coins come from
/// EarnCredits, and each purchase is checked by the credits left. The last test calls ActivateKit,
/// ActivateModifier and GetModifiersFiltered directly to check their stock and filter rules.
/// </summary>
public class ShopTests {

	[Fact]
	public void ACharacterAModifierAndAKitAreBoughtWithCoinsAndEquippingMovesStock() {
		Game game = Harness.Start(Content);
		Harness.Press("_comic[0]");
		game.playerData.EarnCredits(CreditsType.Coins, 1000, EarnCreditsMethod.Prize);
		Harness.Press("_texturePlay");
		Harness.Press("_shopNextChar");
		// The character's buy button is named by its price: 1000 - 300 leaves 700, and char2
		// becomes the player's character.
		Harness.Press("300");
		Assert.Equal(700, game.playerData.credits);
		CharacterData runner = game.playerData.character;
		Assert.Equal("char2", runner.id);

		Tap("_textureNoMod[0]");
		Harness.Press("_textureBuyButton");
		// mod_hat costs 200, so 700 falls to 500. Buying also equips it on the head, so its stock
		// is 0 until _textureChkOn takes it off and puts it back in stock.
		Assert.Equal(500, game.playerData.credits);
		Assert.Equal("mod_hat", runner.GetModifierId(ModifierPlacement.HEAD));
		Assert.Equal(0, game.playerData.GetGearStock("mod_hat"));
		Harness.Press("_textureChkOn");
		Assert.Equal("", runner.GetModifierId(ModifierPlacement.HEAD));
		Assert.Equal(1, game.playerData.GetGearStock("mod_hat"));

		Tap("_textureNoKit[0]");
		Harness.Press("_textureBuyButton");
		// The kit costs 100 (500 to 400), goes into the defence slot and leaves a stock of 6.
		Assert.Equal(400, game.playerData.credits);
		Assert.Equal(6, game.playerData.GetGearStock("kit_heal1"));
		Assert.Equal("kit_heal1", runner.GetKitId(KitCat.DEFENCE));
	}

	[Fact]
	public void TheShopRefusesTooFewCoinsALockedItemAndStockPastItsMaximum() {
		Game game = Harness.Start(Content);
		Harness.Press("_comic[0]");
		Harness.Press("_texturePlay");
		Harness.Press("_shopNextChar");
		Harness.Press("300");
		// With 0 coins the 300 button opens a message instead, and NAG.No returns to the shop with
		// the coins and the character unchanged.
		Assert.Equal(GameState.MESSAGE, game.state);
		Harness.Press("NAG.No");
		Assert.Equal(GameState.SHOP, game.state);
		Assert.Equal(0, game.playerData.credits);
		Assert.Equal("char1", game.playerData.character.id);

		game.playerData.EarnCredits(CreditsType.Coins, 1000, EarnCreditsMethod.Prize);
		Tap("_textureNoMod[0]");
		Assert.True(Harness.Shown("Beat boss2 to unlock"));
		Assert.Single(GUIRecorder.entries, e => e.kind == "button" && e.text == "_textureBuyButton");

		Tap("_textureKit");
		Harness.Press("_textureBuyButton");
		Assert.Equal(6, game.playerData.GetGearStock("kit_heal1"));
		// After one purchase (1000 to 900) the stock reads 6 and no buy button is drawn.
		Assert.Equal(-1, GUIRecorder.FindButton("_textureBuyButton"));
		Assert.Equal(900, game.playerData.credits);
	}

	[Fact]
	public void ACoinPackIsAnsweredUnpaidThenPaidCreditsCoinsDryersAndTheMultiplier() {
		Game game = Harness.Start(Content);
		string reported = "none";
		// The handler keeps the last error reported. The test expects a non-null error for the
		// unpaid purchase and null for the paid one.
		game.onIAPResult += delegate(string error, IAPDef pack) { reported = error; };
		Harness.Press("_comic[0]");
		Harness.Press("_introShop");
		Tap("_shopKeys");
		Harness.Press("_textureBuyButtonClean");
		Assert.NotNull(reported);
		Assert.Equal(0, game.playerData.credits);
		Assert.Equal(5, game.playerData.keys);
		Assert.False(game.playerData.hasMadeIAP);

		PaymentSupportStore.paid = true;
		Harness.Press("_textureBuyButtonClean");
		Assert.Null(reported);
		// The paid pack gives 10000 coins and 15 dryers, taking keys from 5 to 20.
		Assert.Equal(10000, game.playerData.credits);
		Assert.Equal(20, game.playerData.keys);
		Assert.True(game.playerData.hasMadeIAP);
		Tap("_textureCoinsAdd");
		Harness.Press("_textureBuyButtonClean");
		// The pack under _textureCoinsAdd doubles the coin multiplier.
		Assert.Equal(2, game.playerData.coinMultiplier);
	}

	[Fact]
	public void NoStockRefusesAKitOrAModifierAndAnExcludingFilterHidesAModifierFromTheCharactersItLists() {
		Game game = Harness.Start(Content);
		game.playerData.SetGearStock("kit_gun1", 0);
		Assert.False(game.ActivateKit("kit_gun1", true));
		Assert.Null(game.activatedOffenceKit);

		CharacterData runner = game.playerData.character;
		game.playerData.SetGearStock("mod_hat", 1);
		game.ActivateModifier("mod_hat", true, runner, ModifierPlacement.HEAD);
		// Equipping the hat uses up its single stock. The cap has no stock, so it is refused and
		// the hat stays on the head.
		game.ActivateModifier("mod_cap", true, runner, ModifierPlacement.HEAD);
		Assert.Equal("mod_hat", runner.GetModifierId(ModifierPlacement.HEAD));
		Assert.Equal(0, game.playerData.GetGearStock("mod_hat"));
		Assert.Equal(0, game.playerData.GetGearStock("mod_cap"));

		ModifierDef hat = game.GetModifier("mod_hat");
		hat.characterFilter = new string[] { "char1", "char2" };
		hat.filterExclude = true;
		// With filterExclude set, characterFilter lists the characters that must not be offered
		// the modifier.
		Assert.DoesNotContain(hat, game.GetModifiersFiltered(ModifierPlacement.HEAD, "char1"));
		Assert.Contains(hat, game.GetModifiersFiltered(ModifierPlacement.HEAD, "char3"));
	}

	// Presses the button drawn over the texture of that placeholder name (a slot or a purse, whose
	// button is named by the text it shows).
	static void Tap(string texture) {
		int n = GUIRecorder.entries.FindIndex(e => e.kind == "texture" && e.text == texture);
		// The first button drawn after the texture is taken. If the texture is missing, n is -1
		// and any button matches, so the assert below fails on n instead.
		GUIRecorder.Entry button = GUIRecorder.entries.Find(e => e.kind == "button" && GUIRecorder.entries.IndexOf(e) > n);
		Assert.True(n >= 0 && button != null, "no button over " + texture + " on the screen");
		GUIRecorder.Press(button.number);
		Harness.Run(2f);
	}

	// What the shop sells beside the host's content: a second character, a hat and a cap that
	// beating boss2 unlocks, and the health kit's price and stock limit.
	static void Content(Game game) {
		AddOnContent content = game._defaultAddOn;
		CharacterDef runner = Harness.AddCharacter(game, "char2");
		runner.costFirst = 300;
		runner.sortKey = 1;
		content.modifiers = new ModifierDef[] { Modifier("mod_hat", 200), Modifier("mod_cap", 50) };
		content.modifiers[1].unlockMethod = UnlockMethod.UnlockWithBoss;
		content.modifiers[1].unlockerId = "boss2";
		content.kits[1].maxStock = 7;
	}

	static ModifierDef Modifier(string id, int cost) {
		ModifierDef mod = new ModifierDef();
		mod.id = id;
		mod.name = id;
		// The first purchase and every later one cost the same.
		mod.costFirst = mod.costOther = cost;
		mod.isInPreview = true;
		return mod;
	}
}
