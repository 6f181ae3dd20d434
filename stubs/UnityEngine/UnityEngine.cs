// A stand-in for the Unity engine, which is not on these machines and is not rebuilt. It holds only the
// members that the game's scripts, its tests and the example call, under Unity's names, and runs frames
// as the engine would. Engine.Frame and Engine.AddScene are its own, in the host's place.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public static class Engine
{
    internal static readonly List<Transform> roots = new List<Transform>();
    internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
    internal static readonly List<(float due, GameObject target)> destroys = new List<(float, GameObject)>();
    internal static HashSet<string> pressed = new HashSet<string>();
    internal static string activeScene = "", pendingScene;
    internal static float time;
    private static readonly Stopwatch clock = Stopwatch.StartNew();
    private static double lastFrame;

    // Registers the code that builds the scene called name, as the editor's scene file holds it.
    public static void AddScene(string name, Action build) => scenes[name] = build;

    // Runs one frame with the given keys, buttons and axes pressed in it.
    public static void Frame(params string[] input)
    {
        pressed = new HashSet<string>(input);
        var now = clock.Elapsed.TotalSeconds;
        Time.deltaTime = (float)(now - lastFrame) * Time.timeScale;
        lastFrame = now;
        time += Time.deltaTime;

        // Start runs once, before a script's first Update; a script that wakes later in the frame
        // waits for the next one.
        var scripts = All().SelectMany(o => o.GetComponents<MonoBehaviour>()).ToList();
        foreach (var step in new[] { "Start", "Update", "LateUpdate" })
        {
            foreach (var script in scripts)
            {
                if (script.enabled && script.gameObject.activeInHierarchy && script.started == (step != "Start"))
                {
                    script.started = true;
                    script.GetType().GetMethod(step, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        ?.Invoke(script, BindingFlags.DoNotWrapExceptions, null, null, null);
                }
            }
        }

        var due = destroys.Where(d => d.due <= time).ToList();
        destroys.RemoveAll(due.Contains);
        foreach (var (_, target) in due)
            (target.transform.parent?.children ?? roots).Remove(target.transform);

        if (pendingScene != null)
        {
            roots.Clear();
            destroys.Clear();
            activeScene = pendingScene;
            pendingScene = null;
            scenes[activeScene]();
        }
        pressed = new HashSet<string>();
    }

    internal static IEnumerable<GameObject> All(IEnumerable<Transform> level = null) =>
        (level ?? roots).SelectMany(t => All(t.children).Prepend(t.gameObject));
}

public class Object
{
    public virtual string name { get; set; }

    public static void Destroy(GameObject obj, float t = 0f) => Engine.destroys.Add((Engine.time + t, obj));

    // Copies the prefab itself, without its components or children: the door's pieces have none.
    public static GameObject Instantiate(GameObject original, Transform parent, bool worldPositionStays)
    {
        var copy = new GameObject(original.name + "(Clone)");
        copy.SetActive(original.activeSelf);
        copy.transform.SetParent(parent);
        copy.transform.localPosition = original.transform.localPosition;
        copy.transform.localRotation = original.transform.localRotation;
        return copy;
    }
}

public class GameObject : Object
{
    internal readonly List<Component> components = new List<Component>();

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.roots.Add(transform);
    }

    public Transform transform { get; }
    public bool activeSelf { get; private set; } = true;
    public bool activeInHierarchy => activeSelf && (transform.parent?.gameObject.activeInHierarchy ?? true);
    public void SetActive(bool value) => activeSelf = value;

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T[] GetComponents<T>() => components.OfType<T>().ToArray();
    public static GameObject Find(string name) => Engine.All().FirstOrDefault(o => o.activeInHierarchy && o.name == name);
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    public override string name
    {
        get => gameObject.name;
        set => gameObject.name = value;
    }

    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Transform : Component
{
    internal readonly List<Transform> children = new List<Transform>();
    public Vector3 localPosition;
    public Quaternion localRotation;

    public Transform parent { get; private set; }
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];
    public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);

    public void SetParent(Transform p)
    {
        (parent?.children ?? Engine.roots).Remove(this);
        (p?.children ?? Engine.roots).Add(this);
        parent = p;
    }
}

public class Behaviour : Component
{
    public bool enabled { get; set; } = true;
}

public class MonoBehaviour : Behaviour
{
    internal bool started;
}

// In Unity a collider's enabled comes from Collider, not Behaviour; the frame runs no collider.
public class BoxCollider : Behaviour
{
}

public class AudioClip : Object
{
}

public class AudioSource : Behaviour
{
    public AudioClip clip;

    // The console stands in for the speaker.
    public void Play(ulong delay = 0) => Console.WriteLine($"{name} plays {clip?.name}");
}

public struct Vector3
{
    public float x, y, z;

    public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
}

// Holds a rotation as its Euler angles in degrees; nothing here turns one rotation by another.
public struct Quaternion
{
    public Vector3 eulerAngles;

    public static Quaternion Euler(float x, float y, float z) =>
        new Quaternion { eulerAngles = new Vector3 { x = x, y = y, z = z } };
}

public static class Mathf
{
    public const float PI = (float)Math.PI;

    public static float MoveTowards(float current, float target, float maxDelta) =>
        Math.Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta;
}

public static class Time
{
    public static float deltaTime { get; internal set; }
    public static float time => Engine.time;
    public static float timeScale = 1f;
}

public enum KeyCode
{
    Escape,
}

public static class Input
{
    public static bool GetKeyDown(string name) => Engine.pressed.Contains(name);
    public static bool GetKeyUp(KeyCode key) => Engine.pressed.Contains(key.ToString());
    public static bool GetButtonDown(string buttonName) => Engine.pressed.Contains(buttonName);
    public static float GetAxisRaw(string axisName) => Engine.pressed.Contains(axisName) ? 1f : 0f;
}

public enum CursorLockMode
{
    None,
    Locked,
}

public static class Cursor
{
    public static CursorLockMode lockState;
    public static bool visible = true;
}

public static class Application
{
    public static event Action quitting;
    public static void Quit() => quitting?.Invoke();
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}
