using System.IO;
using System.Xml;
using UnityEngine;

/// <summary>
/// Reads a Tiled (TMX) map with CSV layers into a tk2dTileMap.
/// </summary>
public static class MapImporter {
	/// <summary>
	/// The path names a Resources text asset, or with absolutePath a file. A gid becomes its tile id
	/// (gid - firstgid; 0 is an empty cell), and TMX row r becomes y = height - 1 - r.
	/// </summary>
	public static void Import(tk2dTileMap tilemap, string path, bool absolutePath) {
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(absolutePath ? File.ReadAllText(path) : ((TextAsset) Resources.Load(path, typeof(TextAsset))).text);
		XmlNode mapNode = xmlDoc.SelectSingleNode("/map");
		int width = ReadIntAttribute(mapNode, "width");
		int height = ReadIntAttribute(mapNode, "height");
		int firstGid = ReadIntAttribute(mapNode.SelectSingleNode("tileset"), "firstgid");
		tilemap.width = width;
		tilemap.height = height;
		tilemap.tileSize = new Vector3(ReadIntAttribute(mapNode, "tilewidth"), ReadIntAttribute(mapNode, "tileheight"), 0);
		tilemap.layers.Clear();
		foreach (XmlNode layerNode in mapNode.SelectNodes("layer")) {
			var layer = new tk2dTileMapLayer { name = ReadStringAttribute(layerNode, "name", string.Empty), tiles = new int[width*height] };
			string[] gids = layerNode.SelectSingleNode("data").InnerText.Split(',');
			for (int i = 0; i < gids.Length; i++) {
				int gid = int.Parse(gids[i].Trim());
				layer.tiles[(height - 1 - i/width)*width + i%width] = gid == 0 ? -1 : gid - firstGid;
			}
			tilemap.layers.Add(layer);
		}
	}

	/// <summary>
	/// The index of the named layer, or -1.
	/// </summary>
	public static int FindLayer(tk2dTileMap tilemap, string name) {
		return tilemap.layers.FindIndex(layer => layer.name == name);
	}

	public static int ReadIntAttribute(XmlNode node, string name) {
		return int.Parse(node.Attributes[name].Value);
	}

	public static string ReadStringAttribute(XmlNode node, string name, string defaultValue) {
		XmlAttribute attribute = node.Attributes[name];
		return attribute == null ? defaultValue : attribute.Value;
	}
}
