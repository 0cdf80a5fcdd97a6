/*
 * Polls every frame whether a rewarded video is available, showing or hiding the button to match,
 * and loads scenes by build index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class demo : MonoBehaviour {

	public GameObject but;

	void Start () {
		
	}

	void Update () {


		if (Telmevel_Ads.instance.IsRewardedVideoAvailable()) {

			but.SetActive (true);
		} else {
		
			but.SetActive(false);
		}

	}

	public void next(int s){

		SceneManager.LoadScene(s);

	}

}
