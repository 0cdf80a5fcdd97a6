/*
 * Keeps the object this component sits on near the scene origin: in LateUpdate, once its
 * horizontal distance from origin exceeds threshold, root transforms not on layer 14 and legacy
 * particles are shifted back by that offset, then the active terrain is optionally refreshed.
 */
using System;
using UnityEngine;

public class WorldRecenter : MonoBehaviour {
    UnityEngine.Object[] objects;
    [HideInInspector]
    public float worldRecenterTime;
    [Tooltip("Re-center objects if player moves further than this distance from scene origin (prevents floating point imprecision and model jitter in large scenes, but currently incompatible with navmesh and static objects).")]
    public float threshold = 700;
    [Tooltip("Refresh terrain to update tree colliders (can cause momentary hiccup on large terrains).")]
    public bool refreshTerrain = true;
	
	void LateUpdate () {
        Vector3 worldPos = gameObject.transform.position;
        // Height is ignored, so only x and z are measured and shifted; at (600, 900, 400) the flat
        // magnitude is about 721, past the default 700.
        worldPos.y = 0;
        if(worldPos.magnitude > threshold) {
            worldRecenterTime = Time.time;
            if(worldRecenterTime + 0.2f*Time.timeScale > Time.time) {
                objects = FindObjectsOfType(typeof(Transform));
                foreach(Transform trans in objects) {
                    // Only parentless transforms move, because children follow their parents and
                    // would otherwise be shifted twice.
                    if(trans.parent == null && trans.gameObject.layer != 14) {
                        trans.position -= worldPos;
                    }
                }
                objects = FindObjectsOfType(typeof(ParticleEmitter));
                foreach(ParticleEmitter emitter in objects) {
                    Particle[] parts = emitter.particles;
                    for(int i = 0; i < parts.Length; i++) {
                        parts[i].position -= worldPos;
                    }
                    // The shifted array is assigned back so the emitter takes the new particle
                    // positions.
                    emitter.particles = parts;
                }
                if(refreshTerrain) {
                    if(Terrain.activeTerrain) {
                        TerrainData ter = Terrain.activeTerrain.terrainData;
                        // Writing heights back is the refresh step that the refreshTerrain option
                        // enables; the region read and written here is zero by zero.
                        float[, ] heights = ter.GetHeights(0, 0, 0, 0);
                        ter.SetHeights(0, 0, heights);
                    }
                }
            }
        }
	}
}
