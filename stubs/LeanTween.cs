// Stand-in for LeanTween: value and local-y tweens on a GameObject, advanced each frame by
// Time.deltaTime from a behaviour of its own.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType {
	linear, easeInSine, easeOutSine
}

public class LTDescr {
	internal GameObject target;
	internal Action<float> onUpdate;
	internal float from, to, time, elapsed;
	internal LeanTweenType ease = LeanTweenType.linear;
	internal Action onComplete;

	public LTDescr setEase(LeanTweenType easeType) {
		ease = easeType;
		return this;
	}

	public LTDescr setOnComplete(Action action) {
		onComplete = action;
		return this;
	}

	internal float Value(float t) {
		if (ease == LeanTweenType.easeInSine) {
			t = 1 - (float)Math.Cos(t*Math.PI/2);
		} else if (ease == LeanTweenType.easeOutSine) {
			t = (float)Math.Sin(t*Math.PI/2);
		}
		return from + (to - from)*t;
	}
}

public class LeanTween : MonoBehaviour {
	static LeanTween runner;
	static readonly List<LTDescr> tweens = new List<LTDescr>();

	public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time) {
		if (!runner) {
			tweens.Clear();
			runner = new GameObject("LeanTween").AddComponent<LeanTween>();
		}
		var tween = new LTDescr { target = gameObject, onUpdate = callOnUpdate, from = from, to = to, time = time };
		tweens.Add(tween);
		return tween;
	}

	public static LTDescr moveLocalY(GameObject gameObject, float to, float time) {
		return value(gameObject, y => gameObject.transform.localPosition.y = y, gameObject.transform.localPosition.y, to, time);
	}

	public static void cancel(GameObject gameObject) {
		tweens.RemoveAll(tween => tween.target == gameObject);
	}

	void Update() {
		foreach (var tween in tweens.ToArray()) {
			if (!tweens.Contains(tween)) {
				continue;
			}
			if (!tween.target) {
				tweens.Remove(tween);
				continue;
			}
			tween.elapsed += Time.deltaTime;
			float t = Math.Min(tween.elapsed/tween.time, 1);
			tween.onUpdate(tween.Value(t));
			if (t >= 1) {
				tweens.Remove(tween);
				tween.onComplete?.Invoke();
			}
		}
	}
}
