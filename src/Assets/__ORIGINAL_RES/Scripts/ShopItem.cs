/*
 * Displays one purchasable coin pack in the shop and starts its purchase. SetInfo must run before
 * any click, because OnBuyClicked reads the SkuInfo it stores. A click hands the pack to the
 * payment controller, then reports the click to several analytics calls.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItem : MonoBehaviour
{
    public RectTransform MyTransform;

    [SerializeField]
    private Image coinImage;

    [SerializeField]
    private Image noAdFlagIcon;

    [SerializeField]
    private Text priceText;

    [SerializeField]
    private Text coinsText;

    [SerializeField]
    private Text extraText;

    [SerializeField]
    private Button buyButton;

    [SerializeField]
    private Sprite[] stateSprites;

    [SerializeField]
    private Sprite[] coinsSprites;

    public SkuInfo SkuInfo { get; protected set; }

    void Awake()
    {
        buyButton.onClick.AddListener(OnBuyClicked);
    }

    void OnDestroy()
    {
        buyButton.onClick.RemoveAllListeners();
    }

    public void SetInfo(SkuInfo info)
    {
        SkuInfo = info;

        // SkuInfo.index is a 1-based slot into coinsSprites, so index 1 picks the first sprite; an
        // index of 0 or past the array length throws.
        coinImage.sprite = coinsSprites[SkuInfo.index - 1];
        //price
        string priceString = Reg.PlatformAPI.GetSkuPrice(SkuInfo.Sku);
        // The platform's price string is preferred; if it is null or empty, Price is formatted
        // instead, e.g. 4.99 shows as "$ 4.99".
        if (string.IsNullOrEmpty(priceString))
        {
            priceText.text = string.Format("$ {0:F2}", SkuInfo.Price);
        }
        else
        {
            priceText.text = priceString;
        }
        //ad
        noAdFlagIcon.gameObject.SetActive(SkuInfo.NoAds);
        //coins
        coinsText.text = string.Format("{0}", SkuInfo.Diamonds);
        if (SkuInfo.HasExtra)
        {
            // Extra is scaled to a whole percent, e.g. 0.25 gives "25% EXTRA"; without HasExtra
            // the label is hidden.
            extraText.text = string.Format("{0:F0}% EXTRA", SkuInfo.Extra * 100);
            extraText.gameObject.SetActive(true);
        }
        else
        {
            extraText.gameObject.SetActive(false);
        }
    }


    void OnBuyClicked()
    {
        MonoSingleton<PaymentController>.Instance.GotoPayment(SkuInfo);
        SoundHelper.Button();
        Reg.PlatformAPI.ReportEvent("shop", "click", SkuInfo.Sku);

        UserBehaviorUtil.TrackUserBehavior("shop", "click", SkuInfo.Sku);

        //FIREBASE
        string skuName = string.Empty;
        // Only these six SKUs map to a Firebase event name; any other Sku leaves skuName empty and
        // nothing is recorded.
        if (SkuInfo.Sku.Equals("coin_1"))
        {
            skuName = "Store_99";
        }
        else if (SkuInfo.Sku.Equals("coin_3"))
        {
            skuName = "Store_299";
        }
        else if (SkuInfo.Sku.Equals("coin_5"))
        {
            skuName = "Store_499";
        }
        else if (SkuInfo.Sku.Equals("coin_10"))
        {
            skuName = "Store_999";
        }
        else if (SkuInfo.Sku.Equals("coin_20"))
        {
            skuName = "Store_1999";
        }
        else if (SkuInfo.Sku.Equals("coin_50"))
        {
            skuName = "Store_4999";
        }
        if (!string.IsNullOrEmpty(skuName))
        {
            FirebaseAnalyticsUtil.recordUserBehavior(skuName);
        }
    }
}
