/*
 * Per-tile counters that get serialized to JSON for analytics. MissingBlocks keeps a count per
 * map-tile key. TileInventory holds two parallel sets of star, decoration and coin dictionaries:
 * reached, drawn and spent values, and necessary values. GetTileInventoryAnalyticField serializes
 * one of those sets into a single semicolon-joined string.
 */
using System.Collections.Generic;

[Newtonsoft.Json.JsonObject]
public class MissingBlocks
{
	[Newtonsoft.Json.JsonProperty]
	public Dictionary<string, int> MapTilesInventoryDictionary = new Dictionary<string, int>();

	/// <summary>
	/// Adds one to the count for key, starting it at 1 the first time the key is seen, so three
	/// calls with "a" leave "a" at 3.
	/// </summary>
	public void AddMapTile(string key)
	{
		if (MapTilesInventoryDictionary.ContainsKey(key))
		{
			MapTilesInventoryDictionary[key] = ++MapTilesInventoryDictionary[key];
		}
		else
		{
			MapTilesInventoryDictionary.Add(key, 1);
		}
	}
}

[Newtonsoft.Json.JsonObject]
public class TileInventory
{
	[Newtonsoft.Json.JsonProperty]
	public Dictionary<string, List<int>> ReachedStarsDictionary = new Dictionary<string, List<int>>();

	[Newtonsoft.Json.JsonProperty]
	public Dictionary<string, List<int>> NecessaryStarsDictionary = new Dictionary<string, List<int>>();

	[Newtonsoft.Json.JsonProperty]
	public Dictionary<string, int> DrawnDecorationsDictionary = new Dictionary<string, int>();

	[Newtonsoft.Json.JsonProperty]
	public Dictionary<string, int> NecessaryDecorationsDictionary = new Dictionary<string, int>();

	[Newtonsoft.Json.JsonProperty]
	public Dictionary<string, double> CoinsSpentDictionary = new Dictionary<string, double>();

	[Newtonsoft.Json.JsonProperty]
	public Dictionary<string, double> NecessaryCoinsSpentDictionary = new Dictionary<string, double>();

	/// <summary>
	/// isNecessary picks the Necessary* dictionaries and false picks the reached, drawn and spent
	/// ones. Each dictionary is wrapped under one key ("Stars", "Decorations" or "Coins") and
	/// serialized on its own. The three JSON pieces are joined with ';' and the last has no
	/// trailing separator, e.g. {"Stars":{…}};{"Decorations":{…}};{"Coins":{…}}.
	/// </summary>
	public string GetTileInventoryAnalyticField(bool isNecessary)
	{
		var tileInventoryAnalyticField = new System.Text.StringBuilder();
		var inventoryStars = new Dictionary<string, Dictionary<string, List<int>>>();
		var inventoryDecorations = new Dictionary<string, Dictionary<string, int>>();
		var inventoryDecorationsCoinsSpent = new Dictionary<string, Dictionary<string, double>>();

		inventoryStars.Add("Stars",
			isNecessary ? NecessaryStarsDictionary : ReachedStarsDictionary);
		inventoryDecorations.Add("Decorations",
			isNecessary ? NecessaryDecorationsDictionary : DrawnDecorationsDictionary);
		inventoryDecorationsCoinsSpent.Add("Coins",
			isNecessary ? NecessaryCoinsSpentDictionary : CoinsSpentDictionary);

		// If any of the three serializations throws, the error is logged and an empty string is
		// returned instead of the partly built text.
		try
		{
			tileInventoryAnalyticField.AppendFormat("{0};", JellyTools.Utils.JsonUtil.Serialize(inventoryStars));
			tileInventoryAnalyticField.AppendFormat("{0};", JellyTools.Utils.JsonUtil.Serialize(inventoryDecorations));
			tileInventoryAnalyticField.Append(JellyTools.Utils.JsonUtil.Serialize(inventoryDecorationsCoinsSpent));
		}
		catch (System.Exception e)
		{
			UnityEngine.Debug.LogError(string.Format("Catch exception: {0}", e));
			return string.Empty;
		}

		return tileInventoryAnalyticField.ToString();
	}
}
