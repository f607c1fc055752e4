/*
 * Holds a draggable piece's face, shape and grid location. MouseDownOnChild and MouseUpOnChild
 * forward drag and drop to CameraSystem's GameObject only when the camera's current face equals
 * pieceFace. collisionCheckData is rebuilt right before each drag message. DisablePiece and
 * EnablePiece set isActivated on the CubeComponents that CacheCubeComponents gathered, so caching
 * must run first.
 */
using UnityEngine;

public class SelectableComponent : MonoBehaviour
{
	private CameraSystem mainSystem;

	// FACE
	public CubemapFace pieceFace;
	public int id;
	public int numberOfRows;
	public int numberOfColumns;
	public int locationRow;
	public int locationColumn;

	public int[] collisionPoints;
	public int[,] collisionCheckData;

	public float modelScale;

    private CubeComponent[] cubeComponents;

	private void Awake()
    {
		mainSystem = FindObjectOfType<CameraSystem>();
	}

    public void CacheCubeComponents()
    {
        cubeComponents = new CubeComponent[transform.childCount];

        for (int i = 0; i < transform.childCount; i++)
        {
            cubeComponents[i] = transform.GetChild(i).GetComponent<CubeComponent>();
        }
    }

	public void MouseDownOnChild()
	{

        if (mainSystem.currentFace == pieceFace)
        {
            CreateCollisionCheckData();
		    mainSystem.SendMessage("OnPieceDrag", GetComponent<SelectableComponent>());
        }
	}

	public void MouseUpOnChild()
	{
        if (mainSystem.currentFace == pieceFace)
        {
    		mainSystem.SendMessage("OnPieceDrop");
        }
	}

	/// <summary>
	/// Reads collisionPoints row by row at index r * numberOfColumns + c. A 2x3 piece with
	/// {1,1,0,0,1,1} gets row 0 = 1 1 0 and row 1 = 0 1 1, so the array needs at least rows times
	/// columns entries.
	/// </summary>
	private void CreateCollisionCheckData()
	{
		collisionCheckData = new int[numberOfRows, numberOfColumns];

		int counter = 0;

		for (int r = 0; r < numberOfRows; r++)
		{
			for (int c = 0; c < numberOfColumns; c++)
			{
				collisionCheckData[r, c] = collisionPoints[counter];

				counter++;

			}
		}
	}

    public void DisablePiece()
    {
        foreach (CubeComponent cubeComponent in cubeComponents)
        {
            cubeComponent.isActivated = false;
        }
    }

    public void EnablePiece()
    {
        foreach (CubeComponent cubeComponent in cubeComponents)
        {
            cubeComponent.isActivated = true;
        }
    }

}
