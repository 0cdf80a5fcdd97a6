/*
 * Starts a delayed game over when this body collides with an object tagged "gameover", "ground",
 * "Enemy" or "TrafficCar" while the controller's gameoverchk flag is true, and vibrates the device
 * at once. gameover() starts the same sequence for other callers, with a one-second delay. After
 * the delay, the coroutine pauses audio, clears the controller's four flags, shows the game-over
 * dialog and stops time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class collisiondetectionscript : MonoBehaviour
{
    private bool gameoverchk,Tscale;


    void OnCollisionEnter(Collision c) {
        gameoverchk = GameObject.Find("gamecontroller").GetComponent<gamecntroler>().gameoverchk;
         if((c.gameObject.tag == "gameover" || c.gameObject.tag == "ground" || c.gameObject.tag == "Enemy" || c.gameObject.tag == "TrafficCar") && gameoverchk)
        {
           Handheld.Vibrate ();
               // gameoverchk stays true for the whole 0.5 s wait, because it is only cleared
               // inside the coroutine.
               StartCoroutine ("gameovedely", 0.5f);

        }
      
    }
    public void gameover(){
        StartCoroutine("gameovedely", 1f);
    }
    
    IEnumerator gameovedely(float duration) {
        yield return new WaitForSeconds(duration);
        GameObject.Find("gamecontroller").GetComponent<gamecntroler>().ScaleChangetoZero();
        AudioListener.pause = true;
        GameObject.Find ("gamecontroller").GetComponent<gamecntroler> ().gameoverchk = false;
        GameObject.Find ("gamecontroller").GetComponent<gamecntroler> ().levelcompltchk = false;
        GameObject.Find ("gamecontroller").GetComponent<gamecntroler> ().timeoverchk = false;
        GameObject.Find ("gamecontroller").GetComponent<gamecntroler> ().pausechk = false;
        GameObject.Find ("gamecontroller").GetComponent<gamecntroler> ().gameoverdialog.SetActive (true);

        Time.timeScale=0;
       
    }
}
