using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the game as the host does: a new Game, frames, keys and drags.
static class Play {
	public static Game game;
	public static Player player { get { return game.player; } }
	public static Room room { get { return game.map.room; } }

	// Starts a new game; with a map name, its first room is forced onto that shipped map.
	public static Game Start(string mapName = null) {
		Engine.Clear();
		Input.keysHeld.Clear();
		Input.mouseHeld = false;
		game = new GameObject("Game").AddComponent<Game>();
		Engine.RunFrame();
		if (mapName != null) {
			game.map.forceLoadCurrentRoom(Path.Combine(AppContext.BaseDirectory, "Resources", "Maps", mapName + ".tmx"));
			game.restartLevel();
		}
		return game;
	}

	public static void Frames(int count) {
		for (int i = 0; i < count; i++) {
			Engine.RunFrame();
		}
	}

	// Holds the key until the step, with any slide, has ended.
	public static void Step(string key) {
		Input.keysHeld.Add(key);
		for (int i = 0; i < 10 && !player.moving; i++) {
			Engine.RunFrame();
		}
		while (player.moving) {
			Engine.RunFrame();
		}
		Input.keysHeld.Remove(key);
	}

	public static void Place(int tileX, int tileY) {
		player.SetPosition(new Vector3(tileX*Game.tileW, tileY*Game.tileH, 0));
	}

	public static string Tile { get { return player.PathTileX + "," + player.PathTileY; } }

	public static int Count<T>(System.Collections.Generic.List<GameObject> objects) {
		return objects.FindAll(o => o.GetComponent<T>() != null).Count;
	}
}
