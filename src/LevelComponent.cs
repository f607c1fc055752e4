using UnityEngine;

/// <summary>
/// A level cube of the 3D level selection. State 0 is locked, 1 open and 3 finished; difficulty is an
/// index into LevelSelectionSystem.difficultyMetarials.
/// </summary>
public class LevelComponent : MonoBehaviour {
	public int state;
	public int difficulty;
	public string levelFile;
	public Transform[] adjacentLevels;
	public CubemapFace levelCubemapFace;
}
