using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class RenderFxPeepHole : MonoBehaviour 
{
	public Material mat;
	public Vector4 center;
	public float radius;
	public GUIStyle textStyle;
	
	Vector4 _invertedCenter;
	
	public float hintDefaultDelay = 5.0f;
	public float fontRelSize = 0.1f;
	
	Rect _textPos;
	
	float _fade;
	int _hintIdx = -1;
	float _appearDelay = 0.0f;
	float _hintDelay = 0.0f;
	Color _color;
	GameState _lastState;
	bool _anyKeyWasDown = false;
	float _stateChangeDelay = 0;
	FingerEventDetector<FingerEvent>.FingerEventHandler _onFingerEvent;

	public void Start()
	{
		textStyle.fontSize = (int)(Screen.width * fontRelSize);
		FingerGestures.OnFingerEvent += _onFingerEvent = (eventData) => {
			bool tapped = eventData.Finger.IsDown && !eventData.Finger.WasDown;
			Vector2 position = new Vector2(eventData.Finger.Position.x, Screen.height - eventData.Finger.Position.y);
			HandleTap(position, tapped);
		} ;
		
		_hintIdx = -1;
		_fade = 1.0f / 0.7f;
		_appearDelay = _fade + Game.inst.playerData.HintPauseDelay(Game.inst.state);
	}
	
	public void OnDestroy()
	{
		FingerGestures.OnFingerEvent -= _onFingerEvent;
	}
	
	void HandleTap(Vector2 p, bool tapped)
	{
		if (_hintIdx >=0 && _hintIdx < GUIHint.hints.Count)
		{
			GUIHint hint = GUIHint.hints[_hintIdx];
			if (hint.block) 
			{
				// ignore if hint is faded
				if (_fade > 0.5f && tapped)
				{
					if (hint.rect.Contains(p))
					{
						hint.tapped = true;
					}
				}				
				return;
			}
		}
		
		// do not tap or show hints for a while (10 del - we don't have a reset value)
		_appearDelay = 10;		
	}
	
	public void Update()
	{

		// ignore update right after a state change event by pausing input
		if (_stateChangeDelay > 0)
		{
			_stateChangeDelay -= Time.deltaTime;
			
			//IGNORE KEYS DURIN STATE CHANGES as fg change interferes with fading anyway
			_anyKeyWasDown = true;
			return;
		}
		
		if (!Application.isMobilePlatform)
		{
			if (Input.anyKeyDown)
			{
					if (!_anyKeyWasDown)
					{
						_anyKeyWasDown = true;
						if (_hintIdx >=0 && _hintIdx < GUIHint.hints.Count)
						{
							GUIHint hint = GUIHint.hints[_hintIdx];
							HandleTap(hint.rect.center, true);
						}
					}
			}
			else
			{
				_anyKeyWasDown = false;
			}
		}
		
			
		// settle the initial fade back down to full
		if (_fade > 1.0f) 
		{ 
			_fade -= Time.deltaTime;
			if (_fade <= 1.0f)
				_fade = 1.0f;
		}
		
		// note: this must always happen outside loading screen fade!
		if (Game.inst.state != _lastState)
		{
			_lastState = Game.inst.state;
				
			// stop showing current and start this state
			_hintIdx = -1;
			_appearDelay = Game.inst.playerData.HintPauseDelay(Game.inst.state);
			_hintDelay = 0;
			_stateChangeDelay = 0.25f;
			
			return;
		}
		
		// test appearance delay 
		bool anyHints = AnyHints();
		if (_appearDelay > 0 || !anyHints)
		{
			GUIHint.visible = false;
			if (_fade > 0)
			{
				_fade -= Time.deltaTime;
				if (_fade <= 0)
					_fade = 0;
			}
			
	
			// count down pause until hints appear
			_appearDelay -= Time.deltaTime;
			
			// start the first hint after pause
			_hintDelay = 0;
		}
	

		
		// if pause delay is finished
		if (_appearDelay <= 0)
		{
			// count down the current hint delay
			_hintDelay -= Time.deltaTime;
						
			// delay has finished
			if (_hintDelay <= 0)
			{
				// start new hint
				NextHint();
			}
			
			// show current hint
			if (_hintIdx >= 0 && _hintIdx < GUIHint.hints.Count)
			{
				GUIHint.visible = true;
				if (_fade < 1.0f) 
				{ 
					_fade += Time.deltaTime;
					if (_fade > 1.0f)
						_fade = 1.0f;
				}
				
				GUIHint hint = GUIHint.hints[_hintIdx];
				Vector2 hc = hint.rect.center;
				center.x = Mathf.Lerp(center.x, hc.x, 5 * Time.deltaTime);
				center.y = Mathf.Lerp(center.y, hc.y, 5 * Time.deltaTime);
				radius = Mathf.Lerp(radius, hint.radius, 3 * Time.deltaTime);
			}	
		}
	}
	
	void NextHint()
	{
		if (GUIHint.hints.Count == 0)  return;
		
		// unflag show this time
		if (_hintIdx >= 0 && _hintIdx < GUIHint.hints.Count)
			GUIHint.hints[_hintIdx].tapped = false;
		
		GUIHint chosen = null;
		
		// cycle next - find the showable one with highest priority
		int i = (_hintIdx + 1) % GUIHint.hints.Count ;
		int loop = GUIHint.hints.Count - (_hintIdx < 0 ? 0 : 1);
		do
		{
			GUIHint hint = GUIHint.hints[i];
			if (ShouldShow(hint))
			{	
				if (chosen == null || hint.priority > chosen.priority)
				{
					_hintIdx = i;
					chosen = hint;
				}
			}
			
			i = (i + 1) % GUIHint.hints.Count;
		}
		while (loop-- > 0);
	
		// choose hint
		if (chosen != null)
		{
			// hint appearance delay before hiding again if still ignored
			_hintDelay = chosen.block? float.MaxValue : hintDefaultDelay;
			
			// hide hint permamnently after this
			if (chosen.once)
				Game.inst.playerData.HideHint(chosen.textId);
			

			// calc text rect pos - max width = 3/4 screen width, height to 3 lines off to top or bottom
			float textMax = 3*Screen.width / 4;
			
			// check if larger width is ok
			float minwidth, maxwidth;
			textStyle.CalcMinMaxWidth(chosen.text, out minwidth, out maxwidth);
			if (maxwidth < textMax)
				textMax = maxwidth;
			
			float textHeight = textStyle.CalcHeight(chosen.text, textMax);
			
			// set x of top left hand corner 
			float x0 = textMax / 2;	// left edge
			float x1 = Screen.width - (textMax / 2);	// right edge
			float xc = chosen.rect.center.x;	// center of text
			
			if (xc < x0)	xc = x0;
			if (xc > x1)	xc = x1;
			
			_textPos = new Rect(xc - textMax/2, 0.0f -textHeight/2, textMax, textHeight);
				
			chosen.hasShown = true;
			
			DebugOnly.Format("Next hint {0}", chosen.textId);
		}
		else
		{
			Game.inst.playerData.SetHasSeenHintsForState(Game.inst.state);
			
			// all hints shown, reset to show all again after delay
			foreach (var h in GUIHint.hints)
			{
				if (h.state == Game.inst.state)
					h.hasShown = false;
			}
			
			// increase delay until next restart of hints
			Game.inst.playerData.SetHintPauseDelay(Game.inst.state, Game.inst.playerData.HintPauseDelay(Game.inst.state) + 10 );
			
			// do not show until pause has finished
			_appearDelay = Game.inst.playerData.HintPauseDelay(Game.inst.state);
			_hintIdx = -1;
			
			DebugOnly.Format("No more hints, pausing - will wait {0} seconds before starting again", _appearDelay);
		}
	}
	
	bool AnyHints()
	{
		if (GUIHint.hints.Count == 0)  
			return false;

		// loop until repeat allowed
		int loop = GUIHint.hints.Count - (_hintIdx < 0 ? 0 : 1);

			int i = (_hintIdx + 1) % GUIHint.hints.Count;
			do
			{
				GUIHint hint = GUIHint.hints[i];
				if (ShouldShow(hint))
				{						
					return true;
				}
			
				i = (i + 1) % GUIHint.hints.Count;
			}
			while (loop-- > 0);
		
		return false;
	}
	
	public bool ShouldShow(GUIHint hint)
	{
		return !hint.hasShown 
				&& hint.state == Game.inst.state
				&& hint.priority >=0
				&& hint.radius > 0 
				&& !Game.inst.playerData.IsHintHidden(hint.textId);
	}
	
	
	public void PauseHints()
	{
		DebugOnly.Format("Pausing hints");
		_appearDelay = Game.inst.playerData.HintPauseDelay(Game.inst.state);
	}
	
	public void OnPostRender()
	{
		if (_fade <= 0) return;
		
		StartCoroutine(PostRender());
	}
	
	// called once per frame for every camera on the screen, just before image effects
    public IEnumerator PostRender() 
    {
		// wait for the end of frame as we need to override the render once gui has been done
		yield return new WaitForEndOfFrame();
		
		GL.PushMatrix();
		
		// size square to cover screen
		float gl_quad_size = Mathf.Max(Screen.height, Screen.width);
		float x0 = 0.0f;
		float y0 = gl_quad_size;
		
		// gl coords are opposite vertically to screen
		_invertedCenter.x = center.x;
		_invertedCenter.y = Screen.height - center.y;

		// background blend color		
		_color.r = 1 - _fade * 0.7f;
		_color.g = 1 - _fade * 0.7f;
		_color.b = 1 - _fade * 0.7f;
		_color.a = 1.0f;
			
		mat.SetFloat("_Radius", radius * _fade);
		mat.SetVector("_Center", _invertedCenter);
		mat.SetColor("_Color", _color);
	
		GL.LoadPixelMatrix(0, Screen.width, 0, Screen.height);
        for (int i = 0; i < mat.passCount; ++i) 
		{
			mat.SetPass(i);
			GL.Begin(GL.QUADS);
			GL.Vertex3(x0, y0, 0.1f);
			GL.Vertex3(x0 + gl_quad_size, y0, 0.1f);
			GL.Vertex3(x0 + gl_quad_size, y0 - gl_quad_size, 0.1f);
			GL.Vertex3(x0, y0 - gl_quad_size, 0.1f);
			GL.End();
		}
		
		GL.PopMatrix();
	}
	
	public void OnGUI()
	{
		if (_fade <= 0) return;
		
		// fade guitext based on same rules
		
		
		GUI.color = new Color(1,1,1,_fade);
		if (_hintIdx >= 0 && _hintIdx < GUIHint.hints.Count)
		{
			GUIHint hint = GUIHint.hints[_hintIdx];
			float dy = hint.rect.center.y;
			if (dy > Screen.height / 2)
				dy -= hint.radius + _textPos.height / 2;
			else
				dy += hint.radius + _textPos.height / 2;
			_textPos.y = dy - _textPos.height / 2;
			
			GUI.Label(_textPos, hint.text, textStyle);
		}
    }  
	
}
