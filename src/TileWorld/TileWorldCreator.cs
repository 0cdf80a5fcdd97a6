using System.Collections.Generic;
using UnityEngine;
namespace TileWorld {
/// <summary>
/// One layer of the world: map[x, y] is one tile.
/// </summary>
public class TileWorldLayer {
    public bool[,] map;
}
/// <summary>
/// Holds the world's settings and its layers. The scene gives the map; nothing here generates one.
/// </summary>
public class TileWorldCreator : MonoBehaviour {
    public string worldName = "TileWorld";
    public int width, height;
    public int layerCount;
    public int clusterSize;
    public float globalScale = 1;
    public bool invert;
    public bool addCollider;
    public bool createMultiMaterialMesh;
    public List<TileWorldLayer> worldMap = new List<TileWorldLayer>();
}
}
