/*
 * Switches Unity scenes behind an optional transition effect. GotoScene disposes the active scene
 * controller, then loads a transition prefab named after the TransitionType. When its enter
 * animation finishes, dialogs are cleared and the scene loads async. Loading waits until the scene
 * has finished and a controller has registered through ChangeScene, then initializes that
 * controller with the context and plays the exit animation. IsInTransition stays true from the
 * start of the switch until the exit finishes, or until loading ends when no prefab exists.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneNavigator : MonoBehaviour
{
    private static SceneBaseController currentScene;

    private static SceneNavigator instance;

    private TransitionBase currentTransition;

    public static bool IsInTransition { get; private set; }

    private void Awake()
    {
        // The static methods reach the coroutine host through this field, so a SceneNavigator must
        // have woken before GotoScene is called.
        instance = this;
    }

    public static void GoHome(TransitionType transitionType = TransitionType.Flash)
    {
        GotoScene(new SceneContext("home", "Home"), transitionType);
    }

    public static void GoGame(TransitionType transitionType = TransitionType.Flash)
    {
        GotoScene(new SceneContext("game", "Game"), transitionType);
    }

    public static void GotoScene(SceneContext context, TransitionType transitionType = TransitionType.Flash)
    {
        if (null != currentScene)
        {
            currentScene.Dispose();
            currentScene = null;
        }

        instance.LoadSceneAsync(context, transitionType);
    }

    private void LoadSceneAsync(SceneContext context, TransitionType transitionType)
    {
        IsInTransition = true;

        var prefab = Resources.Load<TransitionBase>($"Transitions/{transitionType}");
        if (null != prefab)
        {
            currentTransition = Instantiate(prefab);
            // Kept across the scene load so the same effect can play its exit in the new scene.
            DontDestroyOnLoad(currentTransition.gameObject);

            currentTransition.Initialize();
            currentTransition.OnEnterDidFinish += (transType) => OnTransitionEnterDidFinish(context);
            currentTransition.OnExitDidFinish += OnTransitionExit;
            currentTransition.OnEnter();
        }
        else
        {
            // No prefab for this type: the scene loads at once with no effect.
            OnTransitionEnterDidFinish(context);
        }
    }

    private void OnTransitionEnterDidFinish(SceneContext context)
    {
        DialogManager.Clear();
        StartCoroutine(DoLoadActionAsync(context));
    }

    private void OnTransitionExit(TransitionType transitionType)
    {
        if (null != currentTransition)
        {
            var transition = currentTransition;
            // Clears the field before destroying, so later checks see no active transition.
            currentTransition = null;

            transition.DestroySelf();
        }

        IsInTransition = false;
    }

    private IEnumerator DoLoadActionAsync(SceneContext context)
    {
        var operation = SceneManager.LoadSceneAsync(context.BuildName);
        operation.allowSceneActivation = true;

        // Keeps yielding until the load is done and a controller has been set through ChangeScene,
        // since GotoScene cleared it to null.
        while (!operation.isDone || null == currentScene)
        {
            yield return null;
        }

        if (null != currentScene)
        {
            currentScene.Initialize(context);
        }

        if (null != currentTransition)
        {
            currentTransition.OnExit();
        }
        else
        {
            // Without a transition no exit callback will arrive, so the flag is cleared here.
            IsInTransition = false;
        }
    }

    public static void ChangeScene(SceneBaseController scene)
    {
        currentScene = scene;
    }
}
