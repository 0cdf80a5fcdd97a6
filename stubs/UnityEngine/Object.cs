// Stand-in for the Unity engine, which is not rebuilt here: just the objects, components and
// transforms that the scripts in src/ call, kept in one in-memory scene that the host in example/
// fills and steps with Engine.Frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
public class Object {
    internal bool destroyed;
    public string name { get; set; } = "";

    // A destroyed object compares equal to null and is false in a condition, as in Unity.
    public static bool operator ==(Object a, Object b) {
        bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
        return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
    }
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => o != null;
    public override bool Equals(object other) => other is Object o ? this == o : other is null && destroyed;
    public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

    /// <summary>A copy of the object with its children and its components' field values.</summary>
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
        GameObject source = original is Component c ? c.gameObject : (GameObject)original;
        // The copy's components are shallow field copies, so a reference to an object inside the
        // copied hierarchy still points at the original, whereas Unity remaps such references to
        // the clones.
        GameObject copy = source.Copy();
        copy.name = source.name + "(Clone)";
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        // Copied scripts are attached without Wake, so their Awake runs on the next Engine.Frame,
        // whereas Unity calls Awake during Instantiate.
        return original is Component ? copy.GetComponent(original.GetType()) : copy;
    }
    /// <summary>Destroyed with its children at the end of the frame.</summary>
    public static void Destroy(Object obj) => Engine.pendingDestroys.Add((GameObject)obj);
    /// <summary>
    /// Only a GameObject is accepted here, and a component throws InvalidCastException, whereas
    /// Unity destroys just that component.
    /// </summary>
    public static void DestroyImmediate(Object obj) => ((GameObject)obj).DestroyNow();
    /// <summary>The components of that type on active objects.</summary>
    public static Object[] FindObjectsOfType(Type type) =>
        Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).Where(type.IsInstanceOfType).ToArray();
}

public sealed class GameObject : Object {
    internal readonly List<Component> components = new List<Component>();
    bool active = true;
    public string tag = "Untagged";
    public int layer;
    public Transform transform { get; }

    public GameObject() : this("New Game Object") { }
    public GameObject(string name) {
        this.name = name;
        transform = new Transform();
        Attach(transform);
        Engine.objects.Add(this);
    }
    public GameObject gameObject => this;
    public bool activeSelf => active;
    public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    /// <summary>
    /// Only the flag is set, and no OnEnable or OnDisable is called as in Unity.
    /// </summary>
    public void SetActive(bool value) => active = value;

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
    /// <summary>Adds the components named by RequireComponent first; a MonoBehaviour wakes at once.</summary>
    public Component AddComponent(Type type) {
        foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            if (GetComponent(required.requiredType) == null) AddComponent(required.requiredType);
        Component component = Attach((Component)Activator.CreateInstance(type));
        if (component is MonoBehaviour behaviour && activeInHierarchy) behaviour.Wake();
        return component;
    }
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
    /// <summary>Active objects only.</summary>
    public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

    /// <summary>Calls the method of that name on every component, private ones too.</summary>
    public void SendMessage(string methodName, object value) {
        // A missing receiver is skipped silently, whereas Unity logs an error by default.
        foreach (Component component in components.ToArray()) {
            MethodInfo method = component.GetType().GetMethod(methodName, Engine.Members);
            if (method != null) Engine.Run(() => method.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { value }));
        }
    }

    Component Attach(Component component) {
        component.gameObject = this;
        components.Add(component);
        return component;
    }
    internal GameObject Copy() {
        GameObject copy = new GameObject(name) { tag = tag, layer = layer, active = active };
        copy.transform.localScale = transform.localScale;
        foreach (Component component in components.Skip(1)) copy.Attach(component.Copy());
        for (int i = 0; i < transform.childCount; i++) {
            Transform child = transform.GetChild(i);
            GameObject childCopy = child.gameObject.Copy();
            childCopy.transform.SetParentKeepLocal(copy.transform, child);
        }
        return copy;
    }
    /// <summary>
    /// No OnDestroy is called on the scripts, unlike Unity.
    /// </summary>
    internal void DestroyNow() {
        if (destroyed) return;
        while (transform.childCount > 0) transform.GetChild(0).gameObject.DestroyNow();
        transform.parent = null;
        Engine.objects.Remove(this);
        destroyed = true;
        foreach (Component component in components) component.destroyed = true;
    }
}

public class Component : Object {
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    internal virtual Component Copy() => (Component)MemberwiseClone();
}

/// <summary>Keeps the pose local to the parent, so children move with it.</summary>
public class Transform : Component {
    Transform parentTransform;
    readonly List<Transform> children = new List<Transform>();
    public Vector3 localPosition { get; set; }
    public Quaternion localRotation { get; set; } = Quaternion.identity;
    public Vector3 localScale { get; set; } = Vector3.one;

    public Vector3 position {
        get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
        set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
    }
    public Quaternion rotation {
        get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
        set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
    }
    /// <summary>Setting it keeps the world position and rotation.</summary>
    public Transform parent {
        get => parentTransform;
        // World position and rotation are kept, but localScale is left as it was, whereas Unity
        // also adjusts localScale so that the world scale stays.
        set {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
            position = worldPosition;
            rotation = worldRotation;
        }
    }
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];

    public Vector3 TransformPoint(Vector3 point) {
        Vector3 inParent = localPosition + localRotation * Vector3.Scale(localScale, point);
        return parentTransform == null ? inParent : parentTransform.TransformPoint(inParent);
    }
    public Vector3 InverseTransformPoint(Vector3 point) {
        Vector3 inParent = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
        Vector3 unrotated = Quaternion.Inverse(localRotation) * (inParent - localPosition);
        return new Vector3(unrotated.x / localScale.x, unrotated.y / localScale.y, unrotated.z / localScale.z);
    }
    public Matrix4x4 localToWorldMatrix {
        get {
            Matrix4x4 local = Matrix4x4.TRS(localPosition, localRotation, localScale);
            return parentTransform == null ? local : parentTransform.localToWorldMatrix * local;
        }
    }
    public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

    internal void SetParentKeepLocal(Transform newParent, Transform pose) {
        parentTransform = newParent;
        newParent.children.Add(this);
        localPosition = pose.localPosition;
        localRotation = pose.localRotation;
    }
    internal override Component Copy() => throw new InvalidOperationException("a GameObject copies its own Transform");
}
}
