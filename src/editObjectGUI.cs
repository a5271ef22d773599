/*
 * Keeps the last awakened panel in a static field that GetInstance returns.
 */
using UnityEngine;

// the object editor panel
public class editObjectGUI : MonoBehaviour
{
    static editObjectGUI instance;

    public static editObjectGUI GetInstance()
    {
        return instance;
    }

    private void Awake()
    {
        instance = this;
    }
}
