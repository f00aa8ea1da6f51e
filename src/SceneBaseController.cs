/*
 * Base for scene controllers. Awake registers the controller with SceneNavigator and broadcasts
 * OnCreate through its hierarchy. On Escape, when no transition runs and DialogManager closes no
 * dialog, GoBack is called.
 */
using System;
using UnityEngine;
using Core;

public abstract class SceneBaseController : MonoBehaviour, IDisposable 
{
    protected abstract void GoBack();

    void Awake() 
    {
        SceneNavigator.ChangeScene(this);
        BroadcastMessage("OnCreate", SendMessageOptions.DontRequireReceiver);
    }

    public virtual void Initialize(SceneContext context)
    {
    }

    public virtual void Dispose() 
    {
    }

    protected virtual void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnEscape();
        }
    }

    protected virtual void OnEscape() 
    {
        if (!SceneNavigator.IsInTransition && !DialogManager.TryToCloseDialog()) 
        {
            GoBack();
        }
    }
}
