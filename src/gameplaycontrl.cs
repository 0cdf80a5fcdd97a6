using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the scene's level and van object lists; it has no behaviour of its own.
/// </summary>
public class gameplaycontrl : MonoBehaviour {
    public GameObject[] levelno;
    public GameObject[] vans;


	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
