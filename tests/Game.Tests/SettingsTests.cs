// The intro ad through the SelriNex provider; the music and sound settings; the language file.
using UnityEngine;
using Xunit;

/// <summary>
/// Checks that an intro ad reported as not shown leaves the listener volume at 1. It also checks
/// that turning off music and sound in playerData stops the music and mutes the listener once
/// UpdateAudioSettings runs, and that both stay off after a restart.
/// </summary>
public class SettingsTests {

	[Fact]
	public void IntroAdGoesThroughSelriNexAndGivesTheVolumeBackButNoFreeContinue() {
		Game game = Harness.Start();
		Harness.Press("_comic[0]");
		Assert.NotNull(game.GetComponent<SelriNexAPI>());
		Assert.True(game.CanShowAd(AdZone.Intro));
		Assert.False(game.CanShowAd(AdZone.FreeContinue));
		float volume = -1;
		bool shown = true;
		// No frames run before the asserts, so the test expects the callback to be called before
		// MaybeShowAd returns.
		game.MaybeShowAd(AdZone.Intro, delegate(bool adShown) { shown = adShown; volume = AudioListener.volume; });
		Assert.False(shown);
		Assert.Equal(1f, volume);
	}

	[Fact]
	public void MusicAndSoundTogglesTakeEffectAndAreSavedTextsComeFromTheLanguageFile() {
		Game game = Harness.Start();
		Harness.Press("_comic[0]");
		Assert.True(Harness.Shown("You: 0"));
		Assert.True(game._music.isPlaying);
		Assert.Equal(1f, AudioListener.volume);

		Harness.Press("_introSettings");
		Assert.True(Harness.Shown("V1.137"));
		game.playerData.musicEnabled = false;
		game.playerData.soundFxEnabled = false;
		game.UpdateAudioSettings();
		Assert.False(game._music.isPlaying);
		Assert.Equal(0f, AudioListener.volume);
		// Restart keeps the same save folder, so the settings must be saved during these frames.
		Harness.Run(5f);

		game = Harness.Restart();
		Assert.False(game.playerData.musicEnabled);
		Assert.False(game._music.isPlaying);
		Assert.Equal(0f, AudioListener.volume);
	}
}
