/*
 * Runs delayed callbacks as coroutines on one lazily created Timer object that survives scene
 * loads. When the wait ends, the callback is skipped if its bound object has been destroyed,
 * because Unity's null check is true for a destroyed object.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Calls a function after a delay; the call is dropped once bindObj is destroyed.
/// </summary>
public class Timer : MonoBehaviour
{
    private static Timer instance;

    private static Timer Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("Timer").AddComponent<Timer>();
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }

    public static void Schedule(float time, Action func, MonoBehaviour bindObj)
    {
        Instance.StartCoroutine(Run(new WaitForSeconds(time), func, bindObj));
    }

    public static void ScheduleRealtime(float time, Action func, MonoBehaviour bindObj)
    {
        // Realtime waiting ignores Time.timeScale, so the callback still fires while the game is
        // paused at scale 0.
        Instance.StartCoroutine(Run(new WaitForSecondsRealtime(time), func, bindObj));
    }

    private static IEnumerator Run(object wait, Action func, MonoBehaviour bindObj)
    {
        yield return wait;
        if (bindObj != null)
        {
            func();
        }
    }
}
