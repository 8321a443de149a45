/*
 * Checks map objects as the player meets them: keys and doors, collectables, buttons and puzzle
 * blockers, collapsing tiles, moving platforms, layer visibility and tint, debug drawing and the
 * collision-tile log. Sparks counts pickup effects and Logged captures console output, so results
 * are read from outside the game.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ObjectTests {
	/// <summary>
	/// One PICKUP_SPARK child of the effect manager means one pickup was collected.
	/// </summary>
	static int Sparks() {
		int sparks = 0;
		foreach (Transform fx in Play.game.fxManager.transform) {
			sparks += fx.gameObject.name == "PICKUP_SPARK" ? 1 : 0;
		}
		return sparks;
	}

	/// <summary>
	/// Swaps Console.Out for a StringWriter while the action runs, then restores the old writer and
	/// returns the captured text.
	/// </summary>
	static string Logged(Action action) {
		var stdout = Console.Out;
		var log = new StringWriter();
		Console.SetOut(log);
		action();
		Console.SetOut(stdout);
		return log.ToString();
	}

	[Fact]
	public void DoorStaysShutUntilTheKeyIsCollected() {
		Play.Start("t1_keys");
		Play.Place(5, 4);
		Play.Step("RightArrow");
		// With the key not yet found, the door at 6,4 keeps the player on 5,4.
		Assert.Equal("5,4", Play.Tile);
		Play.Place(2, 0);
		Play.Step("RightArrow");
		Assert.True(Play.player.keyFound);
		Assert.Equal(1, Sparks());
		Assert.False(Play.room.pickups.Find(p => p.GetComponent<Key>() != null).activeSelf);
		Play.Place(5, 4);
		Play.Step("RightArrow");
		Assert.Equal("6,4", Play.Tile);
	}

	[Fact]
	public void CollectableIsCollectedOnceAndTypeZeroSpawnsNothing() {
		var game = Play.Start("t2_hall");
		// Pickups spawn at random, so the level restarts until at least one is there.
		while (Play.room.pickups.Count == 0) {
			game.restartLevel();
		}
		Assert.NotEqual(0, Play.room.pickups[0].GetComponent<Collectable>().type);
		Play.Place(1, 1);
		Play.Step("UpArrow");
		Play.Step("DownArrow");
		// Leaving and re-entering the pickup tile must not collect it twice: one spark only.
		Play.Step("UpArrow");
		Assert.Equal(1, Sparks());
		Assert.False(Play.room.pickups[0].activeSelf);
		var types = new System.Collections.Generic.HashSet<int>();
		for (int i = 0; i < 200; i++) {
			// 200 draws must give both type 0, which spawns nothing, and type 1.
			types.Add(Collectable.GetRandomPickupType(114));
		}
		Assert.Contains(0, types);
		Assert.Contains(1, types);
	}

	[Fact]
	public void ButtonFlipsTheBlockersOfItsType() {
		Play.Start("t1_puzzle");
		Play.Place(5, 0);
		Play.Step("RightArrow");
		Assert.Equal("5,0", Play.Tile);
		Play.Place(0, 1);
		Play.Step("RightArrow");
		// Stepping onto the button at 1,1 sets its state to 1, which opens the blocker at 6,0.
		Assert.Equal(1, Play.room.hazards.Find(h => h.GetComponent<Button>() != null).GetComponent<Button>().state);
		Play.Place(5, 0);
		Play.Step("RightArrow");
		Assert.Equal("6,0", Play.Tile);
	}

	[Fact]
	public void CompletedPuzzleLowersThePuzzleBlockers() {
		Play.Start("t1_puzzle");
		Play.Place(0, 3);
		Play.Step("RightArrow");
		Play.Step("RightArrow");
		Play.Place(5, 4);
		Play.Step("RightArrow");
		Assert.Equal("5,4", Play.Tile);
		Play.Place(2, 3);
		// The two earlier steps leave the blocker up; this step from 2,3 completes the puzzle.
		Play.Step("RightArrow");
		Play.Place(5, 4);
		Play.Step("RightArrow");
		Assert.Equal("6,4", Play.Tile);
	}

	[Fact]
	public void CollapsingTileHoldsThePlayerUntilLeft() {
		Play.Start("t1_pits");
		Play.Place(4, 2);
		Play.Step("RightArrow");
		Play.Frames(5);
		Assert.False(Play.player.falling);
		Play.Step("RightArrow");
		// Five frames on the collapsing tile do not drop the player; returning after leaving it
		// does.
		Play.Step("LeftArrow");
		Assert.True(Play.player.falling);
	}

	[Fact]
	public void MovingPlatformCarriesThePlayerAcrossThePits() {
		Play.Start("t1_pits");
		Play.Step("RightArrow");
		Play.Frames(2);
		var platform = Play.room.platforms[0].GetComponent<MovingPlatform>();
		Assert.Equal(1, platform.state);
		Play.Step("LeftArrow");
		Play.Frames(60);
		Assert.Equal(0, platform.state);
		Assert.Equal("3,2", Play.Tile);
		Assert.False(Play.player.falling);
	}

	[Fact]
	public void RoomHidesLayersTintsSecretsAndDrawsDebugRects() {
		var game = Play.Start("t1_pits");
		Play.Frames(1);
		var layers = Play.room.tilemap.renderData.transform;
		Assert.False(layers.Find("Objects").gameObject.activeSelf);
		Assert.Equal(0.35f, layers.Find("Shadows").Find("Chunk").GetComponent<MeshFilter>().mesh.colors[0].a);
		var secret = layers.Find("Secret").Find("Chunk").GetComponent<MeshFilter>().mesh;
		Play.room.showSecretArea(true);
		Assert.Equal(0.35f, secret.colors[0].a);
		Play.room.showSecretArea(false);
		Assert.Equal(1f, secret.colors[0].a);
		Play.room.debugEnabled = true;
		// Split gives one more piece than there are matches, so one frame must log 8 lines, four
		// for each of two rects.
		Assert.Equal(4*2, Logged(() => Play.Frames(1)).Split("DrawLine").Length - 1);
	}

	[Fact]
	public void ProcessTilemapCollisionsLogsTheCollisionTiles() {
		Assert.Equal("Tiles: 1, 399, " + Environment.NewLine, Logged(() => new TileInfo().ProcessTilemapCollisions("Maps/t1_pits")));
	}
}
