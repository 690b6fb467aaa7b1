/*
 * A small working replacement of the iTween tweening library, with the calls the game makes:
 * Init, Hash, MoveTo, ScaleTo and PunchScale. Each tween moves or scales its object linearly over
 * its time, frame by frame, in scaled time; a new tween of the same kind replaces the running one.
 * A punch swells the scale and comes back to the scale it started from.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	class Tween
	{
		public string kind;
		public Vector3 from, to;
		public float time, elapsed;
		public bool isLocal;
	}

	[NonSerialized] List<Tween> tweens = new List<Tween>();

	public static void Init(GameObject target) { Of(target); }

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		MoveTo(target, Hash("position", position, "time", time));
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		bool isLocal = args.ContainsKey("isLocal") && (bool)args["isLocal"];
		Vector3 from = isLocal ? target.transform.localPosition : target.transform.position;
		Of(target).Add(new Tween { kind = "move", from = from, to = (Vector3)args["position"], time = Float(args, "time", 1), isLocal = isLocal });
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Vector3 from = target.transform.localScale;
		Vector3 to = new Vector3(Float(args, "x", from.x), Float(args, "y", from.y), Float(args, "z", from.z));
		Of(target).Add(new Tween { kind = "scale", from = from, to = to, time = Float(args, "time", 1) });
	}

	public static void PunchScale(GameObject target, Hashtable args)
	{
		iTween tweener = Of(target);
		Tween running = tweener.tweens.Find(t => t.kind == "punch");
		Vector3 from = running != null ? running.from : target.transform.localScale;
		tweener.Add(new Tween { kind = "punch", from = from, to = new Vector3(Float(args, "x", 0), Float(args, "y", 0), Float(args, "z", 0)), time = Float(args, "time", 1) });
	}

	static float Float(Hashtable args, string key, float otherwise)
	{
		return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : otherwise;
	}

	static iTween Of(GameObject target)
	{
		iTween tweener = target.GetComponent<iTween>();
		return tweener != null ? tweener : target.AddComponent<iTween>();
	}

	void Add(Tween tween)
	{
		tweens.RemoveAll(t => t.kind == tween.kind);
		tweens.Add(tween);
	}

	void Update()
	{
		foreach (Tween t in tweens.ToArray()) {
			t.elapsed += Time.deltaTime;
			float f = t.time > 0 ? Mathf.Clamp01(t.elapsed / t.time) : 1;
			if (t.kind == "move" && t.isLocal) transform.localPosition = Vector3.Lerp(t.from, t.to, f);
			else if (t.kind == "move") transform.position = Vector3.Lerp(t.from, t.to, f);
			else if (t.kind == "scale") transform.localScale = Vector3.Lerp(t.from, t.to, f);
			else transform.localScale = t.from + t.to * Mathf.Sin(f * Mathf.PI);
			if (f >= 1) tweens.Remove(t);
		}
	}
}
