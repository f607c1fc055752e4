/*
 * Holds the data and UI references for one level-select cube. Start shows the id and names the
 * GameObject after it. LoadLevel passes the level to UILevelSelectionSystem only while it is
 * unlocked. EnableLevel and DisableLevel change the unlocked flag and the border's visibility
 * together.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILevelSelectComponent : MonoBehaviour
{
    [Header("Level Properties")]
    public int id;
    public string fileName;

    public bool innerLevel;

    public bool levelUnlocked;
    public bool[] finishedFaces;

    public UILevelSelectComponent[] levelsToUnlock;

    [Header("Face Holders")]
    public GameObject[] levelFaces;
    
    [Header("Reference Holders")]
    public Image cubeOutline;
    public Image cubeBorder;
    public Image innerBorder;
    public Image numberBorder;
    public Text numberText;

    void Start()
    {
        numberText.text = id.ToString();
        // Renaming by id lets the object be found by its level number.
        transform.name = id.ToString();
    }

    public void LoadLevel()
    {
        if (levelUnlocked)
        {
            FindObjectOfType<UILevelSelectionSystem>().LoadLevel(GetComponent<UILevelSelectComponent>());
        }
    }

    public void EnableLevel()
    {
        this.levelUnlocked = true;
        this.cubeBorder.gameObject.SetActive(true);
    }

    public void DisableLevel()
    {
        this.levelUnlocked = false;
        this.cubeBorder.gameObject.SetActive(false);
    }
}
