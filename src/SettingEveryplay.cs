/*
 * Exposes the recording flag as a toggle. Switching it off also clears the face cam flag, and
 * switching it on leaves that flag unchanged.
 */
using UnityEngine;

public class SettingEveryplay : UserSetting {

	public override string titleId { get { return "SETTINGS.Everyplay_recording"; } }
	public override UserSettingState state { get { return Game.inst.playerData.everyplayEnabled ? UserSettingState.On : UserSettingState.Off; } }

	public override void ToggleSetting() {
		Game.inst.playerData.everyplayEnabled = !Game.inst.playerData.everyplayEnabled;
		// Face cam can stay on only while recording is on.
		Game.inst.playerData.facecamEnabled = Game.inst.playerData.everyplayEnabled && Game.inst.playerData.facecamEnabled;
	}

}
