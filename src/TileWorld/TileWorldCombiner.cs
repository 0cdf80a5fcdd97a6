using System.Collections.Generic;
using UnityEngine;
namespace TileWorld {
/// <summary>
/// Joins the meshes of a cluster's objects so that a cluster draws in few batches.
/// </summary>
public static class TileWorldCombiner {
    /// <summary>
    /// Joins the meshes of the objects under the cluster into one mesh per material, each on a new
    /// child of the cluster (positions kept, in the cluster's space), and removes the originals.
    /// </summary>
    public static void CombineMesh(GameObject _cluster, bool _addCollider){
        Dictionary<Material, List<CombineInstance>> _byMaterial = new Dictionary<Material, List<CombineInstance>>();
        List<MeshFilter> _originals = MeshChildren(_cluster);
        foreach(MeshFilter _original in _originals){
            Material _material = _original.GetComponent<MeshRenderer>().sharedMaterial;
            if(!_byMaterial.ContainsKey(_material)){
                _byMaterial[_material] = new List<CombineInstance>();
            }
            _byMaterial[_material].Add(InClusterSpace(_cluster, _original));
        }
        foreach(MeshFilter _original in _originals){
            Object.DestroyImmediate(_original.gameObject);
        }
        foreach(KeyValuePair<Material, List<CombineInstance>> _group in _byMaterial){
            Mesh _mesh = new Mesh();
            _mesh.name = _cluster.name + "_" + _group.Key.name;
            _mesh.CombineMeshes(_group.Value.ToArray());
            GameObject _combined = new GameObject(_mesh.name);
            _combined.transform.parent = _cluster.transform;
            _combined.transform.localPosition = Vector3.zero;
            _combined.transform.localRotation = Quaternion.identity;
            _combined.AddComponent<MeshFilter>().sharedMesh = _mesh;
            _combined.AddComponent<MeshRenderer>().sharedMaterial = _group.Key;
            if(_addCollider){
                _combined.AddComponent<MeshCollider>().sharedMesh = _mesh;
            }
        }
    }
    /// <summary>
    /// Joins the per-material meshes under the cluster into one mesh on the cluster itself, one
    /// submesh per material, and removes them.
    /// </summary>
    public static void CombineMulitMaterialMesh(GameObject _cluster, bool _addCollider){
        List<CombineInstance> _instances = new List<CombineInstance>();
        List<Material> _materials = new List<Material>();
        List<MeshFilter> _parts = MeshChildren(_cluster);
        if(_parts.Count == 0){
            return;
        }
        foreach(MeshFilter _part in _parts){
            _instances.Add(InClusterSpace(_cluster, _part));
            _materials.Add(_part.GetComponent<MeshRenderer>().sharedMaterial);
        }
        Mesh _mesh = new Mesh();
        _mesh.name = _cluster.name;
        _mesh.CombineMeshes(_instances.ToArray(), false);
        _cluster.AddComponent<MeshFilter>().sharedMesh = _mesh;
        _cluster.AddComponent<MeshRenderer>().sharedMaterials = _materials.ToArray();
        if(_addCollider){
            _cluster.AddComponent<MeshCollider>().sharedMesh = _mesh;
        }
        foreach(MeshFilter _part in _parts){
            Object.DestroyImmediate(_part.gameObject);
        }
    }
    /// <summary>
    /// The mesh filters of the cluster's direct children.
    /// </summary>
    private static List<MeshFilter> MeshChildren(GameObject _cluster){
        List<MeshFilter> _filters = new List<MeshFilter>();
        for(int i = 0; i < _cluster.transform.childCount; i++){
            MeshFilter _filter = _cluster.transform.GetChild(i).GetComponent<MeshFilter>();
            if(_filter != null){
                _filters.Add(_filter);
            }
        }
        return _filters;
    }
    /// <summary>
    /// The filter's mesh with the matrix that moves it into the cluster's space.
    /// </summary>
    private static CombineInstance InClusterSpace(GameObject _cluster, MeshFilter _filter){
        CombineInstance _instance = new CombineInstance();
        _instance.mesh = _filter.sharedMesh;
        _instance.transform = _cluster.transform.worldToLocalMatrix * _filter.transform.localToWorldMatrix;
        return _instance;
    }
}
}
