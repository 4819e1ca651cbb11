// Stand-in for the ZippyWater2D 2D water asset: the water component (state only).

/// <summary>2D water surface; height is its surface height.</summary>
public class ZippyWater2D : UnityEngine.MonoBehaviour
{
    public float height;
}
