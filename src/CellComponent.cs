/*
 * Holds one cell of a grid face: its row and column, an occupancy value, and a world position
 * built from three offsets supplied by the grid that creates it.
 */
using UnityEngine;

public class CellComponent
{
    public int row;
    public int column;

    //Cell Information
    public CubemapFace cubemapFace;
    public int isOccupied;
    public float xOffset;
    public float yOffset;
    public float zOffset;
    public Vector3 cellPosition;

    public void SetCharacteristics(float _xOffset, float _yOffset, float _zOffset, CubemapFace _gridFace, int _row, int _column)
    {
        xOffset = _xOffset;
        yOffset = _yOffset;
        zOffset = _zOffset;
        // cellPosition is computed once here, so later edits to the offset fields do not move it.
        cellPosition = new Vector3(xOffset,yOffset,zOffset);
        row = _row;
        column = _column;
    }
}
