/*
 * A generic scene controller base that keeps the incoming SceneContext as its concrete type T for
 * subclasses, and drops it on Dispose.
 */
using UnityEngine;
using DG.Tweening;
using static Core.Reg;

public abstract class SceneBaseController<T> :  SceneBaseController where T : SceneContext
{
    protected T sceneContext;

    public override void Initialize(SceneContext context)
    {
        // An "as" cast, so a context of another type leaves sceneContext null. It is set before
        // base.Initialize runs, so it is already present during that call.
        sceneContext = context as T;
        base.Initialize(context);
    }

    public override void Dispose()
    {
        base.Dispose();
        // Cleared after the base dispose has run.
        sceneContext = null;
    }
}
