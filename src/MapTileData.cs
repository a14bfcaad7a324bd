/// <summary>
/// Model of one board cell: its table type and whether a piece covers it.
/// </summary>
public class MapTileData
{
	public MAP_TILE_TYPE	tile_type;
	public bool				isOnBlock;

	public void SetData(TableMapTile tile)
	{
		tile_type	= tile.type;
		isOnBlock	= false;
	}
}
