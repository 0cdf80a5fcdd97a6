// Stand-in for the Unity engine, which is not rebuilt here: the plain components that the scripts
// read and write (physics, UI, navigation, particles, terrain) and the mesh types that the
// tile-world combiner joins. Nothing is simulated or drawn; the mesh joining is done for real.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
public class Collider : Component { }

/// <summary>What the player's body hit.</summary>
public class Collision {
    public GameObject gameObject { get; }
    public Collision(GameObject other) { gameObject = other; }
}

public class Rigidbody : Component {
    public bool isKinematic;
}

public struct Particle {
    public Vector3 position;
}
/// <summary>particles hands out a copy; only assigning it back moves them.</summary>
public class ParticleEmitter : Component {
    Particle[] stored = new Particle[0];
    public Particle[] particles { get => (Particle[])stored.Clone(); set => stored = (Particle[])value.Clone(); }
}

public class Terrain : Component {
    public TerrainData terrainData;
    /// <summary>The first terrain on an active object.</summary>
    public static Terrain activeTerrain => (Terrain)FindObjectsOfType(typeof(Terrain)).FirstOrDefault();
}
/// <summary>A square height map; every SetHeights counts as a refresh.</summary>
public class TerrainData : Object {
    readonly float[,] heights = new float[33, 33];
    public int refreshes { get; private set; }
    public float[,] GetHeights(int xBase, int yBase, int width, int height) {
        float[,] block = new float[height, width];
        for (int y = 0; y < height; y++) for (int x = 0; x < width; x++) block[y, x] = heights[yBase + y, xBase + x];
        return block;
    }
    public void SetHeights(int xBase, int yBase, float[,] block) {
        for (int y = 0; y < block.GetLength(0); y++) for (int x = 0; x < block.GetLength(1); x++) heights[yBase + y, xBase + x] = block[y, x];
        refreshes++;
    }
}

public class Material : Object {
    public Material(string name) { this.name = name; }
}

public class Mesh : Object {
    Vector3[] points = new Vector3[0];
    List<int[]> submeshes = new List<int[]> { new int[0] };
    public Vector3[] vertices { get => (Vector3[])points.Clone(); set => points = (Vector3[])value.Clone(); }
    public int vertexCount => points.Length;
    /// <summary>Setting it makes one submesh.</summary>
    public int[] triangles { get => submeshes.SelectMany(s => s).ToArray(); set => submeshes = new List<int[]> { (int[])value.Clone() }; }
    public int subMeshCount => submeshes.Count;
    public int[] GetTriangles(int submesh) => (int[])submeshes[submesh].Clone();

    /// <summary>Joins the meshes, each moved by its matrix: into one submesh, or one submesh each.</summary>
    public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true) {
        List<Vector3> joined = new List<Vector3>();
        List<int[]> parts = new List<int[]>();
        foreach (CombineInstance instance in combine) {
            int offset = joined.Count;
            joined.AddRange(instance.mesh.points.Select(instance.transform.MultiplyPoint3x4));
            parts.Add(instance.mesh.submeshes[instance.subMeshIndex].Select(i => i + offset).ToArray());
        }
        points = joined.ToArray();
        submeshes = mergeSubMeshes ? new List<int[]> { parts.SelectMany(p => p).ToArray() } : parts;
    }
}
public struct CombineInstance {
    public Mesh mesh;
    public int subMeshIndex;
    public Matrix4x4 transform;
}
public class MeshFilter : Component {
    public Mesh sharedMesh;
}
public class MeshRenderer : Component {
    public Material[] sharedMaterials = new Material[0];
    public Material sharedMaterial { get => sharedMaterials.FirstOrDefault(); set => sharedMaterials = new[] { value }; }
}
public class MeshCollider : Collider {
    public Mesh sharedMesh;
}
}

namespace UnityEngine.UI {
public class Slider : Component {
    public float value;
}
public class Text : Component {
    public string text = "";
}
}

namespace UnityEngine.AI {
/// <summary>Keeps the destination; no path finding.</summary>
public class NavMeshAgent : Component {
    public Vector3 destination;
}
}
