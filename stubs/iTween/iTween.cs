// Stand-in for iTween: a tween is a component on its target that moves, scales, rotates, colours or counts a value over frames of game time, with easing, delay, loops and its onstart/onupdate/oncomplete messages; Stop removes it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class iTween : MonoBehaviour
{
	/// <summary>
	/// Only part of iTween's ease types are here: spring, punch and the easeIn and easeInOut forms
	/// of Circ, Bounce, Back and Elastic are missing, so asking for one of them by name makes
	/// ToEnum throw, where iTween would accept it.
	/// </summary>
	public enum EaseType
	{
		easeInQuad,
		easeOutQuad,
		easeInOutQuad,
		easeInCubic,
		easeOutCubic,
		easeInOutCubic,
		easeInQuart,
		easeOutQuart,
		easeInOutQuart,
		easeInQuint,
		easeOutQuint,
		easeInOutQuint,
		easeInSine,
		easeOutSine,
		easeInOutSine,
		easeInExpo,
		easeOutExpo,
		easeInOutExpo,
		easeOutCirc,
		linear,
		easeOutBounce,
		easeOutBack,
		easeOutElastic,
	}

	public enum LoopType
	{
		none,
		loop,
		pingPong,
	}

	/// <summary>The arguments of every running tween, each with its "target" GameObject.</summary>
	public static List<Hashtable> tweens = new List<Hashtable>();

	private Hashtable args;
	public string type;
	private string method;
	private float time;
	private float delay;
	private float runningTime;
	private bool started;
	private bool reverse;
	private bool isLocal;
	private EaseType easeType;
	private LoopType loopType;
	private Func<float, float, float, float> ease;

	// Start and end values of the tween, set when it starts.
	private Vector3 fromV, toV;
	private Color fromC, toC;
	private Vector3[] path;
	private object valueFrom, valueTo;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		if (args.Length % 2 != 0)
		{
			Debug.LogError("iTween.Hash needs an even number of arguments.");
			return null;
		}
		for (int i = 0; i < args.Length - 1; i += 2)
		{
			table.Add(args[i], args[i + 1]);
		}
		return table;
	}

	/// <summary>iTween warms up its component here; this stand-in needs no warming.</summary>
	public static void Init(GameObject target)
	{
		Launch(target, Hash("time", 0f, "amount", Vector3.zero), "move", "add");
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move", "to"); }
	public static void MoveAdd(GameObject target, Hashtable args) { Launch(target, args, "move", "add"); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale", "to"); }
	public static void ScaleAdd(GameObject target, Hashtable args) { Launch(target, args, "scale", "add"); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "rotate", "to"); }
	public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, args, "rotate", "add"); }
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, "rotate", "by"); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value", "to"); }
	public static void ColorTo(GameObject target, Hashtable args) { Launch(target, args, "color", "to"); }
	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, "shake", "position"); }

	public static void FadeTo(GameObject target, float alpha, float time) { FadeTo(target, Hash("alpha", alpha, "time", time)); }

	public static void FadeTo(GameObject target, Hashtable args)
	{
		args = Clean(args);
		args["a"] = args.ContainsKey("alpha") ? args["alpha"] : 0f;
		Launch(target, args, "color", "fade");
	}

	/// <summary>Sets the target where the tween would start from now, and tweens it back.</summary>
	public static void MoveFrom(GameObject target, Hashtable args)
	{
		args = Clean(args);
		Transform t = target.transform;
		bool local = Bool(args, "islocal", false);
		Vector3 current = local ? t.localPosition : t.position;
		if (args.ContainsKey("path"))
		{
			Vector3[] points = PathPoints(args["path"]);
			Vector3[] reversed = new Vector3[points.Length];
			for (int i = 0; i < points.Length; i++) reversed[i] = points[points.Length - 1 - i];
			SetPosition(t, reversed[0], local);
			args["path"] = reversed;
			args["movetopath"] = false;
			Launch(target, args, "move", "to");
			return;
		}
		Vector3 from = Vec(args, "position", current);
		SetPosition(t, from, local);
		args["position"] = current;
		args.Remove("x"); args.Remove("y"); args.Remove("z");
		Launch(target, args, "move", "to");
	}

	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		args = Clean(args);
		Transform t = target.transform;
		Vector3 current = t.localScale;
		t.localScale = Vec(args, "scale", current);
		args["scale"] = current;
		args.Remove("x"); args.Remove("y"); args.Remove("z");
		Launch(target, args, "scale", "to");
	}

	public static void RotateFrom(GameObject target, Hashtable args)
	{
		args = Clean(args);
		Transform t = target.transform;
		bool local = Bool(args, "islocal", false);
		Vector3 current = local ? t.localEulerAngles : t.eulerAngles;
		SetEuler(t, Vec(args, "rotation", current), local);
		args["rotation"] = current;
		args.Remove("x"); args.Remove("y"); args.Remove("z");
		Launch(target, args, "rotate", "to");
	}

	/// <summary>Called every frame: eases the position a step toward the given one.</summary>
	public static void MoveUpdate(GameObject target, Hashtable args)
	{
		args = Clean(args);
		Transform t = target.transform;
		bool local = Bool(args, "islocal", false);
		Vector3 current = local ? t.localPosition : t.position;
		Vector3 goal = Vec(args, "position", current);
		SetPosition(t, Vector3.Lerp(current, goal, UpdateStep(args)), local);
	}

	public static void RotateUpdate(GameObject target, Vector3 rotation, float time)
	{
		Transform t = target.transform;
		Vector3 current = t.eulerAngles;
		float step = UpdateStep(Hash("time", time));
		t.eulerAngles = new Vector3(AngleLerp(current.x, rotation.x, step), AngleLerp(current.y, rotation.y, step), AngleLerp(current.z, rotation.z, step));
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>()) tween.Dispose();
	}

	public static void Stop(GameObject target, bool includechildren)
	{
		Stop(target);
		if (!includechildren) return;
		foreach (Transform child in target.transform) Stop(child.gameObject, true);
	}

	/// <summary>Stops the tweens of one kind ("move", "rotate", "value"... or kind and method, "moveto").</summary>
	public static void Stop(GameObject target, string type)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			string full = tween.type + tween.method;
			if (full.Substring(0, Math.Min(full.Length, type.Length)).ToLowerInvariant() == type.ToLowerInvariant()) tween.Dispose();
		}
	}

	private static void Launch(GameObject target, Hashtable args, string type, string method)
	{
		if (target == null) return;
		args = Clean(args);
		args["target"] = target;
		args["type"] = type;
		args["method"] = method;
		tweens.Insert(0, args);
		iTween tween = target.AddComponent<iTween>();
		tween.Setup(args);
	}

	/// <summary>Keys in lower case and whole numbers as floats, as iTween takes them.</summary>
	private static Hashtable Clean(Hashtable source)
	{
		Hashtable table = new Hashtable(source.Count);
		foreach (DictionaryEntry e in source)
		{
			object v = e.Value;
			if (v is int) v = (float)(int)v;
			else if (v is double) v = (float)(double)v;
			else if (v is long) v = (float)(long)v;
			table[e.Key.ToString().ToLowerInvariant()] = v;
		}
		return table;
	}

	private void Setup(Hashtable args)
	{
		this.args = args;
		type = (string)args["type"];
		method = (string)args["method"];
		isLocal = Bool(args, "islocal", false);
		time = Num(args, "time", 1f);
		delay = Num(args, "delay", 0f);
		easeType = args.ContainsKey("easetype") ? ToEnum<EaseType>(args["easetype"]) : EaseType.easeOutExpo;
		loopType = args.ContainsKey("looptype") ? ToEnum<LoopType>(args["looptype"]) : LoopType.none;
		Func<float, float, float, float> curve = EaseFunction(easeType);
		// As iTween dials in, the ends are met exactly.
		ease = (s, e, v) => v >= 1f ? e : v <= 0f ? s : curve(s, e, v);
	}

	void Update()
	{
		if (args == null) return;
		if (!started)
		{
			// Counts game time only: an "ignoretimescale" argument is never read, whereas iTween
			// then runs on unscaled time, so with Time.timeScale at zero a tween here never
			// advances, not even through its delay.
			delay -= Time.deltaTime;
			if (delay > 0f) return;
			started = true;
			TweenStart();
			// Overshoot of the delay counts as time already played.
			runningTime = -delay;
		}
		else
		{
			runningTime += Time.deltaTime;
		}
		if (runningTime >= time || time <= 0f)
		{
			TweenComplete();
			return;
		}
		Apply(runningTime / time);
		if (type != "value") Message("onupdate", args.ContainsKey("onupdateparams") ? args["onupdateparams"] : null, args.ContainsKey("onupdateparams"));
	}

	private void TweenStart()
	{
		Message("onstart", args["onstartparams"], args.ContainsKey("onstartparams"));
		// As in iTween, a tween that starts takes over from a running one of the same kind and
		// method on its object; tweens still waiting out their delay are left alone.
		if (type != "value")
		{
			foreach (iTween other in GetComponents<iTween>())
			{
				if (other.type == "value") break;
				if (other != this && other.started && other.args != null && other.type == type && other.method == method) other.Dispose();
			}
		}
		Transform t = transform;
		switch (type)
		{
			case "move":
				// Only the end point is taken here; "orienttopath" and "looktarget", which iTween
				// uses to turn the object while it moves, are ignored.
				fromV = isLocal ? t.localPosition : t.position;
				if (method == "add")
				{
					toV = fromV + Vec(args, "amount", Vector3.zero);
				}
				else if (args.ContainsKey("path"))
				{
					Vector3[] points = PathPoints(args["path"]);
					bool fromHere = Bool(args, "movetopath", true);
					List<Vector3> list = new List<Vector3>();
					if (fromHere) list.Add(fromV);
					list.AddRange(points);
					path = list.ToArray();
					toV = path[path.Length - 1];
				}
				else
				{
					toV = Vec(args, "position", fromV);
				}
				// For a path, speed becomes time over the straight distance from start to end, not
				// over the path's length as iTween measures it, so a winding path runs faster
				// here.
				SpeedToTime(Vector3.Distance(fromV, toV));
				break;
			case "scale":
				fromV = t.localScale;
				toV = method == "add" ? fromV + Vec(args, "amount", Vector3.zero) : Vec(args, "scale", fromV);
				SpeedToTime(Vector3.Distance(fromV, toV));
				break;
			case "rotate":
				fromV = isLocal || method != "to" ? t.localEulerAngles : t.eulerAngles;
				if (method == "to")
				{
					Vector3 goal = Vec(args, "rotation", fromV);
					toV = new Vector3(fromV.x + Mathf.DeltaAngle(fromV.x, goal.x), fromV.y + Mathf.DeltaAngle(fromV.y, goal.y), fromV.z + Mathf.DeltaAngle(fromV.z, goal.z));
				}
				else
				{
					Vector3 amount = Vec(args, "amount", Vector3.zero);
					toV = fromV + (method == "by" ? amount * 360f : amount);
				}
				SpeedToTime(Vector3.Distance(fromV, toV));
				break;
			case "shake":
				fromV = isLocal ? t.localPosition : t.position;
				toV = Vec(args, "amount", Vector3.zero);
				break;
			case "color":
				// Only the main colour of Renderer materials is read and written; iTween also
				// colours lights and GUI text or textures and honours "namedcolorvalue", none of
				// which this stub does.
				fromC = CurrentColor();
				toC = new Color(Num(args, "r", fromC.r), Num(args, "g", fromC.g), Num(args, "b", fromC.b), Num(args, "a", fromC.a));
				if (args.ContainsKey("color")) toC = (Color)args["color"];
				break;
			case "value":
				valueFrom = args["from"];
				valueTo = args["to"];
				break;
		}
	}

	private void SpeedToTime(float distance)
	{
		if (args.ContainsKey("speed")) time = distance / Num(args, "speed", 1f);
	}

	private void Apply(float percentage)
	{
		float p = reverse ? 1f - percentage : percentage;
		Transform t = transform;
		switch (type)
		{
			case "move":
				SetPosition(t, path != null ? PathPoint(path, ease(0f, 1f, p)) : Lerp(fromV, toV, p), isLocal);
				break;
			case "scale":
				t.localScale = Lerp(fromV, toV, p);
				break;
			case "rotate":
				SetEuler(t, Lerp(fromV, toV, p), isLocal || method != "to");
				break;
			case "shake":
				Vector3 shake = percentage >= 1f ? Vector3.zero : Vector3.Scale(toV, new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f))) * (1f - percentage);
				SetPosition(t, fromV + shake, isLocal);
				break;
			case "color":
				SetColor(new Color(ease(fromC.r, toC.r, p), ease(fromC.g, toC.g, p), ease(fromC.b, toC.b, p), ease(fromC.a, toC.a, p)));
				break;
			case "value":
				Message("onupdate", ValueAt(p), true);
				break;
		}
	}

	private void TweenComplete()
	{
		Hashtable finished = args;
		Apply(reverse ? 0f : 1f);
		if (loopType == LoopType.none)
		{
			Dispose();
		}
		else
		{
			if (loopType == LoopType.pingPong) reverse = !reverse;
			runningTime = 0f;
		}
		Message(finished, "oncomplete", finished["oncompleteparams"], finished.ContainsKey("oncompleteparams"));
	}

	private Vector3 Lerp(Vector3 a, Vector3 b, float p)
	{
		return new Vector3(ease(a.x, b.x, p), ease(a.y, b.y, p), ease(a.z, b.z, p));
	}

	private object ValueAt(float p)
	{
		if (valueFrom is float)
		{
			return ease((float)valueFrom, Convert.ToSingle(valueTo), p);
		}
		if (valueFrom is Vector3)
		{
			return Lerp((Vector3)valueFrom, (Vector3)valueTo, p);
		}
		if (valueFrom is Vector2)
		{
			Vector2 a = (Vector2)valueFrom, b = (Vector2)valueTo;
			return new Vector2(ease(a.x, b.x, p), ease(a.y, b.y, p));
		}
		if (valueFrom is Color)
		{
			Color a = (Color)valueFrom, b = (Color)valueTo;
			return new Color(ease(a.r, b.r, p), ease(a.g, b.g, p), ease(a.b, b.b, p), ease(a.a, b.a, p));
		}
		// Rect values, which iTween's ValueTo tweens, are not interpolated here: any type other
		// than those above stays at its start value and jumps to the end value only at completion.
		return p >= 1f ? valueTo : valueFrom;
	}

	private Color CurrentColor()
	{
		Renderer r = GetComponent<Renderer>();
		return r != null && r.material != null ? r.material.color : Color.white;
	}

	/// <summary>Colours the renderers of the target and, as iTween does by default, its children.</summary>
	private void SetColor(Color c)
	{
		bool children = Bool(args, "includechildren", true);
		foreach (Renderer r in children ? GetComponentsInChildren<Renderer>() : GetComponents<Renderer>())
		{
			if (r.material == null) continue;
			if (method == "fade")
			{
				Color own = r.material.color;
				own.a = c.a;
				r.material.color = own;
			}
			else
			{
				r.material.color = c;
			}
		}
	}

	void OnDestroy()
	{
		if (args != null) tweens.Remove(args);
	}

	private void Dispose()
	{
		if (args == null) return;
		tweens.Remove(args);
		args = null;
		Destroy(this);
	}

	/// <summary>Sends a callback: a method name goes to the "...target" object (else the tween's own), as Unity's SendMessage.</summary>
	private void Message(string key, object param, bool hasParam)
	{
		Message(args, key, param, hasParam);
	}

	private void Message(Hashtable args, string key, object param, bool hasParam)
	{
		if (args == null || !args.ContainsKey(key)) return;
		object callback = args[key];
		if (callback is Action<object>)
		{
			((Action<object>)callback)(param);
			return;
		}
		if (callback is Action)
		{
			((Action)callback)();
			return;
		}
		string name = callback as string;
		if (string.IsNullOrEmpty(name)) return;
		GameObject receiver = args.ContainsKey(key + "target") ? args[key + "target"] as GameObject : gameObject;
		if (receiver == null) return;
		SendTo(receiver, name, param, hasParam);
	}

	private static void SendTo(GameObject receiver, string name, object param, bool hasParam)
	{
		foreach (MonoBehaviour behaviour in receiver.GetComponents<MonoBehaviour>())
		{
			if (behaviour == null) continue;
			for (Type t = behaviour.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo m = FindMethod(t, name);
				if (m == null) continue;
				ParameterInfo[] ps = m.GetParameters();
				object[] callArgs = ps.Length == 0 ? null : new object[] { ConvertArg(param, ps[0].ParameterType) };
				if (ps.Length > 0 && !hasParam && param == null && ps[0].ParameterType.IsValueType) callArgs[0] = Activator.CreateInstance(ps[0].ParameterType);
				m.Invoke(behaviour, callArgs);
				break;
			}
		}
	}

	private static MethodInfo FindMethod(Type t, string name)
	{
		foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
		{
			if (m.Name == name && m.GetParameters().Length <= 1) return m;
		}
		return null;
	}

	/// <summary>A float value reaches an int parameter rounded.</summary>
	private static object ConvertArg(object value, Type to)
	{
		if (value == null || to.IsInstanceOfType(value)) return value;
		if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(to))
		{
			if (value is float && (to == typeof(int) || to == typeof(long))) value = Math.Round((float)value);
			return Convert.ChangeType(value, to);
		}
		return value;
	}

	private static float UpdateStep(Hashtable args)
	{
		float t = Num(args, "time", 1f);
		return t <= 0f ? 1f : Mathf.Clamp01(Time.deltaTime / t);
	}

	private static float AngleLerp(float from, float to, float p)
	{
		return from + Mathf.DeltaAngle(from, to) * p;
	}

	private static void SetPosition(Transform t, Vector3 v, bool local)
	{
		if (local) t.localPosition = v; else t.position = v;
	}

	private static void SetEuler(Transform t, Vector3 v, bool local)
	{
		if (local) t.localEulerAngles = v; else t.eulerAngles = v;
	}

	private static Vector3[] PathPoints(object value)
	{
		Transform[] transforms = value as Transform[];
		if (transforms == null) return (Vector3[])value;
		Vector3[] points = new Vector3[transforms.Length];
		for (int i = 0; i < transforms.Length; i++) points[i] = transforms[i].position;
		return points;
	}

	/// <summary>A Catmull-Rom curve through the points, as iTween's path.</summary>
	private static Vector3 PathPoint(Vector3[] pts, float t)
	{
		if (pts.Length == 1) return pts[0];
		int sections = pts.Length - 1;
		int current = Mathf.Min(Mathf.FloorToInt(Mathf.Clamp01(t) * sections), sections - 1);
		float u = Mathf.Clamp01(t) * sections - current;
		// The outer control points repeat the end points, where iTween extrapolates one point
		// beyond each end, so the curve bends a little differently near the start and finish.
		Vector3 a = pts[Mathf.Max(current - 1, 0)];
		Vector3 b = pts[current];
		Vector3 c = pts[current + 1];
		Vector3 d = pts[Mathf.Min(current + 2, pts.Length - 1)];
		return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
	}

	private static Vector3 Vec(Hashtable args, string key, Vector3 current)
	{
		Vector3 v = current;
		if (args.ContainsKey(key))
		{
			object o = args[key];
			if (o is Transform) v = key == "scale" ? ((Transform)o).localScale : key == "rotation" ? ((Transform)o).eulerAngles : ((Transform)o).position;
			else if (o is Vector3) v = (Vector3)o;
			else if (o is Vector2) v = new Vector3(((Vector2)o).x, ((Vector2)o).y, current.z);
		}
		v.x = Num(args, "x", v.x);
		v.y = Num(args, "y", v.y);
		v.z = Num(args, "z", v.z);
		if (key == "amount") v = new Vector3(Num(args, "x", v.x), Num(args, "y", v.y), Num(args, "z", v.z));
		return v;
	}

	private static float Num(Hashtable args, string key, float fallback)
	{
		return args.ContainsKey(key) && args[key] != null ? Convert.ToSingle(args[key]) : fallback;
	}

	private static bool Bool(Hashtable args, string key, bool fallback)
	{
		return args.ContainsKey(key) && args[key] != null ? Convert.ToBoolean(args[key]) : fallback;
	}

	private static T ToEnum<T>(object value) where T : struct
	{
		if (value is T) return (T)value;
		return (T)Enum.Parse(typeof(T), value.ToString(), true);
	}

	private static Func<float, float, float, float> EaseFunction(EaseType type)
	{
		switch (type)
		{
			case EaseType.easeInQuad: return (s, e, v) => (e - s) * v * v + s;
			case EaseType.easeOutQuad: return (s, e, v) => -(e - s) * v * (v - 2f) + s;
			case EaseType.easeInOutQuad: return (s, e, v) => { v *= 2f; if (v < 1f) return (e - s) / 2f * v * v + s; v--; return -(e - s) / 2f * (v * (v - 2f) - 1f) + s; };
			case EaseType.easeInCubic: return (s, e, v) => (e - s) * v * v * v + s;
			case EaseType.easeOutCubic: return (s, e, v) => { v--; return (e - s) * (v * v * v + 1f) + s; };
			case EaseType.easeInOutCubic: return (s, e, v) => { v *= 2f; if (v < 1f) return (e - s) / 2f * v * v * v + s; v -= 2f; return (e - s) / 2f * (v * v * v + 2f) + s; };
			case EaseType.easeInQuart: return (s, e, v) => (e - s) * v * v * v * v + s;
			case EaseType.easeOutQuart: return (s, e, v) => { v--; return -(e - s) * (v * v * v * v - 1f) + s; };
			case EaseType.easeInOutQuart: return (s, e, v) => { v *= 2f; if (v < 1f) return (e - s) / 2f * v * v * v * v + s; v -= 2f; return -(e - s) / 2f * (v * v * v * v - 2f) + s; };
			case EaseType.easeInQuint: return (s, e, v) => (e - s) * v * v * v * v * v + s;
			case EaseType.easeOutQuint: return (s, e, v) => { v--; return (e - s) * (v * v * v * v * v + 1f) + s; };
			case EaseType.easeInOutQuint: return (s, e, v) => { v *= 2f; if (v < 1f) return (e - s) / 2f * v * v * v * v * v + s; v -= 2f; return (e - s) / 2f * (v * v * v * v * v + 2f) + s; };
			case EaseType.easeInSine: return (s, e, v) => -(e - s) * Mathf.Cos(v * Mathf.PI / 2f) + (e - s) + s;
			case EaseType.easeOutSine: return (s, e, v) => (e - s) * Mathf.Sin(v * Mathf.PI / 2f) + s;
			case EaseType.easeInOutSine: return (s, e, v) => -(e - s) / 2f * (Mathf.Cos(Mathf.PI * v) - 1f) + s;
			case EaseType.easeInExpo: return (s, e, v) => (e - s) * Mathf.Pow(2f, 10f * (v - 1f)) + s;
			case EaseType.easeOutExpo: return (s, e, v) => (e - s) * (-Mathf.Pow(2f, -10f * v) + 1f) + s;
			case EaseType.easeInOutExpo: return (s, e, v) => { v *= 2f; if (v < 1f) return (e - s) / 2f * Mathf.Pow(2f, 10f * (v - 1f)) + s; v--; return (e - s) / 2f * (-Mathf.Pow(2f, -10f * v) + 2f) + s; };
			case EaseType.easeOutCirc: return (s, e, v) => { v--; return (e - s) * Mathf.Sqrt(1f - v * v) + s; };
			case EaseType.easeOutBounce: return OutBounce;
			case EaseType.easeOutBack: return (s, e, v) => { const float k = 1.70158f; v--; return (e - s) * (v * v * ((k + 1f) * v + k) + 1f) + s; };
			case EaseType.easeOutElastic: return (s, e, v) =>
			{
				if (v <= 0f) return s;
				if (v >= 1f) return e;
				const float period = 0.3f;
				return (e - s) * Mathf.Pow(2f, -10f * v) * Mathf.Sin((v - period / 4f) * (2f * Mathf.PI) / period) + e;
			};
		}
		return (s, e, v) => s + (e - s) * v;
	}

	private static float OutBounce(float s, float e, float v)
	{
		float d = e - s;
		if (v < 1f / 2.75f) return d * (7.5625f * v * v) + s;
		if (v < 2f / 2.75f) { v -= 1.5f / 2.75f; return d * (7.5625f * v * v + 0.75f) + s; }
		if (v < 2.5f / 2.75f) { v -= 2.25f / 2.75f; return d * (7.5625f * v * v + 0.9375f) + s; }
		v -= 2.625f / 2.75f;
		return d * (7.5625f * v * v + 0.984375f) + s;
	}
}
