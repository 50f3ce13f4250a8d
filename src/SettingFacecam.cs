/*
 * Exposes the face cam flag as a toggle. Enabling it is asynchronous: the flag changes only when
 * the permission answer arrives. Disabling it is immediate and also stops any running session.
 */
using UnityEngine;

public class SettingFacecam : UserSetting {

	public override string titleId { get { return "SETTINGS.Face_Cam"; } }
	public override UserSettingState state { get { return Game.inst.playerData.facecamEnabled ? UserSettingState.On : UserSettingState.Off; } }

	public override void ToggleSetting() {
		if (!Game.inst.playerData.facecamEnabled) {
			Everyplay.FaceCamRecordingPermission += FaceCamRecordingPermission;
			Everyplay.FaceCamRequestRecordingPermission();
		} else {
			Game.inst.playerData.facecamEnabled = false;
			if (Everyplay.FaceCamIsSessionRunning()) {
				Everyplay.FaceCamStopSession();
			}
		}
	}

	/// <summary>
	/// Stores the permission answer as the flag and unsubscribes itself, so each request updates
	/// the flag once.
	/// </summary>
	void FaceCamRecordingPermission(bool granted) {
		DebugOnly.Log("FaceCamRecordingPermission set to " + granted);
		Game.inst.playerData.facecamEnabled = granted;
		Everyplay.FaceCamRecordingPermission -= FaceCamRecordingPermission;
	}
}
