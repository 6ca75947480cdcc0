/*
 * Reports a play of a tile by copying values from the TilePlayedAnalytics given to the constructor
 * into the common event dictionary. Those values are read each time Data is built.
 */
using System.Collections.Generic;
using JellyTools.Utils;

public class AnalyticsEventTilePlayed : AnalyticsEventBase
{
    private readonly TilePlayedAnalytics _tilePlayedAnalytics;

    public override string EventName => "Tile_Played";

    public override Dictionary<string, object> Data
    {
        get
        {
            Dictionary<string, object> dataDictionary = base.Data;
            dataDictionary.Add("StarsWon", _tilePlayedAnalytics.StarsWon);
            dataDictionary.Add("MapID", _tilePlayedAnalytics.MapId);
            dataDictionary.Add("TotalStarsWon", _tilePlayedAnalytics.TotalStarsWon);
            // The wire key is MissingBlocksAmount, while the source member is MissingBlockAmount.
            dataDictionary.Add("MissingBlocksAmount", _tilePlayedAnalytics.MissingBlockAmount);
            dataDictionary.Add("PlayLength", _tilePlayedAnalytics.PlayLength);
            // The missing blocks are serialized to a JSON string; the other values are added as
            // they are.
            dataDictionary.Add("MissingBlocks", JsonUtil.Serialize(_tilePlayedAnalytics.MissingBlocks.MapTilesInventoryDictionary));
            dataDictionary.Add("TileID", _tilePlayedAnalytics.TileId);
            dataDictionary.Add("IsVip", _tilePlayedAnalytics.IsVip);
            dataDictionary.Add("CoinsSpend", _tilePlayedAnalytics.CoinsSpend);
            dataDictionary.Add("IsFinished", _tilePlayedAnalytics.IsFinished);
            return dataDictionary;
        }
    }

    public AnalyticsEventTilePlayed(TilePlayedAnalytics tilePlayedAnalytics)
    {
        _tilePlayedAnalytics = tilePlayedAnalytics;
    }
}
