/*
 * Base for each scene's root controller. In Awake it registers itself with SceneNavigator, which
 * lets a pending scene load go on. It routes the Escape key first to open dialogs and only then to
 * the subclass's GoBack.
 */
using UnityEngine;
using System;

public abstract class SceneBaseController : MonoBehaviour, IDisposable {

    void Awake()
    {
		// Setting the current scene is what ends SceneNavigator's wait for the newly loaded scene.
		SceneNavigator.ChangeScene (this);
		BroadcastMessage ("OnCreate", SendMessageOptions.DontRequireReceiver);
    }
    public virtual void Initialize(SceneContext context) {

	}

    protected virtual void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            OnEscape();
        }
    }

    protected virtual void OnEscape() {
        // Escape is ignored during a scene transition. GoBack runs only when TryToCloseDialog
        // reports that no dialog took the key.
        if (!SceneNavigator.IsInTransition && !DialogManager.TryToCloseDialog()) {
            GoBack();
        }
    }

    #region 子类需要自己写的逻辑
    /// <summary>
    /// Goes the back action.
    /// </summary>
    protected abstract void GoBack();
    #endregion

    #region IDisposable implementation
    public virtual void Dispose()
    {
    }
    #endregion
}

public abstract class SceneBaseController<T> : SceneBaseController where T : SceneContext {

	protected T sceneContext;

	public override void Initialize (SceneContext context)
	{
		// Yields null if the navigator passed a context of another type.
		sceneContext = context as T;

		base.Initialize (context);
	}

	public override void Dispose ()
	{
		base.Dispose ();
		sceneContext = null;
	}
}
