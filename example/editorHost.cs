// The host's part, done here as the engine would do it: lays out the scene that the scripts expect,
// as a Unity scene would hold it, and turns typed lines into input frames.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class editorHost
{
    /// <summary>
    /// Seconds per frame, set as Time.deltaTime on every Engine.frame call.
    /// </summary>
    const float frameTime = 1f / 60;

    public sceneEditorGUI gui;
    public Placeable[] placeables;
    /// <summary>
    /// Icon taken by the last press; release calls its goToScene after the release frame, then
    /// forgets it.
    /// </summary>
    SceneIcon pressed;

    public editorHost()
    {
        // Invariant culture makes float.Parse and the state text use a dot as decimal point on
        // every machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

        // the icon prefab is not one of the scene's objects
        var iconPrefab = new GameObject(typeof(RectTransform), typeof(Image), typeof(SceneIcon));
        var icon = iconPrefab.GetComponent<SceneIcon>();
        // Instantiate points fields that refer to the prefab's own components at the copy's, so
        // each icon keeps its own Image.
        icon.materialBase = new Material();
        icon.iconImage = iconPrefab.GetComponent<Image>();

        var content = new GameObject(typeof(RectTransform));
        var cam = new GameObject(typeof(Camera));
        var editor = new GameObject(typeof(sceneEditorGUI));
        gui = editor.GetComponent<sceneEditorGUI>();
        // as the engine's loading sets [SerializeField] private fields
        void set(string name, object value) => typeof(sceneEditorGUI).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(gui, value);
        set("sceneIconPrefab", iconPrefab);
        set("contentParent", content.transform);
        gui.rttCam = cam.GetComponent<Camera>();

        var marker = new GameObject(typeof(placeableSelector), typeof(LineRenderer));
        marker.GetComponent<placeableSelector>().line = marker.GetComponent<LineRenderer>();
        // The stub's LineRenderer keeps only the points that were set, and reading an unset index
        // throws.
        marker.GetComponent<LineRenderer>().SetPosition(1, new Vector3(0, 0, 0));

        // Awake goes out in this order, so sceneManager records scene 0 first; load fills the
        // scene list before any Awake, so that record holds both placeables.
        var objects = new[] { new GameObject(typeof(sceneManager)), new GameObject(typeof(editObjectGUI)), content, cam, editor, marker,
            new GameObject(typeof(Placeable)), new GameObject(typeof(Placeable)) };
        // Set before loading, so scene 0 records the second placeable at (5, 2, 5) and the first
        // at the origin.
        objects[7].transform.position = new Vector3(5, 2, 5);
        placeables = objects.Skip(6).Select(o => o.GetComponent<Placeable>()).ToArray();
        Engine.load(objects);
        Engine.frame(frameTime);
    }

    public SceneIcon[] icons()
    {
        // Only active objects are searched, in scene order; press N indexes this array.
        return UnityEngine.Object.FindObjectsOfType<SceneIcon>();
    }

    // one command, the frame(s) it takes, and the state after them
    public string run(string line)
    {
        // An empty or blank line leaves no words, so the switch falls to the unknown-command
        // answer.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int frames = 1;
        try
        {
            switch (w.FirstOrDefault())
            {
                case "press":
                    pressed = icons()[int.Parse(w[1])];
                    pressed.onClick();
                    break;
                case "drag":
                    // The pointer's x shifts by the given amount and stays there for later frames;
                    // only Engine.load resets it.
                    Input.mousePosition.x += float.Parse(w[1]);
                    break;
                case "release":
                    // Engine.frame clears this flag after one frame; goToScene then runs and
                    // frames is 0, so the state shows its effect with no further frame.
                    Input.mouseUp = true;
                    Engine.frame(frameTime);
                    pressed?.goToScene();
                    pressed = null;
                    frames = 0;
                    break;
                case "key":
                    // Lasts one frame; a name outside KeyCode throws and is reported as an error.
                    Input.keyDown = Enum.Parse<KeyCode>(w[1]);
                    break;
                case "add":
                    gui.addScene();
                    break;
                case "remove":
                    gui.removeScene();
                    break;
                case "goto":
                    gui.goToScene(int.Parse(w[1]), !w.Contains("slow"));
                    break;
                case "stop":
                    gui.forceStopLerping = true;
                    break;
                case "move":
                    placeables[int.Parse(w[1])].transform.position = new Vector3(float.Parse(w[2]), float.Parse(w[3]), float.Parse(w[4]));
                    break;
                case "select":
                    placeableSelector.get.setSelection(w[1] == "none" ? null : placeables[int.Parse(w[1])]);
                    break;
                case "wait":
                    frames = int.Parse(w[1]);
                    break;
                default:
                    return "unknown command: " + line;
            }
        }
        catch (Exception e)
        {
            // Bad numbers, missing words and out-of-range indices end here, with no frame run.
            return "error in '" + line + "': " + e.Message;
        }
        for (int i = 0; i < frames; i++) Engine.frame(frameTime);
        return state();
    }

    public string state()
    {
        // Marker and line show only while the marker is active.
        placeableSelector s = placeableSelector.get;
        // + 0 turns the offset's minus zero into 0
        return $"scene {gui.getCurrentScene() + 0:0.###} of {sceneManager.getInstance().getSceneCount()}, dragging {gui.getIsScrolling()}"
            + $", moving {gui.getIsLerping()}, lerpTime {gui.lerpTime:0.###}, placeables {string.Join(" ", placeables.Select(p => p.transform.position))}"
            + (s.gameObject.activeSelf ? $", marker {s.transform.position} line {s.line.GetPosition(0)}" : ", marker hidden")
            + $", editor {(editObjectGUI.GetInstance().gameObject.activeSelf ? "shown" : "closed")}"
            + $", thumbnails {string.Join(" ", icons().Select(i => i.iconImage.material.mainTexture.updateCount))}";
    }
}
