/// <summary>
/// The level test group of this run. The check is true on the first call after the platform API
/// is (re)created at start-up, and whenever the group given by the platform changes.
/// </summary>
public static class TestStrategy
{
    private static IPlatformAPI checkedPlatformAPI;

    public static TestGroup CurrentGroup { get; private set; }

    public static bool CheckLevelsUpdate()
    {
        var group = (TestGroup)Reg.PlatformAPI.GetLevelTestGroup();
        if (checkedPlatformAPI == Reg.PlatformAPI && group == CurrentGroup)
        {
            return false;
        }

        checkedPlatformAPI = Reg.PlatformAPI;
        CurrentGroup = group;
        return true;
    }
}
