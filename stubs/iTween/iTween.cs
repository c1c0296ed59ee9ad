// Replacement for the iTween tweening library: only the calls the game makes (MoveTo, MoveAdd,
// MoveUpdate, StopByName, Hash, EaseType). A tween is a component that moves its object over the
// stand-in's Time in Update and calls its onstart/onupdate/oncomplete callbacks by SendMessage.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	/// <summary>The easing curves; the order is the one serialized scenes store as numbers.</summary>
	public enum EaseType
	{
		easeInQuad, easeOutQuad, easeInOutQuad,
		easeInCubic, easeOutCubic, easeInOutCubic,
		easeInQuart, easeOutQuart, easeInOutQuart,
		easeInQuint, easeOutQuint, easeInOutQuint,
		easeInSine, easeOutSine, easeInOutSine,
		easeInExpo, easeOutExpo, easeInOutExpo,
		easeInCirc, easeOutCirc, easeInOutCirc,
		linear, spring,
		easeInBounce, easeOutBounce, easeInOutBounce,
		easeInBack, easeOutBack, easeInOutBack,
		easeInElastic, easeOutElastic, easeInOutElastic,
		punch
	}

	const float DefaultTime = 1f;
	const EaseType DefaultEase = EaseType.easeOutExpo;

	/// <summary>The tween's name, as given by the "name" argument (used by StopByName).</summary>
	public string _name;
	public string type;
	public string method;
	public float time;
	public float delay;
	public EaseType easeType = DefaultEase;

	Hashtable args;
	bool isLocal;
	Vector3 from, to;
	float elapsed;
	bool started;

	/// <summary>Builds the argument table from name/value pairs.</summary>
	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable(args.Length / 2);
		if (args.Length % 2 != 0)
		{
			Debug.LogError("Tween Error: Hash requires an even number of arguments!");
			return null;
		}
		for (int i = 0; i < args.Length - 1; i += 2) table.Add(args[i], args[i + 1]);
		return table;
	}

	/// <summary>Moves the object to "position" (a Vector3 or Transform) or to "x"/"y"/"z".</summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "move", "to");
	}

	/// <summary>Moves the object by "amount" (a Vector3) or by "x"/"y"/"z".</summary>
	public static void MoveAdd(GameObject target, Hashtable args)
	{
		Launch(target, args, "move", "add");
	}

	/// <summary>
	/// Called every frame by the caller: moves the object part of the way to the position, so it
	/// eases in over about the given time.
	/// </summary>
	public static void MoveUpdate(GameObject target, Vector3 position, float time)
	{
		if (target == null) return;
		Transform t = target.transform;
		float step = time <= 0f ? 1f : Mathf.Clamp01(Time.deltaTime / time);
		t.position = Vector3.Lerp(t.position, position, step);
	}

	/// <summary>Stops and removes every running tween with this name.</summary>
	public static void StopByName(string name)
	{
		foreach (iTween tween in FindObjectsOfType<iTween>())
			if (tween._name == name) tween.Dispose();
	}

	static void Launch(GameObject target, Hashtable args, string type, string method)
	{
		if (target == null || args == null) return;
		// A new tween of the same kind replaces the one running on the object.
		foreach (iTween other in target.GetComponents<iTween>())
			if (other.type == type) other.Dispose();
		iTween tween = target.AddComponent<iTween>();
		tween.type = type;
		tween.method = method;
		tween.args = args;
		tween._name = args["name"] as string;
		tween.delay = ToFloat(args["delay"], 0f);
		tween.easeType = ToEase(args["easetype"]);
		tween.isLocal = args["islocal"] is bool b && b;
		tween.time = ToFloat(args["time"], DefaultTime);
	}

	void Update()
	{
		if (args == null) return;
		if (!started)
		{
			elapsed += Time.deltaTime;
			if (elapsed < delay) return;
			elapsed = 0f;
			Begin();
		}
		elapsed += Time.deltaTime;
		float percentage = time <= 0f ? 1f : Mathf.Clamp01(elapsed / time);
		Apply(percentage);
		Callback("onupdate");
		if (percentage >= 1f)
		{
			Callback("oncomplete");
			Dispose();
		}
	}

	void Begin()
	{
		started = true;
		from = Position;
		to = from;
		if (method == "to")
		{
			object position = args["position"];
			if (position is Transform pt) to = isLocal ? pt.localPosition : pt.position;
			else if (position is Vector3 pv) to = pv;
			else to = new Vector3(ToFloat(args["x"], from.x), ToFloat(args["y"], from.y), ToFloat(args["z"], from.z));
		}
		else
		{
			Vector3 amount = args["amount"] is Vector3 av ? av
				: new Vector3(ToFloat(args["x"], 0f), ToFloat(args["y"], 0f), ToFloat(args["z"], 0f));
			to = from + amount;
		}
		// "speed" (units per second) overrides "time".
		if (args.Contains("speed"))
		{
			float speed = ToFloat(args["speed"], 0f);
			time = speed > 0f ? Vector3.Distance(from, to) / speed : 0f;
		}
		Callback("onstart");
	}

	void Apply(float percentage)
	{
		Position = new Vector3(
			Ease(easeType, from.x, to.x, percentage),
			Ease(easeType, from.y, to.y, percentage),
			Ease(easeType, from.z, to.z, percentage));
		object look = args["looktarget"];
		if (look is Transform lt) transform.LookAt(lt);
		else if (look is Vector3 lv) transform.LookAt(lv);
	}

	Vector3 Position
	{
		get { return isLocal ? transform.localPosition : transform.position; }
		set { if (isLocal) transform.localPosition = value; else transform.position = value; }
	}

	/// <summary>Sends the callback named by args[key] to args[key + "target"] (this object by default).</summary>
	void Callback(string key)
	{
		if (!(args[key] is string methodName) || methodName.Length == 0) return;
		GameObject target = args[key + "target"] as GameObject ?? gameObject;
		if (args.Contains(key + "params"))
			target.SendMessage(methodName, args[key + "params"], SendMessageOptions.DontRequireReceiver);
		else
			target.SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
	}

	void Dispose()
	{
		args = null;
		Destroy(this);
	}

	static float ToFloat(object value, float fallback)
	{
		if (value == null) return fallback;
		if (value is float f) return f;
		if (value is IConvertible c) return Convert.ToSingle(c, System.Globalization.CultureInfo.InvariantCulture);
		return fallback;
	}

	static EaseType ToEase(object value)
	{
		if (value is EaseType e) return e;
		if (value is string s && Enum.TryParse(s, out EaseType parsed)) return parsed;
		return DefaultEase;
	}

	/// <summary>The value between start and end at t (0 to 1) along the curve.</summary>
	static float Ease(EaseType ease, float start, float end, float t)
	{
		float d = end - start;
		switch (ease)
		{
			case EaseType.linear: return start + d * t;
			case EaseType.spring:
				// Overshoots the end and settles on it in a few shrinking swings.
				return start + d * (1f - Mathf.Cos(t * 4.5f * Mathf.PI) * Mathf.Pow(1f - t, 2.2f));
			case EaseType.punch: return start + d * Mathf.Sin(t * Mathf.PI) * (1f - t);
		}
		return start + d * Curve(ease, t);
	}

	/// <summary>The eased fraction for the in/out curves: in-curves accelerate, out-curves are their mirror.</summary>
	static float Curve(EaseType ease, float t)
	{
		string name = ease.ToString();
		bool inOut = name.StartsWith("easeInOut");
		bool isIn = !inOut && name.StartsWith("easeIn");
		string shape = name.Substring(inOut ? 9 : isIn ? 6 : 7);
		if (isIn) return In(shape, t);
		if (!inOut) return 1f - In(shape, 1f - t);
		return t < 0.5f ? In(shape, t * 2f) / 2f : 1f - In(shape, (1f - t) * 2f) / 2f;
	}

	static float In(string shape, float t)
	{
		switch (shape)
		{
			case "Quad": return t * t;
			case "Cubic": return t * t * t;
			case "Quart": return t * t * t * t;
			case "Quint": return t * t * t * t * t;
			case "Sine": return 1f - Mathf.Cos(t * Mathf.PI / 2f);
			case "Expo": return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
			case "Circ": return 1f - Mathf.Sqrt(Mathf.Max(0f, 1f - t * t));
			case "Back": { const float s = 1.70158f; return t * t * ((s + 1f) * t - s); }
			case "Bounce": return 1f - Bounce(1f - t);
			case "Elastic":
				if (t <= 0f || t >= 1f) return t;
				return -Mathf.Pow(2f, 10f * (t - 1f)) * Mathf.Sin((t - 1.075f) * (2f * Mathf.PI) / 0.3f);
		}
		return t;
	}

	/// <summary>The out-bounce: a fall with three shrinking bounces.</summary>
	static float Bounce(float t)
	{
		const float n = 7.5625f, k = 2.75f;
		if (t < 1f / k) return n * t * t;
		if (t < 2f / k) { t -= 1.5f / k; return n * t * t + 0.75f; }
		if (t < 2.5f / k) { t -= 2.25f / k; return n * t * t + 0.9375f; }
		t -= 2.625f / k;
		return n * t * t + 0.984375f;
	}
}
