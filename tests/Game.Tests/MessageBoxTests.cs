// The message box: its Yes, No and option buttons reach the handler.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Shows two message boxes that share one recording handler, first a Yes/No box and then a box of
/// two option buttons with a close button, and checks the indexes the handler receives in press
/// order.
/// </summary>
public class MessageBoxTests {

	[Fact]
	public void YesNoAndOptionButtonsReachTheHandler() {
		Game game = Harness.Start();
		Harness.Press("_comic[0]");
		List<int> clicks = new List<int>();
		game.ShowMessage("SHOP.Not_Enough_Coins", "SHOP.Like_to_buy_some?", "NAG.Yes", "NAG.No", delegate(int idx) { clicks.Add(idx); });
		Harness.Run(2f);
		Harness.Press("NAG.Yes");
		Harness.Press("NAG.No");

		GUIElement[] options = new GUIElement[2];
		for (int i = 0; i < options.Length; i++) {
			options[i] = game.player._msgboxOptionProto.Clone(false);
			// Option i gets _texSocial[i + 1], so the button named _texSocial[2] is option 1.
			options[i].texture = game.player._texSocial[i + 1];
		}
		game.ShowMessage("PROFILE.ShareUsing", options, "PROFILE.Close", delegate(int idx) { clicks.Add(idx); });
		Harness.Run(2f);
		Harness.Press("_texSocial[2]");
		Harness.Press("PROFILE.Close");
		Assert.Equal(new int[] { PlayerBody.MSGBOX_Yes, PlayerBody.MSGBOX_No, 1, PlayerBody.MSGBOX_No }, clicks);
	}
}
