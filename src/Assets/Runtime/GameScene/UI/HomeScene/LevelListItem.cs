/*
 * Shows one level button on the level list, using the player's progress to make it locked,
 * unlocked or passed, and marks the current level.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelListItem : MonoBehaviour {

    public Button MyButton;
    [SerializeField]
    private Text levelText;
    [SerializeField]
    private Image stateImage;
    [SerializeField]
    private Image passImage;
    [SerializeField]
    private Image maskImage;
    [SerializeField]
    private Image lockImage;
    [SerializeField]
    private Image headImage;
    [SerializeField]
    private Sprite[] stateSprites;

    public LevelVO LevelVo { get; private set; }

    public int LevelOrder { get; private set; }

    public bool IsUnlocked { get; private set; }

    /// <summary>
    /// The level after the highest passed one is playable too. With MaxPassedLevel 5, levels 1 to 5
    /// get the pass mark, 6 is unlocked without it, and 7 onward is locked. Images are only
    /// switched on here, so this expects a fresh instance.
    /// </summary>
    public void SetData(int levelOrder)
    {
        LevelOrder = levelOrder;
        LevelVo = GameData.GetLevelInfoByOrder(LevelOrder);

        int maxPassLevel = GameData.MaxPassedLevel + 1;
        if (LevelOrder <= maxPassLevel)
        {
            IsUnlocked = true;
            stateImage.sprite = stateSprites[0];
            levelText.text = LevelOrder.ToString();
            if (LevelOrder < maxPassLevel)
            {
                passImage.gameObject.SetActive(true);
            }
        }
        else
        {
            levelText.text = string.Empty;
            MyButton.interactable = false;
            IsUnlocked = false;
            lockImage.gameObject.SetActive(true);

            stateImage.sprite = stateSprites[1];
        }

        if (GameData.CurrentLevel == levelOrder)
        {
            headImage.gameObject.SetActive(true);
        }

        // Resizes the state image to its sprite, because locked and unlocked sprites can differ in
        // size.
        stateImage.SetNativeSize();
    }

    public void Dispose()
    {
        MyButton.onClick.RemoveAllListeners();
        LevelVo = null;
    }

}
