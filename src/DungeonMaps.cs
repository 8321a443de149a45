using UnityEngine;

/// <summary>
/// An entry of a SpawnList: its weight, and the range [minRange, maxRange) that Reset gives it.
/// </summary>
[System.Serializable]
public class ItemSpawn {
	public float weight;
	public float minRange;
	public float maxRange;
	public int type;

	public float Calculate(float currentRange, float total) {
		minRange = currentRange;
		maxRange = currentRange + weight;
		return maxRange;
	}
}

[System.Serializable]
public class MapSpawn : ItemSpawn {
	public string mapName;
}

/// <summary>
/// The maps of each tileset, in Resources/Maps.
/// </summary>
public class DungeonMaps : MonoBehaviour {
	public SpawnList<MapSpawn>[] tilesetMaps = {
		Maps("t1_keys", "t1_puzzle", "t1_pits"),
		Maps("t2_ice", "t2_enemies", "t2_hall"),
		Maps("t3_keys", "t3_ice", "t3_buttons")
	};

	static SpawnList<MapSpawn> Maps(params string[] mapNames) {
		var maps = new SpawnList<MapSpawn>();
		foreach (var mapName in mapNames) {
			maps.spawnList.Add(new MapSpawn { weight = 1, mapName = mapName });
		}
		return maps;
	}

	/// <summary>
	/// A map of tileset 1 to 3.
	/// </summary>
	public MapSpawn GetRandomMap(int tileset) {
		return tilesetMaps[tileset - 1].GetRandomSpawn();
	}
}
