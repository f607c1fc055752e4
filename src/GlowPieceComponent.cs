using UnityEngine;

/// <summary>
/// Glow marker over a tutorial piece. index points at the target the piece must reach next in
/// glowTargetComponents.
/// </summary>
public class GlowPieceComponent : MonoBehaviour {
    public int index;
    public GlowTargetComponent[] glowTargetComponents;

    public bool IsFinished() {
        return index >= glowTargetComponents.Length;
    }
}
