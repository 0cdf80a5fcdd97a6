/*
 * Tests for the tile world, run through the host's command strings and the scatterer's public
 * fields. Each fact seeds Random, parses a text map into a host, runs commands such as "startend",
 * "scatter" or "merge", and then checks the cells where the placed objects landed. The helpers map
 * each object's floored x and z position onto the bottom layer's grid and check it against that
 * layer's neighbour counts. Because every world is built with a fixed seed, two hosts with the
 * same seed can be expected to scatter the same objects.
 */
using System.Collections.Generic;
using System.Linq;
using TileWorld;
using UnityEngine;
using Xunit;

/// <summary>The tile world on small maps, through the host's world object.</summary>
public class TileWorldTests {
    // 12x12, '#' is a block (the host sets invert), the first row at the top: a block in the top
    // third, and one at the bottom left whose inside reaches the middle cluster beside open ground.
    const string Map =
        "............\n" + ".########...\n" + ".########...\n" + ".########...\n" + "............\n" + "............\n" +
        ".#####......\n" + ".#####......\n" + ".#####......\n" + ".#####......\n" + ".#####......\n" + "............\n";
    // 2x2 blocks in the top-left and bottom-left sectors only.
    static readonly string Markers = "##..........\n##..........\n" + string.Concat(Enumerable.Repeat("............\n", 8)) + "##..........\n##..........\n";

    /// <summary>
    /// Seeds Random before parsing so that placement in each fact repeats from run to run; the two
    /// hosts with seed 7 rely on this to compare their meshes.
    /// </summary>
    static TileWorldHost World(string map = Map, int seed = 1) {
        Random.InitState(seed);
        return new TileWorldHost(TileWorldHost.ParseMap(map));
    }
    /// <summary>
    /// Lists the direct children in transform order, so the first child is the first one added.
    /// </summary>
    static List<GameObject> Children(GameObject parent) =>
        Enumerable.Range(0, parent.transform.childCount).Select(i => parent.transform.GetChild(i).gameObject).ToList();
    /// <summary>
    /// World z is the map's y axis, and flooring turns a position such as (3.7, 0, 5.2) into cell
    /// (3, 5).
    /// </summary>
    static (int x, int y) Cell(GameObject placed) =>
        ((int)Mathf.Floor(placed.transform.position.x), (int)Mathf.Floor(placed.transform.position.z));
    /// <summary>
    /// Index 0 is the bottom layer, the one every placement rule here is checked against.
    /// </summary>
    static bool[,] Layer0(TileWorldHost world) => world.Creator.worldMap[0].map;

    /// <summary>
    /// Runs one marker command and returns the start and end cells, after checking that exactly
    /// those two markers exist and in that order.
    /// </summary>
    static ((int x, int y) start, (int x, int y) end) PlaceMarkers(TileWorldHost world, string line) {
        world.Do(line);
        List<GameObject> markers = Children(world.Scatterer.containerStartEnd);
        Assert.Equal(new[] { "start(Clone)", "end(Clone)" }, markers.Select(m => m.name));
        foreach (GameObject marker in markers)
            Assert.True(TileWorldNeighbourCounter.CountDiagonalNeighbours(Layer0(world), Cell(marker).x, Cell(marker).y, 1, false, false) >= 4);
        return (Cell(markers[0]), Cell(markers[1]));
    }
    /// <summary>
    /// Splits the 12x12 map into a 3x3 grid of 4-cell sectors numbered from the top row. For
    /// example, cell (1, 10) gives (2 - 2) * 3 + 0 = 0, and cell (1, 1) gives (2 - 0) * 3 + 0 = 6.
    /// </summary>
    static int Sector((int x, int y) cell) => (2 - cell.y / 4) * 3 + cell.x / 4;

    [Fact]
    public void StartAndEndMarkersLandOnQualifyingCellsOfTheirSectors() {
        TileWorldHost world = World(Markers);
        PlaceMarkers(world, "startend 0 6");
        GameObject first = world.Scatterer.containerStartEnd;
        // Placing the markers a second time destroys the earlier container; Unity's overloaded ==
        // reports the destroyed object as null.
        var placed = PlaceMarkers(world, "startend 0 6");
        Assert.True(first == null);
        Assert.Equal((0, 6), (Sector(placed.start), Sector(placed.end)));
    }

    [Fact]
    public void MarkersFallBackToTheNextSectorOfTheRowThenToAnotherRow() {
        TileWorldHost world = World(Markers);
        // Sectors 2 and 8 hold no blocks in this map, so the markers move to sectors 0 and 6 in
        // the same rows.
        var sameRow = PlaceMarkers(world, "startend 2 8");
        Assert.Equal((0, 6), (Sector(sameRow.start), Sector(sameRow.end)));
        // The editor command reads its sectors from these fields instead of from arguments. Sector
        // 5's row has no blocks, so the start moves to another row.
        world.Scatterer.startPositionSelected = 5;
        world.Scatterer.endPositionSelected = 3;
        var otherRow = PlaceMarkers(world, "startend-editor");
        Assert.Equal((6, 0), (Sector(otherRow.start), Sector(otherRow.end)));
        // An out-of-range selection is reset to 0.
        world.Scatterer.startPositionSelected = 99;
        world.Do("startend-editor");
        Assert.Equal(0, world.Scatterer.startPositionSelected);
        // On a map with no blocks no cell qualifies, and the markers are parked at (-1, -1, -1).
        TileWorldHost open = World(string.Concat(Enumerable.Repeat("............\n", 12)));
        open.Do("startend 4 4");
        Assert.All(Children(open.Scatterer.containerStartEnd), m => Assert.Equal(new Vector3(-1, -1, -1), m.transform.position));
    }

    [Fact]
    public void ScatterPutsObjectsOnlyWhereTheRulesAllowInClusters() {
        TileWorldHost world = World();
        // Both object kinds get equal weight; index 0 holds the rocks and index 1 the trees, as
        // the later checks show.
        world.Scatterer.weights = new List<float> { 1, 1 };
        world.Do("scatter false false false");
        Assert.Equal(100, world.Scatterer.progress);
        bool[,] map = Layer0(world);
        var rocks = new List<(int, int)>();
        var trees = new List<(int, int)>();
        // Cluster k covers the 4x4 square with its corner at (k % 3 * 4, k / 3 * 4), counting rows
        // from y = 0 upward.
        for (int k = 0; k < world.Scatterer.clusters.Count; k++) {
            foreach (GameObject placed in Children(world.Scatterer.clusters[k])) {
                (int x, int y) = Cell(placed);
                // Rocks may stray one cell beyond their cluster's square, while trees must stay
                // inside it.
                int margin = placed.name == "rock(Clone)" ? 1 : 0;
                Assert.InRange(x, k % 3 * 4 - margin, k % 3 * 4 + 3 + margin);
                Assert.InRange(y, k / 3 * 4 - margin, k / 3 * 4 + 3 + margin);
                (placed.name == "rock(Clone)" ? rocks : trees).Add((x, y));
                Vector3 scale = placed.transform.localScale;
                if (placed.name == "tree(Clone)") Assert.True(scale.x >= 0.5f && scale.x <= 1 && scale.y >= 1 && scale.y <= 2);
                else Assert.True(scale.x == scale.z && (scale.x >= 0.8f && scale.x <= 1.2f || scale.x >= 0.4f && scale.x <= 0.6f));
                Assert.Equal(Vector3.up, placed.transform.rotation * Vector3.up);
            }
        }
        // Cells with all 8 neighbours counted are block interiors, and open cells with none
        // counted are open ground.
        var blockInside = new List<(int, int)>();
        var openGround = new List<(int, int)>();
        for (int x = 0; x < 12; x++) for (int y = 0; y < 12; y++) {
            if (TileWorldNeighbourCounter.CountInnerTerrainBlocks(map, x, y, 1, true) == 8) blockInside.Add((x, y));
            if (!map[x, y] && TileWorldNeighbourCounter.CountInnerTerrainBlocks(map, x, y, 1, true) == 0) openGround.Add((x, y));
        }
        // The set of rock cells equals the set of interior cells exactly.
        Assert.Equal(blockInside.OrderBy(c => c), rocks.Distinct().OrderBy(c => c));
        // There are more rocks than interior cells, so at least one cell holds more than one rock.
        Assert.True(rocks.Count > blockInside.Count);
        // Each open-ground cell gets exactly one tree and no other cell gets one.
        Assert.Equal(openGround.OrderBy(c => c), trees.OrderBy(c => c));
        TileWorldHost grove = World();
        grove.Scatterer.weights = new List<float> { 0, 1 };
        // Each tree also spawns two children within radius 1.
        grove.Scatterer.spawnChilds[1] = true;
        grove.Scatterer.childCount[1] = 2;
        grove.Scatterer.spawnRadius[1] = 1;
        grove.Do("scatter-editor");
        List<(int, int)> grown = grove.Scatterer.clusters.SelectMany(Children).Select(Cell).ToList();
        // The children add to the count but land only on open-ground cells, as the Distinct
        // comparison shows.
        Assert.True(grown.Count > openGround.Count);
        Assert.Equal(openGround.OrderBy(c => c), grown.Distinct().OrderBy(c => c));
    }

    [Fact]
    public void ScatterHonoursTheLayerAboveWeightsAndChildren() {
        // The second layer has blocks above three cells of the lower map.
        string empty = "............\n", upper = empty + empty + "....##......\n" + string.Concat(Enumerable.Repeat(empty, 5)) + "...#........\n" + empty + empty + empty;
        TileWorldHost world = World(Map + "\n" + upper, 3);
        // A weight of 0.5 applied to rocks alone gives a random count, which is checked against a
        // wide range around the eligible cells.
        world.Scatterer.weights = new List<float> { 0.5f, 0 };
        world.Scatterer.spawnChilds[0] = false;
        world.Do("scatter-editor");
        bool[,] map = Layer0(world), above = world.Creator.worldMap[1].map;
        List<GameObject> rocks = world.Scatterer.clusters.SelectMany(Children).ToList();
        int eligible = Enumerable.Range(0, 144).Count(i => TileWorldNeighbourCounter.CountInnerTerrainBlocks(map, i % 12, i / 12, 1, true) == 8 && !above[i % 12, i / 12]);
        Assert.InRange(rocks.Count, eligible / 4, eligible * 3);
        Assert.All(rocks, r => Assert.Equal(8, TileWorldNeighbourCounter.CountInnerTerrainBlocks(map, Cell(r).x, Cell(r).y, 1, true)));
        // Rocks sit at height 1, compared to three decimal places.
        Assert.All(rocks, r => Assert.Equal(1, r.transform.position.y, 3));
        Assert.DoesNotContain(rocks, r => above[Cell(r).x, Cell(r).y]);
        // Calling the method directly starts a coroutine, so frames are stepped until it ends
        // while the highest progress seen is recorded.
        world.Scatterer.PlaceRandomObjects(false, false, false);
        float highest = 0;
        while (Engine.RunsCoroutines(world.Scatterer)) {
            highest = System.Math.Max(highest, world.Scatterer.progress);
            Engine.Frame(0.02f);
        }
        // The upper bound of 100.01 leaves room for floating-point error in the progress value.
        Assert.InRange(highest, 90, 100.01f);
    }

    [Fact]
    public void MergeJoinsEachClustersMeshesKeepingPositions() {
        TileWorldHost world = World();
        world.Scatterer.weights = new List<float> { 1, 1 };
        world.Do("scatter false false false");
        // Cluster 4 is the middle square, cells 4 to 7 on both axes.
        GameObject cluster = world.Scatterer.clusters[4];
        // The children's vertices are collected in world space before merging.
        List<Vector3> corners = Children(cluster).SelectMany(o => o.GetComponent<MeshFilter>().sharedMesh.vertices.Select(o.transform.TransformPoint)).ToList();
        int rocks = Children(cluster).Count(o => o.name == "rock(Clone)");
        world.Do("merge");
        Mesh merged = cluster.GetComponent<MeshFilter>().sharedMesh;
        Assert.Empty(Children(cluster));
        Assert.Equal(2, merged.subMeshCount);
        Assert.Equal(new[] { "rock", "tree" }, cluster.GetComponent<MeshRenderer>().sharedMaterials.Select(m => m.name));
        // Each rock adds 6 indices to submesh 0, which is two triangles.
        Assert.Equal(rocks * 6, merged.GetTriangles(0).Length);
        // The vertices are compared as strings, so the merged mesh must reproduce every
        // world-space corner exactly.
        Assert.Equal(corners.Select(c => c.ToString()).OrderBy(c => c), merged.vertices.Select(v => v.ToString()).OrderBy(v => v));
        // The collider uses the same mesh instance as the filter.
        Assert.Same(merged, cluster.GetComponent<MeshCollider>().sharedMesh);
    }

    [Fact]
    public void MergeGivesTheSameAsTheScatterMergeOption() {
        string Meshes(TileWorldHost w) => string.Join(";", w.Scatterer.clusters.Where(c => c.GetComponent<MeshFilter>())
            .Select(c => c.name + string.Concat(c.GetComponent<MeshFilter>().sharedMesh.vertices.Select(v => v.ToString()))));
        TileWorldHost later = World(seed: 7);
        later.Do("scatter false false false");
        later.Do("merge");
        string merged = Meshes(later);
        TileWorldHost atOnce = World(seed: 7);
        // With the same seed, scattering with all three flags set must give the same cluster
        // meshes as scattering first and merging afterwards.
        atOnce.Do("scatter true true true");
        Assert.NotEmpty(merged);
        Assert.Equal(merged, Meshes(atOnce));
        TileWorldHost single = World();
        // With only the first flag set, the children remain, each with one submesh and no
        // collider.
        single.Do("scatter true false false");
        Assert.All(single.Scatterer.clusters.SelectMany(Children), c => {
            Assert.Equal(1, c.GetComponent<MeshFilter>().sharedMesh.subMeshCount);
            Assert.Null(c.GetComponent<MeshCollider>());
        });
    }

    [Fact]
    public void EditorQueriesTellWhetherAMapExistsAndNameTheLayers() {
        TileWorldHost world = World(Map + "\n" + Map);
        Assert.True(world.Scatterer.mapExist());
        Assert.Equal(new[] { "layer: 1", "layer: 2" }, world.Scatterer.GetLayers());
        // A layer whose map is null counts as no map, and so does an empty layer list.
        world.Creator.worldMap[0].map = null;
        Assert.False(world.Scatterer.mapExist());
        world.Creator.worldMap.Clear();
        Assert.False(world.Scatterer.mapExist());
    }

    [Fact]
    public void NeighbourCountsAtTheMapsEdge() {
        bool[,] full = new bool[3, 3];
        for (int x = 0; x < 3; x++) for (int y = 0; y < 3; y++) full[x, y] = true;
        Assert.Equal(8, TileWorldNeighbourCounter.CountInnerTerrainBlocks(full, 1, 1, 1, true));
        Assert.Equal(3, TileWorldNeighbourCounter.CountInnerTerrainBlocks(full, 0, 0, 1, true));
        // The centre cell may lie off the map; only its 3 neighbours in column 0 are counted.
        Assert.Equal(3, TileWorldNeighbourCounter.CountInnerTerrainBlocks(full, -1, 1, 1, true));
        Assert.Equal(0, TileWorldNeighbourCounter.CountInnerTerrainBlocks(full, 5, 5, 1, true));
        // With the last argument false, none of the all-true cells are counted.
        Assert.Equal(0, TileWorldNeighbourCounter.CountInnerTerrainBlocks(full, 1, 1, 1, false));
        Assert.Equal(3, TileWorldNeighbourCounter.CountDiagonalNeighbours(full, 2, 2, 1, false, true));
        // The corner cell has 3 neighbours on the map, and setting the fourth argument adds its 5
        // off-map cells for a total of 8.
        Assert.Equal(8, TileWorldNeighbourCounter.CountDiagonalNeighbours(full, 2, 2, 1, true, true));
        // Clearing the fifth argument removes the 3 on-map cells and leaves the 5 off-map ones.
        Assert.Equal(5, TileWorldNeighbourCounter.CountDiagonalNeighbours(full, 2, 2, 1, true, false));
        // Radius 2 covers a 5x5 square: 25 cells minus the centre gives 24, including the off-map
        // cells.
        Assert.Equal(24, TileWorldNeighbourCounter.CountDiagonalNeighbours(full, 1, 1, 2, true, true));
    }
}
