/*
 * Builds the tile id lists that mark walkable, pitfall and slippery tiles, and rebuilds them on
 * construction and on every Reset. Each listed id is shifted up by one, and pitfall ids are also
 * added to the walkable list, so a pitfall tile counts as walkable as well.
 * ProcessTilemapCollisions reads a tileset XML from Resources and only logs the ids whose
 * collision property is 1; it leaves the lists untouched.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

[System.Serializable]
public class TileInfo
{
	private int maxTiles = 1024;

	public TileInfo()
	{
		Reset();
	}
	/// Defines all the tiles that are walkable. Everything else has no collisions.
	//  Edit these if you add new tiles!

	private List<int> walkableTiles = new List<int>();
	public List<int> WalkableTiles { get { return walkableTiles; } }

	private List<int> pitfallTiles = new List<int>();
	public List<int> PitfallTiles { get { return pitfallTiles; } }

	private List<int> slipperyTiles = new List<int>();
	public List<int> SlipperyTiles { get { return slipperyTiles; } }

	public void Reset()
	{
		SetupTileArrays();
	}
	
	public void SetupTileArrays()
	{
		// Ids are written as raw tileset indices; the loops below add one, so 423 is stored as
		// 424.
		walkableTiles = new List<int>{
			423,
			433,
			439,
			441,
			442,
			445,
			451,
			452,
			453,
			464,
			465,
			466,
			467,
			468,
			469,
			473,
			474,
			489,
			496,
			497,
			498,
			507,
			512,
			513,
			514,
			515,
			516,
			517,
			518,
			519,
			520,
			521,
			528,
			529,
			530,
			531,
			532,
			533,
			534,
			535,
			536,
			544,
			545,
			546,
			547,
			548,
			549,
			550,
			551,
			552,
			569,
			570,
			583,
			587,
			588,
			589,
			593,
			597,
			599,
			601,
			602,
			603,
			604,
			605,
			611,
			612,
			613,
			619,
			620,
			621,
			624,
			625,
			626,
			627,
			628,
			629,
			630,
			631,
			632,
			633,
			634,
			635,
			636,
			637,
			640,
			641,
			642,
			648,
			649,
			650,
			651,
			652,
			653,
			663,
			668,
			669,
			670,
			673,
			677,
			679,
			681,
			682,
			684,
			685,
			686,
			691,
			692,
			693,
			694,
			695,
			696,
			702,
			704,
			705,
			706,
			707,
			708,
			709,
			720,
			721,
			722,
			723,
			724,
			725,
			726,
			736,
			737,
			738,
			739,
			740,
			741,
			752,
			753,
			754,
			755,
			756,
			757
		};

		pitfallTiles = new List<int>{
			456,
			472,
			488,
			490,
			560,
			561,
			562,
			563,
			564,
			565,
			566,
			567,
			568,
			616,
			635,
			636,
			637,
			652,
			668,
			684,
			696,
			702,
			752,
			753,
			754,
			755,
			756,
			757
		};

		slipperyTiles = new List<int>{
			629,
			630,
			631,
			632,
			633,
			634,
			640,
			641,
			642
		};

		//This needs to be done, because TileMaps use the first tile as a no tile
		for(int i=0;i<slipperyTiles.Count;i++){
			slipperyTiles[i] = slipperyTiles[i]+1;
		}

		for(int i=0;i<walkableTiles.Count;i++){
			walkableTiles[i] = walkableTiles[i]+1;
		}

		for(int i=0;i<pitfallTiles.Count;i++){
			pitfallTiles[i] = pitfallTiles[i]+1;
		}

		// This must follow both shift loops: placed earlier, the appended pitfall ids would be
		// left unshifted or shifted twice. Several of them, such as 636 after the shift, are
		// already walkable, so the list then holds them twice.
		for(int i=0;i<pitfallTiles.Count;i++){
			walkableTiles.Add(pitfallTiles[i]);
		}

	}
	
	public void ProcessLayers(tk2dTileMap tilemap)
	{
		int collisionLayer = MapImporter.FindLayer(tilemap, "Collisions");
		int layerMap = MapImporter.FindLayer(tilemap, "Map");
	}

	public void ProcessTilemapCollisions(string path)
	{
		string collisionTileString = string.Empty;
		// Collect the ids of the tiles marked as collisions in the passed in xml file
		TextAsset bindata= Resources.Load(path, typeof(TextAsset)) as TextAsset;
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		// Resources.Load returns null when nothing is found at path, and reading text from it then
		// throws.
		xmlDoc.LoadXml(bindata.text);
		// The XML must have a map root with a tileset child, or tSet is null and SelectNodes
		// throws.
		XmlNode tSet = xmlDoc.SelectSingleNode("/map/tileset");
		XmlNodeList tiles = tSet.SelectNodes("tile");
		foreach(XmlNode tile in tiles)
		{
			int id = MapImporter.ReadIntAttribute(tile, "id");
			XmlNodeList nodes = tile.SelectNodes("properties/property");
			
			foreach(XmlNode node in nodes)
			{
				if( MapImporter.ReadStringAttribute( node, "name", string.Empty ) == "collision")
				{
					int value = MapImporter.ReadIntAttribute(node, "value");
					if(value == 1)
					{
						// Ids here stay unshifted; flagged tiles 3 and 7 give the string "3, 7, "
						// with a trailing separator.
						collisionTileString += id.ToString() + ", ";
					}
				}
			}
		}
		Debug.Log("Tiles: " + collisionTileString);
	}
}
