/*
 * Spins the object around its forward direction at speed degrees per real second, so
 * Time.timeScale does not affect it. StopAnim freezes the spin and StartAnim resumes it.
 */
using UnityEngine;

public class RotateAnimation : MonoBehaviour
{

    public float speed = -75;

    private float lastTime;
    private bool isCancled;

    // Use this for initialization
    void Start()
    {

        lastTime = Time.realtimeSinceStartup;
    }

    // Update is called once per frame
    void Update()
    {
        if (isCancled)
        {
            return;
        }

        float tickTime = Time.realtimeSinceStartup - lastTime;

        // For example, at -75 with 0.02 s elapsed, the object turns 1.5 degrees in the negative
        // direction.
        transform.Rotate(transform.forward * (tickTime * speed));
        lastTime = Time.realtimeSinceStartup;
    }

    public void StopAnim()
    {
        isCancled = true;
    }

    public void StartAnim()
    {
        isCancled = false;
        // Resetting the clock avoids a jump: without it, the first frame after resuming would
        // apply all the time spent stopped.
        lastTime = Time.realtimeSinceStartup;
    }
}
