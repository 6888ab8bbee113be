/*
 * Drives free bombs when the user strategy enables free-boom mode. It listens for level entry and
 * bomb clicks through the event dispatcher and grants a free bomb on levels below 13. After a free
 * bomb is used, it refills a progress bar over powerStorageCycle seconds and then grants another.
 * The static sequence holds the refill tween and is killed whenever a level starts or another free
 * bomb is used. The public static bl_isFree marks whether the free path is active. Analytics
 * events go out on each grant and each use.
 */
using static Reg;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 新版顯示免費炸彈
/// </summary>
public class BombButton : MonoBehaviour
{
    [SerializeField]
    private Image freeBombProgressBar;
    [SerializeField]
    private Image freeBombProgress;
    [SerializeField]
    private Text freeBombText;
    [SerializeField]
    private Text bombCountText;

    /// <summary>
    /// Static, so a single refill tween is shared across instances; each new grant or use kills the
    /// previous one first.
    /// </summary>
    private static Sequence sequence = null;
    [SerializeField]
    private float powerStorageCycle = 30f;

    public static bool bl_isFree = false;

    void Awake()
    {

    }

    void Start()
    {
        Initialize();
    }

    public void Initialize()
    {
        if (UserStrategy.IsFreeBoomMode())
        {
            // Listeners are added only in free-boom mode, and OnDestroy removes them under the
            // same check.
            Reg.EventDispatcher.AddEventListener(AppEventType.EnterLevel, "OnEnterLevel", this, false);
            Reg.EventDispatcher.AddEventListener(AppEventType.ClickBomb, "OnBombClick", this, false);
        }


    }

    void OnDestroy()
    {
        if (UserStrategy.IsFreeBoomMode())
        {
            Reg.EventDispatcher.RemoveEventListener(AppEventType.EnterLevel, "OnEnterLevel", this, false);
            Reg.EventDispatcher.RemoveEventListener(AppEventType.ClickBomb, "OnBombClick", this, false);
        }
    }

    void OnEnterLevel(AppEvent evt)
    {
        // Free bombs left over from a previous level are cleared before anything else happens.
        ClearBombCount();
        if (UserStrategy.IsFreeBoomMode())
        {

            // Levels 1 through 12 start with a full bar and a granted bomb. From level 13 on, the
            // bar is hidden and the count cleared.
            if (GameData.CurrentLevel < 13)
            {
                bl_isFree = true;
                
                if (sequence != null)
                {
                    sequence.Kill();
                }
                SimpleJSON.JSONObject jsonObject = new SimpleJSON.JSONObject();
                jsonObject.Add("level_name", GameData.GetLevelName(GameData.CurrentLevel));
                FirebaseAnalyticsUtil.SendEvent("get_free_bomb", jsonObject.ToString());
                Reg.PlatformAPI.ReportEvent("bomb_test", "get_free_bomb", GameData.GetLevelName(GameData.CurrentLevel));
                AddBombCount();
                freeBombProgressBar.gameObject.SetActive(true);
                freeBombProgress.fillAmount = 1f;
                ChangeBombState();
            }
            else
            {
                bl_isFree = false;
                ClearBombCount();
                freeBombProgressBar.gameObject.SetActive(false);
                ChangeBombState();
            }
        }


    }

    void OnBombClick(AppEvent evt)
    {
        // Acts only while a free bomb is held. The bar drops to 0 and fills linearly back to 1
        // over powerStorageCycle seconds (30 by default), then one more bomb is granted.
        if (bl_isFree && CurrencyManager.GetFreeBombCount() > 0)
        {
            SimpleJSON.JSONObject jsonObject = new SimpleJSON.JSONObject();
            jsonObject.Add("level_name", GameData.GetLevelName(GameData.CurrentLevel));
            FirebaseAnalyticsUtil.SendEvent("use_free_bomb", jsonObject.ToString());
            Reg.PlatformAPI.ReportEvent("bomb_test", "use_free_bomb", GameData.GetLevelName(GameData.CurrentLevel));
            if (sequence != null)
            {
                sequence.Kill();
            }
            freeBombProgress.fillAmount = 0;

             sequence = DOTween.Sequence()
                .Append(DOTween.To(() => freeBombProgress.fillAmount,
                x => freeBombProgress.fillAmount = x, 1, powerStorageCycle).SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    SimpleJSON.JSONObject _jsonObject = new SimpleJSON.JSONObject();
                    _jsonObject.Add("level_name", GameData.GetLevelName(GameData.CurrentLevel));
                    FirebaseAnalyticsUtil.SendEvent("get_free_bomb_onlevel", _jsonObject.ToString());
                    Reg.PlatformAPI.ReportEvent("bomb_test", "get_free_bomb_onlevel", GameData.GetLevelName(GameData.CurrentLevel));
                    AddBombCount();
                    bl_isFree = true;
                })); 
        }
    }

        private void AddBombCount()
        {
            // Adds 1 only when GetFreeCount returns zero; otherwise it adds 0.
            CurrencyManager.AddFreeBomb(CurrencyManager.GetFreeCount() > 0 ? 0 : 1);
        }

        private void ClearBombCount()
        {
            CurrencyManager.ClearFreeBomb();
        }

        private void ChangeBombState()
        {
            // Below level 13 the button shows the FREE label in place of the bomb count; from 13
            // on it shows the count text.
            if (GameData.CurrentLevel < 13)
            {
                freeBombText.gameObject.SetActive(true);
                freeBombText.text = "FREE";
                bombCountText.gameObject.SetActive(false);
            }
            else
            {
                freeBombText.gameObject.SetActive(false);
                bombCountText.gameObject.SetActive(true);
            }

        }

    /// <summary>
    /// Unlike AddBombCount, adds the whole count unconditionally. It labels a total of 1 as FREE
    /// and larger totals as FREE(n), for example FREE(3).
    /// </summary>
    public void ForceAddBomb(int count = 1)
    {
        CurrencyManager.AddFreeBomb(count);

        int freeCount = CurrencyManager.GetFreeBombCount();

        freeBombText.gameObject.SetActive(true);
        freeBombText.text = freeCount == 1 ? "FREE" : string.Format("FREE({0})", freeCount);
        bombCountText.gameObject.SetActive(false);
    }
}
