// Stand-in for the Unity engine, which is not rebuilt here: script lifecycle, coroutines and the
// frame loop. The host in example/ plays the engine's part by calling Engine.Frame once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
public class MonoBehaviour : Component {
    bool awake, started;
    List<Coroutine> coroutines = new List<Coroutine>();
    List<(string method, float time)> invokes = new List<(string, float)>();

    /// <summary>Runs the routine up to its first yield now, the rest on later frames.</summary>
    public void StartCoroutine(IEnumerator routine) {
        Coroutine coroutine = new Coroutine(routine);
        coroutines.Add(coroutine);
        coroutine.Step();
    }
    /// <summary>Starts the method of that name, private ones too, passing value when it takes one.</summary>
    public void StartCoroutine(string methodName, object value = null) {
        MethodInfo method = GetType().GetMethod(methodName, Engine.Members);
        StartCoroutine((IEnumerator)method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value }));
    }
    /// <summary>Calls the method after that many seconds of scaled time.</summary>
    public void Invoke(string methodName, float time) => invokes.Add((methodName, Time.time + time));

    internal bool runsCoroutines => coroutines.Count > 0;
    internal bool live => !destroyed && gameObject.activeInHierarchy;
    internal void Wake() {
        awake = true;
        Call("Awake");
    }
    internal void StartOnce() {
        if (!awake) Wake();
        if (started) return;
        started = true;
        Call("Start");
    }
    internal void Call(string methodName) {
        MethodInfo method = GetType().GetMethod(methodName, Engine.Members, null, Type.EmptyTypes, null);
        if (method != null) Engine.Run(() => method.Invoke(this, null));
    }
    internal void RunInvokes() {
        foreach (var due in invokes.Where(i => i.time <= Time.time).ToList()) {
            invokes.Remove(due);
            Call(due.method);
        }
    }
    internal void ResumeCoroutines(bool endOfFrame) {
        foreach (Coroutine coroutine in coroutines.ToList())
            if (coroutine.Due(endOfFrame)) coroutine.Step();
        coroutines.RemoveAll(c => c.done);
    }
    /// <summary>Deactivating the object stops its coroutines, as in Unity.</summary>
    internal void StopCoroutinesIfInactive() {
        if (!live) coroutines.Clear();
    }
    internal override Component Copy() {
        MonoBehaviour copy = (MonoBehaviour)base.Copy();
        copy.awake = copy.started = false;
        copy.coroutines = new List<Coroutine>();
        copy.invokes = new List<(string, float)>();
        return copy;
    }
}

public class YieldInstruction { }
/// <summary>Waits on scaled time, so it never ends while Time.timeScale is 0.</summary>
public sealed class WaitForSeconds : YieldInstruction {
    internal readonly float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}
public sealed class WaitForEndOfFrame : YieldInstruction { }

/// <summary>A running routine and what it waits for; anything but the two waits above waits one frame.</summary>
public sealed class Coroutine {
    readonly IEnumerator routine;
    object waitingFor;
    float resumeTime;
    int yieldedAt;
    internal bool done;
    internal Coroutine(IEnumerator routine) { this.routine = routine; }

    // A stamp of two per frame, so a routine never resumes in the same phase that it yielded in.
    internal bool Due(bool endOfFrame) {
        if (waitingFor is WaitForEndOfFrame) return endOfFrame && yieldedAt < Engine.Stamp(true);
        return !endOfFrame && yieldedAt < Engine.Stamp(false) && !(waitingFor is WaitForSeconds && Time.time < resumeTime);
    }
    internal void Step() {
        bool more = false;
        Engine.Run(() => more = routine.MoveNext());
        done = !more;
        if (done) return;
        waitingFor = routine.Current;
        yieldedAt = Engine.Stamp(Engine.endOfFrame);
        if (waitingFor is WaitForSeconds wait) resumeTime = Time.time + wait.seconds;
    }
}

/// <summary>The host's side of the engine: steps frames and clears the scene for a new load.</summary>
public static class Engine {
    internal const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static readonly List<GameObject> pendingDestroys = new List<GameObject>();
    internal static bool endOfFrame;
    static int frameCount;
    /// <summary>The scene last asked for through Application.LoadLevel or SceneManager.LoadScene.</summary>
    public static string requestedScene;
    public static int vibrations;

    /// <summary>True while a coroutine that the script started has not ended.</summary>
    public static bool RunsCoroutines(MonoBehaviour script) => script.runsCoroutines;

    internal static int Stamp(bool endPhase) => frameCount * 2 + (endPhase ? 1 : 0);

    /// <summary>One frame in Unity's order: time, Awake/Start, FixedUpdate (not while time is
    /// stopped), Update, invokes, coroutines, LateUpdate, end-of-frame coroutines, then destroys.</summary>
    public static void Frame(float deltaTime) {
        frameCount++;
        Time.deltaTime = deltaTime * Time.timeScale;
        Time.time += Time.deltaTime;
        List<MonoBehaviour> scripts = objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
        void Each(Action<MonoBehaviour> step) { foreach (MonoBehaviour script in scripts) if (script.live) step(script); }
        Each(s => s.StartOnce());
        if (Time.timeScale > 0) Each(s => s.Call("FixedUpdate"));
        Each(s => s.Call("Update"));
        Each(s => s.RunInvokes());
        scripts.ForEach(s => s.StopCoroutinesIfInactive());
        Each(s => s.ResumeCoroutines(false));
        Each(s => s.Call("LateUpdate"));
        endOfFrame = true;
        Each(s => s.ResumeCoroutines(true));
        endOfFrame = false;
        foreach (GameObject gone in pendingDestroys.ToList()) gone.DestroyNow();
        pendingDestroys.Clear();
    }
    /// <summary>Destroys every object, so that the host can load a scene again.</summary>
    public static void ClearScene() {
        foreach (GameObject root in objects.Where(o => o.transform.parent == null).ToList()) root.DestroyNow();
        pendingDestroys.Clear();
        requestedScene = null;
    }
    /// <summary>As in Unity, an exception in a script is logged and the frame goes on.</summary>
    internal static void Run(Action call) {
        try { call(); }
        catch (Exception e) {
            Exception cause = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
            Console.Error.WriteLine(cause.GetType().Name + ": " + cause.Message + "\n" + cause.StackTrace?.Split('\n')[0]);
        }
    }
}
}
