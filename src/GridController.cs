/*
 * Lays out an N × N grid of cells on one cube face, centred on this transform and spanning
 * gridSize. The face chooses which world axes the rows and columns follow, and in which direction.
 * SetGrid allocates collisionPoints, builds the cells, and then copies collisionPoints into each
 * cell's isOccupied. The fresh array holds only zeros, so right after SetGrid every cell is marked
 * 0. rowArray and columnArray keep the in-plane coordinate of each row and each column.
 */
using UnityEngine;

public class GridController : MonoBehaviour
{
    public CubemapFace gridFace;
    public float gridSize;
    public int numberOfCells;
    /// <summary>
    /// Indexed as [row, column].
    /// </summary>
    public CellComponent[,] cellArray;
    /// <summary>
    /// Flattened row by row: the cell at row i and column j reads index i × numberOfCells + j.
    /// </summary>
    public int[] collisionPoints;
    public float[] rowArray;
    public float[] columnArray;
    public bool showGizmos;

    /// <summary>
    /// During a fill, xOffset and yOffset hold the current cell's in-plane coordinates, and zOffset
    /// holds the face's fixed coordinate along its normal.
    /// </summary>
    private float xOffset;
    private float yOffset;
    private float zOffset;
    private float distanceBetweenCells;

    private float xOffsetZero;
    private float yOffsetZero;

    void Start()
    {
    }

    public void SetGrid(int _numberOfCells)
    {
        numberOfCells = _numberOfCells;
        collisionPoints = new int[numberOfCells*numberOfCells];
        CreateGrid();
        SetCollisionPoints();
    }

    // Create grid
    public void CreateGrid()
    {
        // With numberOfCells 0, the arrays are empty and the fill loops do not run.
        cellArray = new CellComponent[numberOfCells,numberOfCells];
        rowArray = new float[numberOfCells];
        columnArray = new float[numberOfCells];

        // Each of the six faces maps in-plane axes to world axes differently; any other value
        // leaves cellArray full of nulls.
        switch(gridFace)
        {
            case CubemapFace.PositiveX:
                FillFacePosXGrid();
            break;
            case CubemapFace.PositiveY:
                FillFacePosYGrid();
            break;
            case CubemapFace.PositiveZ:
                FillFacePosZGrid();
            break;
            case CubemapFace.NegativeX:
                FillFaceNegXGrid();
            break;
            case CubemapFace.NegativeY:
                FillFaceNegYGrid();
            break;
            case CubemapFace.NegativeZ:
                FillFaceNegZGrid();
            break;
        }   
    }

    // Fill Facing Grid
    public void FillFacePosXGrid()
    {
        // For example, with gridSize 3 and 3 cells, the spacing is 1, columns sit at z −1, 0 and
        // +1 from the centre, and rows start at y +1.
        distanceBetweenCells = gridSize / numberOfCells;
        xOffsetZero = transform.position.z - (gridSize/2) + (distanceBetweenCells/2);
        yOffsetZero = transform.position.y + (gridSize/2) - (distanceBetweenCells/2);
        xOffset = xOffsetZero;
        yOffset = yOffsetZero;
        zOffset = transform.position.x;

        for(int i=0; i<numberOfCells; i++)
        {
            for(int j=0; j<numberOfCells; j++)
            {
                // This runs for every row and writes the same values each time.
                columnArray[j] = xOffset;
                CellComponent cell = new CellComponent();

                // The arguments are reordered so the fixed coordinate lands in x and the column
                // coordinate lands in z.
                cell.SetCharacteristics(zOffset,yOffset,xOffset,gridFace,i,j); 

                cellArray[i,j] = cell;
                xOffset += distanceBetweenCells;
            }
            // Stored before yOffset moves, so rowArray[i] holds row i's own coordinate.
            rowArray[i] = yOffset;
            xOffset = xOffsetZero;
            yOffset -= distanceBetweenCells;
        }
    }
    
    // Fill Facing Grid
    public void FillFacePosYGrid()
    {
        distanceBetweenCells = gridSize / numberOfCells;
        xOffsetZero = transform.position.x - (gridSize/2) + (distanceBetweenCells/2);
        yOffsetZero = transform.position.z + (gridSize/2) - (distanceBetweenCells/2);
        xOffset = xOffsetZero;
        yOffset = yOffsetZero;
        zOffset = transform.position.y;

        for(int i=0; i<numberOfCells; i++)
        {
            for(int j=0; j<numberOfCells; j++)
            {
                columnArray[j] = xOffset;
                CellComponent cell = new CellComponent();

                cell.SetCharacteristics(xOffset,zOffset,yOffset,gridFace,i,j); 

                cellArray[i,j] = cell;
                xOffset += distanceBetweenCells;
            }
            rowArray[i] = yOffset;
            xOffset = xOffsetZero;
            yOffset -= distanceBetweenCells;
        }
    }
    // Fill Facing Grid
    public void FillFacePosZGrid()
    {
        distanceBetweenCells = gridSize / numberOfCells;
        // On this face, columns run from +x toward −x.
        xOffsetZero = transform.position.x + (gridSize/2) - (distanceBetweenCells/2);
        yOffsetZero = transform.position.y + (gridSize/2) - (distanceBetweenCells/2);
        xOffset = xOffsetZero;
        yOffset = yOffsetZero;
        zOffset = transform.position.z;

        for(int i=0; i<numberOfCells; i++)
        {
            for(int j=0; j<numberOfCells; j++)
            {
                columnArray[j] = xOffset;
                CellComponent cell = new CellComponent();

                cell.SetCharacteristics(xOffset,yOffset,zOffset,gridFace,i,j); 

                cellArray[i,j] = cell;
                xOffset -= distanceBetweenCells;
            }
            rowArray[i] = yOffset;
            xOffset = xOffsetZero;
            yOffset -= distanceBetweenCells;
        }
    }

    public void FillFaceNegXGrid()
    {
        distanceBetweenCells = gridSize / numberOfCells;
        // On this face, columns run from +z toward −z, and the arguments are reordered as for
        // PositiveX.
        xOffsetZero = transform.position.z + (gridSize/2) - (distanceBetweenCells/2);
        yOffsetZero = transform.position.y + (gridSize/2) - (distanceBetweenCells/2);
        xOffset = xOffsetZero;
        yOffset = yOffsetZero;
        zOffset = transform.position.x;

        for(int i=0; i<numberOfCells; i++)
        {
            for(int j=0; j<numberOfCells; j++)
            {
                columnArray[j] = xOffset;
                CellComponent cell = new CellComponent();

                cell.SetCharacteristics(zOffset,yOffset,xOffset,gridFace,i,j); 

                cellArray[i,j] = cell;
                xOffset -= distanceBetweenCells;
            }
            rowArray[i] = yOffset;
            xOffset = xOffsetZero;
            yOffset -= distanceBetweenCells;
        }
    }
    
    public void FillFaceNegYGrid()
    {
        distanceBetweenCells = gridSize / numberOfCells;
        xOffsetZero = transform.position.x - (gridSize/2) + (distanceBetweenCells/2);
        // On this face, rows start at the lowest z and step upward.
        yOffsetZero = transform.position.z - (gridSize/2) + (distanceBetweenCells/2);
        xOffset = xOffsetZero;
        yOffset = yOffsetZero;
        zOffset = transform.position.y;

        for(int i=0; i<numberOfCells; i++)
        {
            for(int j=0; j<numberOfCells; j++)
            {
                columnArray[j] = xOffset;
                CellComponent cell = new CellComponent();

                cell.SetCharacteristics(xOffset,zOffset,yOffset,gridFace,i,j); 

                cellArray[i,j] = cell;
                xOffset += distanceBetweenCells;
            }
            rowArray[i] = yOffset;
            xOffset = xOffsetZero;
            // The row coordinate increases here, unlike on the other faces.
            yOffset += distanceBetweenCells;
        }
    }
    
    public void FillFaceNegZGrid()
    {
        distanceBetweenCells = gridSize / numberOfCells;

        // Same layout as PositiveZ, except that columns increase in x.
        xOffsetZero = transform.position.x - (gridSize/2) + (distanceBetweenCells/2);
        yOffsetZero = transform.position.y+ (gridSize/2) - (distanceBetweenCells/2);
        xOffset = xOffsetZero;
        yOffset = yOffsetZero;
        zOffset = transform.position.z;

        for(int i=0; i<numberOfCells; i++)
        {
            for(int j=0; j<numberOfCells; j++)
            {
                columnArray[j] = xOffset;
                CellComponent cell = new CellComponent();

                cell.SetCharacteristics(xOffset,yOffset,zOffset,gridFace,i,j); 

                cellArray[i,j] = cell;
                xOffset += distanceBetweenCells;
            }
            rowArray[i] = yOffset;
            xOffset = xOffsetZero;
            yOffset -= distanceBetweenCells;
        }
    }

    // Set Collision Points
    public void SetCollisionPoints()
    {
        int currentCollisionPoint = 0;

        for(int i=0; i<numberOfCells; i++)
        {
            for(int j=0; j<numberOfCells; j++)
            {
                // collisionPoints must hold at least numberOfCells² entries, or this indexing
                // throws.
                cellArray[i,j].isOccupied = collisionPoints[currentCollisionPoint];
                currentCollisionPoint++;
            }
        }
    }
}
