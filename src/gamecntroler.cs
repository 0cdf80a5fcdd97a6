/*
 * Runs one level of the gameplay scene. Start reads the saved level number from the
 * "levelConditions" PlayerPrefs key, picks that level's object group, and sets the player's spawn,
 * weapon loadout and star times. FixedUpdate checks health, counts the children left under the
 * level's destructible group for the enemy text, and shows the watch-video prompt when the active
 * weapon has no shots left. The button handlers hide or restore the level and its UI through
 * ScaleChangetoZero and ScaleChangetoOne, and most of them change the level key before reloading a
 * scene. Shared state is currentlevel, used everywhere as currentlevel - 1, plus four check flags
 * that btnpause clears and resume_game sets again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class gamecntroler : MonoBehaviour {
    /// <summary>
    /// Assigned in Start, so any read that happens earlier sees whatever value the static held
    /// before.
    /// </summary>
    public static gamecntroler instance;
    /// <summary>
    /// FixedUpdate treats a value of 0 or below as death on every physics step.
    /// </summary>
    public Slider HealthBar;
    float h, d, carno;

    int countads;
    /// <summary>
    /// coin is loaded from the "coin" key in Start. childcount is refreshed every FixedUpdate from
    /// the current level's destructible group.
    /// </summary>
    public int coin,childcount;
    /// <summary>
    /// Holds the same child count as childcount. TextUpdate writes it and shows it in EnemyText.
    /// </summary>
    public int Enemies;
    public bool cam = true, park = true;
   public GameObject Main_player;
    public GameObject gun;
    public GameObject buttons;
    public GameObject collisiondetect;
    public GameObject novideo;
    public GameObject FpsPlayer, PlayerWeapon, WalkStick;
    public GameObject watchvideo;

    public GameObject[] levelsdata;   // level array for showing and hiding objects
    public GameObject[] destructible; // levels destructioble objects
    /// <summary>
    /// Start and FixedUpdate index this array by fixed positions up to 6, and gunRefill indexes it
    /// by ActiveWeapon, so it needs at least seven entries.
    /// </summary>
    public GameObject[] weapons;


    public Text leveltext;
    public Text EnemyText;
	/// <summary>
	/// Must carry a timeManager component. Start writes its star times, and the ScaleChange methods
	/// switch its pause flag.
	/// </summary>
	public GameObject timemangerobj;


    public GameObject dialoguebox;
    bool campostion = false;
    public GameObject timerdialog, AllBtn;


    float leveltime = 0;
    /// <summary>
    /// Start and resume_game set all four flags to true, and btnpause clears them. Because pausechk
    /// gates btnpause, a second press while the game is paused does nothing.
    /// </summary>
    public bool timeoverchk, levelcompltchk, gameoverchk, pausechk;
    public GameObject transparentobj;
    public bool levelscompletlist;
    public GameObject rateusdilog;
    bool levelstartchk;
    public GameObject pausedialog, gameoverdialog, levlecompletedialog, levleallgamecomplet, timeoverdialog;
    private int playerindex;
    int firstgameoverdone=0;
    public GameObject pausebtn, trigringobj;
    /// <summary>
    /// A 1-based level number taken from "levelConditions". Start has branches for 1 to 30, but any
    /// other value is still used as an array index elsewhere.
    /// </summary>
    int currentlevel, total_bullets;
    public int i;
    /// <summary>
    /// FixedUpdate sets this to the first active weapon it finds, checking 0, 1, 3, 4, 5 and 6 in
    /// that order. weapons[2] is never checked, so when it alone is active the previous value
    /// stays.
    /// </summary>
    public int ActiveWeapon;

    /// <summary>
    /// Order matters here. currentlevel must be read before ScaleChangetoZero, because that method
    /// indexes levelsdata and destructible with currentlevel - 1.
    /// </summary>
    void Start () {
        instance = this;

        coin = PlayerPrefs.GetInt("coin");
	    campostion = true;

        countads = 0;
       firstgameoverdone = 0;

        levelscompletlist = false;

        // If the key is missing, GetInt returns 0, and currentlevel - 1 then gives index -1, which
        // throws on the array accesses below.
        currentlevel = PlayerPrefs.GetInt("levelConditions");

        // All four flags begin true so that pausing works from the first frame.
        timeoverchk = true;
        levelcompltchk = true;
        gameoverchk = true;
        pausechk = true;
      


        // This hides the level group and the UI and pauses the timer. The next line then turns
        // only the level group back on, so the buttons, timer dialog and pause button stay hidden
        // until ScaleChangetoOne runs, for example from startGame.
        ScaleChangetoZero();
		levelsdata[currentlevel-1].SetActive(true);

        // heliobjchk starts out true at its declaration, so this branch runs on every Start. The
        // second ScaleChangetoZero switches off the level group that the line above had just
        // switched on, which leaves the level hidden until ScaleChangetoOne. The coroutine is then
        // started with a zero wait and clears the flag.
        if (heliobjchk)
        {
            ScaleChangetoZero();
            StartCoroutine("waitforthreescnd", 0f);
        }

        // One branch per level. Each sets the spawn position, the level label and the same star
        // times of 60, 70 and 90, plus any loadout changes. Levels 1 to 10 spawn near coordinate
        // 1000 and edit the weapons array. Levels 11 to 30 spawn near the origin and edit `gun`
        // instead.
        if (currentlevel == 1)
        {
            // Only levels 1 and 2 call SetActive(true) on Main_player. In the other branches it
            // keeps whatever active state the scene gave it.
            Main_player.transform.position = new Vector3(1031.8f, 38.76f, 965f);
            Main_player.transform.rotation = Quaternion.Euler(0, -67.3016f,0);
            Main_player.SetActive(true);
            leveltext.text = "" + currentlevel;
			timemangerobj.GetComponent<timeManager>().firstStarTime = 60;
			timemangerobj.GetComponent<timeManager>().SecondStarTime = 70;
			timemangerobj.GetComponent<timeManager>().ThirdStarTime = 90;

      
        }
        else if (currentlevel == 2)
        {
            Main_player.transform.position = new Vector3(990.5f, 38.76f, 965f);
            Main_player.transform.rotation = Quaternion.Euler(0, 53, 0);
            Main_player.SetActive(true);
            leveltext.text = "" + currentlevel;

			timemangerobj.GetComponent<timeManager>().firstStarTime = 60;
			timemangerobj.GetComponent<timeManager>().SecondStarTime = 70;
			timemangerobj.GetComponent<timeManager>().ThirdStarTime = 90;


		}
        else if (currentlevel == 3)
        {
            Main_player.transform.position = new Vector3(1061.4f, 38.76f, 973.3f);
            Main_player.transform.rotation = Quaternion.Euler(0, 280f, 0);
            leveltext.text = "" + currentlevel;

			timemangerobj.GetComponent<timeManager>().firstStarTime = 60;
			timemangerobj.GetComponent<timeManager>().SecondStarTime = 70;
			timemangerobj.GetComponent<timeManager>().ThirdStarTime = 90;
		}
        else if (currentlevel == 4)
        {

            Main_player.transform.position = new Vector3(1015.2f, 39.9f, 979.3f);
            Main_player.transform.rotation = Quaternion.Euler(0, 194f, 0);

               // Level 4 shows weapons[1] in place of weapons[0] and clears haveWeapon on entries
               // 0, 2, 3, 4 and 5. NextWeaponBtn is called after those flags change, so it works
               // on the reduced set.
               PlayerWeapon.GetComponent<PlayerWeapons>().firstWeapon = 7;
            weapons[0].SetActive(false);
            weapons[1].SetActive(true);

            weapons[0].GetComponent<WeaponBehavior>().haveWeapon = false;
            weapons[2].GetComponent<WeaponBehavior>().haveWeapon = false;
            weapons[3].GetComponent<WeaponBehavior>().haveWeapon = false;
            weapons[4].GetComponent<WeaponBehavior>().haveWeapon = false;
            weapons[5].GetComponent<WeaponBehavior>().haveWeapon = false;
            FpsPlayer.GetComponent<InputControl>().NextWeaponBtn();
            leveltext.text = "" + currentlevel;

			timemangerobj.GetComponent<timeManager>().firstStarTime = 60;
			timemangerobj.GetComponent<timeManager>().SecondStarTime = 70;
			timemangerobj.GetComponent<timeManager>().ThirdStarTime = 90;


		}
        else if (currentlevel == 5)
        {
            Main_player.transform.position = new Vector3(1061.6f, 38.7f, 968f);
            Main_player.transform.rotation = Quaternion.Euler(0, 292.3f, 0);
            // ammo is assigned outright, not added to, so the value is 30 whatever the scene set.
            weapons[0].GetComponent<WeaponBehavior>().ammo = 30;

            leveltext.text = "" + currentlevel;

			timemangerobj.GetComponent<timeManager>().firstStarTime = 60;
			timemangerobj.GetComponent<timeManager>().SecondStarTime = 70;
			timemangerobj.GetComponent<timeManager>().ThirdStarTime = 90;


		}
        else if (currentlevel == 6)
        {
            Main_player.transform.position = new Vector3(1018f, 38.7f, 966.1f);
            Main_player.transform.rotation = Quaternion.Euler(0, 292.3f, 0);


            // Levels 6 to 10 all grant weapons[4] and reset weapons[0].ammo to 30. Each higher
            // level adds more: level 8 sets weapons[1] to 10, level 9 also grants weapons[6], and
            // level 10 grants weapons[5] as well.
            weapons[4].GetComponent<WeaponBehavior>().haveWeapon = true;
            weapons[0].GetComponent<WeaponBehavior>().ammo = 30;
            leveltext.text = "" + currentlevel;

			timemangerobj.GetComponent<timeManager>().firstStarTime = 60;
			timemangerobj.GetComponent<timeManager>().SecondStarTime = 70;
			timemangerobj.GetComponent<timeManager>().ThirdStarTime = 90;


		}
        else if (currentlevel == 7)
        {
            Main_player.transform.position = new Vector3(1019.5f, 39.9f, 982.7f);
            Main_player.transform.rotation = Quaternion.Euler(0, 212.3f, 0);


            weapons[4].GetComponent<WeaponBehavior>().haveWeapon = true;
            weapons[0].GetComponent<WeaponBehavior>().ammo = 30;
            leveltext.text = "" + currentlevel;

			timemangerobj.GetComponent<timeManager>().firstStarTime = 60;
			timemangerobj.GetComponent<timeManager>().SecondStarTime = 70;
			timemangerobj.GetComponent<timeManager>().ThirdStarTime = 90;
		}
        else if (currentlevel == 8)
        {
            Main_player.transform.position = new Vector3(1011.8f, 39.9f, 986.2f);
            Main_player.transform.rotation = Quaternion.Euler(0, 147.8f, 0);
            weapons[4].GetComponent<WeaponBehavior>().haveWeapon = true;
            weapons[0].GetComponent<WeaponBehavior>().ammo = 30;
            weapons[1].GetComponent<WeaponBehavior>().ammo = 10;
            leveltext.text = "" + currentlevel;

			timemangerobj.GetComponent<timeManager>().firstStarTime = 60;
			timemangerobj.GetComponent<timeManager>().SecondStarTime = 70;
			timemangerobj.GetComponent<timeManager>().ThirdStarTime = 90;


		}
        else if (currentlevel == 9)
        {
            Main_player.transform.position = new Vector3(1015.1f, 39.9f, 988.2f);
            Main_player.transform.rotation = Quaternion.Euler(0, 147.8f, 0);


            weapons[4].GetComponent<WeaponBehavior>().haveWeapon = true;
            weapons[0].GetComponent<WeaponBehavior>().ammo = 30;


            weapons[1].GetComponent<WeaponBehavior>().ammo = 10;
            weapons[4].GetComponent<WeaponBehavior>().ammo = 7;
            weapons[6].GetComponent<WeaponBehavior>().haveWeapon = true;
            leveltext.text = "" + currentlevel;

			timemangerobj.GetComponent<timeManager>().firstStarTime = 60;
			timemangerobj.GetComponent<timeManager>().SecondStarTime = 70;
			timemangerobj.GetComponent<timeManager>().ThirdStarTime = 90;


		}
        else if (currentlevel == 10)
        {
            Main_player.transform.position = new Vector3(975f, 38.4f, 970.5f);
            Main_player.transform.rotation = Quaternion.Euler(0, 81.5f, 0);



            weapons[4].GetComponent<WeaponBehavior>().haveWeapon = true;
            weapons[0].GetComponent<WeaponBehavior>().ammo = 30;


            weapons[1].GetComponent<WeaponBehavior>().ammo = 10;
            weapons[5].GetComponent<WeaponBehavior>().haveWeapon = true;
            weapons[6].GetComponent<WeaponBehavior>().haveWeapon = true;
            leveltext.text = "" + currentlevel;

			timemangerobj.GetComponent<timeManager>().firstStarTime = 60;
			timemangerobj.GetComponent<timeManager>().SecondStarTime = 70;
			timemangerobj.GetComponent<timeManager>().ThirdStarTime = 90;


		}
        else if (currentlevel == 11)
        {
            // Levels 11 to 17 and 26 set no rotation, so the player keeps the rotation it had in
            // the scene. Level 11 leaves `gun` as it is.
            Main_player.transform.position = new Vector3(-42.37f, 1.18f, -39.55f);
           

            
           
            leveltext.text = "" + currentlevel;

			timemangerobj.GetComponent<timeManager>().firstStarTime = 60;
			timemangerobj.GetComponent<timeManager>().SecondStarTime = 70;
			timemangerobj.GetComponent<timeManager>().ThirdStarTime = 90;


		}
        else if (currentlevel == 12)
        {
            Main_player.transform.position = new Vector3(-42.37f, 1.18f, -39.55f);
            // Level 12 sets only bulletsLeft and keeps the scene's ammo. From level 13 on both
            // values are set. FixedUpdate counts a weapon as empty when ammo + bulletsLeft == 0,
            // so level 17, for example, starts with 0 + 1 = 1 shot.
            gun.GetComponent<WeaponBehavior>().bulletsLeft = 3;

            leveltext.text = "" + currentlevel;

			timemangerobj.GetComponent<timeManager>().firstStarTime = 60;
			timemangerobj.GetComponent<timeManager>().SecondStarTime = 70;
			timemangerobj.GetComponent<timeManager>().ThirdStarTime = 90;


		}
        else if (currentlevel == 13)
        {
            Main_player.transform.position = new Vector3(-42.37f, 1.18f, -39.55f);
            gun.GetComponent<WeaponBehavior>().ammo = 0;
            gun.GetComponent<WeaponBehavior>().bulletsLeft = 5;

            leveltext.text = "" + currentlevel;

			timemangerobj.GetComponent<timeManager>().firstStarTime = 60;
			timemangerobj.GetComponent<timeManager>().SecondStarTime = 70;
			timemangerobj.GetComponent<timeManager>().ThirdStarTime = 90;


		}
        else if (currentlevel == 14)
        {
            Main_player.transform.position = new Vector3(-42.37f, 1.18f, -39.55f);
            gun.GetComponent<WeaponBehavior>().ammo = 0;
            gun.GetComponent<WeaponBehavior>().bulletsLeft = 7;

            leveltext.text = "" + currentlevel;

			timemangerobj.GetComponent<timeManager>().firstStarTime = 60;
			timemangerobj.GetComponent<timeManager>().SecondStarTime = 70;
			timemangerobj.GetComponent<timeManager>().ThirdStarTime = 90;


		}
        else if (currentlevel == 15)
        {
            Main_player.transform.position = new Vector3(-42.37f, 1.18f, -39.55f);
            gun.GetComponent<WeaponBehavior>().ammo = 5;
            gun.GetComponent<WeaponBehavior>().bulletsLeft = 10;
           
           

            leveltext.text = "" + currentlevel;

			timemangerobj.GetComponent<timeManager>().firstStarTime = 60;
			timemangerobj.GetComponent<timeManager>().SecondStarTime = 70;
			timemangerobj.GetComponent<timeManager>().ThirdStarTime = 90;



		}
        else if (currentlevel == 16)
        {
            Main_player.transform.position = new Vector3(-42.37f, 1.18f, -39.55f);
            gun.GetComponent<WeaponBehavior>().ammo = 10;
            gun.GetComponent<WeaponBehavior>().bulletsLeft = 10;
            leveltext.text = "" + currentlevel;

			timemangerobj.GetComponent<timeManager>().firstStarTime = 60;
			timemangerobj.GetComponent<timeManager>().SecondStarTime = 70;
			timemangerobj.GetComponent<timeManager>().ThirdStarTime = 90;


		}
        else if (currentlevel == 17)
        {

            Main_player.transform.position = new Vector3(-54.79f, 1.18f, 47.91f);
            gun.GetComponent<WeaponBehavior>().ammo = 0;
            gun.GetComponent<WeaponBehavior>().bulletsLeft = 1;
            leveltext.text = "" + currentlevel;

			timemangerobj.GetComponent<timeManager>().firstStarTime = 60;
			timemangerobj.GetComponent<timeManager>().SecondStarTime = 70;
			timemangerobj.GetComponent<timeManager>().ThirdStarTime = 90;
		}
        else if (currentlevel == 18)
        {
            Main_player.transform.position = new Vector3(-42.08f, 0.999f, 35.64f);
            Main_player.transform.rotation = Quaternion.Euler(0, 278.8409f, 0);
            gun.GetComponent<WeaponBehavior>().ammo = 0;
            gun.GetComponent<WeaponBehavior>().bulletsLeft = 4;
            leveltext.text = "" + currentlevel;

			timemangerobj.GetComponent<timeManager>().firstStarTime = 60;
			timemangerobj.GetComponent<timeManager>().SecondStarTime = 70;
			timemangerobj.GetComponent<timeManager>().ThirdStarTime = 90;


		}
        else if (currentlevel == 19)
        {
            Main_player.transform.position = new Vector3(-62.33f, 0.999f, 24.58f);
            Main_player.transform.rotation = Quaternion.Euler(0, 278.8409f, 0);
            gun.GetComponent<WeaponBehavior>().ammo = 0;
            gun.GetComponent<WeaponBehavior>().bulletsLeft = 4;
            
            leveltext.text = "" + currentlevel;

			timemangerobj.GetComponent<timeManager>().firstStarTime = 60;
			timemangerobj.GetComponent<timeManager>().SecondStarTime = 70;
			timemangerobj.GetComponent<timeManager>().ThirdStarTime = 90;


		}
        else if (currentlevel == 20)
        {
            Main_player.transform.position = new Vector3(-62.33f, 0.999f, 24.58f);
            Main_player.transform.rotation = Quaternion.Euler(0, 278.8409f, 0);
            gun.GetComponent<WeaponBehavior>().ammo = 0;
            gun.GetComponent<WeaponBehavior>().bulletsLeft = 10;
            leveltext.text = "" + currentlevel;

			timemangerobj.GetComponent<timeManager>().firstStarTime = 60;
			timemangerobj.GetComponent<timeManager>().SecondStarTime = 70;
			timemangerobj.GetComponent<timeManager>().ThirdStarTime = 90;

		}
        else if (currentlevel == 21)
        {
            Main_player.transform.position = new Vector3(-59.67f, 4.405f, -1.266f);
            Main_player.transform.rotation = Quaternion.Euler(0, 278.8409f, 0);
            gun.GetComponent<WeaponBehavior>().ammo = 0;
            gun.GetComponent<WeaponBehavior>().bulletsLeft = 5;
            leveltext.text = "" + currentlevel;

			timemangerobj.GetComponent<timeManager>().firstStarTime = 60;
			timemangerobj.GetComponent<timeManager>().SecondStarTime = 70;
			timemangerobj.GetComponent<timeManager>().ThirdStarTime = 90;
		}
        else if (currentlevel == 22)
        {
            Main_player.transform.position = new Vector3(-59.67f, 4.405f, -9.11f);
            Main_player.transform.rotation = Quaternion.Euler(0, 278.8409f, 0);
            gun.GetComponent<WeaponBehavior>().ammo = 5;
            gun.GetComponent<WeaponBehavior>().bulletsLeft = 10;
            leveltext.text = "" + currentlevel;

			timemangerobj.GetComponent<timeManager>().firstStarTime = 60;
			timemangerobj.GetComponent<timeManager>().SecondStarTime = 70;
			timemangerobj.GetComponent<timeManager>().ThirdStarTime = 90;

		}
        else if (currentlevel == 23)
        {
            Main_player.transform.position = new Vector3(-59.69f, 4.709f, -9.11f);
            Main_player.transform.rotation = Quaternion.Euler(0, 278.8409f, 0);
            gun.GetComponent<WeaponBehavior>().ammo = 5;
            gun.GetComponent<WeaponBehavior>().bulletsLeft = 10;
            leveltext.text = "" + currentlevel;

			timemangerobj.GetComponent<timeManager>().firstStarTime = 60;
			timemangerobj.GetComponent<timeManager>().SecondStarTime = 70;
			timemangerobj.GetComponent<timeManager>().ThirdStarTime = 90;

		}
        else if (currentlevel == 24)
        {
            Main_player.transform.position = new Vector3(-66.61f, 1.17f, -46.19f);
            Main_player.transform.rotation = Quaternion.Euler(0, 278.8409f, 0);
            gun.GetComponent<WeaponBehavior>().ammo = 10;
            gun.GetComponent<WeaponBehavior>().bulletsLeft = 10;
            leveltext.text = "" + currentlevel;

			timemangerobj.GetComponent<timeManager>().firstStarTime = 60;
			timemangerobj.GetComponent<timeManager>().SecondStarTime = 70;
			timemangerobj.GetComponent<timeManager>().ThirdStarTime = 90;

		}
        else if (currentlevel == 25)
        {
            Main_player.transform.position = new Vector3(-66.61f, 1.17f, -46.19f);
            Main_player.transform.rotation = Quaternion.Euler(0, 278.8409f, 0);
            gun.GetComponent<WeaponBehavior>().ammo = 20;
            gun.GetComponent<WeaponBehavior>().bulletsLeft = 10;
            leveltext.text = "" + currentlevel;

			timemangerobj.GetComponent<timeManager>().firstStarTime = 60;
			timemangerobj.GetComponent<timeManager>().SecondStarTime = 70;
			timemangerobj.GetComponent<timeManager>().ThirdStarTime = 90;
        }
        else if (currentlevel == 26)
        {
            Main_player.transform.position = new Vector3(-51.8f, 1.32f, -30.22f);
            gun.GetComponent<WeaponBehavior>().ammo = 20;
            gun.GetComponent<WeaponBehavior>().bulletsLeft = 10;
            leveltext.text = "" + currentlevel;

			timemangerobj.GetComponent<timeManager>().firstStarTime = 60;
			timemangerobj.GetComponent<timeManager>().SecondStarTime = 70;
			timemangerobj.GetComponent<timeManager>().ThirdStarTime = 90;
        }
		else if (currentlevel == 27)
        {
            Main_player.transform.position = new Vector3(-35.46f, 1.32f, -18.59f);
            Main_player.transform.rotation = Quaternion.Euler(0, 278.8409f, 0);
            gun.GetComponent<WeaponBehavior>().ammo = 5;
            gun.GetComponent<WeaponBehavior>().bulletsLeft = 10;
            leveltext.text = "" + currentlevel;

			timemangerobj.GetComponent<timeManager>().firstStarTime = 60;
			timemangerobj.GetComponent<timeManager>().SecondStarTime = 70;
			timemangerobj.GetComponent<timeManager>().ThirdStarTime = 90;
        }
		else if (currentlevel == 28)
        {
            Main_player.transform.position = new Vector3(-35.46f, 1.32f, -18.59f);
            Main_player.transform.rotation = Quaternion.Euler(0, 278.8409f, 0);
            gun.GetComponent<WeaponBehavior>().ammo = 20;
            gun.GetComponent<WeaponBehavior>().bulletsLeft = 10;
            leveltext.text = "" + currentlevel;

			timemangerobj.GetComponent<timeManager>().firstStarTime = 60;
			timemangerobj.GetComponent<timeManager>().SecondStarTime = 70;
			timemangerobj.GetComponent<timeManager>().ThirdStarTime = 90;
        }
		else if (currentlevel == 29)
        {
            Main_player.transform.position = new Vector3(-36.38f, 1.32f, -8.96f);
            Main_player.transform.rotation = Quaternion.Euler(0, 278.8409f, 0);
            gun.GetComponent<WeaponBehavior>().ammo = 0;
            gun.GetComponent<WeaponBehavior>().bulletsLeft = 6;
            leveltext.text = "" + currentlevel;

			timemangerobj.GetComponent<timeManager>().firstStarTime = 60;
			timemangerobj.GetComponent<timeManager>().SecondStarTime = 70;
			timemangerobj.GetComponent<timeManager>().ThirdStarTime = 90;
        }
		else if (currentlevel == 30)
        {
            Main_player.transform.position = new Vector3(-36.38f, 1.32f, -8.96f);
            Main_player.transform.rotation = Quaternion.Euler(0, 278.8409f, 0);
            gun.GetComponent<WeaponBehavior>().ammo = 20;
            gun.GetComponent<WeaponBehavior>().bulletsLeft = 10;
            leveltext.text = "" + currentlevel;

			timemangerobj.GetComponent<timeManager>().firstStarTime = 60;
			timemangerobj.GetComponent<timeManager>().SecondStarTime = 70;
			timemangerobj.GetComponent<timeManager>().ThirdStarTime = 90;
        }
       
        // Runs for every level, after the branch. For level 1 the coroutine started above later
        // moves this object.
        trigringobj.SetActive(true);
    }
    bool heliobjchk = true;
    /// <summary>
    /// Started by its string name in Start, so renaming it breaks that call. The wait comes from
    /// the argument, and Start passes 0.
    /// </summary>
    IEnumerator waitforthreescnd(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        heliobjchk = false;

        // Marks the level as started and unpauses audio, which btnmainmenu and replay_game leave
        // paused before reloading.
        levelstartchk = true;
      
        AudioListener.pause = false;

        if (currentlevel == 1)
        {
            AudioListener.pause = false;
            // Level 1 only: moves the trigger object to its spot once the wait ends.
            trigringobj.transform.position = new Vector3(-117.23f, 0.75f, -74.95f);
        }
    }
    public void btnchoseoptn()
    {



    }

    private void tansparenimg()
    {
        transparentobj.SetActive(true);
    }
    public bool bulletzerogameover = true;
    private bool lavalreplycompltchk = true;
    private bool scalone = true;

    // Update is called once per frame
    void Update () {

        // Forces landscape-left orientation again on every frame.
        Screen.orientation = ScreenOrientation.LandscapeLeft;




    }
    void FixedUpdate()
    {
        // Nothing stops this from repeating, so while the value stays at or below 0, gameover()
        // and gameovers() are called on every physics step.
        if (HealthBar.value <= 0)
        {
            countads = 1;

            collisiondetect.GetComponent<collisiondetectionscript>().gameover();
            gameovers();
        }


        // Reads the number of direct children. The destructible array needs an entry at
        // currentlevel - 1 for every level that can be loaded.
        childcount = destructible[currentlevel-1].transform.childCount;

        
        TextUpdate();
        // The checks run in order, and only the first active weapon counts. The prompt is shown
        // when ammo + bulletsLeft == 0 (for example 0 + 0). It is always hidden for weapons[3]. If
        // no listed weapon is active, the prompt keeps its last state.
        if (weapons[0].activeInHierarchy == true)
        {
            ActiveWeapon = 0;
            if (weapons[0].GetComponent<WeaponBehavior>().ammo + weapons[0].GetComponent<WeaponBehavior>().bulletsLeft == 0)
            {
                watchvideo.SetActive(true);
            }
            else
                watchvideo.SetActive(false);
        }
        else  if (weapons[1].activeInHierarchy == true)
        {
            ActiveWeapon = 1;
            if (weapons[1].GetComponent<WeaponBehavior>().ammo + weapons[1].GetComponent<WeaponBehavior>().bulletsLeft == 0)
            {
                watchvideo.SetActive(true);
            }
            else
                watchvideo.SetActive(false);
        }
       else if (weapons[3].activeInHierarchy == true)
        {
            ActiveWeapon = 3;
            watchvideo.SetActive(false);
        }
        else if (weapons[4].activeInHierarchy == true)
        {
            ActiveWeapon = 4;
            if (weapons[4].GetComponent<WeaponBehavior>().ammo + weapons[4].GetComponent<WeaponBehavior>().bulletsLeft == 0)
            {
                watchvideo.SetActive(true);
            }
            else
                watchvideo.SetActive(false);
        }
        else if(weapons[5].activeInHierarchy == true)
        {
            ActiveWeapon = 5;
            if (weapons[5].GetComponent<WeaponBehavior>().ammo + weapons[5].GetComponent<WeaponBehavior>().bulletsLeft == 0)
            {
                watchvideo.SetActive(true);
            }
            else
                watchvideo.SetActive(false);
        }
        else if (weapons[6].activeInHierarchy == true)
        {
            ActiveWeapon = 6;
            if (weapons[6].GetComponent<WeaponBehavior>().ammo + weapons[6].GetComponent<WeaponBehavior>().bulletsLeft == 0)
            {
                watchvideo.SetActive(true);
            }
            else
                watchvideo.SetActive(false);
        }


    }
    
 
   
/// <summary>
/// Undoes ScaleChangetoZero: shows the level group, buttons, timer dialog, AllBtn and the pause
/// button at full scale, and unpauses both audio and the timer.
/// </summary>
public void ScaleChangetoOne()
{
		levelsdata[currentlevel - 1].SetActive (true);
		// Only levels 22 and 23 switch their destructible group. Other levels leave it active, so
		// the child counts in FixedUpdate keep reading it.
		if (currentlevel == 22 || currentlevel == 23) {
			destructible [currentlevel - 1].SetActive (true);
		}
    buttons.SetActive(true);
       
        scalone = true;
        timerdialog.SetActive(true);
    AllBtn.SetActive(true);
    pausebtn.SetActive(true);
   
    AudioListener.pause = false;
    timemangerobj.GetComponent<timeManager>().pause = false;
    pausebtn.transform.localScale = Vector3.one;
    pausebtn.SetActive(true);
     
    }
/// <summary>
/// Hides the level's objects and the UI and pauses the level timer. Both are indexed by
/// currentlevel - 1, so currentlevel must already be set.
/// </summary>
public void ScaleChangetoZero()
{
        if (currentlevel==22||currentlevel==23)
        {
            destructible[currentlevel-1].SetActive(false);
        }
        buttons.SetActive(false);
        
            timemangerobj.GetComponent<timeManager>().pause = true;
        
        levelsdata[currentlevel - 1].SetActive(false);
        scalone = false;
    timerdialog.SetActive(false);
    AllBtn.SetActive(false);
   
        pausebtn.SetActive(false);
    // The pause button is shrunk to zero scale as well as turned off. ScaleChangetoOne sets it
    // back to Vector3.one.
    pausebtn.transform.localScale = Vector3.zero;
    pausebtn.SetActive(false);
   
}
/// <summary>
/// Shows an interstitial through Telmevel_Ads.instance and sets timeScale to 1. It then sets every
/// check flag back to true so btnpause works again, closes the pause dialog and restores the level.
/// </summary>
public void resume_game()
{
        Telmevel_Ads.instance.ShowIntersialAD_admob();
        Time.timeScale = 1;

    gameoverchk = true;
    levelcompltchk = true;
    timeoverchk = true;
    pausechk = true;
   
    pausedialog.SetActive(false);
    
    
    ScaleChangetoOne();

    
    AudioListener.pause = false;
    

}
public void btnpause()
{
        // The ad call comes before the pausechk test, so it runs on every press, even when the
        // game is already paused.
        Telmevel_Ads.instance.ShowIntersialAD_admob();
        if (pausechk)
    {
        // Pausing works by stopping the timer and the audio. Time.timeScale is not set to 0 here,
        // and pausedelly sets it to 1.
        ScaleChangetoZero();
      
        AudioListener.pause = true;
        gameoverchk = false;
        levelcompltchk = false;
        timeoverchk = false;
        pausechk = false;
        // Started by its string name, so renaming pausedelly breaks this call.
        StartCoroutine("pausedelly", 0f);


    }
}
IEnumerator pausedelly(float waitTime)
{
    yield return new WaitForSeconds(waitTime);
    pausedialog.SetActive(true);
    Time.timeScale = 1;
}
public void btnmainmenu()
{
        Time.timeScale = 1;
        AudioListener.pause = true;
    ScaleChangetoZero();
    // A 0.05 second delay comes before the menu scene loads, and the UI is already hidden by then.
    StartCoroutine("mainmenuadd", 0.05f);
   
       
}
IEnumerator mainmenuadd(float waitTime)
{
    yield return new WaitForSeconds(waitTime);
    // Writes back the same value, so the saved level does not change when returning to the menu.
    PlayerPrefs.SetInt("levelConditions", PlayerPrefs.GetInt("levelConditions"));
        Application.LoadLevel("Main_Menu");
}

/// <summary>
/// Increments "levelConditions" and reloads build index 2, whose Start reads the new value. For
/// example, 5 becomes 6. Endfuntion is not called here, so the "Level" key is unchanged, unlike in
/// skip_level.
/// </summary>
public void next_level()
{
    Time.timeScale = 1;


    PlayerPrefs.SetInt("levelConditions", PlayerPrefs.GetInt("levelConditions") + 1);
        levelscompletlist = true;
        Application.LoadLevel(2);
}
public void skip_level()
{
    levelscompletlist = true;
    // Endfuntion runs before the increment, so it compares against the level being skipped. With
    // "Level" = 5 and "levelConditions" = 5, "Level" becomes 6, and then "levelConditions" becomes
    // 6.
    Endfuntion();
    PlayerPrefs.SetInt("levelConditions", PlayerPrefs.GetInt("levelConditions") + 1);

    Application.LoadLevel(2);
}
/// <summary>
/// Reloads build index 2 with the level key unchanged, so the same level starts again.
/// </summary>
public void replay_game()
{
        Time.timeScale = 1;
        AudioListener.pause = true;
  
    PlayerPrefs.SetInt("levelConditions", PlayerPrefs.GetInt("levelConditions"));
    Application.LoadLevel(2);
}
/// <summary>
/// Raises "Level" by one only when it is between 1 and 31, levelscompletlist is true, and it equals
/// "levelConditions". It clears levelscompletlist whenever the range check passes, so a repeat call
/// does nothing until the flag is set again. At 31 it moves to 32, after which the range check
/// fails.
/// </summary>
public void Endfuntion()
{
    if (PlayerPrefs.GetInt("Level")>=1 && PlayerPrefs.GetInt("Level") <= 31 && levelscompletlist == true)
    {
        if (PlayerPrefs.GetInt("levelConditions") == PlayerPrefs.GetInt("Level"))
        {
            PlayerPrefs.SetInt("Level", PlayerPrefs.GetInt("Level") + 1);
        }
        levelscompletlist = false;
    }
}
public void TextUpdate()
{
    // Counts only the direct children of the level's destructible group.
    Enemies = destructible[currentlevel - 1].transform.childCount;
    EnemyText.text = "" + Enemies;
}
public void startGame()
{
    dialoguebox.SetActive(false);
    ScaleChangetoOne();

}
IEnumerator gameoverr(float duration)
{
    yield return new WaitForSeconds(duration);

    if (gun.GetComponent<WeaponBehavior>().ammo + gun.GetComponent<WeaponBehavior>().bulletsLeft == 0 && childcount > 0)
    {
    }


}

/// <summary>
/// firstgameoverdone makes the first-game-over branch run only once per scene load. countads is
/// cleared every call, and FixedUpdate sets it to 1 again while health is at zero.
/// </summary>
public void gameovers()
{
    if (countads == 1 && firstgameoverdone==0)
    {
        firstgameoverdone = 1;
        
    }
        countads = 0;

}

public void watchad()
{
    // When no rewarded video is available, adNotReady shows the notice for two seconds instead.
    if (Telmevel_Ads.instance.IsRewardedVideoAvailable())
    {
        Telmevel_Ads.instance.ShowRewardedVideoAd();
    }
    else
        adNotReady();//if videos is not ready
   
}
public void gunRefill()
{
    // Sets bulletsLeft to 10 rather than adding to it, and leaves ammo alone. This uses
    // ActiveWeapon from the last FixedUpdate, and the next step then sees a non-zero sum and hides
    // the prompt.
    weapons[ActiveWeapon].GetComponent<WeaponBehavior>().bulletsLeft = 10;
      
}
IEnumerator HasConnection()
{
    // Any downloaded bytes count as a working connection and trigger the same refill as gunRefill.
    // Zero bytes, or any other outcome, goes to adNotReady.
    WWW www = new WWW("http://www.google.com");
    yield return www;
    if (www.isDone && www.bytesDownloaded > 0)
    {
        weapons[ActiveWeapon].GetComponent<WeaponBehavior>().bulletsLeft = 10;
    }
    else if (www.isDone && www.bytesDownloaded == 0)
    {
        adNotReady();
    }
    else
    {
        adNotReady();
    }
}
public void adNotReady()
{
    novideo.SetActive(true);
    // Invoke finds "wait" by name after two seconds of scaled time. Each call schedules its own
    // hide.
    Invoke("wait", 2f);

}
public void wait()
{
    novideo.SetActive(false);
}
}
