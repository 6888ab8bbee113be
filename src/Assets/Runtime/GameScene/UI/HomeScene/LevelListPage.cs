/*
 * Fills one scroll page with up to twelve level buttons and starts the chosen level when an
 * unlocked one is clicked.
 */
using UnityEngine;
using UnityEngine.UI;


public class LevelListPage : MonoBehaviour
{

    [SerializeField]
    private LevelListItem levelListItem;
    private bool isFilled;
    private int levelIndex;

    private readonly int countPerPage = 12;

    [SerializeField]
    private ScrollRect scrollRect;

    /// <summary>
    /// Call SetLevelIndex first. The page covers levels index*12+1 onward, cut off at the total:
    /// index 2 with 30 levels creates only levels 25 to 30. isFilled makes later calls do nothing.
    /// </summary>
    public void Init()
    {
        if (!isFilled)
        {
            int currentIndex = levelIndex * countPerPage + 1;
            int totalCount = GameData.GetLevelsCount();
            for (int i = 0; i < countPerPage; ++i)
            {
                var currentLevel = currentIndex + i;
                if (currentLevel <= totalCount)
                {
                    var listItem = Object.Instantiate(levelListItem, scrollRect.content);
                    listItem.SetData(currentLevel);
                    if (listItem.IsUnlocked)
                    {
                        // Locked items get no handler. listItem is declared inside the loop, so
                        // each lambda captures its own item.
                        listItem.MyButton.onClick.AddListener(() => OnItemClicked(listItem));
                    }
                }
            }

            isFilled = true;
        }
    }

    private void OnItemClicked(LevelListItem item)
    {
        SoundHelper.Button();
        if (GameData.TryGotoLevel(item.LevelOrder))
        {
            SceneNavigator.GoGame(TransitionType.Blind, null);
        }
        else
        {
        	Reg.PlatformAPI.ShowToast(string.Format("Level {0} is not unlocked", item.LevelOrder));
        }
    }

    public void SetLevelIndex(int index)
    {
        levelIndex = index;
    }
}
