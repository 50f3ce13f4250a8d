/*
 * Stands in for the Everyplay gameplay recording SDK. This device is not supported: nothing records,
 * no face cam session runs, and a face cam permission request is answered with a refusal.
 */
using System;
using System.Collections.Generic;

public class Everyplay {

	public enum FaceCamPreviewOrigin { TopLeft }

	public static event Action<bool> FaceCamRecordingPermission;

	public static bool IsSupported() { return false; }
	public static void Initialize() { }
	public static void SetTargetFPS(int fps) { }

	public static bool IsRecording() { return false; }
	public static bool IsPaused() { return false; }
	public static void StartRecording() { }
	public static void PauseRecording() { }
	public static void ResumeRecording() { }
	public static void StopRecording() { }
	public static void SetMetadata(Dictionary<string, object> data) { }
	public static void ShowSharingModal() { }

	public static void FaceCamRequestRecordingPermission() {
		if (FaceCamRecordingPermission != null) {
			FaceCamRecordingPermission(false);
		}
	}
	public static bool FaceCamIsSessionRunning() { return false; }
	public static void FaceCamStartSession() { }
	public static void FaceCamStopSession() { }
	public static void FaceCamSetPreviewVisible(bool visible) { }
	public static void FaceCamSetPreviewBorderColor(float r, float g, float b, float a) { }
	public static void FaceCamSetPreviewBorderWidth(int width) { }
	public static void FaceCamSetPreviewOrigin(FaceCamPreviewOrigin origin) { }
	public static void FaceCamSetPreviewSideWidth(int width) { }
	public static void FaceCamSetPreviewPositionX(int x) { }
	public static void FaceCamSetPreviewPositionY(int y) { }
}
