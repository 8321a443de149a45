/*
 * Turns a map file into a playable room. The file is imported into a tk2d tile map, and tile IDs
 * on its "Objects" layer become spawned prefabs sorted into five lists: enemies, hazards, pickups,
 * puzzles and platforms. Each list's objects are reparented under their own container object. Map
 * calls reset and then loadMap. loadMap imports the file, sizes the box collider, spawns objects,
 * rebuilds the tile map and tints the "Shadows" meshes translucent. Each frame Update hides the
 * Objects, Pathing and Set layers once they exist, and update(dt) forwards ticks to each listed
 * object. showSecretArea switches "Secret" meshes between translucent and opaque.
 */
using System.Collections.Generic;
using UnityEngine;

public class Room : MonoBehaviour {
	public bool debugEnabled;
	public int debugForceLevel;
	GameObject debugGO;
	public GameObject debugGrid;

	/// <summary>
	/// Set by Map between reset and loadMap; loadHazards spawns stairs on tile 7 only while it is
	/// true.
	/// </summary>
	public bool isLastRoomOnFloor;

	public tk2dTileMap tilemap;
	public List<tk2dSpriteCollection> tilesets;

	public List<GameObject> enemies;
	/// <summary>
	/// Each container object is created in createArrays and destroyed in reset, taking every
	/// spawned child of that category with it.
	/// </summary>
	protected GameObject enemiesGO;

	public List<GameObject> hazards;
	protected GameObject hazardsGO;

	public List<GameObject> pickups;
	protected GameObject pickupsGO;

	public List<GameObject> puzzles;
	protected GameObject puzzlesGO;

	public List<GameObject> platforms;
	protected GameObject platformsGO;

	public List<GameObject> secretGameObjects;
	public List<GameObject> shadowGameObjects;
	/// <summary>
	/// The three layer flags stay false until Update finds and deactivates the matching render
	/// layer; reset and updateTileset clear them so a rebuilt map gets hidden again.
	/// </summary>
	public bool secretAreaShown;
	public bool objectsLayerHidden;
	public bool pathingLayerHidden;
	public bool setLayerHidden;

	public int roomX;
	public int roomY;
	/// <summary>
	/// mapW and mapH are in world units (tiles times Game.tileW or tileH); mapTileW and mapTileH
	/// are tile counts.
	/// </summary>
	public int mapW;
	public int mapH;
	public int mapTileW;
	public int mapTileH;
	public int currentLevel;
	/// <summary>
	/// Applied to the render data position and to the collider center in updateTileset.
	/// </summary>
	public Vector3 mapOffset = new Vector3(-40.0f, -80.0f, 0.0f);

	public Vector3 playerStartPosition;
	public Direction playerStartDirection;

	public Puzzle puzzlesMaster;

	/// <summary>
	/// The debug object is created only once and survives resets. The five object lists are not
	/// cleared here; createArrays replaces them on the next loadMap.
	/// </summary>
	public void reset() {
		if (debugGO == null) {
			debugGO = new GameObject();
			debugGO.name = "Debug";
			debugGO.transform.parent = transform;
		}
		Destroy(enemiesGO);
		Destroy(hazardsGO);
		Destroy(pickupsGO);
		Destroy(puzzlesGO);
		Destroy(platformsGO);
		secretAreaShown = false;
		pathingLayerHidden = false;
		objectsLayerHidden = false;
		setLayerHidden = false;

		isLastRoomOnFloor = false;
		if (tilemap != null) {
			Utils.DestroyImmediateChildren(tilemap.renderData);
		}
	}

	/// <summary>
	/// A zero argument falls back to the tile map's own size. The collider spans mapW by mapH, and
	/// its center sits at half of each from the room origin.
	/// </summary>
	public void updateDimensions(int forceWidth = 0, int forceHeight = 0) {
		if (forceWidth == 0) {
			forceWidth = tilemap.width;
		}
		if (forceHeight == 0) {
			forceHeight = tilemap.height;
		}
		mapW = forceWidth*Game.tileW;
		mapH = forceHeight*Game.tileH;
		mapTileW = forceWidth;
		mapTileH = forceHeight;
		var boxCollider = GetComponent<BoxCollider>();
		boxCollider.size = new Vector3(mapW, mapH, 0);
		boxCollider.center = new Vector3(mapW*0.5f, mapH*0.5f, 0);
	}

	/// <summary>
	/// Flips a tile row index: with 15 rows, y=0 becomes 14 and y=14 becomes 0.
	/// </summary>
	public int invertCoordinate(int y) {
		return mapH/Game.tileH - 1 - y;
	}

	/// <summary>
	/// Each layer is looked up every frame until it exists, so hiding still works when rendering
	/// builds the layers later. The flag is set only if the object really became inactive in the
	/// hierarchy.
	/// </summary>
	public void Update() {
		if (!objectsLayerHidden) {
			if (tilemap.renderData.transform.Find("Objects") != null) {
				tilemap.renderData.transform.Find("Objects").gameObject.SetActive(false);
				objectsLayerHidden = ! tilemap.renderData.transform.Find("Objects").gameObject.activeInHierarchy;
			}
		}

		if (!pathingLayerHidden) {
			if (tilemap.renderData.transform.Find("Pathing") != null) {
				tilemap.renderData.transform.Find("Pathing").gameObject.SetActive(false);
				pathingLayerHidden = ! tilemap.renderData.transform.Find("Pathing").gameObject.activeInHierarchy;
			}
		}

		if (!setLayerHidden) {
			if (tilemap.renderData.transform.Find("Set") != null) {
				tilemap.renderData.transform.Find("Set").gameObject.SetActive(false);
				setLayerHidden = ! tilemap.renderData.transform.Find("Set").gameObject.activeInHierarchy;
			}
		}

		debugGrid.gameObject.SetActive(debugEnabled);
	}

	public void loadLevel(int levelNum) {
		this.debugForceLevel = levelNum;
	}

	public void update(float dt) {
		updateArray(enemies, dt);
		updateArray(hazards, dt);
		updateArray(pickups, dt);
		updateArray(puzzles, dt);
		updateArray(platforms, dt);
	}

	/// <summary>
	/// An object with an Entity is ticked through it; otherwise a MovieClip is tried. Any exception
	/// silently stops the rest of this list for the frame, and the other lists still run.
	/// </summary>
	public void updateArray(List<GameObject> objects, float dt) {
		try {
			foreach (var gameObject in objects) {
				var entity = gameObject.GetComponent<Entity>();
				if (entity) { 
					entity.update(dt);
				} else {
					var movieClip = gameObject.GetComponent<MovieClip>();
					if (movieClip) {
						movieClip.update(dt);
					}
				}
			}
		} catch {
			
		}
	}

	/// <summary>
	/// Must run before loadHazards, which adds to these lists and reparents into these containers.
	/// </summary>
	public void createArrays() {
		enemies = new List<GameObject>();
		enemiesGO = new GameObject("Enemies");
		enemiesGO.transform.parent = transform;
		hazards = new List<GameObject>();
		hazardsGO = new GameObject("Hazards");
		hazardsGO.transform.parent = transform;
		pickups = new List<GameObject>();
		pickupsGO = new GameObject("Pickups");
		pickupsGO.transform.parent = transform;
		puzzles = new List<GameObject>();
		puzzlesGO = new GameObject("Puzzles");
		puzzlesGO.transform.parent = transform;

		platforms = new List<GameObject>();
		platformsGO = new GameObject("Platforms");
		platformsGO.transform.parent = transform;
	}

	/// <summary>
	/// loadTMX already rebuilds and calls updateTileset once. updateDimensions then resets the
	/// collider center, so only the second updateTileset shift below remains. loadHazards runs
	/// before the final rebuild so the Map-layer tiles it replaces under puzzle objects appear in
	/// the rebuilt meshes.
	/// </summary>
	public virtual void loadMap(string filename = "", bool absolutePath = false, bool hardMode = false) {
		createArrays();

		loadTMX(filename, absolutePath);

		updateDimensions();

		loadHazards(hardMode);

		forceRebuildMap();
		updateTileset();
		// Applied after the rebuild because rebuilding recreates the meshes; every vertex of each
		// "Shadows" child gets white at 0.35 alpha.
		var color = new Color(1f, 1f, 1f, 0.35f);
		foreach (Transform child in tilemap.renderData.transform) {
			if (child.gameObject.name == "Shadows") {
				foreach (Transform child2 in child.gameObject.transform) {
					var mesh = child2.gameObject.GetComponent<MeshFilter>().mesh;
					var vertices = mesh.vertices;
					var colors = new Color[vertices.Length];
					for (int j = 0 ; j < vertices.Length; j++){
						colors[j] = color;
					}
					mesh.colors = colors;
				}
			}
		}
	}

	public Vector3 GetRoomPosition(Vector3 localPosition) {
		return localPosition;
	}

	/// <summary>
	/// True for IDs in [min,max], or in hard mode also [min+128,max+128]. For ghosts (45–52), IDs
	/// 173–180 spawn only when hardMode is true.
	/// </summary>
	public bool EntityRange(int entityID, int min, int max, bool hardMode) {
		if ((entityID >= min && entityID <= max) || (hardMode && entityID >= min + 128 && entityID<= max + 128)) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Subtracts whichever base the ID falls above: 175 with min 45 gives 175−173 = 2, and 47 gives
	/// 2 as well, so normal and hard variants share type numbers.
	/// </summary>
	public int EntityTypeFromID(int entityID, int min, bool hardMode) {
		if (entityID >= min + 128) {
			return entityID - (min + 128);
		}
		return entityID - min;
	}

	/// <summary>
	/// Scans every tile of the Objects layer row by row. IDs 1–4 set the player start and facing,
	/// and the IDs up to 115 before tile 7 are independent checks. From tile 7 onward a single
	/// else-if chain picks one prefab per tile. Spawns whose prefab is missing are skipped.
	/// </summary>
	public void loadHazards(bool hardMode = false, bool createEnemies = true) {
		int layer = MapImporter.FindLayer(tilemap, "Objects");
		for (int y = 0; y < mapH/Game.tileH; y ++) {
			for (int x = 0; x < mapW/Game.tileW; x ++) {
				var tileID = GetTileID(x, y, layer);
				if (tileID > 0) {
					if (tileID >= 1 && tileID <= 4) {
						playerStartPosition = GetRoomPosition(new Vector3(x*Game.tileW, y*Game.tileH, 0));
						playerStartDirection = Direction.Down;
						if (tileID == 1) playerStartDirection = Direction.Down;
						if (tileID == 2) playerStartDirection = Direction.Right;
						if (tileID == 3) playerStartDirection = Direction.Left;
						if (tileID == 4) playerStartDirection = Direction.Up;
					}
					if (tileID == 5) {
						var newObject = spawnGameObjectPrefab("Door", x, y);
						if (newObject != null) {
							var door = newObject.GetComponent<Door>();
							door.SetPosition(GetRoomPosition(newObject.transform.position));
							door.init();
							hazards.Add(newObject);
						}
					}
					if (tileID == 11) {
						var newObject = spawnGameObjectPrefab("CollapsingTile", x, y);
						if (newObject != null) {
							var collapsingTile = newObject.GetComponent<CollapsingTile>();
							collapsingTile.SetPosition(GetRoomPosition(newObject.transform.position));
							collapsingTile.init();
							hazards.Add(newObject);
						}
					}
					if (tileID >= 12 && tileID <= 15) {
						var newObject = spawnGameObjectPrefab("MovingPlatform", x, y);
						if (newObject != null) {
							var movingPlatform = newObject.GetComponent<MovingPlatform>();
							movingPlatform.SetPosition(GetRoomPosition(newObject.transform.position));
							// Tiles 12–15 give platform types 0–3.
							movingPlatform.type = tileID - 12;
							movingPlatform.init();
							platforms.Add(newObject);
						}
					}
					if (tileID == 113) {
						var newObject = spawnGameObjectPrefab("Key", x, y);
						if (newObject != null) {
							var key = newObject.GetComponent<Key>();
							key.SetPosition(GetRoomPosition(newObject.transform.position));
							key.init();
							pickups.Add(newObject);
						}
					}
					if (tileID == 114 || tileID  == 115) {
						// A result of 0 or below spawns nothing on tiles 114 and 115.
						int pickupType = Collectable.GetRandomPickupType(tileID);
						if (pickupType > 0) {
							var newObject = spawnGameObjectPrefab("Collectable", x, y);
							if (newObject != null) {
								var collectable = newObject.GetComponent<Collectable>();
								collectable.SetPosition(GetRoomPosition(newObject.transform.position));
								collectable.setType(pickupType);
								collectable.init();
								pickups.Add(newObject);
							}
						}
					}
					if (tileID == 7) {
						if (isLastRoomOnFloor) {
							var newObject = spawnGameObjectPrefab("Stairs", x, y);
							if (newObject != null) {
								var stairs = newObject.GetComponent<Stairs>();
								stairs.SetPosition(GetRoomPosition(newObject.transform.position));
								stairs.init();
								hazards.Add(newObject);
							}
						}
					}
					else if (tileID >= 97 && tileID <= 101) {
						var newObject = spawnGameObjectPrefab("PuzzleLight", x, y);
						if (newObject != null) {
							// Puzzle tiles swap the Map-layer tile beneath them for a
							// tileset-specific one; tilesets other than 1–3 leave it unchanged.
							if (Game.Instance.map.currentTileset == 1) {
								tilemap.SetTile(x, y, MapImporter.FindLayer(tilemap, "Map"), 521);
							} else if (Game.Instance.map.currentTileset == 2) {
								tilemap.SetTile(x, y, MapImporter.FindLayer(tilemap, "Map"), 653);
							} else if (Game.Instance.map.currentTileset == 3) {
								tilemap.SetTile(x, y, MapImporter.FindLayer(tilemap, "Map"), 726);
							}
							var puzzleLight = newObject.GetComponent<PuzzleLight>();
							puzzleLight.SetPosition(GetRoomPosition(newObject.transform.position));
							// Tiles 97–101 give light types 1–5.
							puzzleLight.type = tileID - 96;
							puzzleLight.init();
							puzzles.Add(newObject);
						}
					}
					
					else if (tileID == 105) {
						var newObject = spawnGameObjectPrefab("PuzzleNumber", x, y);
						if (newObject != null) {
							if (Game.Instance.map.currentTileset == 1) {
								tilemap.SetTile(x, y, MapImporter.FindLayer(tilemap, "Map"), 521);
							} else if (Game.Instance.map.currentTileset == 2) {
								tilemap.SetTile(x, y, MapImporter.FindLayer(tilemap, "Map"), 653);
							} else if (Game.Instance.map.currentTileset == 3) {
								tilemap.SetTile(x, y, MapImporter.FindLayer(tilemap, "Map"), 726);
							}
							var puzzleNumber = newObject.GetComponent<PuzzleNumber>();
							puzzleNumber.SetPosition(GetRoomPosition(newObject.transform.position));
							puzzleNumber.init();
							puzzles.Add(newObject);
						}
					}
					else if (tileID == 103) {
						var newObject = spawnGameObjectPrefab("PuzzleLetter", x, y);
						if (newObject != null) {
							if (Game.Instance.map.currentTileset == 1) {
								tilemap.SetTile(x, y, MapImporter.FindLayer(tilemap, "Map"), 521);
							} else if (Game.Instance.map.currentTileset == 2) {
								tilemap.SetTile(x, y, MapImporter.FindLayer(tilemap, "Map"), 653);
							} else if (Game.Instance.map.currentTileset == 3) {
								tilemap.SetTile(x, y, MapImporter.FindLayer(tilemap, "Map"), 726);
							}
							var puzzleLetter = newObject.GetComponent<PuzzleLetter>();
							puzzleLetter.SetPosition(GetRoomPosition(newObject.transform.position));
							puzzleLetter.init();
							puzzles.Add(newObject);
						}
					}
					
					//caltrops
					else if (EntityRange(tileID, 17, 19, hardMode)) {
						var newObject = spawnGameObjectPrefab("Spikes", x, y);
						if (newObject != null) {
							var spikes = newObject.GetComponent<Spikes>();
							spikes.SetPosition(GetRoomPosition(newObject.transform.position));
							spikes.type = EntityTypeFromID(tileID, 17, hardMode);
							spikes.init();
							enemies.Add(newObject);
						}
					}

					//frankenhead
					else if (EntityRange(tileID, 33, 36, hardMode)) {
						var newObject = spawnGameObjectPrefab("Frankenhead", x, y);
						if (newObject != null) {
							var frankenhead = newObject.GetComponent<Frankenhead>();
							frankenhead.SetPosition(GetRoomPosition(newObject.transform.position));
							frankenhead.type = EntityTypeFromID(tileID, 33, hardMode);
							frankenhead.init();
							enemies.Add(newObject);
						}
					}

					//ooze
					else if (EntityRange(tileID, 37, 44, hardMode)) {
						var newObject = spawnGameObjectPrefab("Ooze", x, y);
						if (newObject != null) {
							var ooze = newObject.GetComponent<Ooze>();
							ooze.SetPosition(GetRoomPosition(newObject.transform.position));
							ooze.type = EntityTypeFromID(tileID, 37, hardMode);
							ooze.init();
							enemies.Add(newObject);
						}
					}
					//ghost
					else if (EntityRange(tileID, 45, 52, hardMode)) {
						var newObject = spawnGameObjectPrefab("Ghost", x, y);
						if (newObject != null) {
							var ghost = newObject.GetComponent<Ghost>();
							ghost.SetPosition(GetRoomPosition(newObject.transform.position));
							ghost.type = EntityTypeFromID(tileID, 45, hardMode);
							ghost.init();
							enemies.Add(newObject);
						}
					}
					//bee
					else if (EntityRange(tileID, 53, 56, hardMode)) {
						var newObject = spawnGameObjectPrefab("Bee", x, y);
						if (newObject != null) {
							var bee = newObject.GetComponent<Bee>();
							bee.SetPosition(GetRoomPosition(newObject.transform.position));
							bee.type = EntityTypeFromID(tileID, 53, hardMode);
							bee.init();
							enemies.Add(newObject);
						}
					}
					//cannon
					else if (EntityRange(tileID, 57, 64, hardMode)) {
						var newObject = spawnGameObjectPrefab("Cannon", x, y);
						if (newObject != null) {
							var cannon = newObject.GetComponent<Cannon>();
							cannon.SetPosition(GetRoomPosition(newObject.transform.position));
							cannon.type = EntityTypeFromID(tileID, 57, hardMode);
							cannon.init();
							hazards.Add(newObject);
						}
					}
					//spiketrap
					else if (EntityRange(tileID, 65, 68, hardMode)) {
						var newObject = spawnGameObjectPrefab("SpikeTrap", x, y);
						if (newObject != null) {
							var spikeTrap = newObject.GetComponent<SpikeTrap>();
							spikeTrap.SetPosition(GetRoomPosition(newObject.transform.position));
							spikeTrap.type = EntityTypeFromID(tileID, 65, hardMode);
							spikeTrap.init();
							enemies.Add(newObject);
						}
					}
					//spinningblade
					else if (EntityRange(tileID, 69, 76, hardMode)) {
						var newObject = spawnGameObjectPrefab("SpinningBlade", x, y);
						if (newObject != null) {
							var spinningBlade = newObject.GetComponent<SpinningBlade>();
							// The blade is placed 2 units above its tile position.
							spinningBlade.SetPosition(GetRoomPosition(newObject.transform.position) + new Vector3(0, 2, 0));
							spinningBlade.type = EntityTypeFromID(tileID, 69, hardMode);
							spinningBlade.init();
							hazards.Add(newObject);
						}
					}
					//blockers
					else if (tileID == 81 || tileID == 82 || tileID == 85 || tileID == 86 || tileID == 89 || tileID == 90 ||
					         tileID == 93 || tileID == 94 || tileID == 102 || tileID == 104 || tileID == 106) {
						var newObject = spawnGameObjectPrefab("Blocker", x, y);
						if (newObject != null) {
							var blocker = newObject.GetComponent<Blocker>();
							blocker.SetPosition(GetRoomPosition(newObject.transform.position));
							if (tileID == 81) {
								blocker.state = 0;
								blocker.type = 1;
							}
							if (tileID == 82) {
								blocker.state = 1;
								blocker.type = 1;
							}
							if (tileID == 85) {
								blocker.state = 0;
								blocker.type = 2;
							}
							if (tileID == 86) {
								blocker.state = 1;
								blocker.type = 2;
							}
							if (tileID == 89) {
								blocker.state = 0;
								blocker.type = 3;
							}
							if (tileID == 90) {
								blocker.state = 1;
								blocker.type = 3;
							}
							if (tileID == 93) {
								blocker.state = 0;
								blocker.type = 4;
							}
							if (tileID == 94) {
								blocker.state = 1;
								blocker.type = 4;
							}
							if (tileID == 102) {
								blocker.state = 0;
								blocker.type = 5;
							}
							if (tileID == 104) {
								blocker.state = 0;
								blocker.type = 6;
							}
							if (tileID == 106) {
								blocker.state = 0;
								blocker.type = 7;
							}
							blocker.init();
							hazards.Add(newObject);
						}
					}
					//buttons
					else if (tileID == 83 || tileID == 84 || tileID == 87 || tileID == 88 || tileID == 91 || tileID == 92 ||
					         tileID == 95 || tileID == 96) {
						var newObject = spawnGameObjectPrefab("Button", x, y);
						if (newObject != null) {
							var button = newObject.GetComponent<Button>();
							button.SetPosition(GetRoomPosition(newObject.transform.position));
							if (tileID == 83) {
								button.state = 0;
								button.type = 1;
							}
							if (tileID == 84) {
								button.state = 1;
								button.type = 1;
							}
							if (tileID == 87) {
								button.state = 0;
								button.type = 2;
							}
							if (tileID == 88) {
								button.state = 1;
								button.type = 2;
							}
							if (tileID == 91) {
								button.state = 0;
								button.type = 3;
							}
							if (tileID == 92) {
								button.state = 1;
								button.type = 3;
							}
							if (tileID == 95) {
								button.state = 0;
								button.type = 4;
							}
							if (tileID == 96) {
								button.state = 1;
								button.type = 4;
							}
							button.init();
							hazards.Add(newObject);
						}
					}
				}
			}
		}
		
		
		// Runs after every puzzle object has been spawned and initialised for this room.
		puzzlesMaster.reset();


		// spawnGameObjectPrefab parents each object to the room. Moving them under their category
		// container lets reset destroy a whole category in one call.
		foreach (var gameObject in enemies) {
			gameObject.transform.parent = enemiesGO.transform;
		}
		foreach (var gameObject in hazards) {
			gameObject.transform.parent = hazardsGO.transform;
		}
		foreach (var gameObject in pickups) {
			gameObject.transform.parent = pickupsGO.transform;
		}
		foreach (var gameObject in puzzles) {
			gameObject.transform.parent = puzzlesGO.transform;
		}
		foreach (var gameObject in platforms) {
			gameObject.transform.parent = platformsGO.transform;
		}
	}
	/// <summary>
	/// Returns null when PrefabManager has no prefab of that name. Otherwise it places the instance
	/// at the tile's world position (tile index times tile size) under this room.
	/// </summary>
	public GameObject spawnGameObjectPrefab(string prefabName, int tx, int ty) {
		GameObject go = null;
		var prefab = PrefabManager.Instance.FindByName(prefabName);
		if (prefab != null) {
			go = Instantiate<GameObject>(prefab);
			go.transform.position = new Vector3(tx*Game.tileW, ty*Game.tileH, 0);
			go.transform.parent = transform;
		}
		return go;
	}

	public int GetTileID(int x, int y, int layer = 0) {
		// Adds 1 to the tile map's index, so the IDs tested in loadHazards are one above it and
		// loadHazards treats results of 0 or less as no object.
		return tilemap.GetTileIdAtPosition(new Vector3(x*Game.tileW, y*Game.tileH, 0), layer) + 1;
	}

	public int GetTileID(Vector2 position, int layer = 0) {
		// The vector's components are truncated to integer tile coordinates.
		return GetTileID((int)position.x, (int)position.y, layer);
	}

	public void showSecretArea(bool s) {
		// Returns early when the state is unchanged. Otherwise every child mesh of each "Secret"
		// layer gets alpha 0.35 when shown or 1 when hidden.
		if (secretAreaShown == s) {
			return;
		}
		secretAreaShown = s;

		var color = new Color(1f, 1f, 1f, s ? 0.35f : 1f);
		foreach (var gameObject in secretGameObjects) {
			foreach (Transform child in gameObject.transform) {
				var mesh = child.gameObject.GetComponent<MeshFilter>().mesh;
				var vertices = mesh.vertices;
				var colors = new Color[vertices.Length];
				for (var j = 0 ; j < vertices.Length; j++){
					colors[j] = color; 
				}
				mesh.colors = colors;
			}
		}
	}

	public void forceRebuildMap() {
		// Clears the old render children before building, then zeroes local positions;
		// updateTileset later moves the render data to mapOffset.
		Utils.DestroyImmediateChildren(tilemap.renderData);

		tilemap.ForceBuild();
		tilemap.transform.localPosition = Vector3.zero;
		tilemap.renderData.transform.localPosition = Vector3.zero;
	}

	public void updateTileset() {
		secretGameObjects = new List<GameObject>();
		foreach (Transform child in tilemap.renderData.transform) {
			if (child.gameObject.name == "Secret") {
				secretGameObjects.Add(child.gameObject);
			}
		}
		objectsLayerHidden = false;
		secretAreaShown = false;
		var boxCollider = GetComponent<BoxCollider>();
		// Adds mapOffset plus (−10,−10) to the current center, so repeated calls accumulate unless
		// updateDimensions resets the center in between.
		boxCollider.center += (mapOffset + new Vector3(-10, -10, 0));
		tilemap.renderData.transform.position = mapOffset;
	}

	public void loadTMX(string filename, bool absolutePath = false) {
		Utils.DestroyImmediateChildren(tilemap.renderData);
		// Relative names are looked up under "Maps/"; absolute paths are passed through unchanged.
		if (absolutePath) {
			MapImporter.Import(tilemap, filename, absolutePath); 
		} else {
			MapImporter.Import(tilemap, "Maps/" + filename, absolutePath);	
		}
		updateTileset();
		forceRebuildMap();
	}

	public void debugDraw() {
		// Enemies that are alive show their collision rect in white and hit rect in red. Other
		// living entities show only their collision rect.
		if (debugEnabled) {
			updateDebugArray(enemies);
			updateDebugArray(hazards);
			updateDebugArray(pickups);
			updateDebugArray(puzzles);
			updateDebugArray(platforms);
		}
	}

	public void updateDebugArray(List<GameObject> objects) {
		foreach (var gameObject in objects) {
			var enemy = gameObject.GetComponent<Enemy>();
			if (enemy) {
				if (enemy.alive) {
					Debugger.Instance.DrawRect(enemy.collisionRect, Color.white);
					Debugger.Instance.DrawRect(enemy.hitRect, Color.red);
				}
			} else {
				var entity = gameObject.GetComponent<Entity>();
				if (entity && entity.alive) {
					Debugger.Instance.DrawRect(entity.collisionRect);
				}
			}
		}
	}

	public void SetRoomGridPosition(int x, int y) {
		roomX = x;
		roomY = y;
	}
	
	public void ConnectExits() {
		Debug.Log("TODO: CONNECT ROOM EXITS!");
	}
}
