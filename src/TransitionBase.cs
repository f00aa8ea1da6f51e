/*
 * A base for full-screen scene transition effects. DoTransition loads the prefab named after the
 * TransitionType from Resources/Transitions, instantiates it, calls Initialize and then starts
 * OnEnter. When a subclass signals that the enter has finished, the callback runs and the exit
 * effect starts. When the exit has finished, the object destroys itself. Start attaches the canvas
 * to the main camera on the "Transition" sorting layer.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public abstract class TransitionBase : MonoBehaviour
{
    public System.Action<TransitionType> OnEnterDidFinish;
    public System.Action<TransitionType> OnExitDidFinish;
    protected Sequence tweener;

    public abstract TransitionType TransitionType { get; }
    /// <summary>
    /// Subclasses must call OnEnterComplete when the enter effect ends; otherwise the callback and
    /// the exit never run.
    /// </summary>
    public abstract void OnEnter();
    public abstract void OnExit();

    public static void DoTransition(TransitionType transitionType, System.Action callback = null)
    {
        var prefab = Resources.Load<TransitionBase>(string.Format("Transitions/{0}", transitionType));
        TransitionBase transition = Instantiate(prefab);
        transition.Initialize();

        // The callback runs at the peak of the transition, while the screen is covered, and is
        // nulled so it can run only once.
        transition.OnEnterDidFinish = (TransitionType transType) =>
        {
            if (callback != null) {
                callback();
                callback = null;
            }
            transition.OnExit();
        };
        // The instance removes itself once the exit effect has ended.
        transition.OnExitDidFinish = (TransitionType transType) => {
            transition.DestroySelf();
            transition = null;
        };
        transition.OnEnter();
    }
    public virtual void Initialize(){}

    /// <summary>
    /// Kills any running tween and drops both handlers, so a destroyed transition can't invoke
    /// them.
    /// </summary>
    protected virtual void OnDestroy() {
        KillTween();
        if (OnEnterDidFinish != null) {
            OnEnterDidFinish -= OnEnterDidFinish;
            OnEnterDidFinish = null;
        }
        if (OnExitDidFinish != null) {
            OnExitDidFinish -= OnExitDidFinish;
            OnExitDidFinish = null;
        }
    }
    protected virtual void Start() {
        // Expects a Canvas on the same GameObject.
        var canvas = GetComponent<Canvas>();
        canvas.worldCamera = Camera.main;
        canvas.sortingLayerName = "Transition";
    }

    protected void KillTween() {
        tweener.Kill();
        tweener = null;
    }

    /// <summary>
    /// Invokes OnEnterDidFinish, passing this transition's type.
    /// </summary>
    protected virtual void OnEnterComplete() {
        OnEnterDidFinish?.Invoke(TransitionType);
    }

    /// <summary>
    /// Invokes OnExitDidFinish, which ends in DestroySelf for transitions made by DoTransition.
    /// </summary>
    protected virtual void OnExitComplete() {
        OnExitDidFinish?.Invoke(TransitionType);
    }

    public void DestroySelf() {
        Destroy(gameObject);
    }

    protected void SetActive(bool active)
    {
        base.gameObject.SetActive(active);
    }
}
