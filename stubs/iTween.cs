// Stand-in for iTween (a tweening library): each tween is an iTween component on the object it moves.
// After its delay it moves (or scales) the object linearly over its time, lands on the target, sends
// oncomplete(oncompleteparams) to oncompletetarget (the object itself by default) and removes itself.
// A tween that starts replaces a running tween of the same kind on that object, as iTween does.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear }

	static List<iTween> tweens = new List<iTween>();

	Hashtable args;
	bool isScale, isLocal, isRunning, isDone;
	float time, delay, percentage;
	Vector3 from, to;

	public static Hashtable Hash(params object[] args)
	{
		var hash = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		MoveTo(target, Hash("position", position, "time", time));
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, false);
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		Launch(target, Hash("scale", scale, "time", time), true);
	}

	public static void Stop(GameObject target)
	{
		foreach (var tween in tweens.ToArray())
			if (tween.gameObject == target) tween.Dispose();
	}

	static void Launch(GameObject target, Hashtable hash, bool isScale)
	{
		var tween = target.AddComponent<iTween>();
		tween.args = new Hashtable();
		foreach (DictionaryEntry entry in hash) tween.args[entry.Key.ToString().ToLower()] = entry.Value;
		tween.isScale = isScale;
		tween.isLocal = tween.args["islocal"] is bool && (bool)tween.args["islocal"];
		tween.time = tween.Get("time", 1f);
		tween.delay = tween.Get("delay", 0f);
		tweens.Add(tween);
	}

	float Get(string key, float value)
	{
		return args.Contains(key) ? System.Convert.ToSingle(args[key]) : value;
	}

	Vector3 Value
	{
		get { return isScale ? transform.localScale : isLocal ? transform.localPosition : transform.position; }
		set
		{
			if (isScale) transform.localScale = value;
			else if (isLocal) transform.localPosition = value;
			else transform.position = value;
		}
	}

	void Begin()
	{
		isRunning = true;
		foreach (var tween in tweens.ToArray())
			if (tween != this && tween.gameObject == gameObject && tween.isRunning && tween.isScale == isScale) tween.Dispose();

		from = Value;
		to = (Vector3)(args[isScale ? "scale" : "position"] ?? from);
		to = new Vector3(Get("x", to.x), Get("y", to.y), Get("z", to.z));
	}

	void Update()
	{
		if (isDone) return;
		if (!isRunning)
		{
			delay -= Time.deltaTime;
			if (delay > 0f) return;
			Begin();
		}

		percentage = time > 0f ? percentage + Time.deltaTime / time : 1f;
		if (percentage < 1f)
		{
			Value = Vector3.Lerp(from, to, percentage);
			return;
		}

		Value = to;
		Dispose();
		if (!args.Contains("oncomplete")) return;

		var target = args["oncompletetarget"] as GameObject ?? gameObject;
		if (args.Contains("oncompleteparams")) target.SendMessage((string)args["oncomplete"], args["oncompleteparams"]);
		else target.SendMessage((string)args["oncomplete"]);
	}

	void Dispose()
	{
		if (isDone) return;
		isDone = true;
		tweens.Remove(this);
		Destroy(this);
	}

	void OnDestroy()
	{
		tweens.Remove(this);
	}
}
