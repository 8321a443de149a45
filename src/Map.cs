/*
 * Builds floors of three rooms and loads the current one into the Room component. buildNewFloor
 * draws random maps for the current tileset from dungeonMaps and rejects repeated map names. For
 * each room it rolls hard and dark flags that grow likelier on deeper floors. reset loads the
 * current room's map, applying any forced filename or forced hard or dark flag, and then places
 * the player at the room's start. gotoNextRoom clears those overrides and advances currentRoom,
 * building a new floor once it passes the last room. SpawnList is a weighted random picker that
 * reads weights and ranges by casting its entries to ItemSpawn.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SpawnList<T> {
	public float totalProbability;
	public List<T> spawnList = new List<T>();

	public SpawnList() {
	
	}

	/// <summary>
	/// Sums every entry's weight, then walks the list in order, passing each Calculate call the
	/// running start and the total and using its return value as the start for the next entry. Any
	/// entry that is not an ItemSpawn at runtime throws InvalidCastException here.
	/// </summary>
	public virtual void Reset() {
		totalProbability = 0;
		foreach (var t in spawnList) {
			totalProbability += ((ItemSpawn) (object) t).weight;
		}
		var currentRange = 0.0f;
		foreach (var t in spawnList) {
			currentRange = ((ItemSpawn) (object) t).Calculate(currentRange, totalProbability);
		}
	}

	/// <summary>
	/// Calls Reset lazily when the total is still zero but entries exist. An empty list rolls 0 and
	/// returns default(T). A roll that falls inside no entry's minRange to maxRange window also
	/// falls through to default(T).
	/// </summary>
	public T GetRandomSpawn() {
		if (totalProbability == 0 && spawnList.Count != 0) {
			Reset();
		}
		var randomNumber = Random.Range(0, totalProbability);
		foreach (var t in spawnList) {
			var itemSpawn = (ItemSpawn) (object) t;
			if (randomNumber >= itemSpawn.minRange && randomNumber < itemSpawn.maxRange) {
				if (t is T) {
					return t;
				}
				try {
					return (T) System.Convert.ChangeType(t, typeof(T));
				} catch (System.InvalidCastException) {
					return default(T);
				}
			}
		}
		return default(T);
	}
}


/// <summary>
/// Per-room record built by Map.buildNewFloor: the map name passed to Room.loadMap and the rolled
/// dark and hard flags.
/// </summary>
[System.Serializable]
public class RoomMetaData {
	public string mapName = string.Empty;
	public bool darkRoom;
	public bool hardMode;
}
public class Map : MonoBehaviour {
	public DungeonMaps dungeonMaps;

	public Room room;

	/// <summary>
	/// In reset these flags can only turn a room's stored flag on, never off. gotoNextRoom clears
	/// them.
	/// </summary>
	protected bool forceHardMode = false;
	protected bool forceDarkRoom = false;

	public int currentTileset;
	
	/// <summary>
	/// When non-empty, reset loads this file with absolutePath true instead of the room's own map
	/// name.
	/// </summary>
	protected string forceCurrentMapFilename = string.Empty;
	public List<RoomMetaData> floorRooms = new List<RoomMetaData>();

	public int dungeonFloorNum = 1;
	/// <summary>
	/// One-based index into floorRooms; reset reads floorRooms[currentRoom - 1].
	/// </summary>
	public int currentRoom = 1;

	public void update(float dt) {
		room.update(dt);
	}

	public void gotoNextRoom() {
		forceCurrentMapFilename = string.Empty;
		forceHardMode = false;
		forceDarkRoom = false;
		currentRoom++;
		// Passing the last room starts a new floor, and buildNewFloor sets currentRoom back to 1.
		if (currentRoom > floorRooms.Count) {
			dungeonFloorNum++;
			buildNewFloor();
		}
	}
	public void buildNewFloor() {
		floorRooms = new List<RoomMetaData>();

		currentRoom = 1;

		// different tileset
		currentTileset = Utils.GetDifferentRandomNumber(currentTileset, 1, 3, 1000);

		// the very first play starts with the first tileset
		if (PlayerPrefs.GetInt("first_play", 1) >= 1) {
			PlayerPrefs.SetInt("first_play", 0);
			PlayerPrefs.Save();
			if (dungeonFloorNum == 1) {
				currentTileset = 1;
			}
		}

		int mapNumRooms = 3;
		// Loops until three distinct map names are found, so the tileset must offer at least
		// three.
		while (floorRooms.Count < mapNumRooms) {
			bool found = false;
			var randomMap = dungeonMaps.GetRandomMap(currentTileset);
			foreach (var floorRoom in floorRooms) {
				if (floorRoom.mapName == randomMap.mapName) {
					found = true;
					break;
				}
			}
			if (!found) {
				var roomMetaData = new RoomMetaData();
				roomMetaData.mapName = randomMap.mapName;
				roomMetaData.hardMode = false;
				// r = clamp((floor-1)*10, 0, 100) and hard means a roll in [r,100] reaches 100-r.
				// On floor 3, r=20, so a roll in [20,100] must reach 80, a chance of 20/80 = 25%.
				// From floor 6 on, r≥50, so every room is hard. On floor 1 only a roll of exactly
				// 100 qualifies.
				float randomRange = Mathf.Clamp((dungeonFloorNum - 1)*10f, 0f, 100f);
				roomMetaData.hardMode = Random.Range(randomRange, 100f) >= 100f - randomRange;
				roomMetaData.darkRoom = false;
				if (dungeonFloorNum >= 2) {
					// Rooms on floor 2 and deeper can be dark. The integer roll is 0..99, so hard
					// rooms are dark when it is ≥70 (30%) and other rooms when it is ≥90 (10%).
					if (Random.Range(0, 100) >= (roomMetaData.hardMode ? 70 : 90)) {
						roomMetaData.darkRoom = true;
					}
				}
				floorRooms.Add(roomMetaData);
			}
		}
		
	}

	public void forceLoadCurrentRoom(string mapFilename) {
		forceCurrentMapFilename = mapFilename;
	}
	public void forceReloadWithHardMode(bool hardMode = false) {
		forceHardMode = hardMode;
		reset();
	}
	
	public void forceReloadWithDarkMode(bool darkMode = false) {
		forceDarkRoom = darkMode;
		reset();
	}

	public void reset(bool rebuildMap = false) {
		if (rebuildMap) {
			// A full rebuild restarts at floor 1 and room 1.
			dungeonFloorNum = 1;
			buildNewFloor();
		}
		var roomMetaData = floorRooms[currentRoom - 1];
		var mapName = roomMetaData.mapName;
		bool hardMode = forceHardMode ? true : roomMetaData.hardMode;
		bool darkMode = forceDarkRoom ? true : roomMetaData.darkRoom;
		// room.reset clears isLastRoomOnFloor. The flag therefore has to be set after this call
		// and before loadMap, because loadHazards spawns stairs only when it is true.
		room.reset();
		if (currentRoom >= floorRooms.Count) {
			room.isLastRoomOnFloor = true;
		}

		if (forceCurrentMapFilename != string.Empty) {
			room.loadMap(forceCurrentMapFilename, true, hardMode);
		} else {
			room.loadMap(mapName, false, hardMode);
		}
		// playerStartPosition and playerStartDirection were filled by loadHazards during loadMap,
		// so these lines must follow it.
		transform.position = Vector3.zero;
		Game.Instance.darkAreaSprite.SetActive(darkMode);
		Game.Instance.player.SetPosition(room.playerStartPosition);
		Game.Instance.player.setDirection(room.playerStartDirection);
	} 
}
