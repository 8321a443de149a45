/*
 * Exercises room and floor progression through the shared Play driver: reaching an exit,
 * completing rooms until a floor of another tileset begins, stairs in the last room, hard and dark
 * reloads, loading a map file from any path, and weighted spawn picks.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class FloorTests {
	[Fact]
	public void ExitTileLoadsTheNextRoomAtItsStart() {
		var game = Play.Start("t1_keys");
		Play.Place(7, 3);
		Play.Step("UpArrow");
		Assert.Equal(2, game.map.currentRoom);
		Assert.Equal(Play.room.playerStartPosition.x, Play.player.x);
		Assert.Equal(Play.room.playerStartPosition.y, Play.player.y);
	}

	[Fact]
	public void LeavingTheThirdRoomStartsAFloorOfAnotherTilesetWithThreeDifferentMaps() {
		var game = Play.Start();
		int firstTileset = game.map.currentTileset;
		// Three completions take the game past the last room of floor 1, so it lands on room 1 of
		// floor 2.
		for (int room = 1; room <= 3; room++) {
			game.playerCompletedRoom();
		}
		Assert.Equal(2, game.map.dungeonFloorNum);
		Assert.Equal(1, game.map.currentRoom);
		Assert.NotEqual(firstTileset, game.map.currentTileset);
		var names = game.map.floorRooms.ConvertAll(r => r.mapName);
		Assert.Equal(3, new System.Collections.Generic.HashSet<string>(names).Count);
		// Each room of the new floor must carry the current tileset's prefix; for tileset 2 that
		// is "t2_".
		Assert.All(names, name => Assert.StartsWith("t" + game.map.currentTileset + "_", name));
	}

	[Fact]
	public void StairsAppearInTheLastRoomOfAFloorOnly() {
		var game = Play.Start();
		Assert.Equal(0, Play.Count<Stairs>(Play.room.hazards));
		game.playerCompletedRoom();
		Assert.Equal(0, Play.Count<Stairs>(Play.room.hazards));
		game.playerCompletedRoom();
		// Only the third room, the last of a three-room floor, holds stairs.
		Assert.Equal(1, Play.Count<Stairs>(Play.room.hazards));
	}

	[Fact]
	public void HardRoomsSpawnTheirHardObjectsAndDarkRoomsShowTheDarkArea() {
		var game = Play.Start("t1_puzzle");
		Assert.Empty(Play.room.enemies);
		game.map.forceReloadWithHardMode(true);
		var spikes = Play.room.enemies[0].GetComponent<Spikes>();
		Assert.Equal(0, spikes.type);
		Assert.Equal(100f, spikes.x);
		Assert.False(game.darkAreaSprite.activeSelf);
		game.map.forceReloadWithDarkMode(true);
		Assert.True(game.darkAreaSprite.activeSelf);
		game.playerCompletedRoom();
		Assert.False(game.darkAreaSprite.activeSelf);
	}

	[Fact]
	public void ForcedLoadReadsATmxAtAnAbsolutePath() {
		var game = Play.Start();
		var path = Path.Combine(Path.GetTempPath(), "own_room.tmx");
		File.WriteAllText(path, "<map width=\"3\" height=\"2\" tilewidth=\"20\" tileheight=\"20\"><tileset firstgid=\"1\"/>"
			+ "<layer name=\"Map\"><data encoding=\"csv\">513,513,424,\n513,513,513</data></layer>"
			+ "<layer name=\"Objects\"><data encoding=\"csv\">0,0,96,\n0,4,0</data></layer></map>");
		game.map.forceLoadCurrentRoom(path);
		game.map.reset();
		Assert.Equal(3, Play.room.mapTileW);
		// The start object 4 is in the second CSV row yet sits at y = 0, so rows are stored
		// bottom-up; start tile 4 also faces the player Up.
		Assert.Equal("1,0", Play.Tile);
		Assert.Equal(Direction.Up, Play.player.direction);
		// Position (40, 20) on 20-pixel tiles is cell (2, 1), the first CSV row here, and 423 is
		// that row's 424 less firstgid 1.
		Assert.Equal(423, Play.room.tilemap.GetTileIdAtPosition(new Vector3(40, 20, 0), 0));
		var button = Play.room.hazards[0].GetComponent<Button>();
		Assert.Equal(4, button.type);
		Assert.Equal(1, button.state);
	}

	[Fact]
	public void SpawnListPicksEachEntryInProportionToItsWeight() {
		var list = new SpawnList<ItemSpawn>();
		list.spawnList.Add(new ItemSpawn { weight = 1, type = 1 });
		list.spawnList.Add(new ItemSpawn { weight = 3, type = 2 });
		int twos = 0;
		for (int i = 0; i < 4000; i++) {
			twos += list.GetRandomSpawn().type == 2 ? 1 : 0;
		}
		// Weights 1 and 3 give type 2 three picks in four, about 3000 of 4000; the range allows
		// 200 either way.
		Assert.InRange(twos, 2800, 3200);
	}
}
