// Part of the plain stand-in of the Unity engine: only the members that this project calls.
namespace UnityEngine.UI;

public class Image : Component
{
    public Material material;
}
