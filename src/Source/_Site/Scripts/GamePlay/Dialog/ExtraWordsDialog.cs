/*
 * Shows the extra words found in the current level and the progress toward the extra-word reward.
 * SetData reads counts and the bonus from ExtraWordsManager, fills the bar, counter and button
 * label, and rebuilds one box per word. When the threshold is met, the main button collects the
 * bonus as diamonds before closing; otherwise it just closes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class ExtraWordsDialog : DialogBase<DialogContext>
{ 
    [SerializeField]
    private RectTransform wordsContinaer;

    [SerializeField]
    private Button collectButton;

    [SerializeField]
    private Button closeButton;

    [SerializeField]
    private ProgressBar progress;

    [SerializeField]
    private Text progressText;

    [SerializeField]
    private Text rewardCountText;

    [SerializeField]
    private Text collectButtonText;

    [SerializeField]
    private ExtraWordBox boxPrefab;

    private List<ExtraWordBox> boxes;

    /// <summary>
    /// True once the unrewarded count reaches the reward threshold. It decides the bar, the label
    /// and what the main button does.
    /// </summary>
    private bool collectable;

    private int allRewardedNumber;

    private int rewardCoins;

    /// <summary>
    /// Keeps the reward from being granted twice if the button is pressed again before the dialog
    /// is gone.
    /// </summary>
    private bool isCollected = false;

    public override DialogType DialogType
    {
        get { return DialogType.ExtraWordsDialog; }
    }

    // Use this for initialization
    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        InitialButton();
        boxes = new List<ExtraWordBox>();
        SetData();
    }

    private void InitialButton()
    {
        collectButton.onClick.AddListener(OnCollectCliked);
        closeButton.onClick.AddListener(OnCloseClick);
    }

    public void SetData()
    {
        
        int allNumber = ExtraWordsManager.GetAllUnRewardedExtraWordsCount();

        allRewardedNumber = ExtraWordsManager.GetCanRewardCount();

        rewardCoins = ExtraWordsManager.GetExtraWordBonus();

        // With 3 words and a threshold of 5, the bar shows 0.6, the counter reads "3/5" and the
        // button says CLOSE. With 7 and 5, the bar is full, the counter reads "7/5" and the button
        // says COLLECT. A threshold of 0 takes the collectable branch, so the division is never
        // reached for non-negative counts.
        collectable = allNumber >= allRewardedNumber;

        if (collectable)
        {
            progress.value = 1;
        }
        else
        {
            progress.value = ((float)allNumber) / (float)allRewardedNumber;            
        }
        rewardCountText.text = rewardCoins.ToString();
        progressText.text = string.Format("{0}/{1}", allNumber, allRewardedNumber);
        collectButtonText.text = collectable ? "COLLECT" : "CLOSE";
        List<string> unleashedWords = ExtraWordsManager.GetUnleashedExtraWords(GameData.CurrentLevel); 
        UpdateBoxes(unleashedWords);
    }

    protected override void WillClose()
    {
        RemoveAllButtonHandlers();
        base.WillClose();
    }

    private void RemoveAllButtonHandlers()
    {
        collectButton.onClick.RemoveAllListeners();
        closeButton.onClick.RemoveAllListeners();
    }

    private void OnCollectCliked()
    {
        SoundHelper.Button();
        if (collectable)
        {
            if (isCollected)
            {
                return;
            }
            // Diamonds are granted and the reward marked as taken only when claiming the threshold
            // count succeeds. The report event and Close run either way.
            if(ExtraWordsManager.ReceiveExtraWords(allRewardedNumber))
            {
                AddDiamondsDialog.AddDiamonds(rewardCoins, null);
                isCollected = true;
                Reg.EventDispatcher.DispatchEvent(AppEventType.ExtraRewardCollected);
            }
            Reg.PlatformAPI.ReportEvent("extra_panel", "reward", string.Empty);
        }
        else
        {
            Reg.PlatformAPI.ReportEvent("extra_panel", "close", string.Empty);
        }
        Close();
    }

    private void OnCloseClick()
    {

        SoundHelper.Button();
        Close();
    }

    private void UpdateBoxes(List<string> words)
    {
        // A null or empty list returns early and leaves any existing boxes in place.
        if (words == null || words.Count == 0)
        {
            return;
        }
        if (boxes != null)
        {
            for (int i = boxes.Count - 1; i >= 0; i--)
            {
                Destroy(boxes[i]);
            }
            boxes.Clear();
        }
        boxes = boxes ?? new List<ExtraWordBox>();
        foreach (var w in words)
        {
            ExtraWordBox box = Instantiate(boxPrefab);
            // Passing false keeps the prefab's local layout values instead of its world position
            // under the container.
            box.transform.SetParent(wordsContinaer, false);
            box.UpdateStr(w);
            box.gameObject.SetActive(true);
            boxes.Add(box);
        }
    }
}
