/*
 * Reads game settings from a JSON string supplied by the platform layer and returns typed values
 * with built-in defaults. Every getter fetches and re-parses the whole string through GetTrigger,
 * so nothing is cached between calls. The fixed defaults apply only when GetTrigger returns null,
 * meaning no string, a failed parse or a null section. When a section is present, a key's value
 * comes from SimpleJSON's AsInt, not from these defaults.
 */
using SimpleJSON;

public class ConfigController
{
    /// <summary>
    /// 功能覆盖配置
    /// </summary>
    public static JSONNode GetServerTrigger(string key)
    {
        return GetTrigger(key);
    }

    /// <summary>
    /// Get Trigger String from Game Native API.
    /// </summary>
    /// <returns>The trigger string.</returns>
    public static JSONNode GetTrigger(string key)
    {
        string triggerString = Reg.PlatformAPI.GetConfigString(false);
        if (string.IsNullOrEmpty(triggerString))
        {
            return null;
        }
            
        JSONNode node = null;
        try
        {
            // Parse or lookup exceptions are swallowed and reported as null, the same as an empty
            // config, so callers cannot tell a malformed string from a missing one.
            node = JSON.Parse(triggerString);
            node = node[key];
        }
        catch 
        {
            node = null;
        }

        return node;
    }

    public static int GetInterstialInterval()
    {
        const string intervalKey = "interval";
        // Example: with config {"interstial":{"interval":30}} this returns 30; with no config
        // string it returns 60.
        var configNode = GetTrigger("interstial");
        if (configNode != null)
        {
            return configNode[intervalKey].AsInt;
        }

        return 60;
    }

    public static int GetInterstialIntervalEnable()
    {
        const string intervalEnableKey = "interval_enable";
        var configNode = GetTrigger("interstial");
        if (configNode != null)
        {
            return configNode[intervalEnableKey].AsInt;
        }

        return 1;
    }

    public static int GetInitCoinCount()
    {
        const string initKey = "init";
        var configNode = GetTrigger("coin");
        return configNode != null ? configNode[initKey].AsInt : 100;
    }

    public static int GetLevelClearCoinCount()
    {
        const string levelClearKey = "level_clear";
        var configNode = GetTrigger("coin");
        return configNode != null ? configNode[levelClearKey].AsInt : 100;
    }

    public static int GetChapterClearCoinCount()
    {
        const string chapterClearKey = "chapter_clear";
        var configNode = GetTrigger("coin");
        return configNode != null ? configNode[chapterClearKey].AsInt : 20;
    }

    public static int GetFreeCoinsCount()
    {
        const string freeKey = "free_coin";
        var configNode = GetTrigger("coin");
        return configNode != null ? configNode[freeKey].AsInt : 50;
    }
    
    public static int GetVerifyIAPEnabled()
    {
        const string verifyKey = "verify_iap";
        var configNode = GetTrigger(verifyKey);
        // Unlike the coin getters, verify_iap is read as a top-level value, so the config holds it
        // as {"verify_iap":0} rather than inside a section.
        return configNode != null ? configNode.AsInt : 1;
    }

    public static bool IsSignInTest()
    {
        const string signinTestKey = "signin_test";
        var configNode = GetTrigger(signinTestKey);
        var signinTest = configNode != null ? configNode.AsInt : 0;
        // Only exactly 1 counts as true; any other number, including 2, gives false.
        if (signinTest == 1)
        {
            return true;
        }
        return false;
    }
}
