/// <summary>
/// Key sets the player's keyFound before the base Pickup collision runs. Collectable draws its type
/// from one of two spawn lists, chosen by the tile id.
/// </summary>
public class Key : Pickup {
	public override void testPlayerCollision(Player player) {
		player.keyFound = true;
		base.testPlayerCollision(player);
	}
}

public class Collectable : Pickup {
	// Tiles 114 and 115 draw from lists of their own; type 0 is nothing.
	static SpawnList<ItemSpawn> pickups114 = new SpawnList<ItemSpawn> { spawnList = {
		new ItemSpawn { weight = 40, type = 0 }, new ItemSpawn { weight = 45, type = 1 }, new ItemSpawn { weight = 15, type = 2 } } };
	static SpawnList<ItemSpawn> pickups115 = new SpawnList<ItemSpawn> { spawnList = {
		new ItemSpawn { weight = 20, type = 0 }, new ItemSpawn { weight = 50, type = 2 }, new ItemSpawn { weight = 30, type = 3 } } };

	public void setType(int pickupType) {
		type = pickupType;
	}

	public static int GetRandomPickupType(int tileID) {
		// Any tile id other than 114 draws from the 115 list.
		return (tileID == 114 ? pickups114 : pickups115).GetRandomSpawn().type;
	}
}
