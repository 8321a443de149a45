/*
 * Holds the game's enums and Game, which builds every scene object in Awake, resets the map and
 * starts a room in Start, then on each Update steps the map and then the player. Restarting and
 * completing a room both reset the map before calling startRoom. The static Instance, tile size
 * and tileInfo are shared with the other scripts.
 */
using UnityEngine;

public enum GameState {
	Running,
	GameOver
}

public enum Direction {
	Up,
	Down,
	Left,
	Right
}

public enum FXParticleTypes {
	PICKUP_SPARK,
	DEATH_GFX
}

public class Game : MonoBehaviour {
	public static Game Instance;
	public static int tileW = 20;
	public static int tileH = 20;
	public static TileInfo tileInfo = new TileInfo();

	public bool paused;
	public GameState state;
	public Player player;
	public Map map;
	public FXManager fxManager;
	public GameObject darkAreaSprite;

	/// <summary>
	/// Builds what the scene holds: the managers, the dark area, the map with its room and tilemap,
	/// and the player with its sprites.
	/// </summary>
	public void Awake() {
		// This is set before anything else is created, so Game.Instance already refers to this
		// object while the objects below are added.
		Instance = this;
		new GameObject("PrefabManager").AddComponent<PrefabManager>();
		new GameObject("GestureDetection").AddComponent<GestureDetection>();
		new GameObject("AudioManager").AddComponent<AudioManager>();
		new GameObject("Camera").AddComponent<CameraShake>();
		new GameObject("Debugger").AddComponent<Debugger>();
		fxManager = new GameObject("FXManager").AddComponent<FXManager>();
		darkAreaSprite = new GameObject("DarkArea");
		darkAreaSprite.SetActive(false);

		map = new GameObject("Map").AddComponent<Map>();
		map.dungeonMaps = map.gameObject.AddComponent<DungeonMaps>();
		var roomObject = NewChild("Room", map.transform);
		roomObject.AddComponent<BoxCollider>();
		map.room = roomObject.AddComponent<Room>();
		map.room.puzzlesMaster = roomObject.AddComponent<Puzzle>();
		map.room.debugGrid = NewChild("DebugGrid", roomObject.transform);
		map.room.tilemap = NewChild("TileMap", roomObject.transform).AddComponent<tk2dTileMap>();
		map.room.tilemap.renderData = NewChild("RenderData", map.room.tilemap.transform);

		player = new GameObject("Player").AddComponent<Player>();
		player.anchor = NewChild("Anchor", player.transform);
		player.currentSprite = NewChild("Sprite", player.anchor.transform).AddComponent<tk2dSprite>();
		player.currentSprite.gameObject.AddComponent<Renderer>();
		player.shadowSprite = NewChild("Shadow", player.transform).AddComponent<tk2dSprite>();
	}

	GameObject NewChild(string name, Transform parent) {
		var child = new GameObject(name);
		child.transform.parent = parent;
		return child;
	}

	public void Start() {
		// Only this first reset passes true; restartLevel and playerCompletedRoom call reset
		// without it.
		map.reset(true);
		startRoom();
	}

	public void Update() {
		// The player counts its timeouts in frames (moveTimeoutMax is ten frames).
		float dt = Time.deltaTime*60f;
		map.update(dt);
		player.update(dt);
		map.room.debugDraw();
	}

	void startRoom() {
		player.reset();
		// Every room starts with the player in control and the state back at Running, which also
		// clears a GameOver.
		player.inControl = true;
		state = GameState.Running;
	}

	public void restartLevel() {
		map.reset();
		startRoom();
	}

	public void playerCompletedRoom() {
		// The room advances first, then the map resets, and only after both does startRoom reset
		// the player.
		map.gotoNextRoom();
		map.reset();
		startRoom();
	}

	public void gameOver() {
		state = GameState.GameOver;
	}
}
