/*
 * A lucky-spin dialog with nine items: eight prizes placed around a centre slot that is always
 * empty. A highlight walks the ring of eight, slows down, and stops on a target picked by weighted
 * chance. The winner then pays out coins or a boost. After the first spin, watching a rewarded
 * video allows one more spin; the prize already won cannot come up again. Video load, reward and
 * close events arrive through the shared dispatcher, registered by handler method name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SpinRewardDialog : DialogBase<SpinRewardDialogContext>
{
    [SerializeField]
    protected RectTransform dialogContainer;

    [SerializeField]
    Button spinButton;

    [SerializeField]
    Button spinOK;

    [SerializeField]
    Image loadingImage;

    [SerializeField]
    Image videoIconImage;

    [SerializeField]
    Transform contentTransform;

    [SerializeField]
    SpinRewardItem itemPrefab;

    /// <summary>
    /// Parallel lists: items[i] displays itemValues[i], with the same index used for both.
    /// </summary>
    List<SpinRewardItemValue> itemValues;
    List<SpinRewardItem> items;

    float lastTime;
    /// <summary>
    /// selectedItemIndex is a grid index, while selectedSortItemIndex is a position in
    /// indexSortList. Both start at -1, so the first step selects ring position 0.
    /// </summary>
    int selectedItemIndex = -1;
    int selectedSortItemIndex = -1;
    int spinTargetIndex;
    /// <summary>
    /// Seconds between highlight steps; it grows as the spin slows down.
    /// </summary>
    float switchDuration = DURATION;
    int switchCount;

    bool isSpinning;
    int spinTimes = 0;

    bool isRewarded = false;
    bool isFreeSpinGot = false;


    private static float DURATION = 0.08f;
    private static int CenterIndex = 4;

    /// <summary>
    /// The ring order 0, 1, 2, 5, 8, 7, 6, 3 walks the border of a row-major three-by-three grid
    /// and leaves out the centre, index 4.
    /// </summary>
    List<int> indexSortList = new List<int> {0, 1, 2, 5, 8, 7,6, 3};

    public SpinRewardDialog()
    {

    }
    private DialogType _dialogType;
    public override DialogType DialogType
    {
        get
        {
            return DialogType.SpinRewardDialog;
        }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);

        GenerateItemValues();
        GenerateItems();

        // Vector3.forward is (0, 0, 1), so the container starts flat and pops out to full size.
        // SetUpdate(true) runs the tween on unscaled time, as the realtime-based Update does.
        dialogContainer.localScale = Vector3.forward;
        var sequence = DOTween.Sequence();
        sequence.Append(dialogContainer.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack));
        sequence.SetUpdate(true);

        lastTime = Time.realtimeSinceStartup;
        // The first spin starts as soon as the dialog initializes, without needing a video.
        Spin();

        // Starts loading the video early, so the spin-again button can be enabled as soon as it
        // appears.
        if (!AppHintRewardAd.LevelClear.IsLoaded())
        {
            AppHintRewardAd.LevelClear.LoadAd();
        }
        // Handlers are given by method name and found by reflection. WillClose must remove them
        // with the same name, context and flag to match.
        Reg.EventDispatcher.AddEventListener(AppEventType.LevelClearLoaded, "OnVideoLoaded", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.LevelClearRewarded, "OnVideoReward", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.LevelClearClosed, "OnVideoClosed", this, false);
    }

    protected override void WillClose()
    {
        Reg.EventDispatcher.RemoveEventListener(AppEventType.LevelClearLoaded, "OnVideoLoaded", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.LevelClearRewarded, "OnVideoReward", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.LevelClearClosed, "OnVideoClosed", this, false);
    }

    void Update()
    {
        if (!isSpinning)
        {
            // Keeping lastTime current while idle makes the first step after a spin starts wait a
            // full switchDuration.
            lastTime = Time.realtimeSinceStartup;
            return;
        }
        float realTime = Time.realtimeSinceStartup - lastTime;
        if (realTime >= switchDuration)
        {
            SelectItem(selectedSortItemIndex + 1);
            lastTime = Time.realtimeSinceStartup;

            // Steps use 0.08 s until switchCount passes 24; after that each step adds 0.025 s, so
            // the gap after step 35 is 0.355 s.
            if (switchCount > 24)
            {
                switchDuration += 0.025f;
            }

            // A spin lasts at least 36 steps and stops on the first visit to the target after
            // that. Since the ring has 8 slots, it takes at most 7 more steps.
            if (switchCount > 34 && selectedItemIndex == spinTargetIndex)
            {
                isSpinning = false;
                OnSpinStopped();
            }

            switchCount++;
        }
    }

    private void GenerateItemValues()
    {
        int boostObjet1Id = GiftManager.Instance.GetRandomBoostObjct1();
        int boostObjet2Id = GiftManager.Instance.GetRandomBoostObjct2();
        // The chances add up to 100, and the Random entry has 0, so the weighted pick never lands
        // on it.
        itemValues = new List<SpinRewardItemValue>{
            new SpinRewardItemValue { itemType = SpinRewardItemType.EscapeObject, itemValue = boostObjet1Id, chance = 5f },
            new SpinRewardItemValue { itemType = SpinRewardItemType.EscapeObject, itemValue = boostObjet2Id, chance = 5f },
            new SpinRewardItemValue { itemType = SpinRewardItemType.CoinPack, itemValue = 20, chance = 10f },
            new SpinRewardItemValue { itemType = SpinRewardItemType.CoinPack, itemValue = 30, chance = 40f },
            new SpinRewardItemValue { itemType = SpinRewardItemType.CoinPack, itemValue = 40, chance = 25f },
            new SpinRewardItemValue { itemType = SpinRewardItemType.CoinPack, itemValue = 60, chance = 10f },
            new SpinRewardItemValue { itemType = SpinRewardItemType.CoinPack, itemValue = 80, chance = 5f },
            new SpinRewardItemValue { itemType = SpinRewardItemType.Random, itemValue = 1,  chance = 0f },
        };

        itemValues.Shuffle();

        SpinRewardItemValue emptyItemValue = new SpinRewardItemValue { itemType = SpinRewardItemType.Empty, itemValue = 0, chance = 0f };
        // Inserting at index 4 after shuffling places the empty item in the centre and shifts the
        // prizes to grid slots 0–3 and 5–8.
        itemValues.Insert(CenterIndex, emptyItemValue);
    }

    private void RemoveSmallCoinsChance()
    {
        // Sets the chance of any 10-value coin pack to zero and writes the changed entry back into
        // the list.
        for (int i = 0; i < itemValues.Count; ++ i)
        {
            SpinRewardItemValue value = itemValues[i];
            if (value.itemType == SpinRewardItemType.CoinPack && value.itemValue == 10)
            {
                value.chance = 0f;
                itemValues[i] = value;
            }
        }
    }
    private void GenerateItems()
    {
        items = new List<SpinRewardItem>();
        for (int i = 0; i < itemValues.Count; i++)
        {
            SpinRewardItemValue itemValue = itemValues[i];
            // One item is created under contentTransform per value, in the same order, so the
            // indexes match.
            SpinRewardItem item = Instantiate<SpinRewardItem>(itemPrefab, contentTransform);
            if (itemValue.itemType == SpinRewardItemType.EscapeObject)
            {
                item.SetItemValue(itemValue);
            }
            else
            {
                item.SetItemValue(itemValue);
            }

            items.Add(item);
        }
    }

    private void SelectItem(int index)
    {
        // The modulo wraps around the ring; for example, index 8 becomes ring position 0, which is
        // grid slot 0.
        selectedSortItemIndex = index % indexSortList.Count;
        selectedItemIndex = indexSortList[selectedSortItemIndex];
        for (int i = 0; i < items.Count; i++)
        {
            // The centre item is skipped, so its highlight is never changed.
            if (i != CenterIndex)
            {
                items[i].SetHilightShowing(i == selectedItemIndex);
            }
        }
    }

    private void SpinToItem(int index)
    {
        // Resets the step count and speed, so each spin runs the full slow-down sequence.
        switchCount = 0;
        spinTargetIndex = index;
        switchDuration = DURATION;
        isSpinning = true;
    }

    void OnSpinStopped()
    {
        // Marks the winner, then passes GetReward to Timer.ScheduleRealtime with a 0.5 delay and a
        // report of the stopped slot.
        items[selectedItemIndex].SetSelected();
        Timer.ScheduleRealtime(0.5f, GetReward, this);

        Reg.PlatformAPI.ReportEvent("spinreward", "stop", selectedItemIndex.ToString());
    }

    private void Spin()
    {
        spinButton.gameObject.SetActive(false);

        int spinToIndex = 0;
        float sum = 0f;
        foreach (SpinRewardItemValue itemValue in itemValues)
        {
            sum += itemValue.chance;
        }
        // Weighted pick: subtract each chance in grid order until rate fits under one. For
        // example, with chances 40, 5, 10 and rate 47: 47 − 40 = 7, 7 − 5 = 2, and 2 ≤ 10 picks
        // the third entry.
        float rate = UnityEngine.Random.Range(0f, sum);
        for (int i = 0; i < itemValues.Count; i++)
        {
            SpinRewardItemValue value = itemValues[i];
            if (value.itemType == SpinRewardItemType.Empty)
            {
                continue;
            }
            else if (value.chance > 0 && rate <= value.chance)
            {
                spinToIndex = i;
                break;
            }
            else
            {
                rate -= value.chance;
            }
        }

        // start spin effect
        spinTimes++;
        SpinToItem(spinToIndex);
    }



    public void OnSpinClicked()
    {
        bool success = AppHintRewardAd.LevelClear.IsLoadedWhenShow();
        if (success)
        {
            // Clears the previous winner's look before the video plays. The spin itself waits
            // until OnVideoClosed, after a reward was reported.
            items[selectedItemIndex].Reset();
            RemoveSmallCoinsChance();
            // Reset here so that only a reward from this video can trigger the next spin.
            isRewarded = false;
            VideoController.Instance.TryLookVideo("level_clear");
        }
        else
        {
            DialogManager.ShowToast("Ads Not Ready!");
        }

        Reg.PlatformAPI.ReportEvent("spinreward", "click_spin_again", success.ToString());

        FirebaseAnalyticsUtil.recordUserBehavior("Luckyspin_spinagain");
    }

    private void GetReward()
    {
        SpinRewardItemValue rewardValue = itemValues[selectedItemIndex];
        // Zeroing the won prize's chance keeps the second spin from landing on it again.
        rewardValue.chance = 0f;
        itemValues[selectedItemIndex] = rewardValue;

        bool isDelayClose = false;
        // True only after the first spin, since spinTimes is then 1.
        bool canSpinAgain = spinTimes < 2;

        Sequence sequence = DOTween.Sequence();
        sequence.AppendInterval(1f);
        switch (rewardValue.itemType)
        {
            case SpinRewardItemType.CoinPack:
                // 2次都抽完后:延迟关闭
                if (!canSpinAgain)
                {
                    // Only a coin win on the final spin shows the OK button; a boost win on the
                    // final spin closes the dialog at once.
                    isDelayClose = true;
                }
                AddDiamondsDialog.AddDiamonds(rewardValue.itemValue, () =>
                {
                    AfterGetReward(canSpinAgain, isDelayClose);
                });
                break;
            case SpinRewardItemType.EscapeObject:
                BoostObject bt = GiftManager.Instance.GetboostObjectbyId(rewardValue.itemValue);
                DialogManager.ShowDialog(DialogType.GiftRemindDialog, new GiftRemindDialogContext { BoostObject = bt }, DialogShowOption.STACK);
                int boostday = CPlayerPrefs.GetInt("boost_until_day", 0);
                // Extends the stored value while the current level has not passed it; otherwise
                // counts from the level before the current one. For example, at level 10 with 12
                // stored and 3 days the result is 15, and with 5 stored it is 12.
                if(GameData.CurrentLevel <= boostday){
                    CPlayerPrefs.SetInt("boost_until_day", boostday + bt.days);    
                }else{
                    CPlayerPrefs.SetInt("boost_until_day", GameData.CurrentLevel - 1 + bt.days);
                }
                
                AfterGetReward(canSpinAgain, isDelayClose);
                break;
        }
    }

    private void AfterGetReward(bool canSpinAgain, bool isDelayClose)
    {
        if (canSpinAgain)
        {
            spinButton.gameObject.SetActive(true);
            bool showVideoIcon = AppHintRewardAd.LevelClear.IsLoadedWhenShow();
            // The button stays disabled and the loading image shows until the video is ready;
            // OnVideoLoaded then enables it.
            spinButton.interactable = showVideoIcon;
            loadingImage.gameObject.SetActive(!showVideoIcon);
            videoIconImage.gameObject.SetActive(showVideoIcon);

            Reg.PlatformAPI.ReportEvent("spinreward", "show_spin_again", showVideoIcon.ToString());
        }
        else if (isDelayClose)
        {
            spinOK.gameObject.SetActive(true);
        }
        else
        {
            Close();
        }
    }

    void OnVideoLoaded(AppEvent evt)
    {
        // Acts only while the spin-again button is shown, so a load event at any other time
        // changes nothing.
        if (spinButton.gameObject.activeSelf)
        {
            spinButton.interactable = true;
            loadingImage.gameObject.SetActive(false);
            videoIconImage.gameObject.SetActive(true);

            Reg.PlatformAPI.ReportEvent("spinreward", "show_spin_again", "wait_loaded");
        }
    }

    void OnVideoReward(AppEvent evt)
    {
        isRewarded = true;
    }

    void OnVideoClosed(AppEvent evt)
    {
        // Spins again only if a reward event arrived before the video closed. Otherwise the
        // spin-again button stays up, and the player can try again.
        if (isRewarded)
        {
            isRewarded = false;
            Spin();
        }
    }

    public override bool Closable()
    {
        // Reports the dialog as not closable; it closes through its own buttons or after the last
        // reward.
        return false;
    }


    public void OnSpinOkClicked()
    {
        this.Close();
        FirebaseAnalyticsUtil.recordUserBehavior("Luckyspin_ok");
    }

    public void OnCloseBtnClicked()
    {
        this.Close();
        FirebaseAnalyticsUtil.recordUserBehavior("Luckyspin_close");
    }
}
