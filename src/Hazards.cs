using UnityEngine;

/// <summary>
/// Closed (state 0) until the player has the key: a closed door holds a blocking tile in its cell
/// of the Collisions layer, and an open one (state 1) clears it.
/// </summary>
public class Door : Entity {
	public override void init() {
		base.init();
		updateCell();
	}

	public override void handleState(float dt) {
		if (state == 0 && Game.Instance.player.keyFound) {
			state = 1;
			updateCell();
		}
	}

	protected void updateCell() {
		var tilemap = Game.Instance.map.room.tilemap;
		tilemap.SetTile(Mathf.FloorToInt(x/Game.tileW), Mathf.FloorToInt(y/Game.tileH), MapImporter.FindLayer(tilemap, "Collisions"), state == 0 ? 1 : -1);
	}
}

/// <summary>
/// Raised (state 0) it blocks its cell as a closed door does; lowered (state 1) it lets the player through.
/// </summary>
public class Blocker : Door {
	public override void handleState(float dt) {
	}

	public void setState(int newState) {
		state = newState;
		updateCell();
	}
}

public class Button : Entity {
	/// <summary>
	/// Flips this button and every blocker of its type.
	/// </summary>
	public void activate() {
		state = 1 - state;
		foreach (var hazard in Game.Instance.map.room.hazards) {
			var blocker = hazard.GetComponent<Blocker>();
			if (blocker != null && blocker.type == type) {
				blocker.setState(1 - blocker.state);
			}
		}
	}
}

/// <summary>
/// Sits over a pit and holds the player while whole (state 0); once the player has stood on it and
/// left, it collapses (state 1) and the pit takes whoever steps there next.
/// </summary>
public class CollapsingTile : Entity {
	protected bool stoodOn;

	public override void handleState(float dt) {
		if (state != 0) {
			return;
		}
		if (Game.Instance.player.onCollapsingTile == this) {
			stoodOn = true;
		} else if (stoodOn) {
			state = 1;
		}
	}
}

/// <summary>
/// Sits over pits. Its type is its direction: 0 down, 1 right, 2 left, 3 up. When the player stands
/// on it at rest it travels (state 1) tile by tile, carrying the player, while the next tile is a
/// pit, then rests (state 0).
/// </summary>
public class MovingPlatform : Entity {
	static readonly int[] stepX = { 0, 1, -1, 0 };
	static readonly int[] stepY = { -1, 0, 0, 1 };
	protected Vector3 tileStart;

	public override void handleState(float dt) {
		var player = Game.Instance.player;
		if (state == 0 && player.onMovingPlatform == this && !player.moving && nextTileIsPit()) {
			state = 1;
			travel();
		}
	}

	void travel() {
		tileStart = new Vector3(x, y, 0);
		LeanTween.value(gameObject, carry, 0, Game.tileW, 0.25f).setOnComplete(arrive);
	}

	void carry(float distance) {
		SetPosition(tileStart + new Vector3(stepX[type], stepY[type], 0)*distance);
		Game.Instance.player.SetPosition(new Vector3(x, y, 0));
	}

	void arrive() {
		if (nextTileIsPit()) {
			travel();
		} else {
			state = 0;
		}
	}

	bool nextTileIsPit() {
		int nextTileX = Mathf.FloorToInt(x/Game.tileW) + stepX[type];
		int nextTileY = Mathf.FloorToInt(y/Game.tileH) + stepY[type];
		return Game.tileInfo.PitfallTiles.Contains(Game.Instance.map.room.GetTileID(nextTileX, nextTileY, 0));
	}
}

public class Stairs : Entity {
}
