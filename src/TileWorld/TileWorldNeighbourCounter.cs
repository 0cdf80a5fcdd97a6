namespace TileWorld {
/// <summary>
/// Counts the tiles around (x, y) within scope, the tile itself left out. (x, y) may lie outside the
/// map.
/// </summary>
public static class TileWorldNeighbourCounter {
    /// <summary>
    /// Tiles inside the map equal to invert; 8 with scope 1 means fully surrounded.
    /// </summary>
    public static int CountInnerTerrainBlocks(bool[,] map, int x, int y, int scope, bool invert){
        return Count(map, x, y, scope, false, invert);
    }
    /// <summary>
    /// Tiles equal to value, diagonal ones included; a tile outside the map counts only when
    /// countOutside is true.
    /// </summary>
    public static int CountDiagonalNeighbours(bool[,] map, int x, int y, int scope, bool countOutside, bool value){
        return Count(map, x, y, scope, countOutside, value);
    }
    private static int Count(bool[,] map, int x, int y, int scope, bool countOutside, bool value){
        int _count = 0;
        for(int i = x - scope; i <= x + scope; i++){
            for(int j = y - scope; j <= y + scope; j++){
                if(i == x && j == y){
                    continue;
                }
                bool _inside = i >= 0 && j >= 0 && i < map.GetLength(0) && j < map.GetLength(1);
                if(_inside ? map[i,j] == value : countOutside){
                    _count++;
                }
            }
        }
        return _count;
    }
}
}
