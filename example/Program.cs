// The host's part, which the Unity engine plays in a build: it creates the Game object, runs
// frames, and reads typed commands on standard input (see README.md).
using System;
using System.Collections.Generic;
using UnityEngine;

static class Program {
	static readonly Dictionary<string, string> keys = new Dictionary<string, string> {
		{ "left", "LeftArrow" }, { "right", "RightArrow" }, { "up", "UpArrow" }, { "down", "DownArrow" }
	};
	static readonly Dictionary<string, Vector3> drags = new Dictionary<string, Vector3> {
		{ "left", new Vector3(-100, 0) }, { "right", new Vector3(100, 0) }, { "up", new Vector3(0, 100) }, { "down", new Vector3(0, -100) }
	};
	static Game game;

	static void Main() {
		game = new GameObject("Game").AddComponent<Game>();
		string line;
		while ((line = Console.ReadLine()) != null) {
			var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			int frames;
			if (words.Length == 0) {
				continue;
			} else if (words[0] == "quit") {
				return;
			} else if (words.Length == 1 && keys.ContainsKey(words[0])) {
				// Hold the key until the step ends.
				Input.keysHeld.Add(keys[words[0]]);
				waitForStep();
				Input.keysHeld.Remove(keys[words[0]]);
			} else if (words.Length == 2 && words[0] == "swipe" && drags.ContainsKey(words[1])) {
				Input.mousePosition = Vector3.zero;
				Input.mouseHeld = true;
				Engine.RunFrame();
				Input.mousePosition = drags[words[1]];
				Engine.RunFrame();
				Input.mouseHeld = false;
				waitForStep();
			} else if (words.Length == 2 && words[0] == "wait" && int.TryParse(words[1], out frames)) {
				for (int i = 0; i < frames; i++) {
					Engine.RunFrame();
				}
			} else {
				Console.WriteLine("commands: left, right, up, down, swipe left|right|up|down, wait N, quit");
				continue;
			}
			Console.WriteLine(status());
		}
	}

	// Runs frames until the player's step (with any slide) ends, or ten frames if none starts.
	static void waitForStep() {
		for (int i = 0; i < 10 && !game.player.moving; i++) {
			Engine.RunFrame();
		}
		while (game.player.moving) {
			Engine.RunFrame();
		}
	}

	static string status() {
		var map = game.map;
		var room = map.floorRooms[map.currentRoom - 1];
		var player = game.player;
		return "floor " + map.dungeonFloorNum + ", room " + map.currentRoom + "/" + map.floorRooms.Count + ", tileset " + map.currentTileset
			+ ", " + room.mapName + ", hard " + room.hardMode + ", dark " + room.darkRoom
			+ " | player " + player.PathTileX + "," + player.PathTileY + ", facing " + player.direction + ", lives " + player.lives
			+ ", keyFound " + player.keyFound + " | " + game.state;
	}
}
