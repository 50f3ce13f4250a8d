/*
 * Measures an average frame rate over half-second windows. OnGUI, Log and Format have empty
 * bodies, so calls to them do nothing.
 */
using UnityEngine;


public class DebugOnly : MonoBehaviour {
	
	GUIStyle _fontstyle;
	
	private float _accum;
	private float _frames;
	private float _timeleft;
	private float _fps;
	
	float _updateInterval = 0.5f;
	
	public void Start () {
		_fontstyle = new GUIStyle();
		// Uses integer division, so a 1080-pixel screen gives a font size of 27.
		_fontstyle.fontSize = Screen.height/40;
		_timeleft = _updateInterval;
	}
	
	public void Update () {
		_timeleft -= Time.deltaTime;
		// Sums the per-frame rates scaled by timeScale. With deltaTime 1/60 and timeScale 1,
		// thirty frames add 1800, which averages to 60.
		_accum += Time.timeScale/Time.deltaTime;
		++_frames;
		
		if( _timeleft <= 0.0 )
		{
			_fps = (_accum / _frames);
			_timeleft = _updateInterval;
			_accum = 0.0F;
			_frames = 0;
		}
	}
	
	public void OnGUI () {
	}
	
	public static void Log(System.Object o) {
	}
	
	public static void Format(string format, params object[] values) {
	}
}
