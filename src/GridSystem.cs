/*
 * Passes a cell count to the 3D grid and to all six face grids. SetMixedGrids instead reads a
 * three-entry array, gives opposite faces the same count, and leaves grid3D and numberOfCells
 * unchanged.
 */
using UnityEngine;

public class GridSystem : MonoBehaviour
{
    [Header("Level Settings")]
    public int numberOfCells;

    [Header("List of Grid Controllers")]
    public Grid3DController grid3D;
    public GridController positiveX, positiveY, positiveZ, negativeX, negativeY, negativeZ; 

    // Set Grids
    public void SetGrids(int _numberOfCells)
    {
        numberOfCells = _numberOfCells;

        grid3D.Set3DGrid(numberOfCells);
        
        positiveX.SetGrid(numberOfCells);
        positiveY.SetGrid(numberOfCells);
        positiveZ.SetGrid(numberOfCells);
        negativeX.SetGrid(numberOfCells);
        negativeY.SetGrid(numberOfCells);
        negativeZ.SetGrid(numberOfCells);
    }

    // Set Grids
    public void SetMixedGrids(int[] numberOfCells)
    {
        // For example, {3, 4, 5} gives both X faces 3 cells, both Y faces 4 and both Z faces 5.
        positiveX.SetGrid(numberOfCells[0]);
        positiveY.SetGrid(numberOfCells[1]);
        positiveZ.SetGrid(numberOfCells[2]);
        negativeX.SetGrid(numberOfCells[0]);
        negativeY.SetGrid(numberOfCells[1]);
        negativeZ.SetGrid(numberOfCells[2]);
    }
}
