/*
 * Builds a fixed mission scene in code and drives it from text commands, answering each with a
 * text snapshot of what the player would see. The constructor resets time scale, audio pause,
 * vibrations and stored preferences, stores the chosen and unlocked levels, and loads. Each load
 * clears the scene, reads the level back from the stored preferences, rebuilds everything with
 * Build and steps one frame. Do hands a command to Deliver, which changes player, weapon, health
 * or enemy state, or calls a button method through Tap, and then steps frames before Report reads
 * the scene. Frame is the one place where a scene request from the game is noticed, and a request
 * for scene "2" rebuilds the whole scene.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part for the mission scene: builds the scene as Unity would load it, delivers
/// what a player does, steps the frames and tells what the player would see.
/// </summary>
public class MissionHost {
    /// <summary>
    /// Seconds per simulated frame; Wait turns seconds into a count of these, and TileWorldHost
    /// steps with the same value.
    /// </summary>
    public const float FrameTime = 0.02f;
    /// <summary>
    /// The only tags that touch and hit accept; any other is refused with this list before a
    /// collider object is made.
    /// </summary>
    static readonly string[] Tags = { "Untagged", "Player", "gameover", "barrelcol", "gameendbarier", "watercolsionis", "World", "ground", "Enemy", "TrafficCar" };
    public gamecntroler Game;
    public GameObject Player, Body, Canvas;
    public demo Demo;
    public Telmevel_Ads Ads;
    public TerrainData Ground;
    public ParticleEmitter Particles;
    public int Level, Loads;
    /// <summary>
    /// Last scene name the game requested, or "-" if none yet; it is never reset, so Report keeps
    /// showing the latest request.
    /// </summary>
    public string SceneAsked = "-";

    /// <summary>Stores the levels as the menu scene would, then loads the mission scene.</summary>
    public MissionHost(int level, int unlocked) {
        Time.timeScale = 1;
        AudioListener.pause = false;
        Engine.vibrations = 0;
        // Wipes earlier preferences so the two levels set next are the only stored values when
        // Load reads them.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("levelConditions", level);
        PlayerPrefs.SetInt("Level", unlocked);
        Load();
    }

    void Load() {
        Engine.ClearScene();
        // Level comes from the stored preference, not the constructor argument, so a reload after
        // the game rewrites levelConditions builds with the new level.
        Level = PlayerPrefs.GetInt("levelConditions");
        Build();
        Loads++;
        Engine.Frame(FrameTime);
    }

    /// <summary>One frame; scene 2 is the mission scene, loaded again from the stored levels.</summary>
    public void Frame() {
        Engine.Frame(FrameTime);
        // The request is read after the step, so a scene asked for during this frame is handled in
        // the same call.
        if (Engine.requestedScene == null) return;
        SceneAsked = Engine.requestedScene;
        if (SceneAsked == "2") Load();
        // Cleared after handling so the next Frame does not act on it again; any scene other than
        // "2" is only recorded, and the mission scene stays.
        Engine.requestedScene = null;
    }

    public void Wait(float seconds) {
        // Runs a whole number of frames, at least one: wait 0.1 gives 5 frames, wait 0.005 rounds
        // to 0 and still gives 1, as does any negative value.
        for (int i = 0; i < Math.Max(1, (int)Math.Round(seconds / FrameTime)); i++) Frame();
    }

    /// <summary>
    /// Parents first, then sets the active flag; Report later lists only the canvas children that
    /// are active.
    /// </summary>
    static GameObject Child(string name, GameObject parent, bool active = true) {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        child.SetActive(active);
        return child;
    }

    /// <summary>
    /// Creates the objects in a fixed order and hands them to the game controller at the end, once
    /// everything it references exists.
    /// </summary>
    void Build() {
        Ads = new GameObject("ads").AddComponent<Telmevel_Ads>();
        Canvas = new GameObject("Canvas") { layer = 14 };
        Player = new GameObject("Main_player") { tag = "Player" };
        Player.AddComponent<Rigidbody>();
        Player.AddComponent<barrelgameover>();
        Player.AddComponent<collisionscript>();
        Player.AddComponent<WorldRecenter>().threshold = 1500;
        Body = Child("PlayerBody", Player);
        Body.AddComponent<collisiondetectionscript>();
        GameObject fps = Child("FpsPlayer", Player);
        GameObject weaponHolder = Child("Weapons", fps);
        PlayerWeapons playerWeapons = weaponHolder.AddComponent<PlayerWeapons>();
        fps.AddComponent<InputControl>().playerWeapons = playerWeapons;
        // Seven weapons, each with ammo 10 and bulletsLeft 20; only weapon 0 starts active and so
        // is in hand. Weapons 4 and 5 are not owned, so NextWeaponBtn skips them.
        playerWeapons.weaponOrder = Enumerable.Range(0, 7).Select(i => {
            GameObject weapon = Child("weapon " + i, weaponHolder, i == 0);
            WeaponBehavior behavior = weapon.AddComponent<WeaponBehavior>();
            behavior.ammo = 10;
            behavior.bulletsLeft = 20;
            behavior.haveWeapon = i != 4 && i != 5;
            return weapon;
        }).ToArray();
        GameObject timer = new GameObject("timer");
        timer.AddComponent<timeManager>();
        GameObject trigger = new GameObject("triggringpoint");
        trigger.AddComponent<triggringcollision>();
        trigger.SetActive(false);

        // Objects are named from 1 while the arrays start at 0: levels[i] is "level i+1", and
        // LevelEnemies maps Level back with Level - 1.
        GameObject[] levels = new GameObject[30], enemies = new GameObject[30];
        for (int i = 0; i < 30; i++) {
            levels[i] = new GameObject("level " + (i + 1));
            levels[i].SetActive(false);
            enemies[i] = Child("enemies " + (i + 1), levels[i]);
            // Levels 1 to 10 share the first point, levels 11 to 30 the second.
            Vector3 around = i < 10 ? new Vector3(1020, 38.76f, 975) : new Vector3(-45, 1.18f, -10);
            for (int e = 0; e < 3; e++) {
                GameObject enemy = Child("enemy " + (e + 1), enemies[i]);
                enemy.tag = "Enemy";
                // Enemies stand at x offsets -8, 0 and 8 and 12 further in z from the level's
                // point.
                enemy.transform.position = around + new Vector3(8 * e - 8, 0, 12);
                enemy.AddComponent<NavMeshAgent>();
                followEnemy follow = enemy.AddComponent<followEnemy>();
                follow.target = Player.transform;
                follow.rotateSpeed = 2;
            }
        }

        Demo = new GameObject("demo").AddComponent<demo>();
        Demo.but = Child("reward button", Canvas, false);
        // The assignment's value is the new TerrainData, so Ground holds the data, not the Terrain
        // component.
        Ground = new GameObject("Terrain").AddComponent<Terrain>().terrainData = new TerrainData();
        Particles = new GameObject("Particles").AddComponent<ParticleEmitter>();
        Particles.particles = new[] { new Particle { position = new Vector3(1000, 40, 960) }, new Particle { position = new Vector3(-40, 2, -20) } };

        Game = new GameObject("gamecontroller").AddComponent<gamecntroler>();
        Game.HealthBar = Child("health", Canvas).AddComponent<Slider>();
        Game.HealthBar.value = 100;
        Game.leveltext = Child("level text", Canvas).AddComponent<Text>();
        Game.EnemyText = Child("enemy text", Canvas).AddComponent<Text>();
        Game.Main_player = Player;
        Game.collisiondetect = Body;
        Game.FpsPlayer = fps;
        Game.PlayerWeapon = weaponHolder;
        Game.weapons = playerWeapons.weaponOrder;
        Game.gun = Game.weapons[0];
        Game.levelsdata = levels;
        Game.destructible = enemies;
        Game.timemangerobj = timer;
        Game.trigringobj = trigger;
        Game.dialoguebox = Child("briefing", Canvas);
        Game.buttons = Child("buttons", Canvas);
        Game.AllBtn = Child("all buttons", Canvas);
        Game.timerdialog = Child("timer", Canvas);
        Game.pausebtn = Child("pause button", Canvas);
        Game.watchvideo = Child("watch video", Canvas, false);
        Game.novideo = Child("no video", Canvas, false);
        Game.transparentobj = Child("transparent", Canvas, false);
        Game.rateusdilog = Child("rate us", Canvas, false);
        Game.pausedialog = Child("pause dialog", Canvas, false);
        Game.gameoverdialog = Child("game over", Canvas, false);
        Game.levlecompletedialog = Child("level complete", Canvas, false);
        Game.levleallgamecomplet = Child("all levels complete", Canvas, false);
        Game.timeoverdialog = Child("time over", Canvas, false);
    }

    /// <summary>
    /// Null when no weapon is active, else the first active one in weapon order.
    /// </summary>
    public GameObject WeaponInHand => Game.weapons.FirstOrDefault(w => w.activeSelf);
    /// <summary>
    /// Null outside 1..30; Level 12 gives destructible[11], the "enemies 12" object.
    /// </summary>
    GameObject LevelEnemies => Level >= 1 && Level <= Game.destructible.Length ? Game.destructible[Level - 1] : null;

    /// <summary>Delivers one line of input and answers with what the player sees, or what was wrong.</summary>
    public string Do(string line) {
        // Runs of spaces are dropped, so "wait   2" equals "wait 2".
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "empty line: type wait, tap, touch, hit, health, shoot, kill or move";
        string error = Deliver(words[0], words.Skip(1).ToArray());
        return error ?? Report();
    }

    string Deliver(string command, string[] args) {
        // Invariant culture, so "0.5" parses under any system locale; text that does not parse
        // becomes NaN.
        float[] numbers = args.Select(a => float.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : float.NaN).ToArray();
        // True also with no arguments. A case whose when-guard fails falls through to default, so
        // a wrong count or a non-number yields the usage text.
        bool numeric = numbers.All(n => !float.IsNaN(n));
        switch (command) {
            case "wait" when args.Length == 1 && numeric:
                // Returns right away because Wait steps its own frames, skipping the extra frame
                // at the end.
                Wait(numbers[0]);
                return null;
            case "tap" when args.Length >= 1:
                return Tap(args[0], args.Skip(1).ToArray());
            case "touch" when args.Length == 1:
            case "hit" when args.Length == 1:
                if (!Tags.Contains(args[0])) return "unknown tag " + args[0] + "; tags: " + string.Join(", ", Tags);
                // A fresh tagged object is made for every touch or hit and left in the scene.
                GameObject other = new GameObject(command + " " + args[0]) { tag = args[0] };
                // SendMessage reaches every component of the receiver: touch goes to the player's
                // scripts, hit to the body's collisiondetectionscript.
                if (command == "touch") Player.SendMessage("OnTriggerEnter", other.AddComponent<Collider>());
                else Body.SendMessage("OnCollisionEnter", new Collision(other));
                break;
            case "health" when args.Length == 1 && numeric:
                Game.HealthBar.value = numbers[0];
                break;
            case "shoot" when args.Length == 1 && numeric && numbers[0] >= 0:
                WeaponBehavior weapon = WeaponInHand.GetComponent<WeaponBehavior>();
                // Shots come from ammo first, the rest from bulletsLeft, floored at zero; N is
                // truncated. With ammo 10 and bulletsLeft 20, shoot 15 leaves 0 and 15, shoot 40
                // leaves 0 and 0.
                int fromMagazine = Math.Min(weapon.ammo, (int)numbers[0]);
                weapon.ammo -= fromMagazine;
                weapon.bulletsLeft = Math.Max(0, weapon.bulletsLeft - ((int)numbers[0] - fromMagazine));
                break;
            case "kill" when args.Length == 0:
                if (LevelEnemies == null || LevelEnemies.transform.childCount == 0) return "no enemy of level " + Level + " is left";
                // Removes the first remaining enemy, the one Report describes.
                UnityEngine.Object.Destroy(LevelEnemies.transform.GetChild(0).gameObject);
                break;
            case "move" when args.Length == 3 && numeric:
                Player.transform.position = new Vector3(numbers[0], numbers[1], numbers[2]);
                break;
            default:
                return "not understood: " + string.Join(" ", new[] { command }.Concat(args))
                    + "\n  wait SECONDS | tap METHOD [ARG] | touch TAG | hit TAG | health VALUE | shoot N | kill | move X Y Z";
        }
        // One frame after each change so the report shows the game's reaction.
        Frame();
        return null;
    }

    /// <summary>A UI button calls a public method of the game controller or of the demo object.</summary>
    string Tap(string methodName, string[] args) {
        // Game is searched before Demo, so a name declared on both is called on Game.
        foreach (MonoBehaviour target in new MonoBehaviour[] { Game, Demo }) {
            // DeclaredOnly keeps inherited members, such as those of MonoBehaviour, from being
            // tapped.
            MethodInfo method = target.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (method == null) continue;
            ParameterInfo[] parameters = method.GetParameters();
            // A method is called only with no parameter and no argument, or one parameter with an
            // argument that parses as an int.
            if (parameters.Length != args.Length || parameters.Length == 1 && !int.TryParse(args[0], out _))
                return methodName + " takes " + (parameters.Length == 0 ? "no argument" : "one whole number");
            method.Invoke(target, parameters.Length == 0 ? null : new object[] { int.Parse(args[0]) });
            Frame();
            return null;
        }
        return "no button calls " + methodName;
    }

    /// <summary>
    /// Compass heading in degrees, 0 along +z and 90 along +x: facing -x gives -90, plus 360 gives
    /// 270; the modulo turns 360 back to 0.
    /// </summary>
    static string Yaw(Quaternion rotation) {
        Vector3 f = rotation * Vector3.forward;
        return ((Math.Atan2(f.x, f.z) * 180 / Math.PI + 360) % 360).ToString("0.#", CultureInfo.InvariantCulture);
    }

    /// <summary>What the player would see, in one short block.</summary>
    public string Report() {
        StringBuilder text = new StringBuilder();
        // Text and slider children are left out because their values are printed on the next line.
        string[] shown = Enumerable.Range(0, Canvas.transform.childCount).Select(i => Canvas.transform.GetChild(i).gameObject)
            .Where(o => o.activeSelf && o.GetComponent<Text>() == null && o.GetComponent<Slider>() == null).Select(o => o.name).ToArray();
        text.AppendLine($"level text {Game.leveltext.text} | enemies text {Game.EnemyText.text} | health {Game.HealthBar.value}");
        text.AppendLine("shown: " + (shown.Length == 0 ? "nothing" : string.Join(", ", shown)));
        GameObject inHand = WeaponInHand;
        WeaponBehavior weapon = inHand ? inHand.GetComponent<WeaponBehavior>() : null;
        text.AppendLine(weapon ? $"in hand {inHand.name}: ammo {weapon.ammo}, bulletsLeft {weapon.bulletsLeft} | ActiveWeapon {Game.ActiveWeapon}" : "no weapon in hand");
        timeManager timer = Game.timemangerobj.GetComponent<timeManager>();
        text.AppendLine(string.Format(CultureInfo.InvariantCulture, "time scale {0} | audio {1} | level timer {2:0.00} s{3}",
            Time.timeScale, AudioListener.pause ? "paused" : "playing", timer.seconds, timer.pause ? " (paused)" : ""));
        text.AppendLine($"stored levelConditions {PlayerPrefs.GetInt("levelConditions")}, Level {PlayerPrefs.GetInt("Level")} | scene asked {SceneAsked} | loads {Loads} | vibrations {Engine.vibrations} | interstitials {Ads.interstitialCalls}");
        text.AppendLine($"player {Player.transform.position} facing {Yaw(Player.transform.rotation)} | kinematic {Player.GetComponent<Rigidbody>().isKinematic} | trigger point {(Game.trigringobj.activeSelf ? Game.trigringobj.transform.position.ToString() : "off")}");
        // Only the first remaining enemy of the current level, the one kill removes next.
        GameObject enemy = LevelEnemies && LevelEnemies.transform.childCount > 0 ? LevelEnemies.transform.GetChild(0).gameObject : null;
        text.Append(enemy ? $"{enemy.name}: at {enemy.transform.position}, destination {enemy.GetComponent<NavMeshAgent>().destination}, facing {Yaw(enemy.transform.rotation)}" : "no enemy left");
        return text.ToString();
    }
}
