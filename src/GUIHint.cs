/*
 * A hint bound to a GUI element: GUIElement.Draw calls SetTarget with the element's window-local
 * rect each frame, registering the hint once in the static hints list, or SetHidden. The tapped
 * flag is read once, because reading it clears it.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable()]
public class GUIHint {
	
	public string textId;
	public bool block = false;
	public bool once = false;
	public int priority = 0;
	
	public GameState state {
		get {
			return _state;
		}
	}
	
	
	[System.NonSerialized()]
	private bool _tapped;
	public bool tapped {
		get {
			bool r = _tapped;
			_tapped = false;
			return r;
		}
		set {
			_tapped = value;
		}
	}
	
	[System.NonSerialized()]
	private GameState _state = GameState.COMIC;
	
	[System.NonSerialized()]
	private GUIContent _text;
	public GUIContent text {
		get {
			if (_text == null) {
				_text = new GUIContent(Localization.Format(textId));
			}
			return _text;
		}
	}
	
	[System.NonSerialized()]
	private Rect _rect;
	public Rect rect {
		get {
			return _rect;
		}
	}
	
	public float radius {
		get {
			// 80% of the target rect's smaller side.
			return Mathf.Min(_rect.height, _rect.width)*0.8f;
		}
	}
	
	[System.NonSerialized()]
	public bool hasShown;
	
	[System.NonSerialized()]
	public static List<GUIHint> hints = new List<GUIHint>();
	public static bool recordTarget = false;
	public GUIHint(GUIHint h) {
		textId = h.textId;
		block = h.block;
		once = h.once;
		priority = h.priority;
	}
	/// <summary>
	/// A zero width marks the hint as having no visible target.
	/// </summary>
	public void SetHidden() {
		_rect.width = 0f;
	}
	public void SetTarget(GameState state, Rect rect) {
		// The game state is recorded only while recordTarget is set; the rect is always updated.
		if (recordTarget) {
			_state = state;
		}
		_rect = rect;
		if (!hints.Contains(this)) {
			hints.Add(this);
		}
	}
	public static bool visible = false;
}
