/*
 * Plain property bags passed to tile analytics events: one describes a tile play with stars,
 * length, coins spent, missing blocks and a finished flag, and the other a tile start with its
 * cost.
 */
using JellyTools.Utils;

public class TilePlayedAnalytics
{
	public string TileId { get; set; }
	public bool IsVip { get; set; }
	public int StarsWon { get; set; }
	public string MapId { get; set; }
	public int TotalStarsWon { get; set; }
	public int MissingBlockAmount { get; set; }
	public float PlayLength { get; set; }
	public MissingBlocks MissingBlocks { get; set; }
	public double CoinsSpend { get; set; }

	public bool IsFinished { get; set; }
}

public class TileStartedEventData
{
	public string MapId { get; set; }
	public double TileCost { get; set; }
	public string TileId { get; set; }
	public bool IsVip { get; set; }
}
