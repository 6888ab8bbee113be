/*
 * Runs the shop's free-coin button, which grants 60 diamonds once for free and afterwards plays a
 * rewarded video; the saved "shop_free_coin" flag picks the mode.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ShopWatchAd : MonoBehaviour
{
    public Button watchButton;
    public Image videoImage;
    public Text numText;
    public Text ButtonText;
    public void Start()
    {
        numText.text = "60";
        // The flag stays false until the free claim is used, so the video icon is hidden while the
        // free reward is available.
        bool has_free_coin = !CPlayerPrefs.GetBool("shop_free_coin", false);
        ButtonText.text = has_free_coin ? "FREE" : "WATCH";
        videoImage.gameObject.SetActive(!has_free_coin);
    }

    public void ShowButton()
    {
        watchButton.interactable = true;
    }

    public void HideButton()
    {
        watchButton.interactable = false;
    }

    public void OnWatchADButtonClick()
    {
        SoundHelper.Button();
        if (!CPlayerPrefs.GetBool("shop_free_coin", false))
        {
            AddDiamondsDialog.AddDiamonds(60, null);
            // Saving the flag right away keeps the free reward one-time across sessions; the
            // button is then enabled only if the ad is loaded.
            CPlayerPrefs.SetBool("shop_free_coin", true);
            CPlayerPrefs.Save();
            ButtonText.text = "WATCH";
            videoImage.gameObject.SetActive(true);
            watchButton.interactable = (AppHintRewardAd.ShopAd.IsLoadedWhenShow());
        }
        else if (AppHintRewardAd.ShopAd.IsLoadedWhenShow())
        {
            VideoController.Instance.TryLookVideo("shopad");
            // The button stays disabled until ShowButton is called.
            HideButton();
            Reg.PlatformAPI.ReportEvent("shop", "watch_ad", "1");

            UserBehaviorUtil.TrackUserBehavior("shop", "watch_ad", string.Empty);
        }
        else
        {
            DialogManager.ShowToast("Ads Not Ready", null);
            Reg.PlatformAPI.ReportEvent("shop", "watch_ad", "0");
        }
    }
}
