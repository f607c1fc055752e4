/// <summary>
/// Five animation kinds, each named by the property it animates.
/// </summary>
public enum AnimationType
{
    Move,
    Rotate,
    Scale,
    Color,
    ImageAlpha
}
