/*
 * Exercises the mission scene end to end. Each test builds a MissionHost for a level and a highest
 * unlocked level, drives it with text commands through Do or by calling game methods directly, and
 * steps time with Frame or Wait. It then checks the game object's dialogs and UI parts, the timer,
 * weapon slots, stored PlayerPrefs, vibrations and the scene asked for. Started adds the start tap
 * that 17 of the 20 tests begin from.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one scene and static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The mission scene, through the host as the engine would run it.</summary>
public class MissionTests {
    /// <summary>
    /// An unlocked of 0 makes the level itself the highest unlocked: Started(7) gives level 7 with
    /// 7 unlocked, while Started(2, 5) replays level 2 with 5 unlocked.
    /// </summary>
    static MissionHost Started(int level, int unlocked = 0) {
        MissionHost host = new MissionHost(level, unlocked == 0 ? level : unlocked);
        host.Do("tap startGame");
        return host;
    }
    static WeaponBehavior Weapon(MissionHost host, int slot) => host.Game.weapons[slot].GetComponent<WeaponBehavior>();
    /// <summary>
    /// This is true only when all four parts are active, so Assert.False on it means at least one
    /// part is hidden.
    /// </summary>
    static bool UiShown(MissionHost host) => host.Game.buttons.activeSelf && host.Game.AllBtn.activeSelf && host.Game.timerdialog.activeSelf && host.Game.pausebtn.activeSelf;
    static float Timer(MissionHost host) => host.Game.timemangerobj.GetComponent<timeManager>().seconds;

    [Fact]
    public void LevelStartSetsTheLevelAndWaitsBehindTheBriefing() {
        // There is no start tap here, so a second of frames must leave the briefing up, the timer
        // paused at 0 and every levelsdata entry inactive.
        MissionHost host = new MissionHost(1, 1);
        host.Wait(1);
        Assert.Equal("1", host.Game.leveltext.text);
        Assert.Equal(new Vector3(1031.8f, 38.76f, 965f), host.Player.transform.position);
        // Facing directions are compared instead of quaternions, because Vector3 == allows 1e-5 of
        // float noise and ignores the sign of the quaternion, whereas Assert.Equal on a Quaternion
        // compares fields exactly.
        Assert.Equal(Quaternion.Euler(0, -67.3016f, 0) * Vector3.forward, host.Player.transform.rotation * Vector3.forward);
        timeManager timer = host.Game.timemangerobj.GetComponent<timeManager>();
        Assert.Equal(new[] { 60f, 70f, 90f }, new[] { timer.firstStarTime, timer.SecondStarTime, timer.ThirdStarTime });
        Assert.True(timer.pause);
        Assert.Equal(0, timer.seconds);
        Assert.True(host.Game.dialoguebox.activeSelf);
        // Before the start the pause button also sits at zero scale; after the start tap it must
        // be at Vector3.one.
        Assert.False(UiShown(host) || host.Game.pausebtn.transform.localScale != Vector3.zero);
        Assert.DoesNotContain(host.Game.levelsdata, l => l.activeSelf);
        Assert.Equal(new Vector3(-117.23f, 0.75f, -74.95f), host.Game.trigringobj.transform.position);
        Assert.True(host.Game.trigringobj.GetComponent<triggringcollision>().timescale);
    }

    [Fact]
    public void LevelStartSetsEachLevelsOwnWeapons() {
        MissionHost four = new MissionHost(4, 4);
        Assert.Equal(new[] { 6 }, Enumerable.Range(0, 7).Where(i => four.Game.weapons[i].activeSelf));
        Assert.Equal(new Vector3(1015.2f, 39.9f, 979.3f), four.Player.transform.position);
        MissionHost nine = new MissionHost(9, 9);
        // Level 9 gives slot 0 30 ammo, slot 1 10 and slot 4 7, and it marks slots 4 and 6 as
        // owned.
        Assert.Equal((30, 10, 7), (Weapon(nine, 0).ammo, Weapon(nine, 1).ammo, Weapon(nine, 4).ammo));
        Assert.True(Weapon(nine, 4).haveWeapon && Weapon(nine, 6).haveWeapon);
        MissionHost thirteen = new MissionHost(13, 13);
        // On level 13, slot 0 starts with no ammo in reserve but 5 bullets left.
        Assert.Equal((0, 5), (Weapon(thirteen, 0).ammo, Weapon(thirteen, 0).bulletsLeft));
        Assert.Equal("13", thirteen.Game.leveltext.text);
    }

    [Fact]
    public void StartingTheMissionShowsTheLevelAndRunsTheTimer() {
        MissionHost host = Started(7);
        host.Wait(1);
        Assert.False(host.Game.dialoguebox.activeSelf);
        Assert.True(UiShown(host));
        Assert.Equal(Vector3.one, host.Game.pausebtn.transform.localScale);
        // Level 7 shows levelsdata[6], so the level number is one above its index; later tests use
        // levelsdata[20] for level 21 the same way.
        Assert.Equal(new[] { 6 }, Enumerable.Range(0, 30).Where(i => host.Game.levelsdata[i].activeSelf));
        Assert.InRange(Timer(host), 0.99f, 1.03f);
        Assert.False(AudioListener.pause);
    }

    [Fact]
    public void EnemiesLeftDropsWhenOneIsDestroyed() {
        MissionHost host = Started(2);
        Assert.Equal("3", host.Game.EnemyText.text);
        // The text is read only after a short wait, so the drop from 3 to 2 must show up in frames
        // that run after the kill.
        host.Do("kill");
        host.Wait(0.02f);
        Assert.Equal("2", host.Game.EnemyText.text);
        Assert.Equal(2, host.Game.Enemies);
    }

    [Fact]
    public void PauseHidesTheUiAndShowsTheDialogOnTheNextFrame() {
        MissionHost host = Started(3);
        // btnpause is called directly so that the state can be checked before any frame runs: the
        // UI is already hidden, but the pause dialog appears only after the next Frame.
        host.Game.btnpause();
        Assert.Equal(1, host.Ads.interstitialCalls);
        Assert.False(UiShown(host) || host.Game.pausedialog.activeSelf);
        Assert.True(AudioListener.pause);
        host.Frame();
        Assert.True(host.Game.pausedialog.activeSelf);
        float timer = Timer(host);
        // A second pause tap while the dialog is up adds another interstitial call. Time.timeScale
        // stays 1, yet the timer must not move and all four guard flags stay false.
        host.Do("tap btnpause");
        host.Wait(1);
        Assert.Equal(2, host.Ads.interstitialCalls);
        Assert.Equal(timer, Timer(host));
        Assert.True(host.Game.pausedialog.activeSelf && AudioListener.pause);
        Assert.False(host.Game.pausechk || host.Game.gameoverchk || host.Game.levelcompltchk || host.Game.timeoverchk);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ResumeClearsTheGuardsAndRunsAgain() {
        MissionHost host = Started(3);
        host.Do("tap btnpause");
        host.Do("tap resume_game");
        // Pause and resume each add one interstitial call, which makes two in all.
        Assert.Equal(2, host.Ads.interstitialCalls);
        Assert.False(host.Game.pausedialog.activeSelf || AudioListener.pause);
        Assert.True(UiShown(host));
        // After resume, all four guards are true again, the opposite of their state while paused.
        Assert.True(host.Game.pausechk && host.Game.gameoverchk && host.Game.levelcompltchk && host.Game.timeoverchk);
        float timer = Timer(host);
        host.Wait(0.5f);
        Assert.True(Timer(host) > timer);
    }

    [Fact]
    public void MainMenuAsksForTheMenuSceneAfterADelay() {
        MissionHost host = Started(6);
        host.Do("tap btnmainmenu");
        Assert.True(AudioListener.pause);
        Assert.False(UiShown(host));
        // Right after the tap no scene has been asked for yet. After 0.06 s of frames, Main_Menu
        // is asked for, levelConditions holds the current level 6, and the host has still loaded
        // only once.
        Assert.Equal("-", host.SceneAsked);
        host.Wait(0.06f);
        Assert.Equal("Main_Menu", host.SceneAsked);
        Assert.Equal(6, PlayerPrefs.GetInt("levelConditions"));
        Assert.Equal(1, host.Loads);
    }

    [Fact]
    public void NextLevelStoresItAndLoadsTheSceneAtIt() {
        MissionHost host = Started(10);
        host.Do("tap next_level");
        Assert.Equal(11, PlayerPrefs.GetInt("levelConditions"));
        // Next level asks for scene "2", and the host's second load shows level 11 at that level's
        // own start position.
        Assert.Equal(("2", 2), (host.SceneAsked, host.Loads));
        Assert.Equal("11", host.Game.leveltext.text);
        Assert.Equal(new Vector3(-42.37f, 1.18f, -39.55f), host.Player.transform.position);
    }

    [Fact]
    public void SkipUnlocksTheNextLevelOnlyFromTheHighestUnlocked() {
        MissionHost highest = Started(3, 3);
        // From the highest unlocked level 3, a skip raises both Level and levelConditions to 4 and
        // asks for scene "2".
        highest.Do("tap skip_level");
        Assert.Equal((4, 4), (PlayerPrefs.GetInt("Level"), PlayerPrefs.GetInt("levelConditions")));
        Assert.Equal(("2", "4"), (highest.SceneAsked, highest.Game.leveltext.text));
        MissionHost replayed = Started(2, 5);
        // When replaying level 2 with 5 unlocked, Level stays at 5 and only levelConditions moves
        // on to 3.
        replayed.Do("tap skip_level");
        Assert.Equal((5, 3), (PlayerPrefs.GetInt("Level"), PlayerPrefs.GetInt("levelConditions")));
        MissionHost beyond = Started(20, 32);
        // At level 20 with 32 unlocked, Endfuntion is called directly with levelscompletlist set;
        // it must leave Level at 32 and keep the flag set.
        beyond.Game.levelscompletlist = true;
        beyond.Game.Endfuntion();
        Assert.Equal(32, PlayerPrefs.GetInt("Level"));
        Assert.True(beyond.Game.levelscompletlist);
    }

    [Fact]
    public void ReplayStartsTheSameLevelAgain() {
        MissionHost host = Started(5);
        host.Do("kill");
        host.Do("tap replay_game");
        // Replay keeps levelConditions at 5 and loads again, so the enemy text is back at 3 after
        // the kill and the briefing shows again.
        Assert.Equal((5, 2), (PlayerPrefs.GetInt("levelConditions"), host.Loads));
        Assert.Equal("3", host.Game.EnemyText.text);
        Assert.True(host.Game.dialoguebox.activeSelf);
    }

    [Fact]
    public void WatchVideoButtonShowsWhenTheWeaponInHandIsEmpty() {
        MissionHost host = Started(1);
        // 29 shots do not yet empty slot 0 at level 1; one more does, and only then does the
        // watch-video button appear.
        host.Do("shoot 29");
        Assert.False(host.Game.watchvideo.activeSelf);
        host.Do("shoot 1");
        Assert.True(host.Game.watchvideo.activeSelf);
        Assert.Equal(0, host.Game.ActiveWeapon);
        // The slots are switched by hand; after one frame, ActiveWeapon follows whichever weapon
        // object is active.
        host.Game.weapons[0].SetActive(false);
        host.Game.weapons[1].SetActive(true);
        host.Frame();
        Assert.Equal(1, host.Game.ActiveWeapon);
        Assert.False(host.Game.watchvideo.activeSelf);
        host.Game.weapons[1].SetActive(false);
        host.Game.weapons[3].SetActive(true);
        // Even with ammo and bulletsLeft both 0 in slot 3, the button must stay hidden after the
        // switch.
        Weapon(host, 3).ammo = Weapon(host, 3).bulletsLeft = 0;
        host.Frame();
        Assert.Equal(3, host.Game.ActiveWeapon);
        Assert.False(host.Game.watchvideo.activeSelf);
    }

    [Fact]
    public void WatchingAnAdRefillsTheWeaponInHandOrSaysNoVideo() {
        MissionHost host = Started(12);
        // With no video ready, the tap shows novideo, which is gone within two seconds, and leaves
        // slot 0 at 3 bullets. Once SetVideoReadyForTest(true) is called, the same tap brings it
        // to 10.
        host.Do("tap watchad");
        Assert.True(host.Game.novideo.activeSelf);
        host.Wait(2);
        Assert.False(host.Game.novideo.activeSelf);
        Assert.Equal(3, Weapon(host, 0).bulletsLeft);
        host.Ads.SetVideoReadyForTest(true);
        host.Do("tap watchad");
        Assert.Equal(10, Weapon(host, 0).bulletsLeft);
    }

    [Fact]
    public void HealthGoneEndsTheGameOneSecondLater() {
        MissionHost host = Started(8);
        // Game over waits about a second after health reaches 0: the dialog is still hidden at 0.9
        // s and shown by 1.1 s, with time stopped.
        host.Do("health 0");
        host.Wait(0.9f);
        Assert.False(host.Game.gameoverdialog.activeSelf);
        host.Wait(0.2f);
        Assert.True(host.Game.gameoverdialog.activeSelf && AudioListener.pause);
        Assert.False(UiShown(host));
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void BarrelTriggerFreezesThePlayerAtOnceAndEndsTheGameLater() {
        MissionHost host = Started(14);
        // Touching an Untagged object changes nothing. Touching barrelcol makes the body kinematic
        // and hides the UI at once, and the game-over dialog follows within 0.24 s.
        host.Do("touch Untagged");
        Assert.True(UiShown(host));
        host.Do("touch barrelcol");
        Assert.True(AudioListener.pause && host.Player.GetComponent<Rigidbody>().isKinematic);
        Assert.False(UiShown(host) || host.Game.gameoverdialog.activeSelf);
        host.Wait(0.24f);
        Assert.True(host.Game.gameoverdialog.activeSelf);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void CrashVibratesAndEndsTheGameHalfASecondLater() {
        MissionHost host = Started(15);
        host.Do("hit Player");
        // Of the two hits, exactly one vibration is counted. The dialog appears between 0.4 s and
        // 0.5 s later, and unlike the barrel case the body stays non-kinematic.
        host.Do("hit TrafficCar");
        Assert.Equal(1, Engine.vibrations);
        host.Wait(0.4f);
        Assert.False(host.Game.gameoverdialog.activeSelf);
        host.Wait(0.1f);
        Assert.True(host.Game.gameoverdialog.activeSelf && AudioListener.pause);
        Assert.False(host.Game.gameoverchk || host.Player.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void WorldTriggerVibratesAndFreezesThePlayerLater() {
        MissionHost host = Started(16);
        // A World touch vibrates at once, but the body turns kinematic, and game over shows, only
        // by 0.5 s.
        host.Do("touch World");
        Assert.Equal(1, Engine.vibrations);
        Assert.False(host.Player.GetComponent<Rigidbody>().isKinematic);
        host.Wait(0.5f);
        Assert.True(host.Game.gameoverdialog.activeSelf && host.Player.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void GameOverTriggersDoNothingWhileThePauseDialogIsUp() {
        // Each trigger gets a fresh paused host at level 16. None of the three may vibrate, freeze
        // the body or show game over within 0.6 s.
        foreach (string line in new[] { "touch gameendbarier", "hit ground", "touch World" }) {
            MissionHost host = Started(16);
            host.Do("tap btnpause");
            host.Do(line);
            host.Wait(0.6f);
            Assert.False(host.Game.gameoverdialog.activeSelf || host.Player.GetComponent<Rigidbody>().isKinematic);
            Assert.Equal(0, Engine.vibrations);
        }
    }

    [Fact]
    public void EnemiesChaseAndTurnTowardThePlayer() {
        MissionHost host = Started(11);
        host.Do("move -30 1 -30");
        // destructible[10] holds the level 11 enemies. The move must set this enemy's agent
        // destination to the player's new spot at once.
        GameObject enemy = host.Game.destructible[10].transform.GetChild(0).gameObject;
        Assert.Equal(new Vector3(-30, 1, -30), enemy.GetComponent<UnityEngine.AI.NavMeshAgent>().destination);
        // Turn is 0 when the enemy faces straight at the player and grows as it faces away. After
        // one second it must be less than half its first value.
        float Turn() {
            Vector3 facing = enemy.transform.rotation * Vector3.forward, toPlayer = (host.Player.transform.position - enemy.transform.position).normalized;
            return (facing - toPlayer).magnitude;
        }
        float before = Turn();
        host.Wait(1);
        Assert.True(Turn() < before / 2);
    }

    [Fact]
    public void RecentringShiftsEveryRootButLayerFourteen() {
        MissionHost host = Started(21);
        Vector3 level = host.Game.levelsdata[20].transform.position, canvas = host.Canvas.transform.position;
        // The first particle's position is recorded so that the shift can be checked on it as
        // well.
        Vector3 particle = host.Particles.particles[0].position;
        // Moving to (1600, 5, 300) recentres the world. The player lands at (0, 5, 0), the level
        // and the particles move by (-1600, 0, -300), the canvas stays where it was, and the
        // terrain counts one SetHeights.
        host.Do("move 1600 5 300");
        Assert.Equal(new Vector3(0, 5, 0), host.Player.transform.position);
        Assert.Equal(level - new Vector3(1600, 0, 300), host.Game.levelsdata[20].transform.position);
        Assert.Equal(canvas, host.Canvas.transform.position);
        Assert.Equal(particle - new Vector3(1600, 0, 300), host.Particles.particles[0].position);
        Assert.Equal(1, host.Ground.refreshes);
        // With time stopped, a move to (1600, 5, 0) must not recentre, so the player stays where
        // it was put.
        Time.timeScale = 0;
        host.Do("move 1600 5 0");
        Assert.Equal(new Vector3(1600, 5, 0), host.Player.transform.position);
    }

    [Fact]
    public void DemoButtonFollowsTheVideoAndSwitchesScenes() {
        MissionHost host = new MissionHost(1, 1);
        // Without a ready video the demo button stays hidden; once a video is ready it shows after
        // one frame. The "next 3" tap asks for scene "3" without a second load.
        Assert.False(host.Demo.but.activeSelf);
        host.Ads.SetVideoReadyForTest(true);
        host.Frame();
        Assert.True(host.Demo.but.activeSelf);
        host.Do("tap next 3");
        Assert.Equal(("3", 1), (host.SceneAsked, host.Loads));
    }
}
