/*
 * Builds a tile world from a text map and runs scatterer commands on it, answering with a text
 * report. ParseMap turns the text into layers of one size. The constructor puts a creator and a
 * scatterer on one object, fills the creator from the layers, gives the scatterer two flat
 * placeholder prefabs with per-object settings, and steps one frame. Do calls one scatterer method
 * per command and, for commands that change the world, steps a frame before Report reads the start
 * and end markers, each cluster's placed objects with their tiles, and the meshes left after
 * combining.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TileWorld;
using UnityEngine;

/// <summary>
/// Does the engine's part for the tile world: puts a TileWorldCreator with the given map and a
/// TileWorldObjectScatterer on one object, with blank placeholder prefabs, and runs the calls.
/// </summary>
public class TileWorldHost {
    public TileWorldCreator Creator;
    public TileWorldObjectScatterer Scatterer;

    /// <summary>Rows of '#' (true) and '.' (false), the first row at the top (highest y); a blank line before each next layer.</summary>
    public static List<TileWorldLayer> ParseMap(string text) {
        List<TileWorldLayer> layers = new List<TileWorldLayer>();
        // Carriage returns go first so Windows line ends split too; extra blank lines leave only
        // empty blocks or rows, which are dropped.
        foreach (string block in text.Replace("\r", "").Split("\n\n", StringSplitOptions.RemoveEmptyEntries)) {
            string[] rows = block.Split('\n', StringSplitOptions.RemoveEmptyEntries);
            // Trim leaving nothing means the row holds only '#' and '.'; a trailing space fails
            // here.
            if (rows.Any(r => r.Length != rows[0].Length || r.Trim('#', '.').Length > 0))
                throw new FormatException("each row of a layer must be as long as the first, of '#' and '.' only");
            bool[,] map = new bool[rows[0].Length, rows.Length];
            for (int y = 0; y < rows.Length; y++)
                for (int x = 0; x < rows[0].Length; x++) map[x, rows.Length - 1 - y] = rows[y][x] == '#';
            layers.Add(new TileWorldLayer { map = map });
        }
        // Layers must match layer 0, since the creator takes its size from it; text with no rows
        // gives no layers and fails here too.
        if (layers.Count == 0 || layers.Any(l => l.map.GetLength(0) != layers[0].map.GetLength(0) || l.map.GetLength(1) != layers[0].map.GetLength(1)))
            throw new FormatException("the map needs at least one layer, all layers of one size");
        return layers;
    }

    public TileWorldHost(List<TileWorldLayer> layers) {
        Engine.ClearScene();
        GameObject world = new GameObject("TileWorld");
        Scatterer = world.AddComponent<TileWorldObjectScatterer>();
        // Creator is read from the world object after adding the scatterer, so it must be present
        // there by then.
        Creator = world.GetComponent<TileWorldCreator>();
        Creator.worldName = "World";
        Creator.worldMap = layers;
        // width is the first index (row length, x), height the second (number of rows, y).
        Creator.width = layers[0].map.GetLength(0);
        Creator.height = layers[0].map.GetLength(1);
        Creator.layerCount = layers.Count;
        Creator.clusterSize = 4;
        Creator.invert = true;
        Creator.addCollider = true;
        Creator.createMultiMaterialMesh = true;
        // globalScale keeps the creator's default of 1, which Cell divides by.
        Scatterer.creator = Creator;

        GameObject prefabs = new GameObject("prefabs");
        prefabs.SetActive(false);
        GameObject Prefab(string name) {
            GameObject prefab = new GameObject(name);
            prefab.transform.parent = prefabs.transform;
            Mesh quad = new Mesh { name = "placeholder" };
            // A flat 1 by 1 quad on the xz plane, four vertices and two triangles, so combined
            // meshes grow by 4 vertices per quad.
            quad.vertices = new[] { new Vector3(-0.5f, 0, -0.5f), new Vector3(-0.5f, 0, 0.5f), new Vector3(0.5f, 0, 0.5f), new Vector3(0.5f, 0, -0.5f) };
            quad.triangles = new[] { 0, 1, 2, 0, 2, 3 };
            prefab.AddComponent<MeshFilter>().sharedMesh = quad;
            // Each prefab gets its own material, so the combiner groups rocks and trees into
            // separate meshes or submeshes.
            prefab.AddComponent<MeshRenderer>().sharedMaterial = new Material(name);
            return prefab;
        }
        Scatterer.startPositionGo = Prefab("start");
        Scatterer.endPositionGo = Prefab("end");
        // Rocks on fully surrounded blocks of layer 0, with children; trees on open ground.
        Scatterer.objects = new List<GameObject> { Prefab("rock"), Prefab("tree") };
        // Every list below holds one entry per object, index 0 for the rock and 1 for the tree,
        // kept parallel to objects.
        Scatterer.weights = new List<float> { 0.5f, 0.3f };
        Scatterer.showObjects = new List<bool> { true, true };
        Scatterer.offsets = new List<Vector3> { new Vector3(0.5f, 1, 0.5f), new Vector3(0.5f, 0, 0.5f) };
        Scatterer.placeTileSelect = new List<int> { 0, 1 };
        Scatterer.placeOnLayerSelected = new List<int> { 0, 0 };
        Scatterer.rndRotation = new List<Vector3> { new Vector3(0, 360, 0), new Vector3(0, 360, 0) };
        Scatterer.rndScalingMin = new List<Vector3> { new Vector3(0.8f, 0.8f, 0.8f), new Vector3(0.5f, 1, 0.5f) };
        Scatterer.rndScalingMax = new List<Vector3> { new Vector3(1.2f, 1.2f, 1.2f), new Vector3(1, 2, 1) };
        Scatterer.uniformScaling = new List<bool> { true, false };
        Scatterer.spawnChilds = new List<bool> { true, false };
        Scatterer.spawnRadius = new List<float> { 1, 0 };
        Scatterer.childCount = new List<int> { 2, 0 };
        Scatterer.rndRotationChilds = new List<Vector3> { new Vector3(0, 360, 0), Vector3.zero };
        Scatterer.uniformScalingChilds = new List<bool> { true, true };
        Scatterer.rndScalingChildsMin = new List<Vector3> { new Vector3(0.4f, 0.4f, 0.4f), Vector3.one };
        Scatterer.rndScalingChildsMax = new List<Vector3> { new Vector3(0.6f, 0.6f, 0.6f), Vector3.one };
        Engine.Frame(MissionHost.FrameTime);
    }

    /// <summary>Runs one line and answers with the world's state, or what was wrong.</summary>
    public string Do(string line) {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string usage = "startend START END (0..8) | startend-editor | scatter MERGE MULTI COLLIDER (true/false) | scatter-editor | merge | exists | layers";
        // True only for a word that parses as true, case ignored: "true false TRUE" gives true,
        // false, true.
        bool[] flags = words.Skip(1).Select(w => bool.TryParse(w, out bool b) && b).ToArray();
        // On an empty line FirstOrDefault gives null, which only default matches.
        switch (words.FirstOrDefault()) {
            case "startend" when words.Length == 3 && words.Skip(1).All(w => int.TryParse(w, out int s) && s >= 0 && s <= 8):
                // Numbers 0..8 are cast to the spawnPosition enum for the start and end markers.
                Scatterer.PlaceStartEndObjects((TileWorldObjectScatterer.spawnPosition)int.Parse(words[1]), (TileWorldObjectScatterer.spawnPosition)int.Parse(words[2]));
                break;
            case "startend-editor" when words.Length == 1:
                Scatterer.PlaceStartEndObjectsEditor();
                break;
            case "scatter" when words.Length == 4 && words.Skip(1).All(w => bool.TryParse(w, out _)):
                Scatterer.PlaceRandomObjects(flags[0], flags[1], flags[2]);
                while (Engine.RunsCoroutines(Scatterer)) Engine.Frame(MissionHost.FrameTime);
                break;
            case "scatter-editor" when words.Length == 1:
                // Uses the creator's multi-material and collider settings, both true here.
                Scatterer.PlaceRandomObjectsEditor(false, Creator.createMultiMaterialMesh, Creator.addCollider);
                break;
            case "merge" when words.Length == 1:
                Scatterer.Merge();
                break;
            case "exists" when words.Length == 1:
                // exists and layers answer at once, with no frame and no report.
                return "map exists: " + Scatterer.mapExist();
            case "layers" when words.Length == 1:
                return string.Join(", ", Scatterer.GetLayers());
            default:
                return (words.Length == 0 ? "empty line" : "not understood: " + line) + "\n  " + usage;
        }
        Engine.Frame(MissionHost.FrameTime);
        return Report();
    }

    /// <summary>The tile under a placed object, from its position relative to the world object.</summary>
    public string Cell(GameObject placed) {
        // An object at (3.5, 1, 2.5), world at the origin, scale 1, is in tile (3, 2); Floor puts
        // -0.5 in tile -1. Height is ignored.
        Vector3 local = (placed.transform.position - Scatterer.transform.position) / Creator.globalScale;
        return "(" + Math.Floor(local.x) + ", " + Math.Floor(local.z) + ")";
    }

    static string MeshLine(GameObject holder) {
        Mesh mesh = holder.GetComponent<MeshFilter>().sharedMesh;
        return $"  {holder.name}: mesh of {mesh.vertexCount} vertices, {mesh.subMeshCount} submesh(es){(holder.GetComponent<MeshCollider>() ? ", collider" : "")}";
    }

    /// <summary>The markers' cells, the objects of each cluster with their cells, and the combined meshes.</summary>
    public string Report() {
        StringBuilder text = new StringBuilder("progress " + Scatterer.progress + "\n");
        GameObject markers = Scatterer.containerStartEnd;
        text.AppendLine(markers ? "markers: " + string.Join(", ", Enumerable.Range(0, markers.transform.childCount)
            .Select(i => markers.transform.GetChild(i).gameObject).Select(m => m.name.Replace("(Clone)", "") + " " + Cell(m))) : "markers: none");
        foreach (GameObject cluster in Scatterer.clusters.Where(c => c)) {
            List<GameObject> children = Enumerable.Range(0, cluster.transform.childCount).Select(i => cluster.transform.GetChild(i).gameObject).ToList();
            // Copies made by Instantiate carry "(Clone)"; the combiner's cluster_material children
            // lack it, so they count as combined meshes.
            List<GameObject> placed = children.Where(c => c.name.EndsWith("(Clone)")).ToList();
            // A cluster with no children and no mesh of its own is skipped.
            if (children.Count == 0 && !cluster.GetComponent<MeshFilter>()) continue;
            text.AppendLine($"{cluster.name}: {placed.Count} object(s) " + string.Join(" ", placed.Select(p => p.name.Replace("(Clone)", "") + Cell(p))));
            // The cluster is listed first, for a multi-material mesh on itself, then its combined
            // children; only objects with a MeshFilter are printed.
            foreach (GameObject combined in children.Except(placed).Prepend(cluster).Where(c => c.GetComponent<MeshFilter>())) text.AppendLine(MeshLine(combined));
        }
        return text.ToString().TrimEnd();
    }
}
