/*
 * Drags puzzle pieces across the face the camera shows and snaps them to that face's grid.
 * OnPieceDrag starts only in orthographic view while unlocked and unpaused. It frees the piece's
 * cells and records its start cell. Update then moves the piece with touch 0, lifted off the face
 * by pushAmount. OnPieceDrop marks the piece's cells occupied, at the nearest cell if they fit and
 * otherwise back at the start cell, then sends animation, win-check and save messages. Update also
 * selects a touched CubeComponent when a touch begins and deselects it when the touch ends.
 */
using UnityEngine;

public class DragDropSystem : MonoBehaviour
{
    /// <summary>
    /// Added to the face-normal coordinate on positive faces and subtracted from it on negative
    /// faces while dragging.
    /// </summary>
    public float pushAmount;

	[HideInInspector]
	public bool isDraging;
	/// <summary>
	/// Set when a drag starts and cleared only by AfterAnimationFinished, so no new drag can begin
	/// until the drop animation reports back. OnPieceDrop acts only while it is set.
	/// </summary>
	bool isLock;
	bool isPaused;

	[HideInInspector]
	public int oldClosestRow;
	[HideInInspector]
	public int oldClosestColumn;
	[HideInInspector]
	public int currentClosestRow;
	[HideInInspector]
	public int currentClosestColumn;
	float currentClosestDifference;


	Vector3 forwardVector;
	Vector3 backwardVector;

	private LevelSystem levelLoaderSystem;

	private Camera mainCam;

	private GameObject selectedPiece;
	private Transform selectedPieceTransform;
	private Vector3 dif;

    public Transform parentPieces;

    private Vector3 mouseDif;

    private CubeComponent currentPiece;

	/// <summary>
	/// Taken from the piece: a 1 marks a grid cell the piece covers and a 0 marks a gap in its
	/// shape.
	/// </summary>
	int[,] collisionCheckData;

	int numberOfRows;
	int numberOfColumns;

	CameraSystem cameraSystem;
	GridController currentGridController;
	CubemapFace currentFace;
	float rowPosition;
	float columnPosition;
	int numberOfCells;

    SelectableComponent[] selectableComponents;

	private void Awake()
	{
		mainCam = FindObjectOfType<Camera>();
		cameraSystem = FindObjectOfType<CameraSystem>();
		levelLoaderSystem = FindObjectOfType<LevelSystem>();
	}

    private void Start()
    {
        CacheSelectableComponents();
    }

    private void Update()
    {
        //turn on and off the light freaking highlight
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
                RaycastHit hit = new RaycastHit();

                if (Physics.Raycast(ray, out hit))
                {
                
                    Transform tile = hit.transform;
                    if (tile.GetComponent<CubeComponent>())
                    {
                        currentPiece = tile.GetComponent<CubeComponent>();
                        currentPiece.SelectPiece();
                    }

                }
            }
            else if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)
            {
                if (currentPiece != null)
                {
                    currentPiece.DeselectPiece();
                }
            }
        }


        if (isDraging)
		{        
            
			Vector3 coords = mainCam.ScreenToWorldPoint(new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, mainCam.nearClipPlane));

			// The coordinate along the face normal stays at the pushed value while the two
			// in-plane coordinates follow the touch. mouseDif keeps the grab offset so the piece
			// does not jump under the finger. An Unknown face leaves the piece where it is.
			switch (currentFace)
			{
				case CubemapFace.PositiveX:
					selectedPieceTransform.position = new Vector3(forwardVector.x, coords.y, coords.z) + mouseDif;
				break;

				case CubemapFace.NegativeX:
					selectedPieceTransform.position = new Vector3(backwardVector.x, coords.y, coords.z) + mouseDif;
				break;

				case CubemapFace.PositiveY:
					selectedPieceTransform.position = new Vector3(coords.x, forwardVector.y, coords.z) + mouseDif;
				break;

				case CubemapFace.NegativeY:
					selectedPieceTransform.position = new Vector3(coords.x, backwardVector.y, coords.z) + mouseDif;
				break;

				case CubemapFace.PositiveZ:
					selectedPieceTransform.position = new Vector3(coords.x, coords.y, forwardVector.z) + mouseDif;
				break;

				case CubemapFace.NegativeZ:
					selectedPieceTransform.position = new Vector3(coords.x, coords.y, backwardVector.z) + mouseDif;
				break;
			}
		}
	}

    void CacheSelectableComponents()
    {
        // Only direct children of parentPieces are cached; a child without a SelectableComponent
        // leaves a null entry.
        selectableComponents = new SelectableComponent[parentPieces.childCount];

        for (int i = 0; i < parentPieces.childCount; i++)
        {
            selectableComponents[i] = parentPieces.GetChild(i).GetComponent<SelectableComponent>();
        }
    }

    void DisablePiecesDragAndDrop()
    {
        foreach (SelectableComponent selectableComponent in selectableComponents)
        {
            selectableComponent.DisablePiece();
        }
    }

    void EnablePiecesDragAndDrop()
    {
        foreach (SelectableComponent selectableComponent in selectableComponents)
        {
            selectableComponent.EnablePiece();
        }
    }

    void DisablePieceDragAndDrop(SelectableComponent selectableComponent)
    {
        selectableComponent.DisablePiece();
    }

    void EnablePieceDragAndDrop(SelectableComponent selectableComponent)
    {
        selectableComponent.EnablePiece();
    }

	public void OnPieceDrag(SelectableComponent selectedPieceComponent)
	{
		if (cameraSystem.orthoOn == true && !isLock && !isPaused)
		{
			selectedPieceTransform = selectedPieceComponent.transform;
			collisionCheckData = selectedPieceComponent.collisionCheckData;
			numberOfRows = selectedPieceComponent.numberOfRows;
			numberOfColumns = selectedPieceComponent.numberOfColumns;

			DetectCurrentPosition();

			// The start cell is kept so a rejected drop can put the piece's occupancy back there.
			oldClosestRow = currentClosestRow;
			oldClosestColumn = currentClosestColumn;

			// Frees the piece's own cells, so CheckPlaceAvailability at drop time does not collide
			// with the piece's starting spot.
			ClearOldCollisions();

			// Both offsets use the piece's position before it moves, so they must run before
			// isDraging lets Update move it.
			CalculateMouseDif();
			SetForwardAmount();

			isDraging = true;
			// A second OnPieceDrag is ignored from here until AfterAnimationFinished unlocks.
			Lock();
			SendMessage("SelectPiece", selectedPieceTransform.gameObject);
			SendMessage("PlayHoldingAnimation");

		}
	}

	public void OnPieceDrop()
	{
		if (isLock && !isPaused)
		{
			isDraging = false;
			DetectCurrentPosition();

			if (CheckPlaceAvailability())
			{
				SetNewCollisions();
				SetLocation();
				Lock();

				// The piece is not moved here; the fitting animation receives the accepted cell's
				// position.
				SendMessage("PlayFittingAnimation", GetPosition());
				SendMessage("OnWinConditionCheck");
				SendMessage("SaveLevel");
			}
			else
			{
				// Restores the start cell and marks it occupied again, since ClearOldCollisions
				// freed it at drag start. The escaping animation receives that cell's position.
				currentClosestColumn = oldClosestColumn;
				currentClosestRow = oldClosestRow;
				SetNewCollisions();
				Lock();

				SendMessage("PlayEscapingAnimation", GetPosition());
			}
		}
        
	}

	void DetectCurrentPosition()
	{
		// Reads the face that CameraSystem.DetectFace chose most recently.
		currentGridController = cameraSystem.currentGridController;
		currentFace = cameraSystem.currentFace;

		// Maps world axes to grid axes. Rows come from y, or from z on Y faces; columns come from
		// z on X faces and from x otherwise. For example, on PositiveZ a piece at (2.1, -0.9, 5)
		// gives rowPosition -0.9 and columnPosition 2.1.
		switch (currentFace)
		{
			case CubemapFace.PositiveX:
				rowPosition = selectedPieceTransform.position.y;
				columnPosition = selectedPieceTransform.position.z;
			break;

			case CubemapFace.PositiveY:
				rowPosition = selectedPieceTransform.position.z;
				columnPosition = selectedPieceTransform.position.x;
			break;

			case CubemapFace.PositiveZ:
				rowPosition = selectedPieceTransform.position.y;
				columnPosition = selectedPieceTransform.position.x;
			break;

			case CubemapFace.NegativeX:
				rowPosition = selectedPieceTransform.position.y;
				columnPosition = selectedPieceTransform.position.z;
			break;

			case CubemapFace.NegativeY:
				rowPosition = selectedPieceTransform.position.z;
				columnPosition = selectedPieceTransform.position.x;
			break;

			case CubemapFace.NegativeZ:
				rowPosition = selectedPieceTransform.position.y;
				columnPosition = selectedPieceTransform.position.x;
			break;
		}

		FindClosestVectors();
	}

	void FindClosestVectors()
	{
		// A start value of 100 means a grid line farther than 100 units is never chosen, and the
		// previous index is kept.
		currentClosestDifference = 100;

		// Picks the nearest grid line by absolute distance, and a strict < keeps the lower index
		// on ties. With rowArray {-1, 0, 1} and rowPosition 0.4 the distances are 1.4, 0.4 and
		// 0.6, giving row 1.
		for (int i = 0; i < currentGridController.rowArray.Length; i++)
		{
			float difference = rowPosition - currentGridController.rowArray[i];
			difference = Mathf.Abs(difference);

			if (difference < currentClosestDifference)
			{
				currentClosestDifference = difference;
				currentClosestRow = i;
			}
		}

		currentClosestDifference = 100;
		for (int i = 0; i < currentGridController.columnArray.Length; i++)
		{
			float difference = columnPosition - currentGridController.columnArray[i];
			difference = Mathf.Abs(difference);

			if (difference < currentClosestDifference)
			{
				currentClosestDifference = difference;
				currentClosestColumn = i;
			}

		}

	}

	void OnPauseMode(bool _isPaused)
	{
		isPaused = _isPaused;
	}

	bool CheckPlaceAvailability()
	{
		numberOfCells = levelLoaderSystem.numberOfCells;

		// The piece spans rows currentClosestRow to currentClosestRow + numberOfRows - 1. With 5
		// cells, a 2-row piece at row 4 gives 6 > 5 and is rejected.
		if (currentClosestRow + numberOfRows > numberOfCells)
		{
			return false;
		}

		if (currentClosestColumn + numberOfColumns > numberOfCells)
		{
			return false;
		}

		// Only cells marked 1 are tested, so gaps in a piece's shape may lie over occupied cells.
		for (int r = 0; r < numberOfRows; r++)
		{
			for (int c = 0; c < numberOfColumns; c++)
			{
				if (collisionCheckData[r, c] == 1)
				{
					if (currentGridController.cellArray[currentClosestRow + r, currentClosestColumn + c].isOccupied == 1)
					{
						return false;
					}
				}
			}
		}

		return true;
	}

	void ClearOldCollisions()
	{
		for (int r = 0; r < numberOfRows; r++)
		{
			for (int c = 0; c < numberOfColumns; c++)
			{
				if (collisionCheckData[r, c] == 1)
				{
					// Clears at the old start cell, which equals the current one right after
					// OnPieceDrag records it.
					currentGridController.cellArray[oldClosestRow + r, oldClosestColumn + c].isOccupied = 0;
				}
			}
		}
	}
	void SetNewCollisions()
	{
		for (int r = 0; r < numberOfRows; r++)
		{
			for (int c = 0; c < numberOfColumns; c++)
			{
				if (collisionCheckData[r, c] == 1)
				{
					currentGridController.cellArray[currentClosestRow + r, currentClosestColumn + c].isOccupied = 1;
				}
			}
		}
	}

	void SetPosition()
	{
		selectedPieceTransform.position = currentGridController.cellArray[currentClosestRow, currentClosestColumn].cellPosition;
	}

	Vector3 GetPosition()
	{
		return currentGridController.cellArray[currentClosestRow, currentClosestColumn].cellPosition;
	}

	void SetLocation()
	{
        // Records the accepted cell on the piece itself.
        SelectableComponent selectableComponent = selectedPieceTransform.GetComponent<SelectableComponent>();
		selectableComponent.locationRow = currentClosestRow;
		selectableComponent.locationColumn = currentClosestColumn;
	}

	void CalculateMouseDif()
	{
		// Computes the offset per face, with the normal component set to 0 so only the in-plane
		// grab offset is kept.
		Vector3 coords = mainCam.ScreenToWorldPoint(new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, mainCam.nearClipPlane));

		Vector3 objectCoords = selectedPieceTransform.position;

		if (currentFace == CubemapFace.PositiveX || currentFace == CubemapFace.NegativeX)
		{
			mouseDif = new Vector3(0, objectCoords.y - coords.y, objectCoords.z - coords.z);
		}
		else if (currentFace == CubemapFace.PositiveZ || currentFace == CubemapFace.NegativeZ)
		{
			mouseDif = new Vector3(objectCoords.x - coords.x, objectCoords.y - coords.y, 0);
		}
		else if (currentFace == CubemapFace.PositiveY || currentFace == CubemapFace.NegativeY)
		{
			mouseDif = new Vector3(objectCoords.x - coords.x, 0, objectCoords.z - coords.z);
		}
	}

	void SetForwardAmount()
	{
		// Both vectors come from the pre-drag position; Update uses only the one component that
		// matches the face.
		forwardVector = new Vector3(selectedPieceTransform.position.x + pushAmount, selectedPieceTransform.position.y + pushAmount, selectedPieceTransform.position.z + pushAmount);
		backwardVector = new Vector3(selectedPieceTransform.position.x - pushAmount, selectedPieceTransform.position.y - pushAmount, selectedPieceTransform.position.z - pushAmount);
	}

	/// <summary>
	/// The only path in this class that clears isLock.
	/// </summary>
	void AfterAnimationFinished()
	{
		Unlock();
	}

	void Lock()
	{
		isLock = true;
	}

	void Unlock()
	{
		isLock = false;
	}
}
