// Stands in for the iTween plug-in: value tweens run by a component on the target, and points along a path.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	public enum EaseType { linear, easeInOutSine }

	float from, to, time, elapsed;
	EaseType easeType;
	bool ignoreTimeScale;
	string onUpdate, onComplete;

	public static Hashtable Hash(params object[] args) {
		Hashtable hash = new Hashtable();
		for (int i = 0; i < args.Length; i += 2) {
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	// Tweens a value from "from" to "to" over "time"; each value goes to the target's "onupdate"
	// method, and "oncomplete" is called on the target at the end.
	public static void ValueTo(GameObject target, Hashtable args) {
		iTween tween = target.AddComponent<iTween>();
		tween.from = Convert.ToSingle(args["from"]);
		tween.to = Convert.ToSingle(args["to"]);
		tween.time = Convert.ToSingle(args["time"]);
		tween.easeType = args["easetype"] is EaseType ease ? ease : EaseType.linear;
		tween.ignoreTimeScale = Equals(args["ignoretimescale"], true);
		tween.onUpdate = (string)args["onupdate"];
		tween.onComplete = (string)args["oncomplete"];
	}

	void Update() {
		elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		float t = Mathf.Clamp01(elapsed / time);
		if (easeType == EaseType.easeInOutSine) {
			t = (1 - Mathf.Cos(Mathf.PI * t)) / 2;
		}
		if (onUpdate != null) {
			gameObject.SendMessage(onUpdate, from + (to - from) * t);
		}
		if (elapsed >= time) {
			Destroy(this);
			if (onComplete != null) {
				gameObject.SendMessage(onComplete);
			}
		}
	}

	// The point at share t (0 to 1) of the way along the path: straight lines between the nodes,
	// each section taking an equal share of t.
	public static Vector3 PointOnPath(Vector3[] path, float t) {
		float along = Mathf.Clamp01(t) * (path.Length - 1);
		int i = Mathf.Min(Mathf.FloorToInt(along), path.Length - 2);
		return Vector3.Lerp(path[i], path[i + 1], along - i);
	}
}
