/*
 * Renders one day cell of the seven-day sign-in reward strip. Init takes the cell's day number,
 * reloads the full reward table from LandingRewardManager and reads the entry at that day minus
 * one for the count and the reward type. It then picks the background, icon and overlays by
 * comparing the passed info's Index with the day. ShowItem reads the table and day that Init
 * stored, so Init must run first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 签到对象项类
/// </summary>
public class LandingRewardItem : MonoBehaviour
{
    [SerializeField]
    private Image bg;
    [SerializeField]
    private Image Item;
    [SerializeField]
    private Image light;
    [SerializeField]
    private Image frame;
    [SerializeField]
    private Image clear;
    [SerializeField]
    private Text dayText;
    [SerializeField]
    private Text countText;

    [SerializeField]
    private Sprite notReceivedBgSpr;
    [SerializeField]
    private Sprite currentReceivedBgSpr;
    [SerializeField]
    private Sprite receivedBgSpr;

    [SerializeField]
    private Sprite[] notReceivedCoinSpr;
    [SerializeField]
    private Sprite[] receivedCoinSpr;

    [SerializeField]
    private Sprite notReceivedGiftSpr;
    [SerializeField]
    private Sprite receivedGiftSpr;

    [SerializeField]
    private Sprite notReceivedSevenGiftSpr;
    [SerializeField]
    private Sprite receivedSevenGiftSpr;

    private LandingRewardInfo landingRewardInfo;
    private int itemCurrentIndex;
    private int itemLandingCount;
    /// <summary>
    /// Init replaces this with a fresh copy of the reward table, and ShowItem indexes it with
    /// itemCurrentIndex - 1, so day numbers are 1-based.
    /// </summary>
    List<LandingRewardInfo> infos = new List<LandingRewardInfo>();
    public void Init(LandingRewardInfo info, int currentIndex, int landingCount)
    {
        landingRewardInfo = info;
        itemCurrentIndex = currentIndex;
        itemLandingCount = landingCount;

        infos = LandingRewardManager.GetAllLandingRewardInfos();

        dayText.text = string.Format("DAY {0}", itemCurrentIndex);
        // currentIndex is 1-based: day 1 reads element 0, and a value outside 1 to the table size
        // throws ArgumentOutOfRangeException.
        countText.text = infos[itemCurrentIndex - 1].Count.ToString();
        if (info.Index > currentIndex)
        {
            bg.sprite = receivedBgSpr;
            countText.gameObject.SetActive(false);
            // The coin icon variant switches at day 6: days 1 to 5 use element 0, and day 6 or
            // later uses element 1.
            ShowItem(currentIndex < 6 ? receivedCoinSpr[0] : receivedCoinSpr[1], receivedGiftSpr, receivedSevenGiftSpr);
            clear.gameObject.SetActive(true);
        }
        else if (info.Index == currentIndex)//当前该领取
        {
            bg.sprite = currentReceivedBgSpr;
            ShowItem(currentIndex < 6 ? notReceivedCoinSpr[0] : notReceivedCoinSpr[1], notReceivedGiftSpr, notReceivedSevenGiftSpr);
            // Only this branch turns on the light and frame overlays.
            light.gameObject.SetActive(true);
            frame.gameObject.SetActive(true);
        }
        else//之前的未领取
        {
            ShowItem(currentIndex < 6 ? notReceivedCoinSpr[0] : notReceivedCoinSpr[1], notReceivedGiftSpr, notReceivedSevenGiftSpr);
            bg.sprite = notReceivedBgSpr;
        }
    }

    public void Dispose()
    {
    }

    private void ShowItem(Sprite coinSpr, Sprite giftSpr,Sprite sevenGiftSpr)
    {
        // Coin rewards keep the count text. Any other type hides it and shows a gift icon, using
        // the day-7 variant only for day 7.
        if (infos[itemCurrentIndex - 1].ItemType == LandingRewardType.Coin)
        {
            Item.sprite = coinSpr;
        }
        else
        {
            if(itemCurrentIndex == 7)
            {
                Item.sprite = sevenGiftSpr;
            }
            else
            {
                Item.sprite = giftSpr;
                // Non-day-7 gifts are resized and shifted 20 units down before the final
                // SetNativeSize, which resizes again but leaves that position in place.
                this.Item.SetNativeSize();
                this.Item.rectTransform.anchoredPosition = new Vector2(0, -20);
            }
            countText.gameObject.SetActive(false);
        }
        Item.SetNativeSize();
    }
}
