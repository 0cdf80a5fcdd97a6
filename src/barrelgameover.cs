/*
 * Ends the run when this object's trigger touches a collider tagged "gameover", "barrelcol",
 * "gameendbarier" or "watercolsionis", but only while the controller's gameoverchk flag is true.
 * It pauses audio, makes the main player's Rigidbody kinematic and clears the controller's four
 * state flags. A coroutine then waits a quarter second before showing the game-over dialog and
 * stopping time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class barrelgameover : MonoBehaviour
{
    private bool gameoverchk;


    void OnTriggerEnter(Collider c) {
        
        Debug.Log ("not enter enrer");
        // The flag is read from the controller on every entry, so a game over started elsewhere is
        // seen here.
        gameoverchk = GameObject.Find("gamecontroller").GetComponent<gamecntroler>().gameoverchk;
        Debug.Log ("not enter enrer1");
        if((c.gameObject.tag == "gameover" || c.gameObject.tag == "barrelcol" || c.gameObject.tag == "gameendbarier" || c.gameObject.tag == "watercolsionis") && gameoverchk)
        {
            
            Debug.Log ("not enter enrer2");
            GameObject.Find ("gamecontroller").GetComponent<gamecntroler> ().ScaleChangetoZero ();

        AudioListener.pause = true;
        GameObject.Find ("gamecontroller").GetComponent<gamecntroler> ().Main_player.GetComponent<Rigidbody> ().isKinematic = true;
            // With gameoverchk false, later trigger entries skip this block until the controller
            // sets it true again.
            GameObject.Find ("gamecontroller").GetComponent<gamecntroler> ().gameoverchk = false;
            GameObject.Find ("gamecontroller").GetComponent<gamecntroler> ().levelcompltchk = false;
            GameObject.Find ("gamecontroller").GetComponent<gamecntroler> ().timeoverchk = false;
            GameObject.Find ("gamecontroller").GetComponent<gamecntroler> ().pausechk = false;
            StartCoroutine ("gameovedely", 0.25f);
        }
    }

    IEnumerator gameovedely(float duration) {
        // WaitForSeconds counts scaled time, so this wait finishes before timeScale is set to zero
        // below.
        yield return new WaitForSeconds(duration);
        GameObject.Find("gamecontroller").GetComponent<gamecntroler>().ScaleChangetoZero();
        GameObject.Find ("gamecontroller").GetComponent<gamecntroler> ().gameoverdialog.SetActive (true);

        Time.timeScale=0;
       
    }
}
