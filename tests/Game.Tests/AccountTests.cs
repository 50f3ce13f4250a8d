// The account screen: a GameSparks user name and password register and log in again after a restart;
// on another device the same name with another password is refused, and so is Facebook.
using UnityEngine;
using Xunit;

public class AccountTests {

	[Fact]
	public void GameSparksAccountRegistersAndLogsInAnotherPasswordAndFacebookAreRefused() {
		Game game = Harness.Start();
		Harness.Press("_comic[0]");
		Connect("sam@example.com", "secret1");
		Assert.Equal(GameState.PROFILE, game.state);
		Assert.Equal(AuthenticationStatus.Registered, game.platform.backend.authenticationStatus);
		Harness.Run(5f);
		game = Harness.Restart();
		Assert.Equal(AuthenticationStatus.Registered, game.platform.backend.authenticationStatus);

		// Another device (its own save folder and id) on the same server.
		game = Harness.OtherDevice();
		Harness.Press("_comic[0]");
		Connect("sam@example.com", "wrong12");
		Assert.True(Harness.Shown("ACCOUNT.Username_Taken_Or_Wrong_Password"));
		Assert.Equal(AuthenticationStatus.Anonymous, game.platform.backend.authenticationStatus);

		Harness.Press("_texSocial[2]");
		Harness.Press("ACCOUNT.Connect");
		Assert.True(Harness.Shown("ACCOUNT.Login_Failed"));
		Assert.Equal(AuthenticationStatus.NotAuthenticated, game.platform.backend.authenticationStatus);
	}

	// From the intro to the account screen; signs in with GameSparks with that user name and password.
	static void Connect(string user, string password) {
		Harness.Press("_introAccount");
		Harness.Press("PROFILE.Register");
		Harness.Press("_texSocial[1]");
		GUIRecorder.Type(1, user);
		GUIRecorder.Type(2, password);
		Harness.Run(0.1f);
		Harness.Press("ACCOUNT.Connect");
	}
}
