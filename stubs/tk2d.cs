// Stand-in for 2D Toolkit (tk2d): a tile map of named layers of tile ids, and sprites. No renderer is
// rebuilt: ForceBuild makes the layer objects and their meshes, and nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteCollection {
}

public class tk2dSprite : MonoBehaviour {
	public int spriteId;
	public Color color = Color.white;
}

public class tk2dTileMapLayer {
	public string name;
	// One tile id a cell, row by row from y = 0; -1 is an empty cell.
	public int[] tiles;
}

public class tk2dTileMap : MonoBehaviour {
	public int width;
	public int height;
	public Vector3 tileSize;
	public List<tk2dTileMapLayer> layers = new List<tk2dTileMapLayer>();
	public GameObject renderData;

	/// <summary>
	/// -1 off the map, for an empty cell, or for a layer that is not there.
	/// </summary>
	public int GetTileIdAtPosition(Vector3 position, int layer) {
		int x = Mathf.FloorToInt(position.x/tileSize.x);
		int y = Mathf.FloorToInt(position.y/tileSize.y);
		if (layer < 0 || layer >= layers.Count || x < 0 || y < 0 || x >= width || y >= height) {
			return -1;
		}
		return layers[layer].tiles[y*width + x];
	}

	public void SetTile(int x, int y, int layer, int tile) {
		layers[layer].tiles[y*width + x] = tile;
	}

	/// <summary>
	/// Gives renderData one child a layer, named as the layer, holding a mesh with four vertices
	/// for each tile.
	/// </summary>
	public void ForceBuild() {
		foreach (var layer in layers) {
			var layerObject = new GameObject(layer.name);
			layerObject.transform.parent = renderData.transform;
			var chunk = new GameObject("Chunk");
			chunk.transform.parent = layerObject.transform;
			var vertices = new List<Vector3>();
			for (int i = 0; i < layer.tiles.Length; i++) {
				if (layer.tiles[i] >= 0) {
					var corner = new Vector3(i%width*tileSize.x, i/width*tileSize.y, 0);
					vertices.Add(corner);
					vertices.Add(corner + new Vector3(tileSize.x, 0, 0));
					vertices.Add(corner + new Vector3(0, tileSize.y, 0));
					vertices.Add(corner + tileSize);
				}
			}
			chunk.AddComponent<MeshFilter>().mesh = new Mesh { vertices = vertices.ToArray() };
		}
	}
}
