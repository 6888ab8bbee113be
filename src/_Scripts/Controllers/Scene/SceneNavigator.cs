/*
 * Moves between scenes through one static entry point. Each GoX method builds a SceneContext and
 * calls GotoScene, which disposes the current scene and starts loading on the instance set in
 * Awake. Input is blocked through IsInTransition while an optional transition prefab covers the
 * switch. When its enter animation ends, guides and dialogs are cleared and the build scene loads.
 * The load waits until the new scene's controller registers itself through ChangeScene, then
 * initializes it and plays the transition's exit, which unblocks input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneNavigator : MonoBehaviour {
    /// <summary>
    /// Set by ChangeScene from each scene controller's Awake and cleared in GotoScene;
    /// DoLoadActionAsync waits on it.
    /// </summary>
    private static SceneBaseController currentScene;
    public static bool IsInTransition { get; private set; }

    /// <summary>
    /// Must be set by a SceneNavigator's Awake before any navigation call, because GotoScene
    /// reaches LoadSceneAsync through it.
    /// </summary>
    private static SceneNavigator instance;

    void Awake() {
        instance = this;
    }

    public static void GoHome(bool isFirstEnter = false, TransitionType transitionType = TransitionType.None, MessageTracking messageTracking = null) {
        var context = new SceneContext("home", "Home", messageTracking);
        // 注意! 当guide不完毕时, 一定要确保播放动画类的过场动画要关闭
        GotoScene(context, GuideManager.IsAllGuidesCompleted ? transitionType : TransitionType.None);
    }

    public static void GoSideStory(TransitionType transitionType = TransitionType.None, MessageTracking messageTracking = null) {
        var context = new SceneContext("side", "SideStory", messageTracking);
        // As in GoHome, the requested transition is used only once all guides are complete;
        // otherwise TransitionType.None is passed.
        GotoScene(context, GuideManager.IsAllGuidesCompleted ? transitionType : TransitionType.None);
    }

    public static void GoGame(TransitionType transitionType = TransitionType.None, MessageTracking messageTracking = null) {
		// An escaped state goes straight to the Main build scene. Otherwise, an object unlocking
		// at the current level, an escape animation or a drama tag on the level routes to the
		// Synopsis build scene instead. Both routes use the scene name "main".
		if (GameData.IsEscaped) {
			var context = new SceneContext("main", "Main", messageTracking);
            GotoScene(context, GuideManager.IsAllGuidesCompleted ? transitionType : TransitionType.None);
		}
		else {
            LevelVO currentLevel = GameData.GetLevelInfoByOrder(GameData.CurrentLevel);
            if (ObjectManager.IsUnlockingObjectAtLevel(GameData.CurrentLevel) || UserStrategy.ShouldShowEscapeAnim() || !string.IsNullOrEmpty(currentLevel.SceneDramaTag) || UserStrategy.ShouldShowEscapeAnim()) {
                var context = new SceneContext("main", "Synopsis", messageTracking);
                // The Synopsis route passes the requested transition whatever the guide state.
                GotoScene(context, transitionType);
            } else {
                var context = new SceneContext("main", "Main", messageTracking);
                GotoScene(context, GuideManager.IsAllGuidesCompleted ? transitionType : TransitionType.None);
            }
		}
	}

    public static void GoDailyChallenge(TransitionType transitionType = TransitionType.None, MessageTracking messageTracking = null) {
        var context = new SceneContext("dailyChallenge", "DailyChallenge", messageTracking);
        GotoScene(context, transitionType);
    }

    public static void GoChallenge(TransitionType transitionType = TransitionType.None, MessageTracking messageTracking = null)
    {
        // Loads the same build scene as GoDailyChallenge, but under the name "challenge".
        var context = new SceneContext("challenge", "DailyChallenge", messageTracking);
        GotoScene(context, transitionType);
    }

    public static void GoStoryBg(TransitionType transitionType = TransitionType.None, MessageTracking messageTracking = null)
    {
        var context = new SceneContext("StoryBg", "StoryBg", messageTracking);
        GotoScene(context, transitionType);
    }

	/// <summary>
	/// Gotos the scene.
	/// </summary>
	/// <param name="context">Context of current scene.</param>
	/// <param name="transitionType">Transition type.</param>
	private static void GotoScene(SceneContext context, TransitionType transitionType = TransitionType.None) {
        // dispose the current scene
        if (null != currentScene) {
            // Nulled right away, so the wait in DoLoadActionAsync ends only when the next scene's
            // controller registers.
            currentScene.Dispose();
            currentScene = null;
        }

        instance.LoadSceneAsync(context, transitionType);
    }

    private TransitionBase currentTransition;

    private void LoadSceneAsync(SceneContext context, TransitionType transitionType) {
        // 1: block input from user
        IsInTransition = true;

        // 2: load Transition from resources folder
        var transitionPrefab = Resources.Load<TransitionBase>(string.Format("Transitions/{0}", transitionType));
        // The prefab path comes from the enum name, e.g. TransitionType.Blind loads
        // "Transitions/Blind". When no such prefab exists, loading starts at once with no covering
        // animation.
        if (null != transitionPrefab) {
            // 3: do enter from previous scene to its transition view
            currentTransition = Instantiate(transitionPrefab);

            // Keeps the transition alive across the scene swap, so it can still play its exit
            // afterward.
            DontDestroyOnLoad(currentTransition.gameObject);

            currentTransition.Initialize();

            currentTransition.OnEnterDidFinish += (TransitionType transType) => {
			    OnTransitionEnterDidFinish(context);
            };
            currentTransition.OnExitDidFinish += OnTransitionExit;
            
			currentTransition.OnEnter ();
        }
        else {
            OnTransitionEnterDidFinish(context);
        }
    }

    private void OnTransitionEnterDidFinish(SceneContext context) {
		// Guides and dialogs are cleared only once the screen is covered, just before the old
		// scene is replaced.
		GuideManager.Clear();

        DialogManager.Clear();

        // load sceneAsync
        StartCoroutine(DoLoadActionAsync(context));
    }

    private void OnTransitionExit(TransitionType transitionType) {
        // 8: destroy Transition's game object
        if (null != currentTransition) {
            // The field is detached before DestroySelf runs, so nothing can reach a destroyed
            // transition through it.
            var transition = currentTransition;
            currentTransition = null;
            transition.DestroySelf();
        }
        // 9: Unlockblock input from user
        IsInTransition = false;
    }

    private IEnumerator DoLoadActionAsync(SceneContext context) {
		// A plain scene load unloads the old scene, so only objects kept with DontDestroyOnLoad,
		// such as the transition, survive.
		AsyncOperation operation = SceneManager.LoadSceneAsync(context.BuildName);
        operation.allowSceneActivation = true;
        yield return new WaitUntil(() => {
            return null != currentScene;
        });
        // The context reaches the new controller only after its Awake has run, so it is not
        // available there.
        currentScene.Initialize(context);
        if (null != currentTransition) {
            currentTransition.OnExit();
        }
        else {
            // With no transition there is no exit callback, so input is unblocked here instead.
            IsInTransition = false;
        }
    }

    public static void ChangeScene(SceneBaseController scene) {
        currentScene = scene;
    }

	/// <summary>
	/// Shows the transation.
	/// </summary>
	/// <param name="callback">Callback.</param>
	public static void ShowTransation(Action callback = null, TransitionType type = TransitionType.Blind) {
		// Plays a transition on its own, without changing scenes or IsInTransition. When the enter
		// animation ends it runs the callback once, then starts the exit. Assigning
		// OnEnterDidFinish replaces any handler set during Initialize.
		var transitionPrefab = Resources.Load<TransitionBase>(string.Format("Transitions/{0}", type));
		TransitionBase transition = GameObject.Instantiate(transitionPrefab);
		transition.Initialize();
		transition.OnEnter();
		transition.OnEnterDidFinish = (TransitionType x) => {
			callback?.Invoke();
			callback = null;
			transition.OnExit();
		};
    }
}
