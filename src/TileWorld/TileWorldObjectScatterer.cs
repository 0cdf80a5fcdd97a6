/*
 * Places a start marker, an end marker and weighted random prefabs over the grid map of the
 * TileWorldCreator on the same GameObject. For the markers, the map is split into a 3x3 grid of
 * sectors. GetSpawnPosition picks a random qualifying cell in one sector, or returns (-1,-1,-1)
 * when none qualifies, and PlaceStartEndObjects then tries the other sectors. For scattering, the
 * map is walked in square clusters for every object entry and layer. Each object that passes its
 * placement rule and weight roll is put under a cluster GameObject, and all clusters are parented
 * under one world container. The coroutine path reports progress, yields once per cluster and can
 * merge cluster meshes; the editor path runs synchronously.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace TileWorld {
/// <summary>
/// GetSpawnPosition and mapExist fetch the creator with GetComponent, so the creator must sit on
/// this same GameObject.
/// </summary>
[RequireComponent(typeof(TileWorldCreator))]
public class TileWorldObjectScatterer : MonoBehaviour {
    /// <summary>
    /// Must already be assigned before PlaceStartEndObjects, the PlaceRandomObjects methods or
    /// Merge run, because they read its fields before any GetComponent refresh happens.
    /// </summary>
    public TileWorldCreator creator;
    /// <summary>
    /// Sector indices 0–8 in spawnPosition order. PlaceStartEndObjects overwrites both with the
    /// sectors it was last given.
    /// </summary>
    public int startPositionSelected;
    public int endPositionSelected = 8;
    /// <summary>
    /// Added in cell units before multiplying by globalScale. The y component alone sets the marker
    /// height, because GetSpawnPosition ignores layers.
    /// </summary>
    public Vector3 startPositionOffset = new Vector3(0.5f,0.5f,0.5f);
    public Vector3 endPositionOffset = new Vector3(0.5f,0.5f,0.5f);
    public GameObject startPositionGo;
    public GameObject endPositionGo;
    /// <summary>
    /// Root object for scattered objects; each scatter run destroys it and builds a new one, then
    /// parents every cluster under it.
    /// </summary>
    public GameObject worlContainerObjects;
    /// <summary>
    /// Destroyed and rebuilt on each PlaceStartEndObjects call, so only the newest pair of markers
    /// exists.
    /// </summary>
    public GameObject containerStartEnd;
    /// <summary>
    /// 0 keeps creator.invert as the local _invert in GetSpawnPosition; any other value negates it,
    /// which flips which cells count as valid neighbours there.
    /// </summary>
    public int placeTileTypeSelect;
    /// <summary>
    /// These lists run in parallel with objects: placement and InstantiateObjects read entry i of
    /// each, so each read list needs at least objects.Count entries.
    /// </summary>
    public List<GameObject> objects = new List<GameObject>();
    public List<float> weights = new List<float>();
    public List<bool> showObjects = new List<bool>();
    public List<Vector3> offsets = new List<Vector3>();
    public List<int> placeTileSelect = new List<int>();
    public List<int> placeOnLayerSelected = new List<int>();
    public List<Vector3> rndRotation = new List<Vector3>();
    public List<Vector3> rndScalingMin = new List<Vector3>();
    public List<Vector3> rndScalingMax = new List<Vector3>();
    public List<bool> uniformScaling = new List<bool>();
    public List<bool> spawnChilds = new List<bool>();
    public List<float> spawnRadius = new List<float>();
    public List<int> childCount = new List<int>();
    public List<Vector3> rndRotationChilds = new List<Vector3>();
    public List<bool> uniformScalingChilds = new List<bool>();
    public List<Vector3> rndScalingChildsMin = new List<Vector3>();
    public List<Vector3> rndScalingChildsMax = new List<Vector3>();
    /// <summary>
    /// Shared across all object entries and layers: cluster k covers the same map region in every
    /// pass, so objects from different entries in that region end up under one cluster.
    /// </summary>
    public List<GameObject> clusters = new List<GameObject>();
    /// <summary>
    /// Sector size in cells, ceil(width/3) and ceil(height/3), recomputed on every GetSpawnPosition
    /// call.
    /// </summary>
    private float _widthT;
    private float _heightT;
    private int _xOffset;
    /// <summary>
    /// Runs from 0 to 100 during the coroutine scatter and is set to exactly 100 when it finishes.
    /// </summary>
    public float progress;
    /// <summary>
    /// Row-major 3x3 sectors. In GetSpawnPosition, the top row maps to the highest map y (world z)
    /// sector and the bottom row to y sector 0.
    /// </summary>
    public enum spawnPosition
    {
        topLeft = 0,
        topCenter = 1,
        topRight = 2,
        middleLeft = 3,
        middleCenter = 4,
        middleRight = 5,
        bottomLeft = 6,
        bottomCenter = 7,
        bottomRight = 8
    }
    public void Awake(){
        progress = 0;
    }
    /// <summary>
    /// Converts the stored integer selections back to enum values; any stored value outside 0–8
    /// becomes topLeft here.
    /// </summary>
    public void PlaceStartEndObjectsEditor(){
        PlaceStartEndObjects(SelectedPositionToEnum(startPositionSelected),SelectedPositionToEnum(endPositionSelected));
    }
    /// <summary>
    /// Each marker is first placed in its chosen sector. If that sector has no qualifying cell, the
    /// method searches the rest of that sector's row, then the other rows, and keeps the first hit.
    /// </summary>
    public void PlaceStartEndObjects(spawnPosition _selectedStartPosition, spawnPosition _selectedEndPosition){
        startPositionSelected = SelectedPositionToInt(_selectedStartPosition);
        endPositionSelected = SelectedPositionToInt(_selectedEndPosition);

        // DestroyImmediate removes the old markers at once, so the new container does not share
        // the scene with them even in edit mode.
        if(containerStartEnd != null){
            DestroyImmediate(containerStartEnd);
        }
        containerStartEnd = new GameObject();
        containerStartEnd.name = creator.worldName +"_StartEnd";
        if(startPositionGo != null){
            // The position is local to the map; the scatterer's own position is added after the
            // search.
            Vector3 _pos = GetSpawnPosition(startPositionSelected,startPositionOffset);
            GameObject start = Instantiate(startPositionGo,_pos,Quaternion.identity) as GameObject;
            // (-1,-1,-1) is the sentinel GetSpawnPosition returns when the sector had no candidate
            // cell.
            if(start.transform.position == new Vector3(-1,-1,-1)){
                int _stepPl = 0;
                Vector3 _r = new Vector3(-1,-1,-1);
                // _stepPl becomes the first sector index of the chosen row: 0 for top, 3 for
                // middle, 6 for bottom.
                if(startPositionSelected < 3){
                    _stepPl = 0;
                }
                else if(startPositionSelected > 2 && startPositionSelected < 6){
                    _stepPl = 3;
                }
                else if(startPositionSelected > 5 && startPositionSelected < 9){
                    _stepPl = 6;
                }
                // Tries the three sectors of the same row left to right and stops at the first one
                // with a candidate. Example: start 4 with no hit tries 3, then 4 again, then 5.
                for(int j = 0; j < 3; j++){
                    int _y = j-_stepPl;
                    if(_y < 3){
                        _r = GetSpawnPosition(j+_stepPl, startPositionOffset);
                        if(_r != new Vector3(-1,-1,-1))
                        {
                            start.transform.position = _r;
                            break;
                        }
                    }
                }
                // Cycles rows 0→3→6→0 until a hit, so from row 0 it tries rows 3, then 6, then 0.
                // The branch conditions on _r stop further rows once one has succeeded.
                if(_r == new Vector3(-1,-1,-1)){
                    for (int i = 0; i < 3; i++)
                    {
                        if(_stepPl == 0 && _r == new Vector3(-1,-1,-1)){
                            _stepPl = 3;
                            for(int j = 0; j < 3; j++){
                                int _y = j-_stepPl;
                                if(_y < 3){
                                    _r = GetSpawnPosition(j+_stepPl, startPositionOffset);
                                    if(_r != new Vector3(-1,-1,-1))
                                    {
                                        start.transform.position = _r;
                                        break;
                                    }
                                }
                            }
                        }
                        else if(_stepPl == 3 && _r == new Vector3(-1,-1,-1)){
                            _stepPl = 6;
                            for(int j = 0; j < 3; j++){
                                int _y = j-_stepPl;
                                if(_y < 3){
                                    _r = GetSpawnPosition(j+_stepPl, startPositionOffset);
                                    if(_r != new Vector3(-1,-1,-1))
                                    {
                                        start.transform.position = _r;
                                        break;
                                    }
                                }
                            }
                        }
                        else if(_stepPl == 6 && _r == new Vector3(-1,-1,-1)){
                            _stepPl = 0;
                            for(int j = 0; j < 3; j++){
                                int _y = j-_stepPl;
                                if(_y < 3){
                                    _r = GetSpawnPosition(j+_stepPl, startPositionOffset);
                                    if(_r != new Vector3(-1,-1,-1))
                                    {
                                        start.transform.position = _r;
                                        break;
                                    }
                                }
                            }
                        }

                    }
                }
            }
            // Shifts from map-local to world space. A marker with no hit anywhere stays at
            // (-1,-1,-1) plus this offset.
            start.transform.position += this.transform.position;
            start.gameObject.transform.parent = containerStartEnd.transform;
        }
        if(endPositionGo != null){
            Vector3 _pos = GetSpawnPosition(endPositionSelected,endPositionOffset);
            GameObject end = Instantiate(endPositionGo,_pos,Quaternion.identity) as GameObject;
            // The end marker uses the same sentinel check and same-row search as the start marker.
            if(end.transform.position == new Vector3(-1,-1,-1)){
                int _stepPl = 0;
                Vector3 _r = new Vector3(-1,-1,-1);
                if(endPositionSelected < 3){
                    _stepPl = 0;
                }
                else if(endPositionSelected > 2 && endPositionSelected < 6){
                    _stepPl = 3;
                }
                else if(endPositionSelected > 5 && endPositionSelected < 9){
                    _stepPl = 6;
                }
                for(int j = 0; j < 3; j++){
                    int _y = j-_stepPl;
                    if(_y < 3){
                        _r = GetSpawnPosition(j+_stepPl, endPositionOffset);
                        if(_r != new Vector3(-1,-1,-1))
                        {
                            end.transform.position = _r;
                            break;
                        }
                    }
                }
                // The end marker cycles rows in the opposite order, 0→6→3→0. With the default end
                // 8 the rows are tried bottom (6–8), middle (3–5), then top (0–2), while a start
                // in row 0 goes top, middle, bottom.
                if(_r == new Vector3(-1,-1,-1)){
                    for (int i = 0; i < 3; i++)
                    {
                        if(_stepPl == 0 && _r == new Vector3(-1,-1,-1)){
                            _stepPl = 6;
                            for(int j = 0; j < 3; j++){

                                int _y = j-_stepPl;
                                if(_y < 3){
                                    _r = GetSpawnPosition(j+_stepPl, endPositionOffset);
                                    if(_r != new Vector3(-1,-1,-1))
                                    {
                                        end.transform.position = _r;
                                        break;
                                    }
                                }
                            }
                        }
                        else if(_stepPl == 3 && _r == new Vector3(-1,-1,-1)){
                            _stepPl = 0;
                            for(int j = 0; j < 3; j++){
                                int _y = j-_stepPl;
                                if(_y < 3){
                                    _r = GetSpawnPosition(j+_stepPl, endPositionOffset);
                                    if(_r != new Vector3(-1,-1,-1))
                                    {
                                        end.transform.position = _r;
                                        break;
                                    }
                                }
                            }
                        }
                        else if(_stepPl == 6 && _r == new Vector3(-1,-1,-1)){
                            _stepPl = 3;
                            for(int j = 0; j < 3; j++){
                                int _y = j-_stepPl;
                                if(_y < 3){
                                    _r = GetSpawnPosition(j+_stepPl, endPositionOffset);
                                    if(_r != new Vector3(-1,-1,-1))
                                    {
                                        end.transform.position = _r;
                                        break;
                                    }
                                }
                            }
                        }

                    }
                }
            }
            // Shifts the end marker from map-local to world space, as with the start marker.
            end.transform.position += this.transform.position;
            end.gameObject.transform.parent = containerStartEnd.transform;
        }
    }

    /// <summary>
    /// Copies one sector of layer 0 into _innerTerrain and collects cells whose diagonal-neighbour
    /// count is at least 4. It returns one of those cells at random, scaled to world units, or
    /// (-1,-1,-1) when there is none.
    /// </summary>
    private Vector3 GetSpawnPosition(int _selectedPosition, Vector3 _posOffset){
        bool _invert = false;

        // _invert is read from the creator before the GetComponent refresh below, so creator must
        // be non-null on entry.
        if(placeTileTypeSelect == 0){
            _invert = creator.invert;
        }
        else{
            _invert = !creator.invert;
        }
        creator = GetComponent<TileWorldCreator>();
        // Example: width 20 gives ceil(6.67) = 7, so the x sectors start at 0, 7 and 14. The last
        // sector would reach column 20, so the bounds check below skips that column.
        _widthT = Mathf.Ceil(creator.width/3f);
        _heightT = Mathf.Ceil(creator.height/3f);
        int _countInverts = 0;
        _xOffset = 0;
        int _yOffset = 0;
        // Turns the sector index into sector column (_xOffset) and sector row (_yOffset). Top
        // sectors use row 2, the highest map y. Example: 5 (middleRight) gives column 2, row 1, so
        // x 14–20 and y 7–13 for a 20x20 map.
        switch (_selectedPosition)
        {
            case 0:
                _xOffset = 0;
                _yOffset = 2;
            break;
            case 1:
                _xOffset = 1;
                _yOffset = 2;
            break;
            case 2:
                _xOffset = 2;
                _yOffset = 2;
            break;
            case 3:
                _xOffset = 0;
                _yOffset = 1;
            break;
            case 4:
                _xOffset = 1;
                _yOffset = 1;
            break;
            case 5:
                _xOffset = 2;
                _yOffset = 1;
            break;
            case 6:
                _xOffset = 0;
                _yOffset = 0;
            break;
            case 7:
                _xOffset = 1;
                _yOffset = 0;
            break;
            case 8:
                _xOffset = 2;
                _yOffset = 0;
            break;
        }

        // Cells of a partial edge sector that fall past the map stay false in this copy.
        bool[,] _innerTerrain = new bool[(int)_widthT,(int)_heightT];

        for(int h = 0; h < _heightT; h++){
            for(int w = 0; w < _widthT; w++){
                // Sector-local (w, h) maps to map cell (w + _widthT*_xOffset, h +
                // _heightT*_yOffset).
                if((w + (int)_widthT*_xOffset < creator.width) && h + (int)_heightT*_yOffset < creator.height){
                    _innerTerrain[w,h] = creator.worldMap[0].map[w+ (int)_widthT*_xOffset, h+ (int)_heightT*_yOffset];
                    // Counts cells equal to creator.invert in the sector; fewer than 4 such cells
                    // means no candidate is searched at all.
                    if(creator.worldMap[0].map[w+ (int)_widthT*_xOffset, h+ (int)_heightT*_yOffset] == creator.invert){
                        _countInverts++;
                    }
                }
            }
        }
        List<Vector3> _spawnPositions = new List<Vector3>();
        int _innerBlockCount = 0;
        if(_countInverts >= 4){
            for(int h = 0; h < _heightT; h++){
                for(int w = 0; w < _widthT; w++){
                    // Only the first layer's map is used, so marker placement ignores higher
                    // layers.
                    _innerBlockCount = TileWorldNeighbourCounter.CountDiagonalNeighbours(_innerTerrain,w,h,1,false, !_invert);
                    if(_innerBlockCount >= 4){
                        // Map y becomes world z; x and z get the offset and then globalScale, and
                        // the height is the offset alone. Example: cell (16, 9), offset 0.5 and
                        // scale 2 give (33, 1, 19).
                        _spawnPositions.Add(new Vector3(((w + (int)_widthT*_xOffset) + _posOffset.x)*creator.globalScale, (_posOffset.y)*creator.globalScale, ((h + (int)_heightT*_yOffset) +_posOffset.z)*creator.globalScale));
                    }
                }
            }
        }
        Vector3 _selectedSpawn = new Vector3(-1,-1,-1);
        if(_spawnPositions.Count > 0){
            // A new random pick on each call, so repeated placement can move a marker within the
            // same candidate set.
            _selectedSpawn = _spawnPositions[UnityEngine.Random.Range(0, _spawnPositions.Count)];
        }
        return _selectedSpawn;
    }
    /// <summary>
    /// StartCoroutine needs an active MonoBehaviour, so this path only runs while the component is
    /// enabled and running; PlaceRandomObjectsEditor is the synchronous variant.
    /// </summary>
    public void PlaceRandomObjects(bool _merge, bool _multiMaterialMesh, bool _addCollider){
        progress = 0;
        StartCoroutine(PlaceRandomObjectsIE(_merge, _multiMaterialMesh, _addCollider));
    }
    /// <summary>
    /// Per object entry and per layer, walks every cluster region cell by cell, rolls each cell
    /// against the entry's weight and instantiates matching objects into that cluster. It yields
    /// one frame per cluster and optionally merges the clusters at the end.
    /// </summary>
    public IEnumerator PlaceRandomObjectsIE(bool _merge, bool _multiMaterialMesh, bool _addCollider){
        bool _invert = false;
        if(worlContainerObjects != null){
            DestroyImmediate(worlContainerObjects);
        }
        worlContainerObjects = new GameObject();
        worlContainerObjects.name = creator.worldName +"_Objects";
        // Destroy is deferred to the end of the frame, so the old clusters still exist while the
        // new list is being filled.
        for(int i = 0; i < clusters.Count; i++){
            Destroy(clusters[i]);
        }
        clusters = new List<GameObject>();
        for(int i = 0; i < objects.Count; i++){
            // placeTileSelect 0 selects the block rule (full neighbourhood on the chosen layer);
            // any other value selects the open-ground rule on layer 0.
            if(placeTileSelect[i] == 0){
                _invert = true;
            }
            else{
                _invert = false;
            }
            for(int l = 0; l < creator.layerCount; l++){
                float _clusterSize = creator.clusterSize;
                // width/(width/clusterSize) reduces to clusterSize, so xSize and ySize are the
                // cluster edge in cells, floored to an int.
                float xSizeF= Mathf.Floor(creator.width/(creator.width/_clusterSize));
                float ySizeF= Mathf.Floor(creator.height/(creator.height/_clusterSize));
                int xSize = (int)xSizeF;
                int ySize = (int)ySizeF;
                int xStep = 0;
                int yStep = 0;
                int index = 0;
                GameObject _container = null;
                // Progress per cluster iteration. For example, a 3x3 grid of clusters with 2
                // objects on 1 layer gives 100/9/2/1, about 5.56 per step.
                float _progressStep = 100/(Mathf.Ceil(creator.width/_clusterSize)*Mathf.Ceil(creator.height/_clusterSize))/objects.Count/creator.layerCount;
                // Cluster count is ceil(width/c) * ceil(height/c); for example, 20x20 with c = 6
                // gives 4*4 = 16 clusters, and the last column and row extend past the map.
                for (int k = 0; k < Mathf.Ceil(creator.width/_clusterSize)*Mathf.Ceil(creator.height/_clusterSize); k++)
                {
                    // Clusters are only created until the full count exists, which happens in the
                    // first object/layer pass; later passes reuse clusters[k] by index.
                    if(clusters.Count == Mathf.Ceil(creator.width/_clusterSize)*Mathf.Ceil(creator.height/_clusterSize)){
                    }
                    else{
                        _container= new GameObject();
                        _container.name = "cluster_"+ k;
                        clusters.Add(_container);
                    }
                    // Cluster k covers x from xSize*xStep up to but not including xSize*(xStep+1),
                    // and likewise for y with yStep.
                    for(int y = 0 + ySize*yStep; y < ySize+ySize*yStep; y++){
                        for(int x = 0 + xSize*xStep; x < xSize+xSize*xStep; x++){
                            // The weight acts as a per-cell probability: with weight 0.25, about a
                            // quarter of the eligible cells receive the object, and a weight of 0
                            // places nothing.
                            float _r = UnityEngine.Random.Range(0.0f,1.0f);
                            int _innerBlockCount = TileWorldNeighbourCounter.CountInnerTerrainBlocks(creator.worldMap[l].map, x, y, 1, creator.invert);
                            if(_invert && y < creator.height &&  y >= 0 && x < creator.width && x >= 0){
                                // Block rule: objects are placed only on the layer chosen for this
                                // entry.
                                if(l == placeOnLayerSelected[i]){
                                    // On the top layer, all 8 neighbours must count as inner
                                    // blocks. On lower layers, the same cell on the layer above
                                    // must also differ from creator.invert.
                                    if(l == (creator.layerCount-1)){
                                        if(_innerBlockCount == 8 && weights[i] > _r && objects[i] != null){
                                            InstantiateObjects(x,y, i, l, clusters[k],_invert);
                                        }
                                    }
                                    else{
                                        if(_innerBlockCount == 8 && creator.worldMap[l+1].map[x,y] != creator.invert && weights[i] > _r && objects[i] != null){
                                            InstantiateObjects(x,y, i, l, clusters[k],_invert);
                                        }

                                    }
                                }
                            }
                            else{
                                // Open-ground rule: only on layer 0 and only with no counted
                                // neighbours, so passes over the other layers add nothing for this
                                // entry.
                                if(y < creator.height && y >= 0 && x < creator.width && x >=0 && l == 0 && _innerBlockCount == 0 && creator.worldMap[0].map[x,y] == (!creator.invert) && weights[i] > _r && objects[i] != null){
                                    InstantiateObjects(x,y, i, 0, clusters[k],_invert);
                                }
                            }
                            
                        }
                    }
                    // Wraps to the next cluster row once index reaches width/c - 1. Example: width
                    // 20, c 6 gives 2.33, so index 0–3 covers four clusters per row; width 18
                    // gives 2, so three clusters per row.
                    if(index >= (creator.width/_clusterSize) -1){
                        yStep++;
                        xStep = 0;
                        index = 0;
                    }
                    else{
                        xStep++;
                        index++;
                    }
                    // Re-parenting an existing cluster on later passes is harmless; the first pass
                    // is what moves each new cluster under the world container.
                    clusters[k].transform.parent = worlContainerObjects.transform;
                    progress += _progressStep;
                    // One frame per cluster keeps long scatters from stalling a single frame and
                    // lets observers read progress between steps.
                    yield return null;    
                }
            }

        }
        // Merging happens only after every entry and layer has filled the clusters, so each
        // cluster is combined once with all of its objects.
        if(_merge){
            for(int i= 0; i < clusters.Count; i++){
                TileWorldCombiner.CombineMesh(clusters[i], _addCollider);
                if(_multiMaterialMesh){
                    // Waits a frame before the multi-material combine of each cluster, so clusters
                    // are processed one per frame in that mode.
                    yield return new WaitForEndOfFrame();
                    TileWorldCombiner.CombineMulitMaterialMesh(clusters[i], _addCollider);
                }
            }
        }
        progress = 100;
    }
    /// <summary>
    /// Same traversal and placement rules as PlaceRandomObjectsIE, but it runs in a single call
    /// with no progress updates and no yielding.
    /// </summary>
    public void PlaceRandomObjectsEditor(bool _merge, bool _multiMaterialMesh, bool _addCollider){
        // Returns early when the creator has no map layers, since every placement test indexes
        // creator.worldMap.
        if(creator.worldMap.Count < 1){
            return;
        }
        bool _invert = false;
        if(worlContainerObjects != null){
            DestroyImmediate(worlContainerObjects);
        }
        worlContainerObjects = new GameObject();
        worlContainerObjects.name = creator.worldName +"_Objects";
        for(int i = 0; i < clusters.Count; i++){
            // DestroyImmediate is needed here because outside play mode a deferred Destroy does
            // not take effect.
            DestroyImmediate(clusters[i]);
        }
        clusters = new List<GameObject>();
        for(int i = 0; i < objects.Count; i++){
            if(placeTileSelect[i] == 0){
                _invert = true;
            }
            else{
                _invert = false;
            }
            for(int l = 0; l < creator.layerCount; l++){
                float _clusterSize = creator.clusterSize;
                float xSizeF= Mathf.Floor(creator.width/(creator.width/_clusterSize));
                float ySizeF= Mathf.Floor(creator.height/(creator.height/_clusterSize));
                int xSize = (int)xSizeF;
                int ySize = (int)ySizeF;
                int xStep = 0;
                int yStep = 0;
                int index = 0;
                GameObject _container = null;
                for (int k = 0; k < Mathf.Ceil(creator.width/_clusterSize)*Mathf.Ceil(creator.height/_clusterSize); k++)
                {
                    if(clusters.Count == Mathf.Ceil(creator.width/_clusterSize)*Mathf.Ceil(creator.height/_clusterSize)){
                    }
                    else{
                        _container= new GameObject();
                        _container.name = "cluster_"+ k;
                        clusters.Add(_container);
                    }
                    for(int y = 0 + ySize*yStep; y < ySize+ySize*yStep; y++){
                        for(int x = 0 + xSize*xStep; x < xSize+xSize*xStep; x++){
                            float _r = UnityEngine.Random.Range(0.0f,1.0f);
                            int _innerBlockCount = TileWorldNeighbourCounter.CountInnerTerrainBlocks(creator.worldMap[l].map, x, y, 1, creator.invert);
                            if(_invert && y < creator.height &&  y >= 0 && x < creator.width && x >= 0){
                                if(l == placeOnLayerSelected[i]){
                                    if(l == (creator.layerCount-1)){
                                        if(_innerBlockCount == 8 && weights[i] > _r && objects[i] != null){
                                            InstantiateObjects(x,y, i, l, clusters[k],_invert);
                                        }
                                    }
                                    else{
                                        if(_innerBlockCount == 8 && creator.worldMap[l+1].map[x,y] != creator.invert && weights[i] >= _r && objects[i] != null){
                                            InstantiateObjects(x,y, i, l, clusters[k],_invert);
                                        }

                                    }
                                }
                            }
                            else{
                                if(y < creator.height && y >= 0 && x < creator.width && x >=0 && l == 0 && _innerBlockCount == 0 && creator.worldMap[0].map[x,y] == (!creator.invert) && weights[i] > _r  && objects[i] != null){
                                    InstantiateObjects(x,y, i, 0, clusters[k],_invert);
                                }
                            }
                        }
                    }
                    if(index >= (creator.width/_clusterSize) -1){
                        yStep++;
                        xStep = 0;
                        index = 0;
                    }
                    else{
                        xStep++;
                        index++;
                    }
                    clusters[k].transform.parent = worlContainerObjects.transform;
                }
            }
        }
    }
    /// <summary>
    /// Builds one instance of entry i at map cell (x, y) on the given layer, with random rotation
    /// and scale. It puts the instance under the cluster, then lets SpawnChilds scatter extra
    /// copies around it.
    /// </summary>
    private void InstantiateObjects(int x, int y, int i, int _layer, GameObject _container, bool _invert){
        float _scaleX = UnityEngine.Random.Range(rndScalingMin[i].x, rndScalingMax[i].x);
        float _scaleY = UnityEngine.Random.Range(rndScalingMin[i].y, rndScalingMax[i].y);
        float _scaleZ = UnityEngine.Random.Range(rndScalingMin[i].z, rndScalingMax[i].z);
        // Each axis rotates by a random angle between 0 and that axis's rndRotation value in
        // degrees, so (0, 360, 0) gives any yaw with no tilt.
        float _rotationX = UnityEngine.Random.Range(0f, rndRotation[i].x);
        float _rotationY = UnityEngine.Random.Range(0f, rndRotation[i].y);
        float _rotationZ = UnityEngine.Random.Range(0f, rndRotation[i].z);
        Quaternion _random = Quaternion.Euler(new Vector3(_rotationX,_rotationY,_rotationZ));
        // Layer index sets the height. Example: x 3, y 5, layer 1, offset (0.5, 0, 0.5) and
        // globalScale 2 give local (7, 2, 11).
        Vector3 _spawnPos = new Vector3((x+offsets[i].x)*creator.globalScale, (offsets[i].y+_layer)*creator.globalScale, (y+offsets[i].z)*creator.globalScale);
        GameObject _go = Instantiate(objects[i].gameObject, _spawnPos, _random) as GameObject;
        _go.transform.parent = _container.transform;
        // The map-local position is shifted by the scatterer's world position after parenting.
        _go.transform.position = new Vector3(this.transform.position.x +  _go.transform.position.x, this.transform.position.y +_go.transform.position.y, this.transform.position.z + _go.transform.position.z);
        
        // Uniform scaling reuses the x roll on all three axes. The scale replaces the prefab's own
        // localScale rather than multiplying it.
        if(uniformScaling[i]){
            _go.transform.localScale = new Vector3(_scaleX*creator.globalScale, _scaleX*creator.globalScale, _scaleX*creator.globalScale);
        }
        else{
            _go.transform.localScale = new Vector3(_scaleX*creator.globalScale, _scaleY*creator.globalScale, _scaleZ*creator.globalScale);
        }
        
        // Passes the map-local position, before the world shift, so children are measured from the
        // same origin.
        SpawnChilds(x,y,_spawnPos,i,_layer,_invert, _container);
    }
    /// <summary>
    /// Scatters up to childCount copies of the same prefab around a placed object. Copies that land
    /// off the map or on a cell that the parent's rule would not allow (8 solid neighbours on blocks;
    /// no block around or under it on open ground) are destroyed.
    /// </summary>
    private void SpawnChilds(int _x, int _y, Vector3 _pos, int _index, int _layer, bool _invert, GameObject _container){
        if(spawnChilds[_index]){
            for(int i = 0; i < childCount[_index]; i++){
            float _rotationX = UnityEngine.Random.Range(0f, rndRotationChilds[_index].x);
            float _rotationY = UnityEngine.Random.Range(0f, rndRotationChilds[_index].y);
            float _rotationZ = UnityEngine.Random.Range(0f, rndRotationChilds[_index].z);
            float _scaleX = UnityEngine.Random.Range(rndScalingChildsMin[_index].x, rndScalingChildsMax[_index].x);
            float _scaleY = UnityEngine.Random.Range(rndScalingChildsMin[_index].y, rndScalingChildsMax[_index].y);
            float _scaleZ = UnityEngine.Random.Range(rndScalingChildsMin[_index].z, rndScalingChildsMax[_index].z);
            Quaternion _random = Quaternion.Euler(new Vector3(_rotationX,_rotationY,_rotationZ));
            // Children use the parent's prefab entry and scatter inside a sphere of spawnRadius
            // world units around the parent's map-local position.
            GameObject c = Instantiate(objects[_index].gameObject, UnityEngine.Random.insideUnitSphere * spawnRadius[_index] + _pos, _random) as GameObject;
            // Child height is forced to the parent's height, so the sphere only spreads copies
            // across x and z.
            c.transform.position = new Vector3(this.transform.position.x + c.transform.position.x, this.transform.position.y + _pos.y, this.transform.position.z + c.transform.position.z);
            if(uniformScalingChilds[_index]){
                // Unlike the parent, child scale multiplies the prefab's existing localScale.
                c.transform.localScale = new Vector3(c.transform.localScale.x*_scaleX*creator.globalScale, c.transform.localScale.y*_scaleX*creator.globalScale, c.transform.localScale.z *_scaleX *creator.globalScale);
            }
            else{
            c.transform.localScale = new Vector3(c.transform.localScale.x*_scaleX*creator.globalScale, c.transform.localScale.y*_scaleY*creator.globalScale, c.transform.localScale.z *_scaleZ *creator.globalScale);
            }
            // Maps the child back to a map cell. Example: globalScale 2 and local x 8.6 give
            // ceil(7.6) = 8, then 8/2 = 4, so column 4.
            float w = Mathf.Ceil(c.transform.position.x - this.transform.position.x - 1)/creator.globalScale;
            float h = Mathf.Ceil(c.transform.position.z - this.transform.position.z - 1)/creator.globalScale;
            if(w < creator.width && h < creator.height && w >=0 && h >=0){
                int _innerBlockCounts = TileWorldNeighbourCounter.CountInnerTerrainBlocks(creator.worldMap[_layer].map, (int)w, (int)h, 1, creator.invert);
                // The conditional operator binds more loosely than ||. Block children need all 8
                // neighbours; ground children are destroyed if any neighbour counts or their own
                // cell equals creator.invert.
                if(_invert ? _innerBlockCounts < 8 : _innerBlockCounts > 0 || creator.worldMap[_layer].map[(int)w,(int)h] == creator.invert){
                    DestroyImmediate(c.gameObject);
                }else{
                    c.transform.parent = _container.transform;
                }
            }
            else{
                DestroyImmediate(c.gameObject);
            }
            
            }
        }
    }
    /// <summary>
    /// True only when the creator has at least one layer and layer 0's map array exists; it fetches
    /// the creator first if none is assigned.
    /// </summary>
    public bool mapExist(){
        if(creator == null){
            creator = GetComponent<TileWorldCreator>();
        }
        bool _mapExist = false;
        if(creator.worldMap.Count < 1){
            _mapExist = false;
        }
        else if(creator.worldMap[0].map != null){
            _mapExist = true;
        }
        else{
            _mapExist = false;
        }
        return _mapExist;
    }
    // combines all objects to one mesh using clusters to avoid large vertex count problems and batches
    public void Merge(){
        for(int i= 0; i < clusters.Count; i++){
            TileWorldCombiner.CombineMesh(clusters[i], creator.addCollider);
            // Unlike the coroutine merge, the multi-material combine runs in the same frame as the
            // plain combine, using the creator's own flags.
            if(creator.createMultiMaterialMesh){
            TileWorldCombiner.CombineMulitMaterialMesh(clusters[i], creator.addCollider);
            }
        }
    }
    /// <summary>
    /// Maps each enum member to its declared number; a value outside the enum yields 0.
    /// </summary>
    private int SelectedPositionToInt(spawnPosition _selectedPosition){
        int _value = 0;
        switch (_selectedPosition)
        {
            case spawnPosition.topLeft:
                _value = 0;
            break;
            case spawnPosition.topCenter:
                _value = 1;
            break;
            case spawnPosition.topRight:
                _value = 2;
            break;
            case spawnPosition.middleLeft:
                _value = 3;
            break;
            case spawnPosition.middleCenter:
                _value = 4;
            break;
            case spawnPosition.middleRight:
                _value = 5;
            break;
            case spawnPosition.bottomLeft:
                _value = 6;
            break;
            case spawnPosition.bottomCenter:
                _value = 7;
            break;
            case spawnPosition.bottomRight:
                _value = 8;
            break;
        }
        return _value;
    }
    /// <summary>
    /// Maps 0–8 to the matching member; any other number falls back to topLeft.
    /// </summary>
    private spawnPosition SelectedPositionToEnum(int _selectedPosition){
        spawnPosition _value = spawnPosition.topLeft;
        switch (_selectedPosition)
        {
            case 0:
                _value = spawnPosition.topLeft;
            break;
            case 1:
                _value = spawnPosition.topCenter;
            break;
            case 2:
                _value = spawnPosition.topRight;
            break;
            case 3:
                _value = spawnPosition.middleLeft;
            break;
            case 4:
                _value = spawnPosition.middleCenter;
            break;
            case 5:
                _value = spawnPosition.middleRight;
            break;
            case 6:
                _value = spawnPosition.bottomLeft;
            break;
            case 7:
                _value = spawnPosition.bottomCenter;
            break;
            case 8:
                _value = spawnPosition.bottomRight;
            break;
        }
        return _value;
    }
    /// <summary>
    /// Array index i holds the label for layer i, numbered from 1; for example, layerCount 3 gives
    /// "layer: 1" to "layer: 3".
    /// </summary>
    public string[] GetLayers(){
        string[] _layers = new string[creator.layerCount];
        for(int i = 0; i < creator.layerCount; i++){
            _layers[i] = "layer: " + (i+1);
        }
        return _layers;
    }
}
}
