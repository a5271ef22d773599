using UnityEngine;

// an object placed in the world; the scenes keep where it stands
public class Placeable : MonoBehaviour
{
}
