/*
 * Abstract base for prefab dialogs driven by DialogManager. Initialize sets up the canvas, OnOpen
 * fires the opened callback and fades in, and Close, OnReplace or CloseImmediate fire their
 * callbacks and end in DidClose, which kills the tween, drops every callback and destroys the
 * GameObject. The three public callback fields are the channel back to the manager; they fire
 * before the fade-out starts, so the manager updates its stack at once. Fades run on a DOTween
 * sequence with SetUpdate(true), so they ignore Time.timeScale and still play while the game is
 * paused.
 */
using System;
using DG.Tweening;
using UnityEngine;

public abstract class DialogBase : MonoBehaviour
{
    public Action<DialogBase> OnOneDialogOpenedCallback;
    public Action<DialogBase> OnOneDialogClosedCallback;
    public Action<DialogBase> OnOneDialogReplacedCallback;
    public abstract DialogType DialogType { get; }

    [SerializeField] protected string sortingLayerName;
    [SerializeField] protected GameObject mainPanel;
    [SerializeField] protected CanvasGroup canvasGroup;
    [SerializeField] protected RectTransform viewRectTransform;
    protected Vector3 originViewScaleValue;
    protected Sequence tweener;
    public virtual void Initialize(DialogContext context)
    {
        var canvas = GetComponent<Canvas>();
        canvas.worldCamera = Camera.main;
        // An empty sortingLayerName puts the canvas on the "UI" sorting layer.
        if (string.IsNullOrEmpty(sortingLayerName))
            canvas.sortingLayerName = "UI";
        // Records the view's starting scale, or Vector3.one when no view is assigned.
        if (null != viewRectTransform)
            originViewScaleValue = viewRectTransform.localScale;
        else
            originViewScaleValue = Vector3.one;
        // Sends OnCreate to this object and all its children; DontRequireReceiver keeps Unity from
        // logging an error when none of them handles it.
        BroadcastMessage("OnCreate", SendMessageOptions.DontRequireReceiver);//泛播一个
    }

    public virtual void OnOpen()
    {
        if (null != OnOneDialogOpenedCallback)
            OnOneDialogOpenedCallback(this);

        DoOpenAction();
    }

    public virtual bool ShouldCloseOnEscape()
    {
        return true;
    }

    public virtual bool Closable()
    {
        return true;
    }

    public virtual void OnRestore()
    {
    }

    public virtual void OnHide()
    {
    }

    /// <summary>
    /// Called by DialogManager when another dialog is shown with REPLACE_CURRENT. The replaced
    /// callback, not the closed one, fires, so the manager removes this dialog without restoring
    /// the one below it.
    /// </summary>
    public virtual void OnReplace()
    {
        WillClose();

        if (null != OnOneDialogReplacedCallback)
            OnOneDialogReplacedCallback(this);
        
        DoCloseAction();
    }

    public virtual void OnClose()
    {
        Close();
    }

    protected void Close()
    {
        WillClose();
        if (null != OnOneDialogClosedCallback)
            OnOneDialogClosedCallback(this);
        
        DoCloseAction();
    }

    /// <summary>
    /// Skips the fade and goes straight to DidClose, so the object is destroyed within this call.
    /// </summary>
    public virtual void CloseImmediate()
    {
        WillClose();
        if (null != OnOneDialogClosedCallback)
            OnOneDialogClosedCallback(this);
        
        DidClose();
    }

    protected virtual void WillClose()
    {
    }

    public virtual void OnEscapeClose()
    {
        OnClose();
    }

    /// <summary>
    /// Final teardown, reached when the fade-out completes or from CloseImmediate: it kills the
    /// current tween, clears all three callbacks so nothing fires after destruction, then destroys
    /// the GameObject.
    /// </summary>
    protected virtual void DidClose()
    {
        tweener.Kill();
        tweener = null;
        if (null != OnOneDialogOpenedCallback)
        {
            // RemoveAll of the delegate from itself empties its invocation list; the field is then
            // set to null as well.
            OnOneDialogOpenedCallback = (Action<DialogBase>)Delegate.RemoveAll(OnOneDialogOpenedCallback,
                OnOneDialogOpenedCallback);
            OnOneDialogOpenedCallback = null;
        }

        if (null != OnOneDialogClosedCallback)
        {
            OnOneDialogClosedCallback = (Action<DialogBase>)Delegate.RemoveAll(OnOneDialogClosedCallback,
                OnOneDialogClosedCallback);
            OnOneDialogClosedCallback = null;
        }

        if (null!=OnOneDialogReplacedCallback)
        {
            OnOneDialogReplacedCallback = (Action<DialogBase>)Delegate.RemoveAll(OnOneDialogReplacedCallback,
                OnOneDialogReplacedCallback);
            OnOneDialogReplacedCallback = null;
        }
            

        DestroySelf();
    }

    protected virtual void DoOpenAction()
    {
        canvasGroup.alpha = 0;
        tweener = DOTween.Sequence();
        // Fades alpha from 0 to 1 over 0.35 seconds.
        tweener.Append(canvasGroup.DOFade(1, 0.35f));
        tweener.SetUpdate(true);
    }

    protected virtual void DoCloseAction()
    {
        tweener = DOTween.Sequence();
        // DidClose runs only when the 0.35-second fade to 0 completes, so the object lives on
        // until then.
        tweener.Append(canvasGroup.DOFade(0, 0.35f)).OnComplete(DidClose);
        tweener.SetUpdate(true);
    }

    void DestroySelf()
    {
        // DestroyImmediate removes the object during this frame rather than at its end.
        if (null != gameObject)
            DestroyImmediate(gameObject);
    }

    /// <summary>
    /// Clears the callbacks and runs WillClose with no animation and without destroying the object.
    /// DialogManager.Clear calls it before emptying its list.
    /// </summary>
    public virtual void Dispose()
    {
        if (null != OnOneDialogOpenedCallback)
        {
            OnOneDialogOpenedCallback = (Action<DialogBase>)Delegate.RemoveAll(OnOneDialogOpenedCallback,
                OnOneDialogOpenedCallback);
            OnOneDialogOpenedCallback = null;
        }

        if (null != OnOneDialogClosedCallback)
        {
            OnOneDialogClosedCallback = (Action<DialogBase>)Delegate.RemoveAll(OnOneDialogClosedCallback,
                OnOneDialogClosedCallback);
            OnOneDialogClosedCallback = null;
        }

        if (null!=OnOneDialogReplacedCallback)
        {
            OnOneDialogReplacedCallback = (Action<DialogBase>)Delegate.RemoveAll(OnOneDialogReplacedCallback,
                OnOneDialogReplacedCallback);
            OnOneDialogReplacedCallback = null;
        }

        WillClose();
    }

}
