/*
 * Builds the session-end event, adding the session length and two inventory summaries to the
 * common fields. Each read of Data first walks the map ids given to the constructor. For each map
 * it takes that map's saved tile states from the player's progress. It then fills the
 * TileInventory dictionaries with stars, decorations and coins, both reached and still needed,
 * before TileInventory renders them as the TileInventory and NecessaryTileInventory fields.
 */
using System.Collections.Generic;
using System.Linq;
using ColorGarden;
using JellyTools.Utils;

public class AnalyticsEventEndSession : AnalyticsEventBase
{
    /// <summary>
    /// Stars a single tile can earn; the stars still needed per tile are this minus the stars
    /// earned.
    /// </summary>
    private const int MaxEarnedStars = 3;
    public int SessionLength { get; set; }
    public TileInventory TileInventory;
    readonly List<string> _idMaps;
    
    public override string EventName => "Session_End";

    public AnalyticsEventEndSession(List<string> idMaps)
    {
        _idMaps = idMaps;
        TileInventory = new TileInventory();
    }

    public override Dictionary<string, object> Data
    {
        get
        {
            // Must run before the entries are added, so the inventory is filled by the time it is
            // rendered.
            SetTileInventory();
            Dictionary<string, object> dataDictionary = base.Data;
            dataDictionary.Add("SessionLength", SessionLength);
            dataDictionary.Add("TileInventory", TileInventory.GetTileInventoryAnalyticField(false));
            dataDictionary.Add("NecessaryTileInventory", TileInventory.GetTileInventoryAnalyticField(true));
            return dataDictionary;
        }
    }

    private void SetTileInventory()
    {
        TilesPersistency tilesPersistency = PlayerProgression.GetPlayerProgress().TilesPersistency;
        foreach (var idMap in _idMaps)
        {
            // Scans every saved tile and keeps those whose MapId equals this map id; the list
            // follows the order of the dictionary's values.
            List<TileState> tileStates = tilesPersistency.TileDictionary.Values.Where(x => x.MapId == idMap).ToList();
            GetReachedStars(idMap, tileStates);
            GetNecessaryStars(idMap, tileStates);
            GetDrawnDecorations(idMap, tileStates);
            GetNecessaryDecorations(idMap, tileStates);
            GetCoinsSpent(idMap, tileStates);
            GetNecessaryCoins(idMap, tileStates);
        }
    }
    
    private void GetReachedStars(string mapId, List<TileState> tileStates)
    {
        // Both star dictionaries skip a map with no saved tiles, while the decoration and coin
        // totals still record 0 for such a map.
        if (tileStates.Count > 0)
        {
            TileInventory.ReachedStarsDictionary.Add(mapId, tileStates.Select(t => t.EarnedStars).ToList());
        }
    }
    
    private void GetNecessaryStars(string mapId, List<TileState> tileStates)
    {
        if (tileStates.Count > 0)
        {
            // Per-tile shortfall, e.g. earned stars [3, 1, 0] give [0, 2, 3].
            TileInventory.NecessaryStarsDictionary.Add(mapId, tileStates.Select(t => AnalyticsEventEndSession.MaxEarnedStars - t.EarnedStars).ToList());
        }
    }
    
    
    private void GetDrawnDecorations(string mapId, List<TileState> tileStates)
    {
        int nDrawnDecorations = 0;
        foreach (var state in tileStates)
        {
            nDrawnDecorations += state.GetDecorationsAlreadyDrawn().Count;
        }
        
        TileInventory.DrawnDecorationsDictionary.Add(mapId, nDrawnDecorations);
    }
    
    
    private void GetNecessaryDecorations(string mapId, List<TileState> tileStates)
    {
        int nNecessaryDecorations = 0;
        foreach (var state in tileStates)
        {
            nNecessaryDecorations += state.GetNecessaryDecorations().Count;
        }
        
        TileInventory.NecessaryDecorationsDictionary.Add(mapId, nNecessaryDecorations);
    }

    private void GetCoinsSpent(string mapId, List<TileState> tileStates)
    {
        double coinsSpent = 0;      
        foreach (var state in tileStates)
        {
            coinsSpent += state.CoinsSpent;
        }
        
        TileInventory.CoinsSpentDictionary.Add(mapId, coinsSpent);
    }
    
    private void GetNecessaryCoins(string mapId, List<TileState> tileStates)
    {
        double necessaryCoins = 0;      
        foreach (var state in tileStates)
        {
            // Remaining cost summed over tiles, e.g. a tile costing 100 with 40 spent and one
            // costing 50 with 50 spent give 60 + 0 = 60.
            necessaryCoins += state.SumDecorationsCost - state.CoinsSpent;
        }
        
        TileInventory.NecessaryCoinsSpentDictionary.Add(mapId, necessaryCoins);
    }
}
