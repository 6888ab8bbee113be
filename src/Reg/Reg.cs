/*
 * Process-wide shared state: the platform API, an event dispatcher, the screen size and a
 * welcome-reward flag.
 */
using UnityEngine;

public static class Reg
{
    public static IPlatformAPI PlatformAPI;

    public static AppEventDispatcher EventDispatcher = new AppEventDispatcher("Reg");

    public static Vector2 ScreenSize;

    public static bool isWelcomRewardClaimed;
}
