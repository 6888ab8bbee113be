/*
 * Forwards an int passed to a component method to whatever delegate is currently assigned, and
 * does nothing when none is assigned.
 */
using System;
using UnityEngine;

public class DramaCallback: MonoBehaviour
{
    public Action<int> OnDramaStepCompleted;

    public void OnDramaStepComplete(int loops)
    {
        if (OnDramaStepCompleted != null)
        {
            OnDramaStepCompleted(loops);
        }
    }
}
