/*
 * Spins the wheel each frame at duration * 200 degrees per second, slowing from 1000 at the start
 * of a 5-second countdown to 0 at its end; with 2.5 s left it turns 500 degrees per second. When
 * the countdown runs out it restarts if looping; otherwise the wheel stays stopped, and Stop ends
 * it early.
 */
using UnityEngine;
using UnityEngine.UI;

public class LuckySpinButton : MonoBehaviour
{

    [SerializeField] protected Image wheel;

    private bool isStopped;
    private float duration = 5;
    private bool isLoop;

    private void Update()
    {
        if (isStopped)
            return;

        duration -= Time.deltaTime;
        if (duration <= 0 && !isStopped)
        {
            if (isLoop)
            {
                duration = 5;
            }
            else
            {
                Stop();
            }
        }

        SpinUpdate(duration * 200);
    }

    private void SpinUpdate(float speed)
    {
        if (speed <= 0) return;

        Vector3 angle = wheel.transform.rotation.eulerAngles;
        float adjustSpeed = speed * Time.deltaTime;
        angle.z = angle.z + adjustSpeed;
        if (angle.z > 360)
        {
            angle.z -= 360;
        }
        else if (angle.z < 360)
        {
            angle.z += 360;
        }

        wheel.transform.eulerAngles = angle;
    }

    public void Stop()
    {
        isStopped = true;
    }

    public void SetLoop(bool isLoop)
    {
        this.isLoop = isLoop;
    }
}
