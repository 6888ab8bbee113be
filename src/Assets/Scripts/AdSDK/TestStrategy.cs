/// <summary>
/// The level test group of this run. The check is true on the first call of a run, and whenever the group
/// given by the platform changes.
/// </summary>
public static class TestStrategy
{
    private static bool isChecked;

    public static TestGroup CurrentGroup { get; private set; }

    public static bool CheckLevelsUpdate()
    {
        var group = (TestGroup)Reg.PlatformAPI.GetLevelTestGroup();
        if (isChecked && group == CurrentGroup)
        {
            return false;
        }

        isChecked = true;
        CurrentGroup = group;
        return true;
    }
}
