/*
 * Keeps the diamond balance and the free-bomb count in CPlayerPrefs, loading the balance in the
 * static constructor. On a device where the conversion flag is not yet set, that constructor also
 * converts a stored coin balance into diamonds, then sets the flag so it does not run again.
 * AddDiamond saves and dispatches DiamondCountChanged. Of the free-bomb writers, only
 * SetFreeBombCount calls Save.
 */
using UnityEngine;

public class CurrencyManager
{
    public static string KEY_HADLE_DEPRECATED_COIN;

    static CurrencyManager()
    {
        KEY_HADLE_DEPRECATED_COIN = "handled_deprecated_coin";

        DiamondCount = CPlayerPrefs.GetInt("user_diamond_count", 60);

        //Change from coin to diamond.
        if (CPlayerPrefs.GetBool(KEY_HADLE_DEPRECATED_COIN, false))
        {
            return;
        }
        var coin = CPlayerPrefs.GetInt("user_coin_count", 200);
        int coinAbove100 = Mathf.Max(0, coin - 200); 
        int changedDimonCount = 0;
        int times = 1;
        // The first 200 coins are not converted. Each full 2000-coin block above that pays a
        // rising rate: 20 diamonds, then 40, and so on. The remainder pays times diamonds per 100
        // coins. Example: 4700 coins leaves 4500 above. Two blocks give 20+40, the remaining 500
        // gives 5*3=15, so 75 diamonds in total.
        while (coinAbove100 > 20 * 100)
        {
            coinAbove100-= 20 * 100;
            changedDimonCount += times * 20;
            times += 1;
        }
        changedDimonCount += (coinAbove100 / 100) * times;
        DiamondCount += changedDimonCount;
        CPlayerPrefs.SetInt("user_diamond_count", DiamondCount);
        CPlayerPrefs.SetBool(KEY_HADLE_DEPRECATED_COIN, true);
    }

    public static int DiamondCount { get; private set; }
    public static void AddDiamond(int num)
    {
        // Zero returns before saving or dispatching, so listeners get no event for a no-op change.
        if (num == 0)
        {
            return;
        }

        DiamondCount += num;
        CPlayerPrefs.SetInt("user_diamond_count", DiamondCount);
        CPlayerPrefs.Save();
        Reg.EventDispatcher.DispatchEvent(AppEventType.DiamondCountChanged, DiamondCount);

    }

    public static void SubDiamond(int num)
    {
        // Goes through AddDiamond with a negated amount, so saving and the change event work the
        // same way.
        AddDiamond(-num);
    }

    public static int GetFreeBombCount() {
        return GetFreeCount();
    }

    public static void SubFreeBomb() 
    {
        int count = GetFreeCount();
        // Writes without calling Save, so persistence of this change relies on a later Save
        // elsewhere.
        CPlayerPrefs.SetInt("user_free_bomb_count", count - 1);
    }

    public static void  SetFreeBombCount() 
    {
            CPlayerPrefs.SetInt("user_free_bomb_count", 2);
            CPlayerPrefs.Save();
    }

    public static void AddFreeBomb(int count = 1) 
    {
        
        int current = GetFreeCount();
        CPlayerPrefs.SetInt("user_free_bomb_count", current + count);
    }

    public static void ClearFreeBomb() 
    {
        CPlayerPrefs.SetInt("user_free_bomb_count", 0);
    }

    public static int GetFreeCount() {
        // The default for a never-written key depends on mode: 0 in free-boom mode, 5 otherwise;
        // once any setter writes the key, the stored value is returned in both modes.
        if (UserStrategy.IsFreeBoomMode()) {
            return CPlayerPrefs.GetInt("user_free_bomb_count", 0);
        }
        return CPlayerPrefs.GetInt("user_free_bomb_count", 5);
    }
}
