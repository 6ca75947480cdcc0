/*
 * Reports that a tile was started, adding the map id, tile cost, tile id and VIP flag from the
 * TileStartedEventData given to the constructor.
 */
using System.Collections.Generic;
using JellyTools.Utils;

public class AnalyticsEventTileStarted : AnalyticsEventBase
{
    private readonly TileStartedEventData _tileStartedEventData;
    
    public override string EventName => "Tile_Started";

    public override Dictionary<string, object> Data
    {
        get
        {
            Dictionary<string, object> dataDictionary = base.Data;
            dataDictionary.Add("MapID", _tileStartedEventData.MapId);
            dataDictionary.Add("TileCost", _tileStartedEventData.TileCost);
            dataDictionary.Add("TileID", _tileStartedEventData.TileId);
            // The key is IsVIP here, while the tile-played event uses IsVip.
            dataDictionary.Add("IsVIP", _tileStartedEventData.IsVip);
            return dataDictionary;
        }
    }

    public AnalyticsEventTileStarted(TileStartedEventData tileStartedEventData)
    {
        _tileStartedEventData = tileStartedEventData;
    }

}
