using UnityEngine;

/// <summary>
/// Counts the seconds of the level while it is not paused, and holds the level's star times.
/// </summary>
public class timeManager : MonoBehaviour {
    public float firstStarTime, SecondStarTime, ThirdStarTime;
    public bool pause;
    public float seconds;

    void Update () {
        if (!pause)
        {
            seconds += Time.deltaTime;
        }
    }
}
