/*
 * Builds the session-start event. For each map id given to the constructor, it collects the earned
 * stars of that map's saved tiles and skips maps with no tiles. The result is sent as a JSON
 * string under TileInventory.
 */
using System.Collections.Generic;
using System.Linq;
using ColorGarden;
using JellyTools.Utils;

public class AnalyticsEventStartSession : AnalyticsEventBase
{
    private readonly List<string> _idMaps;
    public TileInventory TileInventory;

    public AnalyticsEventStartSession(List<string> idMaps)
    {
        _idMaps = idMaps;
        TileInventory = new TileInventory();
    }

    public override string EventName => "Session_Start";

    public override Dictionary<string, object> Data
    {
        get {
            // Fills the star dictionary before it is serialized.
            SetTileInventory();
            Dictionary<string, object> dataDictionary = base.Data;
            dataDictionary.Add("TileInventory", JsonUtil.Serialize(TileInventory.ReachedStarsDictionary));
            return dataDictionary;
        }
    }

    private void SetTileInventory()
    {
        TilesPersistency tilesPersistency = PlayerProgression.GetPlayerProgress().TilesPersistency;
        foreach (var idMap in _idMaps)
        {
            List<TileState> tileStates = tilesPersistency.TileDictionary.Values.Where(x => x.MapId == idMap).ToList();
            if (tileStates.Count > 0)
            {
                TileInventory.ReachedStarsDictionary.Add(idMap, tileStates.Select(t => t.EarnedStars).ToList());
            }
        }
    }
}
