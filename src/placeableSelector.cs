/*
 * Marks the selected Placeable with an object that stays on the ground plane beneath it, with a
 * line whose first point follows its height. Other code reaches the single instance through the
 * static get field. Passing null hides the marker and clears the selection.
 */
using UnityEngine;

public class placeableSelector : MonoBehaviour
{
    // doesn't do any collider / parenting sutff
    // should only be used with Placeable class

    [SerializeField] public LineRenderer line;
    Transform selected;
    public static placeableSelector get;
    [SerializeField] public LayerMask selectionMask;

    public void Awake()
    {
        get = this;
        gameObject.SetActive(false);
    }

    public void setSelection(Placeable p)
    {
        if (p)
        {
            gameObject.SetActive(true);
            selected = p.transform;
        } 
        else
        {
            gameObject.SetActive(false);
            selected = null;
        }
    }

    private void Update()
    {
        if (!selected) return;

        Vector3 groundPos = selected.position;
        // The marker drops to y zero but keeps the object's x and z, so it stays under it as it
        // moves.
        groundPos.y = 0;
        transform.position = groundPos;

        // Only point 0 is updated, taking the object's height at x and z zero; the line's other
        // points are not set here.
        line.SetPosition(0, new Vector3(0, selected.position.y, 0));
    }
}
