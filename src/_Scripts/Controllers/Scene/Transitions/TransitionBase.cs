using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A screen transition (prefab "Transitions/{TransitionType}"). OnEnter covers the screen and OnExit uncovers it;
/// each finishes on a later frame and then calls OnEnterDidFinish / OnExitDidFinish. One that nobody waits on
/// after its exit removes itself.
/// </summary>
public abstract class TransitionBase : MonoBehaviour
{
    public Action<TransitionType> OnEnterDidFinish;

    public Action<TransitionType> OnExitDidFinish;

    [SerializeField]
    protected float duration = 0.3f;

    public abstract TransitionType Type { get; }

    public virtual void Initialize()
    {
    }

    public virtual void OnEnter()
    {
        // Waits in real time, so a Time.timeScale of 0 does not stall it.
        StartCoroutine(Finish(() => OnEnterDidFinish?.Invoke(Type)));
    }

    public virtual void OnExit()
    {
        StartCoroutine(Finish(() =>
        {
            if (OnExitDidFinish != null)
            {
                // With a handler set, the owner must destroy the transition, as SceneNavigator
                // does.
                OnExitDidFinish(Type);
            }
            else
            {
                DestroySelf();
            }
        }));
    }

    private IEnumerator Finish(Action done)
    {
        yield return new WaitForSecondsRealtime(duration);
        done();
    }

    public void DestroySelf()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// The handler is set before OnEnter. No exit handler is set, so the transition removes itself
    /// after exit.
    /// </summary>
    public static void DoTransition(TransitionType type, Action callback)
    {
        var transition = Instantiate(Resources.Load<TransitionBase>(string.Format("Transitions/{0}", type)));
        transition.Initialize();
        transition.OnEnterDidFinish = (TransitionType x) =>
        {
            callback?.Invoke();
            transition.OnExit();
        };
        transition.OnEnter();
    }
}
