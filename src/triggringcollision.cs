using UnityEngine;

/// <summary>
/// Sits on the "triggringpoint" object. timescale turns true when the level starts, which is when
/// the game controller activates this object.
/// </summary>
public class triggringcollision : MonoBehaviour {
    public bool timescale;

    void Start () {
        timescale = true;
    }
}
