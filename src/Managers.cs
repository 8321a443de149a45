using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// There is no speaker here: a sound is a line in the log.
/// </summary>
public class AudioManager : MonoBehaviour {
	public static AudioManager Instance;

	public void Awake() {
		Instance = this;
	}

	public void PlaySound(string soundName) {
		Debug.Log("Sound: " + soundName);
	}
}

/// <summary>
/// Shakes the transform of its object (the camera) by up to amount, for time seconds.
/// </summary>
public class CameraShake : MonoBehaviour {
	public static CameraShake Instance;
	protected float shakeTime;
	protected float shakeAmount;
	protected Vector3 restPosition;

	public void Awake() {
		Instance = this;
	}

	public void screenShake(float time, float amount) {
		if (shakeTime <= 0) {
			restPosition = transform.localPosition;
		}
		shakeTime = time;
		shakeAmount = amount;
	}

	public void Update() {
		if (shakeTime <= 0) {
			return;
		}
		shakeTime -= Time.deltaTime;
		transform.localPosition = restPosition;
		if (shakeTime > 0) {
			transform.localPosition += new Vector3(Random.Range(-shakeAmount, shakeAmount), Random.Range(-shakeAmount, shakeAmount), 0);
		}
	}
}

/// <summary>
/// There is no particle renderer here: an effect is an object at its position.
/// </summary>
public class FXManager : MonoBehaviour {
	public void emitGenericFX(Vector3 position, FXParticleTypes type) {
		var fx = new GameObject(type.ToString());
		fx.transform.parent = transform;
		fx.transform.position = position;
	}
}

public class Debugger : MonoBehaviour {
	public static Debugger Instance;

	public void Awake() {
		Instance = this;
	}

	public void DrawRect(Bounds rect) {
		DrawRect(rect, Color.white);
	}

	public void DrawRect(Bounds rect, Color colour) {
		var min = rect.min;
		var max = rect.max;
		Debug.DrawLine(min, new Vector3(max.x, min.y, 0), colour);
		Debug.DrawLine(new Vector3(max.x, min.y, 0), max, colour);
		Debug.DrawLine(max, new Vector3(min.x, max.y, 0), colour);
		Debug.DrawLine(new Vector3(min.x, max.y, 0), min, colour);
	}
}

/// <summary>
/// The prefabs that Room spawns, made in code: one object a name, holding the component of that name.
/// </summary>
public class PrefabManager : MonoBehaviour {
	public static PrefabManager Instance;
	public List<GameObject> prefabs = new List<GameObject>();

	public void Awake() {
		Instance = this;
		var types = new[] {
			typeof(Door), typeof(CollapsingTile), typeof(MovingPlatform), typeof(Key), typeof(Collectable), typeof(Stairs),
			typeof(PuzzleLight), typeof(PuzzleNumber), typeof(PuzzleLetter), typeof(Spikes), typeof(Frankenhead), typeof(Ooze),
			typeof(Ghost), typeof(Bee), typeof(Cannon), typeof(SpikeTrap), typeof(SpinningBlade), typeof(Blocker), typeof(Button)
		};
		foreach (var type in types) {
			var prefab = new GameObject(type.Name);
			prefab.AddComponent(type);
			prefab.transform.parent = transform;
			prefabs.Add(prefab);
		}
	}

	public GameObject FindByName(string prefabName) {
		return prefabs.Find(prefab => prefab.name == prefabName);
	}
}
