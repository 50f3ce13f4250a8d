/*
 * Drives gameplay recording and the face cam from game events and player settings. Starting or
 * resuming a game resumes recording, pausing or dying pauses it, and a relaunch stops it; each
 * step first checks the player's flags. Highscore and profile sharing attach game metadata and
 * open the sharing dialog. Login, invites and the other share kinds are no-ops that report null or
 * Cancelled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SocialConnectEveryplay : SocialConnect {
	Everyplay _everyplay;
		
	/// <summary>
	/// Subscribes once, for the lifetime of this object, to the game's start, resume, pause, death
	/// and relaunch events.
	/// </summary>
	public SocialConnectEveryplay() {
		Game.inst.onGameStarted += (mode, pt) => ResumeEveryplay();
		Game.inst.onGameResumed += ResumeEveryplay;
		Game.inst.onGamePaused += PauseEveryplay;
		Game.inst.onPlayerDied += PauseEveryplay;
		Game.inst.onRelaunch += StopEveryplay;
	}
	
	/// <summary>
	/// When the device has no support, this turns recording off instead of initializing. Face cam
	/// handling runs whatever the recording flag says. When face cam is on, permission is asked for
	/// again, and a refusal clears the flag through the handler below.
	/// </summary>
	public void UserSettingsChanged() {
		if (Game.inst.playerData.everyplayEnabled) {
			if (Everyplay.IsSupported()) {
				Everyplay.Initialize();
				Everyplay.SetTargetFPS(15);
			} else {
				Game.inst.playerData.everyplayEnabled = false;
			}
		}
		
		if (Game.inst.playerData.facecamEnabled) {
			Everyplay.FaceCamRecordingPermission += FaceCamRecordingPermission;
			Everyplay.FaceCamRequestRecordingPermission();
		} else {
			if (Everyplay.FaceCamIsSessionRunning()) {
				Everyplay.FaceCamStopSession();
			}
		}
	}
	
	void PauseEveryplay() {
		if (Game.inst.playerData.everyplayEnabled && Everyplay.IsRecording()) {
			Everyplay.PauseRecording();
		}
		// Pausing hides the preview but leaves the face cam session running.
		if (Game.inst.playerData.facecamEnabled) {
			Everyplay.FaceCamSetPreviewVisible(false);
		}
	}
	
	void ResumeEveryplay() {
		if (Game.inst.playerData.everyplayEnabled) {
			if (Game.inst.playerData.facecamEnabled) {
				Everyplay.FaceCamSetPreviewBorderColor (1.0f, 1.0f, 1.0f, 1.0f);
				Everyplay.FaceCamSetPreviewBorderWidth (2);
				Everyplay.FaceCamSetPreviewOrigin (Everyplay.FaceCamPreviewOrigin.TopLeft);
				Everyplay.FaceCamSetPreviewVisible (true);
				// The preview side is one eighth of the screen width; for example, a width of 1080
				// gives 135.
				Everyplay.FaceCamSetPreviewSideWidth ((int)(0.125f * Screen.width));
				Everyplay.FaceCamSetPreviewPositionX (50);
				Everyplay.FaceCamSetPreviewPositionY (10);
				if (!Everyplay.FaceCamIsSessionRunning ()) {
					Everyplay.FaceCamStartSession ();
				}
			}
			// Resumes a paused recording. In every other state it calls StartRecording.
			if (Everyplay.IsRecording () && Everyplay.IsPaused ()) {
				Everyplay.ResumeRecording ();
			} else {
				Everyplay.StartRecording ();
			}
		}
	}
	
	void StopEveryplay() {
		if (Game.inst.playerData.everyplayEnabled && Everyplay.IsRecording()) {
			Everyplay.StopRecording();
		}
		if (Game.inst.playerData.facecamEnabled && Everyplay.FaceCamIsSessionRunning()) {
			Everyplay.FaceCamStopSession();
		}
	}
	
	void FaceCamRecordingPermission(bool granted) {
		DebugOnly.Log("FaceCamRecordingPermission set to " + granted);
		Game.inst.playerData.facecamEnabled = granted;
		Everyplay.FaceCamRecordingPermission -= FaceCamRecordingPermission;
	}

	public string displayName { get { return null; } }
	public string credentialsName1 { get { return null; } }
	public string credentialsName2 { get { return null; } }
	public bool supportsAuthentication { get { return false; } }

	public void GetAccessToken(SocialConnectTokenEvent onDone) {
		onDone(null, string.Empty);
	}

	public void UpdateCredentials( string uid, string pwd, SocialConnectUpdateEvent onDone ) {
		onDone(null);
	}

	public void SyncAccount( SocialConnectSyncEvent onDone ) {
		onDone(null, null, null);
	}

	public void SendInvite(UnityEngine.Texture2D icon, SocialConnectShareEvent onDone) {
		onDone(SocialConnectShare.Cancelled);
	}

	public void ShareGameLink(UnityEngine.Texture2D icon, SocialConnectShareEvent onDone) {
		onDone(SocialConnectShare.Cancelled);
	}

	public void ShareHighscore(UnityEngine.Texture2D icon, GameTotals totals, SocialConnectShareEvent onDone) {
		// Stopping first ends the clip, so the modal offers the run just finished. Distance and
		// score are truncated to int. Success is reported as soon as the modal opens, not when
		// anything is shared.
		if (Game.inst.playerData.everyplayEnabled) {
			StopEveryplay();
			Dictionary<string, object> dict = new Dictionary<string, object>();
			dict.Add("distance", (int)totals.coveredDistance);
			dict.Add("bosses", totals.bossKills);
			dict.Add("minions", totals.killedEnemies);
			dict.Add("score", (int)totals.score);		
			Everyplay.SetMetadata(dict);
			Everyplay.ShowSharingModal();
			onDone(SocialConnectShare.Success);
		} else {
			onDone(SocialConnectShare.Cancelled);
		}
	}
	
	public void ShareProfile(UnityEngine.Texture2D icon, byte[] capture, PlayerProfile profile, SocialConnectShareEvent onDone) {
		if (Game.inst.playerData.everyplayEnabled) {
			// Runs the capture as a coroutine on Game.inst, because it has to wait across frames.
			Game.inst.StartCoroutine(CapturePictureAndShareProfile(profile, onDone));
		} else {
			onDone(SocialConnectShare.Cancelled);
		}
	}
	
	public void Like( UnityEngine.Texture2D icon, SocialConnectShareEvent onDone ) {
		onDone (SocialConnectShare.Cancelled);
	}

	public void RegisterScore(string boardid, int score) {
	}

	/// <summary>
	/// Waits 0.3 s, records about 0.5 s, then pauses. The resulting clip is shared with the
	/// character and gear names as metadata, and Success is reported once the modal is shown.
	/// </summary>
	IEnumerator CapturePictureAndShareProfile(PlayerProfile profile, SocialConnectShareEvent onDone) {
		yield return new WaitForSeconds(0.3f);
		
		ResumeEveryplay();
		yield return new WaitForSeconds(0.5f);
		PauseEveryplay();
		
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add("character", Game.inst.GetCharacter(profile.character).name);
		dict.Add("headGear", Game.inst.GetModifier(profile.headGear).name);
		dict.Add("bodyGear", Game.inst.GetModifier(profile.bodyGear).name);
		dict.Add("feetGear", Game.inst.GetModifier(profile.feetGear).name);
		Everyplay.SetMetadata(dict);
		Everyplay.ShowSharingModal();
		onDone(SocialConnectShare.Success);
	}
}
