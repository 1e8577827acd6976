/*
 * Enumerates three analytics parameter keys, implicitly numbered 0, 1 and 2 in declaration order.
 */
namespace DRATEREX.Base {
	public enum DPAnalyticsParams{
		GameID,
		TileID,
		On,
	}
}
