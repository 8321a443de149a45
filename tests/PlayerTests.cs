/*
 * Checks player movement and death on shipped maps: start tile and facing, held-key and swipe
 * stepping, walls, ice slides, pits, enemies and game over after the last life.
 */
using UnityEngine;
using Xunit;

public class PlayerTests {
	[Fact]
	public void StartPlacesThePlayerOnTheFirstRoomsStartTile() {
		var game = Play.Start();
		int startTile = Play.room.GetTileID(Play.player.PathTileX, Play.player.PathTileY, MapImporter.FindLayer(Play.room.tilemap, "Objects"));
		Assert.InRange(startTile, 1, 4);
		// Start objects 1 to 4 face Down, Right, Left and Up, so for example tile 2 faces Right.
		Assert.Equal(new[] { Direction.Down, Direction.Right, Direction.Left, Direction.Up }[startTile - 1], Play.player.direction);
		Assert.Equal(1, game.map.currentRoom);
		Assert.Equal(3, Play.player.lives);
		Assert.Equal(GameState.Running, game.state);
	}

	[Fact]
	public void HeldKeyStepsOneTileEachTenFramesAndWallsStop() {
		Play.Start("t1_keys");
		Input.keysHeld.Add("D");
		// The first step lands within 12 frames and each later one takes 10, so 22 frames reach
		// 2,0.
		Play.Frames(12);
		Assert.Equal("1,0", Play.Tile);
		Play.Frames(10);
		Assert.Equal("2,0", Play.Tile);
		Input.keysHeld.Clear();
		// Ten idle frames let the last step end before the player is moved.
		Play.Frames(10);
		Play.Place(5, 0);
		Play.Step("RightArrow");
		Assert.Equal("5,0", Play.Tile);
	}

	[Fact]
	public void CollisionRuleTakesCollisionsThenDecorationsThenTheFloor() {
		Play.Start("t1_keys");
		Assert.False(Play.player.testCollision(Direction.Right));
		Assert.True(Play.player.testCollision(Direction.Up));
		Assert.True(Play.player.testCollision(Direction.Left));
		Play.Place(2, 3);
		Assert.True(Play.player.testCollision(Direction.Up));
		Assert.False(Play.player.testCollision(Direction.Right));
	}

	[Fact]
	public void SwipeStepsAndHoldingOnKeepsStepping() {
		Play.Start("t1_keys");
		Input.mouseHeld = true;
		Input.mousePosition = Vector3.zero;
		Play.Frames(1);
		// A 100-pixel drag to the right while held reads as a right step, and holding on repeats
		// it every 10 frames.
		Input.mousePosition = new Vector3(100, 0, 0);
		Play.Frames(11);
		Assert.Equal("1,0", Play.Tile);
		Play.Frames(10);
		Assert.Equal("2,0", Play.Tile);
		Input.mouseHeld = false;
		Play.Frames(20);
		var tile = Play.Tile;
		// After release the player settles, so 20 more frames must not move them.
		Play.Frames(20);
		Assert.Equal(tile, Play.Tile);
	}

	[Fact]
	public void IceSlidesUntilBlockedOrOffTheIce() {
		Play.Start("t2_ice");
		Play.Step("RightArrow");
		Assert.Equal("5,2", Play.Tile);
		Play.Place(0, 3);
		Play.Step("RightArrow");
		Assert.Equal("5,3", Play.Tile);
	}

	[Fact]
	public void PitMakesThePlayerFallThenDieAndRestart() {
		Play.Start("t1_pits");
		Play.Step("UpArrow");
		Play.Step("RightArrow");
		Assert.True(Play.player.falling);
		Assert.Equal(3, Play.player.lives);
		// The life is lost only when the fall ends, within 62 frames, and the player restarts at
		// 0,2.
		Play.Frames(62);
		Assert.Equal(2, Play.player.lives);
		Assert.Equal("0,2", Play.Tile);
		Assert.False(Play.player.falling);
	}

	[Fact]
	public void EnemiesKillOnTheirTileAndFliersByTheirRect() {
		Play.Start("t2_enemies");
		Play.Place(4, 1);
		Play.Step("RightArrow");
		Play.Frames(1);
		Assert.Equal(2, Play.player.lives);
		Assert.Equal("0,0", Play.Tile);
		Play.Place(1, 2);
		// Stepping up from 1,2 kills by the flier's rect rather than by its tile.
		Play.Step("UpArrow");
		Play.Frames(1);
		Assert.Equal(1, Play.player.lives);
	}

	[Fact]
	public void ThirdDeathEndsTheGame() {
		var game = Play.Start("t1_keys");
		Play.Place(3, 3);
		Play.player.die();
		Assert.Equal(2, Play.player.lives);
		Assert.Equal("0,0", Play.Tile);
		Assert.NotNull(game.fxManager.transform.Find("DEATH_GFX"));
		Play.player.die();
		Play.player.die();
		Assert.Equal(GameState.GameOver, game.state);
		// After game over, input no longer moves the player.
		Play.Step("RightArrow");
		Assert.Equal("0,0", Play.Tile);
	}
}
