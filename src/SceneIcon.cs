/*
 * A scene thumbnail that gives its image its own copy of a base material to show a render texture,
 * and asks the editor GUI to open its scene only on a click, not a drag.
 */
using UnityEngine;
using UnityEngine.UI;

public class SceneIcon : MonoBehaviour
{
    public int sceneIndex;

    Vector3 onClickMousePos;

    public Material materialBase;
    public Image iconImage;
    Material m;

    public void Awake()
    {
        // Each icon gets its own material copy, so setting one icon's texture leaves the others
        // untouched; OnDestroy frees this copy.
        m = new Material(materialBase);
        iconImage.material = m;
    }

    void OnDestroy()
    {
        Destroy(m);
    }

    public void setRTT(RenderTexture rtt)
    {
        m.mainTexture = rtt;
    }

    public void onClick()
    {
        onClickMousePos = Input.mousePosition;
        sceneEditorGUI.getInstance().startMouseScroll();
    }


    public void goToScene()
    {
        if (onClickMousePos == Input.mousePosition) // if player is clicking and not dragging
        {
            sceneEditorGUI.getInstance().goToScene(sceneIndex);
        }
    }
}
