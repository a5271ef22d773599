/*
 * Drives a horizontal strip of scene icons whose scroll position, currentOffset in pixels, is the
 * one piece of state everything derives from. The scene position is minus the offset over the icon
 * spacing, and this fractional value is sent to the scene manager each time the strip moves, so
 * dragging between icons scrubs between scenes. Pressing an icon starts drag scrolling, and
 * releasing the mouse eases the strip to the nearest whole scene with a coroutine. Adding and
 * removing scenes keeps the render texture list index-aligned with the manager's scene count
 * before the icons are rebuilt. Every move or rebuild hides the object editor panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class sceneEditorGUI : MonoBehaviour
{
    static sceneEditorGUI instance;

    Vector3 lastMousePos;

    [SerializeField] GameObject sceneIconPrefab;
    [SerializeField] RectTransform contentParent;
    public float iconYOffset = 10;
    public float iconSpacing = 120;

    List<SceneIcon> sceneIcons = new List<SceneIcon>();

    // updating scene icons
    const int rttRes = 128;
    public Camera rttCam;
    List<RenderTexture> sceneIconImages = new List<RenderTexture>();

    float currentOffset = 0;

    bool isScrolling = false;

    // setting scene
    bool isLerping = false;
    public float lerpTime = 0.7f; // for when holding arrow, otherwise below is used
    public float defaultLerpTime = 0.2f; // for when using other buttons
    public bool forceStopLerping = false;

    public static sceneEditorGUI getInstance()
    {
        return instance;
    }

    public bool getIsScrolling()
    {
        return isScrolling;
    }

    public bool getIsLerping()
    {
        return isLerping;
    }

    public float getCurrentScene()
    {
        // With spacing 120 and offset -180 this gives scene 1.5.
        return -currentOffset / iconSpacing;
    }

    public int getCurrentSceneInt()
    {
        float asFloat = getCurrentScene();
        // Rounds half up, but never past the last icon: at 2.5 with 3 icons, 3 is not below 3, so
        // 2 is returned.
        float fraction = asFloat % 1;
        if (fraction < 0.5f) return (int)asFloat; else
        {
            if ((int)asFloat + 1 < sceneIcons.Count) return (int)asFloat + 1;
            else return (int)asFloat;
        }
    }

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        sceneIconImages.Add(new RenderTexture(rttRes, rttRes, 0)); // have to have something for the first scene
        rebuildGUI();
        jumpToZero();
    }

    public void jumpToZero()
    {
        currentOffset = 0;
        setToTime();
    }

    public void clearAll()
    {
        sceneManager.getInstance().clearAll();
        rebuildGUI();
        jumpToZero();
        updateIconImage();
    }

    void Update()
    {
        // debug stuff
        if (Input.GetKeyDown(KeyCode.C)) clearAll();
        if (Input.GetKeyDown(KeyCode.DownArrow)) lerpTime += 0.1f;
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            lerpTime -= 0.1f;
            if (lerpTime < 0.1f) lerpTime = 0.1f;
        }

        // lerp to a scene
        if (Input.GetMouseButtonUp(0))
        {
            isScrolling = false;
            // Snaps only when resting between two scenes and no lerp is already running.
            if (!isLerping && getCurrentScene() % 1 != 0)
            {
                StartCoroutine(lerpToScene(getCurrentSceneInt()));
            }
        }

        // scroll
        if (isScrolling) scroll();

        // Stored after scroll() runs, so scroll() sees the mouse position from the previous frame.
        lastMousePos = Input.mousePosition;
    }

    public void addScene()
    {
        disengageObjectEditor();

        // can't do it while moving
        if (isScrolling || isLerping) return;

        // The new scene is inserted just after the one in view.
        int sceneNum = getCurrentSceneInt() + 1;
        sceneManager.getInstance().addScene(sceneNum);
        // A texture is added only if the manager now holds more scenes than there are textures,
        // keeping both lists the same length.
        if (sceneIconImages.Count < sceneManager.getInstance().getSceneCount())
        {
            sceneIconImages.Insert(sceneNum, new RenderTexture(rttRes, rttRes, 0));
        }
        updateIconImage();
        // The offset has not moved yet, so the new slot at current+1 gets the same camera view as
        // the current one.
        updateIconImage(1);
        rebuildGUI(false);
        StartCoroutine(lerpToScene(getCurrentSceneInt() + 1));
    }

    public void removeScene()
    {
        disengageObjectEditor();

        // can't do it while moving
        if (isScrolling || isLerping) return;

        float currentScene = getCurrentScene();
        int intScene = getCurrentSceneInt();

        sceneManager.getInstance().deleteScene(getCurrentSceneInt(), currentScene);
        Destroy(sceneIconImages[intScene]);
        sceneIconImages.RemoveAt(getCurrentSceneInt());
        rebuildGUI(false);

        // lerp below reduced by 1 since we just deleted a scene
        if (intScene > 0)
        {
            // The target is one scene below the old position: removing scene 2 of 4 eases to scene
            // 1.
            StartCoroutine(lerpToScene(currentScene - 1));
        }
        else StartCoroutine(lerpToScene(0)); // if removed at 0 go back to 0
    }

    IEnumerator lerpToScene(float targetScene, bool fastLerp = true)
    {
        float effectiveLerpTime = defaultLerpTime;
        // Slow lerps scale with distance: with lerpTime 0.7, going from scene 1 to 4 takes 2.1
        // seconds.
        if (!fastLerp) effectiveLerpTime = Mathf.Abs(lerpTime * (targetScene - getCurrentScene()));

        // Turns the scene number into a pixel offset: scene 3 with spacing 120 becomes -360.
        targetScene = -targetScene * iconSpacing;
        isLerping = true;
        float elapsedTime = 0;
        float startingPos = currentOffset;
        while (elapsedTime < effectiveLerpTime)
        {
            if (forceStopLerping)
            {
                forceStopLerping = false;
                // Hands over to a fast lerp toward the nearest scene; isLerping stays true because
                // that new coroutine sets it again.
                goToScene(getCurrentSceneInt());
                yield break;
            } // cancel transition if NOW

            elapsedTime += Time.deltaTime;
            currentOffset = Mathf.Lerp(startingPos, targetScene, (elapsedTime / effectiveLerpTime));
            setToTime();
            yield return null;
        }
        // The loop can end before reaching the target, so the offset is set to it exactly.
        currentOffset = targetScene;
        setToTime();
        isLerping = false;
    }

    // calling this with false is a bit faster, and should really only be used
    // to update sliding state
    public void rebuildGUI(bool rebuildIcons = true)
    {
        disengageObjectEditor();

        // remove all old icons
        foreach (SceneIcon icon in sceneIcons)
        {
            Destroy(icon.gameObject);
        }
        sceneIcons.Clear();

        int totalScenes = sceneManager.getInstance().getSceneCount();
        if (rebuildIcons)
        {
            // A full rebuild replaces every texture with a blank one, so icons lose their images
            // until updateIconImage renders them again.
            sceneIconImages.ForEach(Destroy);
            sceneIconImages.Clear();

            while (sceneIconImages.Count < sceneManager.getInstance().getSceneCount())
            {
                sceneIconImages.Add(new RenderTexture(rttRes, rttRes, 0));
            }
        }

        // build all new icons
        for (int sceneNum = 0; sceneNum < totalScenes; sceneNum++)
        {
            GameObject iconGO = Instantiate(sceneIconPrefab);
            iconGO.transform.SetParent(contentParent);

            // set position
            iconGO.GetComponent<RectTransform>().anchoredPosition = new Vector2(sceneNum * iconSpacing, iconYOffset);

            SceneIcon sceneIcon = iconGO.GetComponent<SceneIcon>();
            sceneIcon.sceneIndex = sceneNum;
            sceneIcon.setRTT(sceneIconImages[sceneNum]);
            sceneIcons.Add(sceneIcon);
        }
    }

    public void goToScene(int scene, bool fastLerp = true)
    {
        disengageObjectEditor();
        StartCoroutine(lerpToScene(scene, fastLerp));
    }

    public void startMouseScroll()
    {
        disengageObjectEditor();
        isScrolling = true;
    }

    public void scroll()
    {
        float distanceDeltaX = Input.mousePosition.x - lastMousePos.x;
        currentOffset += distanceDeltaX;

        if (currentOffset > 0) currentOffset = 0;
        // Keeps the offset between zero and the last icon: with 5 icons and spacing 120 the lowest
        // value is -480.
        if (currentOffset < -iconSpacing * (sceneIcons.Count - 1)) currentOffset = -iconSpacing * (sceneIcons.Count - 1);

        setToTime();
    }

    private void setToTime()
    {
        disengageObjectEditor();
        contentParent.anchoredPosition = new Vector2(currentOffset, iconYOffset);
        sceneManager.getInstance().setToSceneTime(getCurrentScene());
    }

    private void disengageObjectEditor()
    {
        editObjectGUI.GetInstance().gameObject.SetActive(false);
    }

    public void updateIconImage(int offset = 0)
    {
        // render to rtt
        rttCam.targetTexture = sceneIconImages[getCurrentSceneInt() + offset];
        rttCam.Render();
    }
}
