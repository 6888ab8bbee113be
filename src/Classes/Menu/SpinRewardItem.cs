/*
 * Shows one spin reward cell. SetItemValue first resets the background, question mark and boost
 * flag, then sets an icon sprite and text by reward type, and a final step shows or hides the icon
 * and text by whether these were set. SetHilightShowing toggles the highlight, the two pointers
 * and the background sprite. SetSelected starts an endless pointer and background pulse that Reset
 * kills.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class SpinRewardItem : MonoBehaviour
{
    [SerializeField]
    private Image itemBg;
     [SerializeField]
    private Image itemImage;
    [SerializeField]
    private Text itemText;
    [SerializeField]
    private Image highlightImage;
    [SerializeField]
    private Image topPointer;
    [SerializeField]
    private Image bottomPointer;
    [SerializeField]
    private Sprite defaultBg;
    [SerializeField]
    private Sprite selectedBg;
    [SerializeField]
    private Sprite emptyBg;
    [SerializeField]
    private Sprite coinIcon;
    [SerializeField]
    private Image boostFlag;
    [SerializeField]
    private Image questinoMarkImage;
    /// <summary>
    /// Looping selection sequence kept so Reset can kill it.
    /// </summary>
    private Sequence selectedAnim;

    public void SetItemValue(SpinRewardItemValue itemValue)
    {
        Sprite itemIconSprite = null;
        string itemunit = null;
        itemBg.gameObject.SetActive(true);
        questinoMarkImage.gameObject.SetActive(false);
        boostFlag.gameObject.SetActive(false);
        // Restores full background alpha, which an earlier Empty value may have faded to 0.
        itemBg.DOFade(1,0);
        switch (itemValue.itemType)
        {
            case SpinRewardItemType.CoinPack:
                itemunit = string.Format("+{0}", itemValue.itemValue);
                itemIconSprite = coinIcon;
                itemImage.gameObject.SetActive(true);
                questinoMarkImage.gameObject.SetActive(false);
                break;
            case SpinRewardItemType.RemoveAds:
                itemIconSprite = Resources.Load<Sprite>("Images/ic_small_no_ad");
                itemunit = "5min";
                questinoMarkImage.gameObject.SetActive(false);
                break;
            case SpinRewardItemType.EscapeObject:
                // Boost lookups use itemValue as an id, and the icon path is built from the
                // boost's name.
                BoostObject boostObject = GiftManager.Instance.GetboostObjectbyId(itemValue.itemValue);
                itemIconSprite = Resources.Load<Sprite>("Images/spin_" + boostObject.name);
                // No text, so the final step hides itemText; the sprite is non-null, so itemImage
                // is shown again there despite being hidden here.
                itemunit = null;
                itemImage.gameObject.SetActive(false);
                itemText.gameObject.SetActive(false);
                boostFlag.gameObject.SetActive(true);
                itemImage.rectTransform.anchoredPosition = new Vector2(0,0);
                itemImage.sprite = itemIconSprite;
                itemImage.SetNativeSize();
                break;
            case SpinRewardItemType.Random:
                itemIconSprite = null;
                itemunit = null;
                questinoMarkImage.gameObject.SetActive(true);
                break;
            case SpinRewardItemType.Empty:
                itemIconSprite = null;
                itemunit = null;
                questinoMarkImage.gameObject.SetActive(false);
                highlightImage.gameObject.SetActive(false);
                itemText.gameObject.SetActive(false);
                topPointer.gameObject.SetActive(false);
                bottomPointer.gameObject.SetActive(false);
                questinoMarkImage.gameObject.SetActive(false);
                // An Empty cell keeps its GameObject but turns the background fully transparent
                // and hides the pointers and highlight.
                itemBg.DOFade(0,0);
                break;
        }
        // Types that set no sprite (Random, Empty) end with the icon hidden.
        if(null != itemIconSprite)
        {
            itemImage.gameObject.SetActive(true);
            itemImage.sprite = itemIconSprite;
        }
        else
        {
            itemImage.gameObject.SetActive(false);
        }
        if (string.IsNullOrEmpty(itemunit))
        {
            itemText.gameObject.SetActive(false);
        }
        else
        {
            itemText.text = itemunit;
            itemText.gameObject.SetActive(true);
        }
    }

    public void SetHilightShowing(bool isShowing)
    {
        highlightImage.gameObject.SetActive(isShowing);
        topPointer.gameObject.SetActive(isShowing);
        bottomPointer.gameObject.SetActive(isShowing);
        if (isShowing)
        {
            itemBg.sprite = selectedBg;
        }
        else
        {
            itemBg.sprite = defaultBg;
        }
    }

    public void SetSelected()
    {
        float duration = 0.4f;
        selectedAnim = DOTween.Sequence();
        Sequence topanim = DOTween.Sequence();
        // World-space Y captured now; each loop returns the pointers to these positions.
        float up = topPointer.transform.position.y;
        topanim.Append(topPointer.transform.DOMoveY(up + 0.1f, duration));
        topanim.Append(topPointer.transform.DOMoveY(up, duration));
        Sequence bottomanim = DOTween.Sequence();
        float bottom = bottomPointer.transform.position.y;
        bottomanim.Append(bottomPointer.transform.DOMoveY(bottom - 0.1f, duration));
        bottomanim.Append(bottomPointer.transform.DOMoveY(bottom, duration));
        // Swaps to the selected sprite at 0.4 s and back to the default at 0.8 s, in step with the
        // pointer moves.
        Sequence background = DOTween.Sequence();
        background.AppendInterval(duration);
        background.AppendCallback(() =>
        {
            itemBg.sprite = selectedBg;
        });
        background.AppendInterval(duration);
        background.AppendCallback(() =>
        {
            itemBg.sprite = defaultBg;
        });
        // All three tracks start at time 0, so one 0.8 s loop drives pointers and background
        // together.
        selectedAnim.Insert(0f, topanim);
        selectedAnim.Insert(0f, bottomanim);
        selectedAnim.Insert(0f, background);
        selectedAnim.SetLoops(-1);
        // Runs on unscaled time, so the pulse continues while Time.timeScale is 0.
        selectedAnim.SetUpdate(true);
    }

    public void Reset()
    {
        if (selectedAnim != null)
        {
            selectedAnim.Kill();
            selectedAnim = null;
        }
    }
}
