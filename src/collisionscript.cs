/*
 * Starts a delayed game over when this object's trigger enters a collider tagged "World" or
 * "gameover". Two flags must both be true: the controller's gameoverchk and the timescale flag on
 * the triggringcollision component of "triggringpoint". After half a second it pauses audio, makes
 * the main player's Rigidbody kinematic, clears the controller's four flags, shows the game-over
 * dialog and sets Time.timeScale to zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class collisionscript : MonoBehaviour
{
    private bool gameoverchk,Tscale;
    
    void OnTriggerEnter(Collider c) {
        gameoverchk = GameObject.Find("gamecontroller").GetComponent<gamecntroler>().gameoverchk;
        // Both flags are read again on every entry, so changes made elsewhere take effect at once.
        Tscale = GameObject.Find("triggringpoint").GetComponent<triggringcollision>().timescale;
        if((c.gameObject.tag == "World" || c.gameObject.tag == "gameover") && gameoverchk && Tscale)
        {
           Handheld.Vibrate ();
               StartCoroutine ("gameovedely", 0.5f);
               

        }
      
    }

    IEnumerator gameovedely(float duration) {
        yield return new WaitForSeconds(duration);
        GameObject.Find("gamecontroller").GetComponent<gamecntroler>().ScaleChangetoZero();
        AudioListener.pause = true;
        GameObject.Find ("gamecontroller").GetComponent<gamecntroler> ().Main_player.GetComponent<Rigidbody> ().isKinematic = true;
        GameObject.Find ("gamecontroller").GetComponent<gamecntroler> ().gameoverchk = false;
        GameObject.Find ("gamecontroller").GetComponent<gamecntroler> ().levelcompltchk = false;
        GameObject.Find ("gamecontroller").GetComponent<gamecntroler> ().timeoverchk = false;
        GameObject.Find ("gamecontroller").GetComponent<gamecntroler> ().pausechk = false;
        GameObject.Find ("gamecontroller").GetComponent<gamecntroler> ().gameoverdialog.SetActive (true);

        Time.timeScale=0;
       
    }
}
