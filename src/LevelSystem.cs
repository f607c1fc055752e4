using UnityEngine;
using System.IO;
using SimpleJSON;

/// <summary>
/// Starts the level chosen in a level selection: reads its file, sizes the grids and makes its pieces
/// on their cells. Progress is kept in a save file beside the player prefs, and the level is complete
/// once every piece stands on its target cell.
/// </summary>
public class LevelSystem : MonoBehaviour {
	public int numberOfCells;
	public Transform parentPieces;

	GridSystem gridSystem;
	SelectableComponent[] pieces;
	int[] targetRows;
	int[] targetColumns;

	string activeLevelFace;
	string activeLevelId;
	string saveFilePath;
	bool isCompleted;

	// Called when the scene is loaded.
	void Awake() {
		gridSystem = FindObjectOfType<GridSystem>();

		// Reading the level the selection chose.
		JSONNode sceneData = JSON.Parse(PlayerPrefs.GetString("SceneDataFromLevelSelection"));
		activeLevelFace = sceneData["ActiveLevelFace"].Value;
		activeLevelId = sceneData["ActiveLevelId"].Value;
		string levelFile = sceneData["ActiveLevelFile"].Value;
		saveFilePath = Application.persistentDataPath + "/saved_" + levelFile;

		JSONNode level = JSON.Parse(Resources.Load<TextAsset>(Path.GetFileNameWithoutExtension(levelFile)).text);

		numberOfCells = level["numberOfCells"].AsInt;
		gridSystem.SetGrids(numberOfCells);

		// A save file holds the cells where the pieces were left.
		JSONNode savedLevel = JSON.Parse(File.Exists(saveFilePath) ? File.ReadAllText(saveFilePath) : "{ }");

		JSONNode pieceData = level["pieces"];
		pieces = new SelectableComponent[pieceData.Count];
		targetRows = new int[pieceData.Count];
		targetColumns = new int[pieceData.Count];

		for (int i = 0; i < pieceData.Count; i++) {
			pieces[i] = CreatePiece(pieceData[i], savedLevel);
			targetRows[i] = pieceData[i]["targetRow"].AsInt;
			targetColumns[i] = pieceData[i]["targetColumn"].AsInt;
		}
	}

	// Called during startup.
	void Start() {
		SendMessage("OnGameSceneWasLoaded");
	}

	/// <summary>
	/// The piece stands at its cell's position, and each filled cell of its mask gets a child cube one
	/// cell wide, at that cell's offset from the piece's own cell.
	/// </summary>
	SelectableComponent CreatePiece(JSONNode data, JSONNode savedLevel) {
		GameObject piece = new GameObject(data["face"].Value + "_" + data["id"].AsInt);
		piece.transform.parent = parentPieces;

		SelectableComponent selectableComponent = piece.AddComponent<SelectableComponent>();
		selectableComponent.pieceFace = (CubemapFace)System.Enum.Parse(typeof(CubemapFace), data["face"].Value);
		selectableComponent.id = data["id"].AsInt;
		selectableComponent.numberOfRows = data["rows"].AsInt;
		selectableComponent.numberOfColumns = data["columns"].AsInt;
		selectableComponent.collisionPoints = new int[data["collisionPoints"].Count];
		for (int i = 0; i < selectableComponent.collisionPoints.Length; i++) {
			selectableComponent.collisionPoints[i] = data["collisionPoints"][i].AsInt;
		}

		GridController grid = GetGridController(selectableComponent.pieceFace);
		selectableComponent.modelScale = grid.gridSize / numberOfCells;

		JSONNode savedPiece = savedLevel[piece.name];
		selectableComponent.locationRow = savedPiece.Count > 0 ? savedPiece["row"].AsInt : data["row"].AsInt;
		selectableComponent.locationColumn = savedPiece.Count > 0 ? savedPiece["column"].AsInt : data["column"].AsInt;

		for (int r = 0; r < selectableComponent.numberOfRows; r++) {
			for (int c = 0; c < selectableComponent.numberOfColumns; c++) {
				if (selectableComponent.collisionPoints[r * selectableComponent.numberOfColumns + c] == 1) {
					GameObject cube = new GameObject(piece.name + "_" + r + "_" + c);
					cube.transform.parent = piece.transform;
					cube.transform.localPosition = grid.cellArray[r, c].cellPosition - grid.cellArray[0, 0].cellPosition;
					cube.AddComponent<CubeComponent>();
					// The collider stands on the face, clear of the face detectors inside the cube.
					BoxCollider cubeCollider = cube.AddComponent<BoxCollider>();
					cubeCollider.size = Vector3.one * selectableComponent.modelScale;
					cubeCollider.center = (grid.transform.position - gridSystem.transform.position).normalized * (selectableComponent.modelScale / 2);

					grid.collisionPoints[(selectableComponent.locationRow + r) * numberOfCells + selectableComponent.locationColumn + c] = 1;
				}
			}
		}

		piece.transform.position = grid.cellArray[selectableComponent.locationRow, selectableComponent.locationColumn].cellPosition;
		selectableComponent.CacheCubeComponents();
		grid.SetCollisionPoints();

		return selectableComponent;
	}

	GridController GetGridController(CubemapFace face) {
		switch (face) {
			case CubemapFace.PositiveX:
				return gridSystem.positiveX;
			case CubemapFace.PositiveY:
				return gridSystem.positiveY;
			case CubemapFace.PositiveZ:
				return gridSystem.positiveZ;
			case CubemapFace.NegativeX:
				return gridSystem.negativeX;
			case CubemapFace.NegativeY:
				return gridSystem.negativeY;
			default:
				return gridSystem.negativeZ;
		}
	}

	void SaveLevel() {
		if (isCompleted) {
			File.Delete(saveFilePath);
			return;
		}

		JSONNode jason = JSON.Parse("{ }");

		foreach (SelectableComponent piece in pieces) {
			jason[piece.name]["row"].AsInt = piece.locationRow;
			jason[piece.name]["column"].AsInt = piece.locationColumn;
		}

		File.WriteAllText(saveFilePath, jason.ToJSON(0));
	}

	void OnWinConditionCheck() {
		for (int i = 0; i < pieces.Length; i++) {
			if (pieces[i].locationRow != targetRows[i] || pieces[i].locationColumn != targetColumns[i]) {
				return;
			}
		}

		CompleteLevel();
	}

	void GodMode() {
		CompleteLevel();
	}

	/// <summary>
	/// Runs once. The finished face and id are kept in a PlayerPref for the level selection to read.
	/// </summary>
	void CompleteLevel() {
		if (isCompleted) {
			return;
		}

		isCompleted = true;

		JSONNode jason = JSON.Parse("{ }");
		jason["FinishedLevelFace"] = activeLevelFace;
		jason["FinishedLevelId"] = activeLevelId;
		PlayerPrefs.SetString("SceneDataFromLevel", jason.ToJSON(0));

		SendMessage("OnLevelCompleted");
		SendMessage("PlayWinAnimation");
	}

	// A completed level starts afresh next time.
	void CheckWinConditionsToDestroyPuzzleScene() {
		if (isCompleted) {
			File.Delete(saveFilePath);
		}
	}
}
