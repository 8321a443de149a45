using UnityEngine;

public static class Utils {
	/// <summary>
	/// A random number from min to max inclusive, drawn again up to tries times while it equals current.
	/// </summary>
	public static int GetDifferentRandomNumber(int current, int min, int max, int tries) {
		int number = Random.Range(min, max + 1);
		while (number == current && tries-- > 0) {
			number = Random.Range(min, max + 1);
		}
		return number;
	}

	public static void DestroyImmediateChildren(GameObject gameObject) {
		foreach (Transform child in gameObject.transform) {
			Object.DestroyImmediate(child.gameObject);
		}
	}
}
