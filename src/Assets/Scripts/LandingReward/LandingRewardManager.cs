/*
 * Supplies the fixed sign-in reward table. Every call builds and returns a new list of seven new
 * LandingRewardInfo objects, so changing one caller's copy does not affect another's.
 */
using System.Collections.Generic;
using static Reg;
using UnityEngine;
public class LandingRewardManager : MonoBehaviour
{
    /// <summary>
    /// 获得所有签到类型
    /// </summary>
    /// <returns></returns>
    public static List<LandingRewardInfo> GetAllLandingRewardInfos()
    {
        // Entries are added in day order, and each Index equals its list position plus one.
        // LandingRewardItem relies on this when it reads element day - 1.
        List<LandingRewardInfo> rewards = new List<LandingRewardInfo>();

        LandingRewardInfo day1 = new LandingRewardInfo
        {
            ItemType = LandingRewardType.Coin,
            Count = 60,
            Index = 1
        };
        rewards.Add(day1);

        LandingRewardInfo day2 = new LandingRewardInfo
        {
            ItemType = LandingRewardType.Coin,
            Count = 100,
            Index = 2

        };
        rewards.Add(day2);

        // Days 3 and 7 give Bomb rewards with counts 3 and 5. The other five days give coins
        // rising from 60 to 200.
        LandingRewardInfo day3 = new LandingRewardInfo
        {
            ItemType = LandingRewardType.Bomb,
            Count = 3,
            Index = 3
        };
        rewards.Add(day3);

        LandingRewardInfo day4 = new LandingRewardInfo
        {
            ItemType = LandingRewardType.Coin,
            Count = 120,
            Index = 4

        };
        rewards.Add(day4);

        LandingRewardInfo day5 = new LandingRewardInfo
        {
            ItemType = LandingRewardType.Coin,
            Count = 160,
            Index = 5
        };
        rewards.Add(day5);

        LandingRewardInfo day6 = new LandingRewardInfo
        {
            ItemType = LandingRewardType.Coin,
            Count = 200,
            Index = 6
        };
        rewards.Add(day6);

        LandingRewardInfo day7 = new LandingRewardInfo
        {
            ItemType = LandingRewardType.Bomb,
            Count = 5,
            Index = 7
        };
        rewards.Add(day7);
        return rewards;
    }
}
