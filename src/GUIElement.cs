/*
 * A serializable immediate-mode widget that draws a texture and text at a position given in
 * fractions of a reference size, and can also act as an animated button or a touch-scrolled
 * window. Draw is called on each GUI pass. It resolves the text, advances any running animation by
 * Time.time, lays out the rect with BuildRect, and draws the texture and shadowed text, skipping
 * anything outside the static _currentWindowRect. It then positions the hint. AnimateTo stores a
 * source, a target and an easing; Draw reaches the target and DoCallback fires the stored callback
 * once. For scrolling, OnFinger and OnDrag feed drag samples and momentum, Update eases and clamps
 * _scroll, BeginScrollView/EndScrollView shift the shared window rect, and NewFrame resets it,
 * while the static _didDrag and _fingerDown are shared by every instance.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable()]
public class GUIElement {
	
	public Texture texture;
	
	/// <summary>
	/// Position and size in fractions of the parent's width (or height when relativeToWidth is
	/// false). BuildRect scales all four values by that one size, so on a 1920-wide screen the
	/// default is a 192x192 px square.
	/// </summary>
	public Rect relativePos = new Rect(0f,0f,0.1f,0.1f);
	
	/// <summary>
	/// Fraction of the texture that is shown; (0,0,1,1) shows all of it. Draw turns this into both
	/// a screen sub-rect and flipped texture coordinates.
	/// </summary>
	public Rect relativeCrop = new Rect(0f,0f,1f,1f);
	
	/// <summary>
	/// Point of the parent from which relativePos is measured; anchor is the point of this element
	/// that sits there.
	/// </summary>
	public SpriteAlignment align = SpriteAlignment.Center;
	
	public SpriteAlignment anchor = SpriteAlignment.Center;
	
	/// <summary>
	/// Localization key; the resolved string is cached in _text and filled lazily by Draw when
	/// null.
	/// </summary>
	public string textid;
	private string _text;
	/// <summary>
	/// Fraction of Screen.height, rounded down to a multiple of 4 px by GetFontStyleAndSetTextRect.
	/// </summary>
	public float relativeFontSize = 0.12f;
	
	/// <summary>
	/// Text rect relative to the icon rect; laid out by BuildRect with textAlign, while textAnchor
	/// becomes the GUIStyle alignment.
	/// </summary>
	public Rect textOffset = new Rect(0f,0f,1f,1f);
	
	public SpriteAlignment textAlign = SpriteAlignment.Center;
	public TextAnchor textAnchor = TextAnchor.MiddleCenter;
	
	public Color textColor = new Color(1f,1f,1f,1f);
	/// <summary>
	/// Its alpha is multiplied by textColor's alpha, so fading the text fades the shadow too.
	/// </summary>
	private Color shadowColor = new Color(0f,0f,0f,0.35f);
	
	/// <summary>
	/// Only tested for non-zero; the actual shadow offset comes from the font size.
	/// </summary>
	public float dropShadow = 0.005f;
	
	public bool relativeToWidth = true;
	
	public Font font;
	
	public GUIHint hint;
	
	/// <summary>
	/// Zero means no time reading yet, so the next Draw takes the current time and advances by a
	/// delta of zero.
	/// </summary>
	private float _timeLast = 0f;
	
	/// <summary>
	/// While true, Draw snaps _animOffset to relativePos; AnimateTo and currentPos clear it so an
	/// animation start is not overwritten.
	/// </summary>
	private bool _firstCall = true;
	
	/// <summary>
	/// Non-null only while an animation runs; isAnimating tests it.
	/// </summary>
	private iTween.EasingFunction _easing;
	private Rect _animSource;
	private Rect _animOffset;
	private Rect _animTarget;
	private float _animTime;
	private float _animDelay;
	private float _animTimeTotal;
	private GUITransitionCallback _callback;
	
	[System.NonSerialized()]
	private Rect _rectScreen = new Rect(0 , 0, Screen.width, Screen.height);
	
	/// <summary>
	/// Style cache shared by all elements, keyed by font and pixel size, so elements with the same
	/// font size share one GUIStyle.
	/// </summary>
	private static List<GUIStyle> _guiStyles = new List<GUIStyle>();
	
	public KeyCode[] keys;
	
	/// <summary>
	/// One flag for all entries in keys: a press on any key arms it and the next release of any key
	/// counts as the click.
	/// </summary>
	private bool _keyDown;
	
	private Rect _rectText;
	private Rect _rectIcon;
	private Rect _rectCrop;
	private Rect _rectSrc;
	
	/// <summary>
	/// Visible region used for culling. BeginScrollView shifts it by the scroll offset, and
	/// NewFrame resets it to the full screen.
	/// </summary>
	private static Rect _currentWindowRect = new Rect(0, 0, Screen.width, Screen.height);
	
	private Rect _temp;
	
	/// <summary>
	/// Multiplier for drag deltas per axis; zero on an axis disables scrolling there.
	/// </summary>
	public Vector2 _scrollSpeed;
	public Vector2 _scroll;
	/// <summary>
	/// Snap page size per axis as a fraction of Screen.height; zero disables snapping on that axis.
	/// </summary>
	public Vector2 _snap;
	private Vector2 _scrollTo;
	private Rect _view;
	
	private Rect _window;
	
	/// <summary>
	/// Static, so a drag in any scroll view suppresses the next button click in any element.
	/// </summary>
	private static bool _didDrag;
	private Vector2 _scrollMomentum;
	
	/// <summary>
	/// Ring buffer of the last 8 drag deltas and their times, used to estimate fling velocity.
	/// </summary>
	private Vector2[] _dragVelocityDist = new Vector2[8];
	private float[] _dragVelocityTime = new float[8];
	private int _dragVelocityIdx = 0;
	/// <summary>
	/// Axis lock: set to (1,0) or (0,1) by the first decisive drag, and cleared on finger down.
	/// </summary>
	private Vector2 _dragFilter;
	
	private static bool _fingerDown;
	
	/// <summary>
	/// Setting this marks the first call as done so Draw keeps the assigned position instead of
	/// snapping to relativePos.
	/// </summary>
	public Rect currentPos {
		get {
			return _animOffset;
		}
		set {
			_animOffset = value;
			_firstCall = false;
		}
	}
	
	/// <summary>
	/// Only takes effect in play mode; a null or empty id clears the text.
	/// </summary>
	public void Format(string text_id, params object[] value) {
		if (Application.isPlaying) {
			this.textid = text_id;
			if (this.textid != null && this.textid.Length > 0) {
				this._text = Localization.Format(text_id, value);
			} else {
				this._text = string.Empty;
			}
		}
	}
	
	public void FormatNoLocale(string text) {
		this._text = text;
	}
	
	public void Format(int num) {
		_text = num.ToString();
	}
	
	public bool hasText() {
		return this._text != null && this._text.Length > 0;
	}
	
	/// <summary>
	/// Copies layout, text and key bindings. The hint is copied only when cloneHints is set,
	/// otherwise it stays null. Scroll position and animation state are not copied.
	/// </summary>
	public GUIElement Clone(bool cloneHints = false) {
		GUIElement clone = new GUIElement();
		
		clone.textid = textid;
		clone.texture = texture;
		clone.align = align;
		clone.anchor = anchor;
		clone.relativePos = relativePos;
		clone.relativeCrop = relativeCrop;
		clone._text = _text;
		clone.relativeFontSize = relativeFontSize;
		clone.textOffset = textOffset;
		clone.textAlign = textAlign;
		clone.textAnchor = textAnchor;
		clone.textColor = textColor;
		clone.shadowColor = shadowColor;
		clone.dropShadow = dropShadow;
		clone.relativeToWidth = relativeToWidth;
		clone.font = font;
		
		clone._snap = _snap;
		clone._scrollSpeed = _scrollSpeed;
		clone._animOffset = relativePos;
		
		if (cloneHints) {
			clone.hint = new GUIHint(hint);
		}
		
		if (keys != null) {
			clone.keys = new KeyCode[keys.Length];
			keys.CopyTo(clone.keys, 0);
		}
		
		return clone;
	}
	
	public void AnimateTo (float x, float y, iTween.EaseType easing, float delay, float time, GUITransitionCallback callback) {
		AnimateTo(x, y, 1f, easing, delay, time, callback);
	}
	
	
	/// <summary>
	/// Any running animation is first finished as interrupted: DoCallback snaps to the old target
	/// and calls its callback. The target size is always relativePos scaled, not the current size,
	/// so a scale of 1.2 on a width of 0.1 targets 0.12. If already at the target, the callback
	/// fires at once with interrupted = false and no animation starts.
	/// </summary>
	public void AnimateTo (float x, float y, float scale, iTween.EaseType easing, float delay, float time, GUITransitionCallback callback) {
		_firstCall = false;
		DoCallback(true);
		
		
		_animSource = _animOffset;
		_animTarget.x = x;
		_animTarget.y = y;
		_animTarget.width = relativePos.width*scale;
		_animTarget.height = relativePos.height*scale;
		
		if (_animOffset.Equals(_animTarget)) {
			if (callback != null) {
				callback(this, false);
			}
			return;
		}
		
		_animOffset = _animSource;
		_animDelay = delay;
		
		_animTime = 0f;
		_animTimeTotal = time;
		_easing = iTween.GetEasingFunction(easing);
		_callback = callback;
		
		//we set it to 0 to also record 'time passing' between an animate to and the next update
		//that animate to might not be in an update, so deltatime might be much higher than 1/30th of a sec
		//this was causing the menu button movement to look 'jilty'
		_timeLast = 0f;
	}
	
	/// <summary>
	/// Starts one reference size plus the element's width to the left of rest: with x = 0.3 and
	/// width 0.1, it starts at x = -0.8 and eases back to 0.3 over 0.5 s.
	/// </summary>
	public void MoveInFromLeft(float delay = 0, iTween.EaseType easing = iTween.EaseType.easeOutElastic) {
		_animOffset.Set(relativePos.x - 1f - relativePos.width, relativePos.y, relativePos.width, relativePos.height);
		AnimateTo(relativePos.x, relativePos.y, easing, delay, 0.5f, delegate(GUIElement gui, bool interrupted) {});
	}
	
	public void MoveInFromRight(float delay = 0, iTween.EaseType easing = iTween.EaseType.easeOutElastic) {
		_animOffset.Set(relativePos.x + 1f + relativePos.width, relativePos.y, relativePos.width, relativePos.height);
		AnimateTo(relativePos.x, relativePos.y, easing, delay, 0.5f, delegate(GUIElement gui, bool interrupted) {});
	}
	
	public void MoveInFromTop(float delay = 0, iTween.EaseType easing = iTween.EaseType.easeOutElastic) {
		_animOffset.Set(relativePos.x, relativePos.y - 1f - relativePos.height, relativePos.width, relativePos.height);
		AnimateTo(relativePos.x, relativePos.y, easing, delay, 0.5f, delegate(GUIElement gui, bool interrupted) {});
	}
	
	public void MoveInFromBottom(float delay = 0, iTween.EaseType easing = iTween.EaseType.easeOutElastic) {
		_animOffset.Set(relativePos.x, relativePos.y + 1f + relativePos.height, relativePos.width, relativePos.height);
		AnimateTo(relativePos.x, relativePos.y, easing, delay, 0.5f, delegate(GUIElement gui, bool interrupted) {});
	}
	
	
	
	/// <summary>
	/// Ends off-screen, and _animOffset stays there until another animation or currentPos moves it
	/// back.
	/// </summary>
	public void MoveOutLeft(float delay = 0, iTween.EaseType easing = iTween.EaseType.easeOutExpo) {
		AnimateTo(relativePos.x - 1f - relativePos.width, relativePos.y, easing, delay, 0.5f, delegate(GUIElement gui, bool interrupted) {});
	}
	
	public void MoveOutRight(float delay = 0, iTween.EaseType easing = iTween.EaseType.easeOutExpo) {
		AnimateTo(relativePos.x + 1f + relativePos.width, relativePos.y, easing, delay, 0.5f, delegate(GUIElement gui, bool interrupted) {});
	}
	
	public void MoveOutTop(float delay = 0, iTween.EaseType easing = iTween.EaseType.easeOutExpo) {
		AnimateTo(relativePos.x, relativePos.y - 1f - relativePos.height, easing, delay, 0.5f, delegate(GUIElement gui, bool interrupted) {});
	}
	
	public void MoveOutBottom(float delay = 0, iTween.EaseType easing = iTween.EaseType.easeOutExpo) {
		AnimateTo(relativePos.x, relativePos.y + 1f + relativePos.height, easing, delay, 0.5f, delegate(GUIElement gui, bool interrupted) {});
	}
	
	/// <summary>
	/// Grows to 1.2 times size, with the anchor point fixed, then springs back elastically. If
	/// interrupted, it snaps straight to the rest position.
	/// </summary>
	public void Pulse() {
		AnimateTo(relativePos.x, relativePos.y, 1.2f, iTween.EaseType.easeOutExpo, 0f, 0.5f, delegate(GUIElement gui, bool interrupted) {
			if (interrupted) {
				this.currentPos = this.relativePos;
			} else {
				AnimateTo(relativePos.x, relativePos.y, 1f, iTween.EaseType.easeOutElastic, 0f, 0.5f, delegate(GUIElement gui2, bool interrupted2) {});
			}
		});
	}
	
	/// <summary>
	/// Plays the success or fail blip, then dips down by 10% of the height over 0.03 s and bounces
	/// back unless interrupted.
	/// </summary>
	public void ClickDownUp(bool enabled) {
		
		if (enabled) {
			Game.inst.player.ButtonBlip();
		} else {
			Game.inst.player.ButtonBlipFail();
		}
		
		AnimateTo(relativePos.x, relativePos.y + relativePos.height*0.1f, iTween.EaseType.easeInExpo, 0f, 0.03f, delegate(GUIElement gui, bool interrupted) {
			if (!interrupted) {
				AnimateTo(relativePos.x, relativePos.y, iTween.EaseType.easeOutElastic, 0f, 0.03f, delegate(GUIElement gui2, bool interrupted2) {});
			}
		});
	}
	
	
	
	/// <summary>
	/// Clears the easing so isAnimating becomes false. _callback is cleared before the call, so a
	/// callback that starts a new AnimateTo does not re-enter this callback.
	/// </summary>
	private void DoCallback(bool interrupted) {
		_easing = null;
		
		if (_callback != null) {
			_animOffset = _animTarget;
			GUITransitionCallback call = _callback;
			_callback = null;
			call(this, interrupted);
		}
	}
	
	/// <summary>
	/// Afterwards the position is reset to relativePos, not to the previous offset.
	/// </summary>
	public void DrawOffset(float x, float y) {
		_animOffset.x = relativePos.x + x;
		_animOffset.y = relativePos.y + y;
		Draw();
		_animOffset.x = relativePos.x;
		_animOffset.y = relativePos.y;
	}
	
	public Rect Draw(float opacity) {
		GUI.color = new Color(1f, 1f, 1f, opacity);
		Rect rect = Draw();
		GUI.color = Color.white;
		return rect;	
	}
	
	/// <summary>
	/// Draws the element as background, then a text field inset by 1% of screen height on each
	/// side. The cached style is shared, so clipping is restored afterwards; the alignment is
	/// reassigned on the next style lookup. Empty input is returned as null.
	/// </summary>
	public string DrawEditField(string text) {
		
		Rect fieldRect = Draw();
		
		GUIStyle style = GetFontStyleAndSetTextRect();
		style.alignment = TextAnchor.MiddleLeft;
		style.clipping = TextClipping.Clip;
		float padding = 0.01f*Screen.height;
		fieldRect.Set(fieldRect.x + padding, fieldRect.y, fieldRect.width - 2f*padding, fieldRect.height);
		
		if (text == null || text.Length == 0) {
			text = GUI.TextField(fieldRect, string.Empty, style);
			if (text.Length == 0) {
				text = null;
			}
		} else {
			text = GUI.TextField(fieldRect, text, style);
		}
		
		style.clipping = TextClipping.Overflow;
		return text;
	}
	
	/// <summary>
	/// A disabled click still plays the fail blip and the dip animation but returns false. A click
	/// that ends a drag is swallowed and clears _didDrag instead.
	/// </summary>
	public bool DrawButton(bool enabled = true, bool disableWhenAnimating = true) {
		
		if (disableWhenAnimating && isAnimating) {
			enabled = false;
		}
		
		bool keyPress = false;
		if (keys != null) {
			foreach (var key in keys) {
				if (_keyDown) {
					if (Input.GetKeyUp(key)) {
						keyPress = true;
						_keyDown = false;
					}
				} else {
					if (Input.GetKeyDown(key)) {
						_keyDown = true;
					}
				}
			}
		}
		
		var rect = Draw();
		if ((GUI.Button(rect, string.Empty, GUIStyle.none) && !GUIHint.visible) || (hint != null && hint.tapped) || keyPress) {
			if (!_didDrag) {
				_fingerDown = false;
				ClickDownUp(enabled);
				return enabled;
			} else {
				_didDrag = false;
			}
		}
		
		return false;
	}
	
	public Rect window {
		get {
			return _window;
		}
	}
	
	/// <summary>
	/// True from AnimateTo until completion or interruption, including the delay period.
	/// </summary>
	public bool isAnimating {
		get {
			return _easing != null;
		}
	}
	
	
	public Rect Draw() {
		
		// In the editor the text after the first dot of textid is shown as a placeholder, for
		// example "menu.play" shows "play".
		if (!Application.isPlaying) {
			int dotIndex = textid.IndexOf('.');
			if (dotIndex > 0 && dotIndex < textid.Length) {
				_text = textid.Substring(dotIndex+1);
			} else {
				_text = textid;
			}
		} else if (_text == null) {
			_text = Localization.Format(textid);
		}
		
		// Outside play mode the element always snaps to relativePos, so inspector edits show at
		// once.
		if (_firstCall || !Application.isPlaying) {
			_firstCall = false;
			_animOffset = relativePos;
		}
		
		//refresh our coord system if screen dimensions change
		//i.e. in the editor move the view window around while this is playing
		if (_rectScreen.width != Screen.width || _rectScreen.height != Screen.height) {
			_rectScreen = new Rect(0 , 0, Screen.width, Screen.height);
		}
		
		if (_timeLast == 0f) {
			_timeLast = Time.time;
		}
		
		float timeNow = Time.time;
		float deltaTime = timeNow - _timeLast;
		_timeLast = timeNow;
		
		// The delay is consumed first, and the remainder of the frame that ends it is not carried
		// into the animation. Then with a total of 0.5 s, 0.25 s elapsed gives 0.5. The value is
		// clamped so the last frame lands exactly on the target before the callback fires.
		if (_easing != null && deltaTime > 0f) {
			if (_animDelay > 0) {
				_animDelay -= deltaTime;
			} else {
				_animTime += deltaTime;
				float proportionComplete = _animTime/_animTimeTotal;
				if (proportionComplete >= 1f) {
					proportionComplete = 1f;
				}
				
				_animOffset.x = _easing(_animSource.x, _animTarget.x, proportionComplete);
				_animOffset.y = _easing(_animSource.y, _animTarget.y, proportionComplete);
				_animOffset.width = _easing(_animSource.width, _animTarget.width, proportionComplete);
				_animOffset.height = _easing(_animSource.height, _animTarget.height, proportionComplete);
				
				if (proportionComplete == 1f) {
					DoCallback(false);
				}
			}
		}
				
		_rectIcon = BuildRect(relativeToWidth, _rectScreen, _animOffset, align, anchor);
		
		if (texture) {
			
			//these coords are from the bottom of the image, so need to flip them
			_rectCrop.x = relativeCrop.x;
			_rectCrop.y = 1f - (relativeCrop.y + relativeCrop.height);
			_rectCrop.width = relativeCrop.width;
			_rectCrop.height = relativeCrop.height;
			
			// Screen-space sub-rect of the icon that matches the crop; it is skipped when it lies
			// outside the current window.
			_rectSrc.x = _rectIcon.x + relativeCrop.x*_rectIcon.width;
			_rectSrc.y = _rectIcon.y + relativeCrop.y*_rectIcon.height;
			_rectSrc.width = _rectIcon.width*relativeCrop.width;
			_rectSrc.height = _rectIcon.height*relativeCrop.height;
			
			if (_currentWindowRect.Overlaps(_rectSrc)) {
				GUI.DrawTextureWithTexCoords(_rectSrc, texture, _rectCrop);
			}
		}
		
		if (_text != null && _text.Length > 0 && font) {
			GUIStyle style = GetFontStyleAndSetTextRect();
			// Culling uses a full-screen-wide band 10% of screen height tall, centred on the text,
			// rather than the text rect itself.
			Rect fullsizeRect = _rectText;
			fullsizeRect.x = fullsizeRect.center.x - Screen.width / 2;
			fullsizeRect.width = Screen.width;
			fullsizeRect.y = fullsizeRect.center.y - 0.05f * Screen.height;
			fullsizeRect.height = 0.1f * Screen.height;
			if (style != null) {
				float dropShadowX = 0f;
				float dropShadowY = 0f;
				
				if (dropShadow != 0 && _currentWindowRect.Overlaps(fullsizeRect)) {
					// The shadow is drawn at _rectText, then the main text is drawn shifted up and
					// left. For a 50 px font the shadow sits 2 px right and 4 px below.
					dropShadowX = style.fontSize*0.04f;
					dropShadowY = style.fontSize*0.08f;
					
					Color ts = shadowColor;
					ts.a *= textColor.a;
					style.normal.textColor = ts;
					GUI.Label(_rectText, _text, style);
				}
				_rectText.y -= dropShadowY;
				_rectText.x -= dropShadowX;
				if (_currentWindowRect.Overlaps(fullsizeRect)) {
					style.normal.textColor = textColor;
					GUI.Label(_rectText, _text, style);
				}
			}
		}
		
		// A negative width, which mirrors the texture, is normalized only after drawing, so the
		// returned rect and the hint rect always have positive width.
		if (_rectIcon.width < 0f) {
			_rectIcon.x += _rectIcon.width;
			_rectIcon.width = -_rectIcon.width;
		}
		
		if (hint != null && hint.textId != null && hint.textId.Length > 0) {
			// Hint rect in window-local coordinates, with the scroll offset removed.
			Rect r = new Rect(_rectIcon.x - _currentWindowRect.x, _rectIcon.y - _currentWindowRect.y, _rectIcon.width, _rectIcon.height);
			float minDim = (_rectIcon.width + _rectIcon.height) / 5f;
			Vector2 minDimVector = new Vector2(minDim, minDim);
			// The hint is targeted only when the icon's central area (centre ± (w+h)/5) is inside
			// the window. A 100x100 icon needs the points at centre ±40 on both axes to be
			// visible.
			if (_currentWindowRect.Contains(_rectIcon.center - minDimVector) && _currentWindowRect.Contains(_rectIcon.center + minDimVector)) {
				hint.SetTarget(Game.inst.state, r);
			} else {
				hint.SetHidden();
			}
		}

		return _rectIcon;
	}
	
	
	/// <summary>
	/// Size is floor(Screen.height * relativeFontSize / 4) * 4: at 1080 px and 0.12, 129.6/4 = 32.4
	/// gives 32, so 128 px. This also sets _rectText from _rectIcon, so _rectIcon must already be
	/// computed. It returns null when the size rounds to zero.
	/// </summary>
	private GUIStyle GetFontStyleAndSetTextRect() {
		
		int sizeStep = 4;
		
		int size = (int)(Screen.height * relativeFontSize / sizeStep);
		
		size *= sizeStep;
		
		if (size > 0) {
			GUIStyle style = null;
			
			foreach (GUIStyle gs in _guiStyles) {
				if (gs.fontSize == size && gs.font == font) {
					style = gs;
					break;
				}
			}
			if (style == null) {
				DebugOnly.Log("Creating new font (" + _text + ") style: " + font + " abssize:" + size + " relsize:" + relativeFontSize + " - now has " + (_guiStyles.Count+1) + " fonts!");
				style = new GUIStyle();
				style.font = font;
				style.fontSize = size;
				_guiStyles.Add(style);
			}
			style.alignment = textAnchor;
			
			_rectText = BuildRect(relativeToWidth, _rectIcon, textOffset, textAlign, anchor);
			
			return style;
		}
		
		return null;
	}
	
	/// <summary>
	/// Example: parent 1920x1080, relative to width, rect (0,0,0.1,0.1), Center/Center. w = h =
	/// 192, x = 960 - 96 = 864, y = 540 - 96 = 444. Offsets from align use the parent's own width
	/// and height, not refSize. Alignments not listed add no shift.
	/// </summary>
	public Rect BuildRect(bool relativeToWidth, Rect parent, Rect relativeRect, SpriteAlignment align, SpriteAlignment anchor) {
		
		//we base everything on width, but of course they might instead based on height
		//so in that case we use height instead
		
		float refSize = (relativeToWidth) ? parent.width : parent.height;
		
		float w = refSize*relativeRect.width;
		float h = refSize*relativeRect.height;
		
		float x = parent.x + refSize*relativeRect.x;
		float y = parent.y + refSize*relativeRect.y;
		
		switch(align) {
			case SpriteAlignment.TopLeft:
			case SpriteAlignment.LeftCenter:
			case SpriteAlignment.BottomLeft:
				break;
			case SpriteAlignment.Center:
			case SpriteAlignment.TopCenter:
			case SpriteAlignment.BottomCenter:
				x += parent.width * 0.5f;
				break;
			case SpriteAlignment.TopRight:
			case SpriteAlignment.RightCenter:
			case SpriteAlignment.BottomRight:
				x += parent.width;
				break;
		}
		
		switch(align) {
			case SpriteAlignment.TopLeft:
			case SpriteAlignment.TopCenter:
			case SpriteAlignment.TopRight:
				break;
			case SpriteAlignment.Center:
			case SpriteAlignment.LeftCenter:
			case SpriteAlignment.RightCenter:
				y += parent.height * 0.5f;
				break;
			case SpriteAlignment.BottomLeft:
			case SpriteAlignment.BottomCenter:
			case SpriteAlignment.BottomRight:
				y += parent.height;
				break;
		}
		
		switch(anchor) {
			case SpriteAlignment.TopLeft:
			case SpriteAlignment.LeftCenter:
			case SpriteAlignment.BottomLeft:
				break;
			case SpriteAlignment.Center:
			case SpriteAlignment.TopCenter:
			case SpriteAlignment.BottomCenter:
				x -= w * 0.5f;
				break;
			case SpriteAlignment.TopRight:
			case SpriteAlignment.RightCenter:
			case SpriteAlignment.BottomRight:
				x -= w;
				break;
		}
		
		switch(anchor) {
			case SpriteAlignment.TopLeft:
			case SpriteAlignment.TopCenter:
			case SpriteAlignment.TopRight:
				break;
			case SpriteAlignment.Center:
			case SpriteAlignment.LeftCenter:
			case SpriteAlignment.RightCenter:
				y -= h * 0.5f;
				break;
			case SpriteAlignment.BottomLeft:
			case SpriteAlignment.BottomCenter:
			case SpriteAlignment.BottomRight:
				y -= h;
				break;
		}
		
		_temp.x = x;
		_temp.y = y;
		_temp.width = w;
		_temp.height = h;
		
		// Rect is a struct, so the caller gets a copy, not a reference to _temp.
		return _temp;
	}
	
	
	
	/// <summary>
	/// Only sets the target; Update eases toward it.
	/// </summary>
	public void ScrollTo(float x, float y) {
		_scrollTo.x = x;
		_scrollTo.y = y;
	}

	/// <summary>
	/// Content size; Update clamps scrolling to view minus window.
	/// </summary>
	public void SetViewSize(float w, float h) {
		_view.width = w;
		_view.height = h;
	}


	
	
	public void Update() {
		
		// Moves 10 * deltaTime of the remaining distance per frame and snaps once within 1 px.
		// Easing cancels momentum on that axis.
		if (_scrollTo.y != _scroll.y) {
			float yM = Mathf.Lerp(_scroll.y, _scrollTo.y, Mathf.Clamp(10f * Time.deltaTime, 0f, 1f));
			if (Mathf.Abs(_scroll.y - yM) <= 1f) {
				_scroll.y = _scrollTo.y;
			} else {
				_scroll.y = yM;
			}
			_scrollMomentum.y = 0f;
		} else if (_scrollMomentum.y != 0f) {
			// Momentum is added on y but subtracted on x, matching the sign handling in OnFinger's
			// snapping.
			_scroll.y += _scrollMomentum.y;
			_scrollTo.y = _scroll.y;
		}
		
		// If the content is smaller than the window, the maximum is negative and the lower clamp
		// that follows leaves the scroll at 0.
		float maxScrollY = _view.height - _window.height;
		if (_scroll.y > maxScrollY) {
			_scroll.y = maxScrollY;
			_scrollTo.y = _scroll.y;
		}
		if (_scroll.y < 0f) {
			_scroll.y = 0f;
			_scrollTo.y = _scroll.y;
		}
		
		if (_scrollTo.x != _scroll.x) {
			float xM = Mathf.Lerp(_scroll.x, _scrollTo.x, Mathf.Clamp(10f * Time.deltaTime, 0f, 1f));
			if (Mathf.Abs(_scroll.x - xM) <= 1f) {
				_scroll.x = _scrollTo.x;
			} else {
				_scroll.x = xM;
			}
			_scrollMomentum.x = 0f;
		} else if (_scrollMomentum.x != 0f) {
			_scroll.x -= _scrollMomentum.x;
			_scrollTo.x = _scroll.x;	
		}
		
		float maxScrollX = _view.width - _window.width;
		if (_scroll.x > maxScrollX) {
			_scroll.x = maxScrollX;
			_scrollTo.x = _scroll.x;
		}
		if (_scroll.x < 0f) {
			_scroll.x = 0f;
			_scrollTo.x = _scroll.x;
		}
		
		if (_fingerDown) {
			_scrollMomentum.Set(0f,0f);
		} else {
			// Decays by 1 - 3 * deltaTime per frame, about 0.95 at 60 fps. It is held at zero
			// while a finger is down.
			_scrollMomentum *= Mathf.Clamp(1f - 3f * Time.deltaTime, 0f, 1f);
		}
	}
	
	public void OnFinger(FingerEvent evt) {
		
		if (GUIHint.visible) {
			return;
		}
		
		if (evt.GetType() == typeof(FingerDownEvent)) {
			_fingerDown = true;
			_dragFilter = Vector2.zero;
			_didDrag = false;
			_scrollTo = _scroll;
			ResetDragVelocity();
		}
		
		// On finger down _scrollTo was just set equal to _scroll, so a release after an ease ends
		// is also handled.
		if (_scrollTo == _scroll) {
			
			if (evt.GetType() == typeof(FingerUpEvent)) {
				
				_fingerDown = false;
				
				Vector2 dragVelocity = GetDragVelocity();
				
				dragVelocity.x = _scrollSpeed.x*0.075f*dragVelocity.x*_dragFilter.x;
				dragVelocity.y = _scrollSpeed.y*0.075f*dragVelocity.y*_dragFilter.y;
				
				_scrollMomentum = dragVelocity;
				
				// Snap page size in pixels. Example: height 1000 and _snap.x 0.5 give 500. A
				// scroll of 1320 leaves 320, more than half, so it becomes -180 and the target is
				// 1500. A fling below -5 moves one page further, to 2000.
				Vector2 screenSnap = Screen.height * _snap;
				
				Vector2 modVec = Vector2.zero;
				if (screenSnap.x != 0 && _dragFilter.x != 0f) {
					modVec.x = (int) _scroll.x%(int)screenSnap.x;
					if (modVec.x > screenSnap.x/2f) {
						modVec.x -= screenSnap.x;
					}
					if (dragVelocity.x < -5f) {
						modVec.x -= screenSnap.x;
					}
					if (dragVelocity.x > 5f) {
						modVec.x += screenSnap.x;
					}
				}
				if (screenSnap.y != 0 && _dragFilter.y != 0) {
					modVec.y = (int) _scroll.y%(int)screenSnap.y;
					if (modVec.y > screenSnap.y/2f) {
						modVec.y -= screenSnap.y;
					}
					if (dragVelocity.y < -5f) {
						modVec.y += screenSnap.y;
					}
					if (dragVelocity.y > 5f) {
						modVec.y -= screenSnap.y;
					}
				}
				
				// The remainder is truncated to integers before snapping.
				ScrollTo(_scroll.x - modVec.x, _scroll.y - modVec.y);
				
				ResetDragVelocity();
			}
		}
	}
	
	public static void ResetDrag() {
		_didDrag = false;
	}
	
	private void ResetDragVelocity() {
		for (int i = 0; i < _dragVelocityDist.Length; i++) {

			_dragVelocityDist[i] = Vector2.zero;
			_dragVelocityTime[i] = Time.time;
		}
	}
	
	/// <summary>
	/// Sums all 8 deltas and divides by the time since the oldest sample, which is the slot
	/// _dragVelocityIdx will overwrite next. When that time is zero the raw sum is used. The result
	/// is capped at Screen.width in magnitude.
	/// </summary>
	private Vector2 GetDragVelocity() {
		Vector2 vel = Vector2.zero;
		for (int i = 0; i < _dragVelocityDist.Length; i++) {
			vel += _dragVelocityDist[i];
		}
		
		float time = Time.time - _dragVelocityTime[_dragVelocityIdx];
		
		if (time != 0f) {
			vel /= time;
		}
		vel = Vector2.ClampMagnitude(vel, Screen.width);

		return vel;
	}
	
	public void OnDrag(DragGesture gesture) {
		
		if (GUIHint.visible) {
			return;
		}
		
		if (!_fingerDown) {
			return;
		}
		
		// Locks onto whichever axis moved more; an exact tie leaves both zero and decides on a
		// later event.
		if (_dragFilter.x == 0f && _dragFilter.y == 0f) {
			float result = Mathf.Abs(gesture.DeltaMove.x) - Mathf.Abs(gesture.DeltaMove.y);
			if (result > 0f) {
				_dragFilter.x = 1f;	
			} else if (result < 0f) {
				_dragFilter.y = 1f;
			}
		}
		
		// Cancels any ease so manual dragging takes over.
		_scrollTo = _scroll;
		
		// A drag counts only once it has moved more than 10% of screen width, which DrawButton
		// uses to swallow the click.
		_didDrag = gesture.TotalMove.magnitude > 0.1f*Screen.width;	
		
		_dragVelocityDist[_dragVelocityIdx] = gesture.DeltaMove;
		_dragVelocityTime[_dragVelocityIdx] = Time.time;
		
		_dragVelocityIdx = (_dragVelocityIdx + 1) % _dragVelocityDist.Length;
		
		if (gesture.Phase == ContinuousGesturePhase.Ended) {
			return;
		}
		
		// Dragging scrolls through momentum, which Update applies and decays.
		_scrollMomentum.Set(_scrollMomentum.x + _scrollSpeed.x*gesture.DeltaMove.x*_dragFilter.x,
			_scrollMomentum.y + _scrollSpeed.y*gesture.DeltaMove.y*_dragFilter.y);
	}

	/// <summary>
	/// Momentum and window are left unchanged.
	/// </summary>
	public void Reset() {
		_scroll = Vector2.zero;
		_scrollTo = Vector2.zero;
		_view.height = 0f;
		_view.width = 0f;
	}
	
	/// <summary>
	/// Draws the element as the frame, with no scrollbars. The window rect is shifted by the scroll
	/// so children draw and cull in content coordinates. It must be paired with EndScrollView.
	/// </summary>
	public void BeginScrollView() {
		_window = Draw();
		_view.x = _window.x;
		_view.y = _window.y;
		GUI.BeginScrollView(_window, _scroll, _view, GUIStyle.none, GUIStyle.none);
		_currentWindowRect.center += _scroll;
	}
	
	public void EndScrollView() {
		_currentWindowRect.center -= _scroll;
		GUI.EndScrollView();	
	}
	
	/// <summary>
	/// Call at the start of each GUI pass so culling starts from the full screen.
	/// </summary>
	public static void NewFrame() {
		_currentWindowRect = new Rect(0, 0, Screen.width, Screen.height);
	}
}
