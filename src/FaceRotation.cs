/// <summary>
/// Which way of a face's grid points to the camera's up: row 0 is the grid's up, column 0 its left.
/// </summary>
public enum FaceRotation
{
    Up,
    Right,
    Down,
    Left
}
