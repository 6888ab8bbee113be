/*
 * Keeps the same decaying watch counter as the video reward utility. Watching raises Count toward
 * a cap of 6, and once OnFreeHintLoaded starts the clock, each full 60 seconds lowers it by one.
 * State is reset in Start, and the reward is fixed at 60 whatever Count is.
 */
using UnityEngine;
using System;
public class FreeCoinRewardUtil : MonoSingleton<FreeCoinRewardUtil>
{
    private const int CountThreshold = 6;

    private int maxValue;
    private int minValue;

    private DateTime loadedTime;
    private int recoveryInterval;

    private int step = 1;

    private bool isCountingDown;

    #region

    public int Count { get; private set; }

    #endregion
    void Start()
    {
        Count = 0;
        // MaxValue keeps the elapsed time negative, so AdjustCounterOnWatching increments and
        // Update does nothing until a load time is recorded.
        loadedTime = DateTime.MaxValue;
        recoveryInterval = 60;
        isCountingDown = false;
    }
    void Update()
    {
        if (isCountingDown)
        {
            TimeSpan ts = DateTime.Now - loadedTime;
            if (ts.TotalSeconds >= recoveryInterval) // over 1 minute
            {
                int actualCount = Count - (int)(ts.TotalSeconds / recoveryInterval);
                UpdateCount(actualCount);
                loadedTime = loadedTime.AddSeconds((int)(ts.TotalSeconds / recoveryInterval) * recoveryInterval);
                if (Count <= 0)
                {
                    isCountingDown = false;
                }
            }
        }
    }
    public void AdjustCounterOnWatching()
    {
        isCountingDown = false;
        int actualCount = Count;
        TimeSpan ts = DateTime.Now - loadedTime;
        if (ts.TotalSeconds >= recoveryInterval) // over 1 minute
        {
            actualCount -= (int)(ts.TotalSeconds / recoveryInterval);
            UpdateCount(actualCount);
        }
        else
        {
            actualCount++;
            UpdateCount(actualCount);
        }
    }

    private void UpdateCount(int value)
    {
        if (value < 0)
        {
            value = 0;
        }
        else if (value > CountThreshold)
        {
            value = CountThreshold;
        }
        // Values are clamped to 0..6; for example, -2 becomes 0 and 9 becomes 6.
        if (value != Count)
        {
            Count = value;
        }
    }

    public void OnFreeHintLoaded()
    {
        loadedTime = DateTime.Now;
        isCountingDown = true;
    }

    public int GetRewardNum()
    {
        return 60;
    }
}
