// Stand-in for InControl: key bindings read from the keys that the host holds in UnityEngine.Input.
using System.Collections.Generic;
using UnityEngine;

namespace InControl {
	public enum Key {
		LeftArrow, RightArrow, UpArrow, DownArrow, A, D, W, S
	}

	public class PlayerAction {
		readonly List<Key> bindings = new List<Key>();

		public void AddDefaultBinding(Key binding) {
			bindings.Add(binding);
		}

		public bool IsPressed { get { return bindings.Exists(binding => Input.GetKey(binding.ToString())); } }
	}

	public class PlayerTwoAxisAction {
		public PlayerAction Left, Right, Up, Down;
	}

	public class PlayerActionSet {
	}
}
