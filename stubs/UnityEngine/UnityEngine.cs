// A plain stand-in of the Unity engine, not the engine: only the members that this project calls,
// and a way for the host to load a scene and run a frame. It renders nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    bool destroyed;

    // A destroyed object, like null, tests false.
    public static implicit operator bool(Object o)
    {
        return o != null && !o.destroyed && !(o is Component c && c.gameObject.destroyed);
    }

    public static GameObject Instantiate(GameObject original)
    {
        var copy = original.copy();
        Engine.scene.Add(copy);
        copy.send("Awake");
        return copy;
    }

    public static void Destroy(Object o)
    {
        o.destroyed = true;
        Engine.scene.Remove(o as GameObject);
        (o as GameObject)?.send("OnDestroy");
    }

    public static T[] FindObjectsOfType<T>()
    {
        return Engine.scene.Where(g => g.activeSelf).SelectMany(g => g.components).OfType<T>().ToArray();
    }
}

public class GameObject : Object
{
    internal List<Component> components = new List<Component>();
    public bool activeSelf = true;

    // Holds a Transform unless one of the given components is one.
    public GameObject(params Type[] types)
    {
        if (!types.Any(typeof(Transform).IsAssignableFrom)) types = types.Prepend(typeof(Transform)).ToArray();
        foreach (Type t in types)
        {
            var c = (Component)Activator.CreateInstance(t);
            c.gameObject = this;
            components.Add(c);
        }
    }

    public Transform transform => GetComponent<Transform>();

    public T GetComponent<T>()
    {
        return components.OfType<T>().FirstOrDefault();
    }

    public void SetActive(bool value)
    {
        activeSelf = value;
    }

    internal void send(string message)
    {
        foreach (Component c in components) c.send(message);
    }

    // Copies the components; a field that refers to one of this object's components refers to
    // the copy's.
    internal GameObject copy()
    {
        var go = new GameObject { components = components.Select(c => c.copy()).ToList() };
        foreach (Component c in go.components)
        {
            c.gameObject = go;
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (f.GetValue(c) is Component r && r.gameObject == this) f.SetValue(c, go.components[components.IndexOf(r)]);
        }
        return go;
    }
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;

    internal Component copy()
    {
        return (Component)MemberwiseClone();
    }

    // Calls the script's message method, public or not, where it has one.
    internal void send(string message)
    {
        GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
    }
}

public class MonoBehaviour : Component
{
    internal bool started;

    public void StartCoroutine(IEnumerator routine)
    {
        if (routine.MoveNext()) Engine.routines.Add(routine);
    }
}

public class Transform : Component
{
    public Vector3 position;
    public Transform parent;

    public void SetParent(Transform p)
    {
        parent = p;
    }
}

public class RectTransform : Transform
{
    public Vector2 anchoredPosition;
}

public class Texture : Object
{
    public int updateCount;
}

public class RenderTexture : Texture
{
    public RenderTexture(int width, int height, int depth)
    {
    }
}

public class Material : Object
{
    public Texture mainTexture;

    public Material()
    {
    }

    public Material(Material source)
    {
        mainTexture = source.mainTexture;
    }
}

public class Camera : Component
{
    public RenderTexture targetTexture;

    // Draws nothing; only counts an update on the target.
    public void Render()
    {
        targetTexture.updateCount++;
    }
}

public class LineRenderer : Component
{
    Dictionary<int, Vector3> points = new Dictionary<int, Vector3>();

    public void SetPosition(int index, Vector3 point)
    {
        points[index] = point;
    }

    public Vector3 GetPosition(int index)
    {
        return points[index];
    }
}

public struct LayerMask
{
}

public class SerializeFieldAttribute : Attribute
{
}

public record struct Vector2(float x, float y);

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
    {
        return new Vector3(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t), Mathf.Lerp(a.z, b.z, t));
    }

    // Near-equality, as the engine's.
    public static bool operator ==(Vector3 a, Vector3 b)
    {
        float dx = a.x - b.x, dy = a.y - b.y, dz = a.z - b.z;
        return dx * dx + dy * dy + dz * dz < 1e-10f;
    }

    public static bool operator !=(Vector3 a, Vector3 b)
    {
        return !(a == b);
    }

    public override bool Equals(object o)
    {
        return o is Vector3 v && this == v;
    }

    public override int GetHashCode()
    {
        return 0;
    }

    public override string ToString()
    {
        return $"({x:0.###}, {y:0.###}, {z:0.###})";
    }
}

public static class Mathf
{
    public static float Abs(float f)
    {
        return Math.Abs(f);
    }

    public static float Lerp(float a, float b, float t)
    {
        return a + (b - a) * Math.Clamp(t, 0, 1);
    }
}

public static class Time
{
    public static float deltaTime;
}

public enum KeyCode
{
    None, C, UpArrow, DownArrow
}

// What the host sets for the current frame.
public static class Input
{
    public static Vector3 mousePosition;
    public static KeyCode keyDown;
    public static bool mouseUp;

    public static bool GetKeyDown(KeyCode key)
    {
        return key == keyDown;
    }

    public static bool GetMouseButtonUp(int button)
    {
        return button == 0 && mouseUp;
    }
}

// The host's side: loads a scene and runs its frames.
public static class Engine
{
    internal static List<GameObject> scene = new List<GameObject>();
    internal static List<IEnumerator> routines = new List<IEnumerator>();

    // Every script of the scene gets Awake before any gets Start.
    public static void load(params GameObject[] objects)
    {
        scene = objects.ToList();
        routines.Clear();
        Input.mousePosition = new Vector3();
        foreach (GameObject go in objects) go.send("Awake");
    }

    // Start and Update for the active scripts, then one step of each routine started before
    // this frame; what the host set for the frame ends with it.
    public static void frame(float deltaTime)
    {
        Time.deltaTime = deltaTime;
        var due = routines.ToList();
        var scripts = Object.FindObjectsOfType<MonoBehaviour>();
        foreach (MonoBehaviour s in scripts.Where(s => !s.started))
        {
            s.started = true;
            s.send("Start");
        }
        foreach (MonoBehaviour s in scripts.Where(s => s.gameObject.activeSelf)) s.send("Update");
        foreach (IEnumerator r in due) if (!r.MoveNext()) routines.Remove(r);
        Input.keyDown = KeyCode.None;
        Input.mouseUp = false;
    }
}
