/*
 * Stores the cell count handed to Set3DGrid in numberOfCells, unchanged.
 */
using UnityEngine;

public class Grid3DController : MonoBehaviour
{
    public int numberOfCells;

    // Set 3D Grid
    public void Set3DGrid(int _numberOfCells)
    {
        numberOfCells = _numberOfCells;
    }
}
