using System;
using UnityEngine;

/// <summary>
/// Turns a drag of the mouse (a touch) into swipes: past the threshold a swipe fires once, and while
/// still held after that its held event fires each frame, until release.
/// </summary>
public class GestureDetection : MonoBehaviour {
	public static GestureDetection Instance;

	public event Action onSwipeLeft, onSwipeRight, onSwipeUp, onSwipeDown;
	public event Action onSwipeHeldLeft, onSwipeHeldRight, onSwipeHeldUp, onSwipeHeldDown;

	public float swipeThreshold = 30f;
	protected bool tracking;
	protected bool swiped;
	protected Vector3 startPosition;
	protected Direction swipeDirection;

	public void Awake() {
		Instance = this;
	}

	public void Update() {
		if (!Input.GetMouseButton(0)) {
			tracking = false;
			return;
		}
		if (!tracking) {
			tracking = true;
			swiped = false;
			startPosition = Input.mousePosition;
			return;
		}
		if (swiped) {
			swipeEvent(swipeDirection, true)?.Invoke();
			return;
		}
		var delta = Input.mousePosition - startPosition;
		if (Mathf.Abs(delta.x) < swipeThreshold && Mathf.Abs(delta.y) < swipeThreshold) {
			return;
		}
		if (Mathf.Abs(delta.x) >= Mathf.Abs(delta.y)) {
			swipeDirection = delta.x < 0 ? Direction.Left : Direction.Right;
		} else {
			swipeDirection = delta.y < 0 ? Direction.Down : Direction.Up;
		}
		swiped = true;
		swipeEvent(swipeDirection, false)?.Invoke();
	}

	Action swipeEvent(Direction dir, bool held) {
		switch (dir) {
			case Direction.Left: return held ? onSwipeHeldLeft : onSwipeLeft;
			case Direction.Right: return held ? onSwipeHeldRight : onSwipeRight;
			case Direction.Up: return held ? onSwipeHeldUp : onSwipeUp;
			default: return held ? onSwipeHeldDown : onSwipeDown;
		}
	}
}
