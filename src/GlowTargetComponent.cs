using UnityEngine;

/// <summary>
/// Glow marker over the cell where a tutorial piece must be dropped.
/// </summary>
public class GlowTargetComponent : MonoBehaviour {
    public int locationRow;
    public int locationColumn;
}
