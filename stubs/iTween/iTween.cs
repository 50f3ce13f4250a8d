/*
 * Stands in for iTween, the tweening library. MoveTo, MoveBy, ScaleTo and RotateBy add an iTween
 * component to the object that, after "delay", eases its position, scale or rotation over "time"
 * seconds with "easetype" (loops with "looptype"), then sends the "oncomplete" message to the
 * object and removes itself. The easing functions are the usual Robert Penner curves.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Each call adds its own component, which reads the start value once the delay is over and then
/// eases on every Update. Tweens of the same kind on one object all run at once here, where iTween
/// disposes an earlier running one.
/// </summary>
public class iTween : MonoBehaviour {

	public enum EaseType {
		easeOutCubic, easeInQuint, easeInExpo, easeOutExpo, easeInOutExpo, easeOutBounce, easeInOutBack, easeOutElastic
	}

	public enum LoopType { none, pingPong }

	public delegate float EasingFunction(float start, float end, float value);

	private const int MOVETO = 0, MOVEBY = 1, SCALETO = 2, ROTATEBY = 3;

	private Hashtable _args;
	private int _kind;
	private float _delay, _time, _done;
	private EasingFunction _ease;
	private LoopType _loop;
	private bool _started, _reverse;
	private Vector3 _from, _to;

	/// <summary>
	/// Builds the argument table from key, value pairs; keys are matched without regard to case.
	/// </summary>
	public static Hashtable Hash(params object[] args) {
		Hashtable table = new Hashtable(StringComparer.OrdinalIgnoreCase);
		// An odd count drops the last value here, where iTween logs an error and returns null.
		for (int i = 0; i < args.Length - 1; i += 2) {
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, MOVETO); }
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, MOVEBY); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, SCALETO); }
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, ROTATEBY); }

	private static void Launch(GameObject target, Hashtable args, int kind) {
		iTween tween = target.AddComponent<iTween>();
		tween._args = args;
		tween._kind = kind;
		tween._delay = Number(args, "delay", 0f);
		tween._time = Number(args, "time", 1f);
		// Only these enum names parse, so "loop" or another iTween ease name makes Enum.Parse
		// throw ArgumentException here.
		tween._ease = GetEasingFunction((EaseType)Choice(args["easetype"], typeof(EaseType), EaseType.easeOutExpo));
		tween._loop = (LoopType)Choice(args["looptype"], typeof(LoopType), LoopType.none);
	}

	private static float Number(Hashtable args, string key, float otherwise) {
		return args[key] == null ? otherwise : Convert.ToSingle(args[key]);
	}

	private static object Choice(object value, Type type, object otherwise) {
		return value == null ? otherwise : value is string ? Enum.Parse(type, (string)value, true) : value;
	}

	private Vector3 current {
		get { return _kind == SCALETO ? transform.localScale : _kind == ROTATEBY ? transform.eulerAngles : transform.position; }
		set {
			if (_kind == SCALETO) {
				transform.localScale = value;
			} else if (_kind == ROTATEBY) {
				transform.eulerAngles = value;
			} else {
				transform.position = value;
			}
		}
	}

	void Update() {
		if (_delay > 0f) {
			_delay -= Time.deltaTime;
			return;
		}
		if (!_started) {
			// Start values are read when the delay is over, as the object stands then.
			_started = true;
			_from = current;
			Vector3 by = new Vector3(Number(_args, "x", 0f), Number(_args, "y", 0f), Number(_args, "z", 0f));
			// MoveTo and ScaleTo need a Vector3 under "position" or "scale"; iTween also takes a
			// Transform or separate x, y and z.
			_to = _kind == MOVETO ? (Vector3)_args["position"] : _kind == SCALETO ? (Vector3)_args["scale"] : _from + (_kind == ROTATEBY ? by * 360f : by);
		}
		_done = Math.Min(_done + Time.deltaTime / _time, 1f);
		float p = _reverse ? 1f - _done : _done;
		current = new Vector3(_ease(_from.x, _to.x, p), _ease(_from.y, _to.y, p), _ease(_from.z, _to.z, p));
		if (_done < 1f) {
			return;
		}
		if (_loop != LoopType.none) {
			_done = 0f;
			_reverse = !_reverse;
			return;
		}
		Destroy(this);
		if (_args["oncomplete"] != null) {
			// The "oncompletetarget" and "oncompleteparams" arguments are not read here.
			gameObject.SendMessage((string)_args["oncomplete"], null);
		}
	}

	/// <summary>
	/// The easing function of that name, taking start, end and a proportion from 0 to 1.
	/// </summary>
	public static EasingFunction GetEasingFunction(EaseType type) {
		return (EasingFunction)Delegate.CreateDelegate(typeof(EasingFunction), typeof(iTween).GetMethod(type.ToString()));
	}

	public static float easeOutCubic(float start, float end, float value) { value--; return (end - start) * (value * value * value + 1f) + start; }
	public static float easeInQuint(float start, float end, float value) { return (end - start) * value * value * value * value * value + start; }
	public static float easeInExpo(float start, float end, float value) { return value == 0f ? start : (end - start) * MathF.Pow(2f, 10f * (value - 1f)) + start; }
	public static float easeOutExpo(float start, float end, float value) { return value == 1f ? end : (end - start) * (1f - MathF.Pow(2f, -10f * value)) + start; }
	public static float easeInOutExpo(float start, float end, float value) {
		if (value == 0f || value == 1f) return value == 0f ? start : end;
		value *= 2f;
		if (value < 1f) return (end - start) / 2f * MathF.Pow(2f, 10f * (value - 1f)) + start;
		value--;
		return (end - start) / 2f * (2f - MathF.Pow(2f, -10f * value)) + start;
	}

	public static float easeOutBounce(float start, float end, float value) {
		float c = end - start;
		if (value < 1f / 2.75f) return c * 7.5625f * value * value + start;
		if (value < 2f / 2.75f) { value -= 1.5f / 2.75f; return c * (7.5625f * value * value + 0.75f) + start; }
		if (value < 2.5f / 2.75f) { value -= 2.25f / 2.75f; return c * (7.5625f * value * value + 0.9375f) + start; }
		value -= 2.625f / 2.75f;
		return c * (7.5625f * value * value + 0.984375f) + start;
	}
	public static float easeInOutBack(float start, float end, float value) {
		float s = 1.70158f * 1.525f;
		value *= 2f;
		if (value < 1f) return (end - start) / 2f * (value * value * ((s + 1f) * value - s)) + start;
		value -= 2f;
		return (end - start) / 2f * (value * value * ((s + 1f) * value + s) + 2f) + start;
	}

	public static float easeOutElastic(float start, float end, float value) {
		if (value == 0f || value == 1f) return value == 0f ? start : end;
		float p = 0.3f;
		return (end - start) * MathF.Pow(2f, -10f * value) * MathF.Sin((value - p / 4f) * 2f * MathF.PI / p) + end;
	}
}
