/// <summary>
/// Values count up from 0 as declared, so reordering the axes changes their stored numbers.
/// </summary>
public enum UpAxis
{
    X,
    Y,
    Z
}
