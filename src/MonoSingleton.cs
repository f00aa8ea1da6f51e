/*
 * Each subclass instance registers itself as the static Instance in Awake.
 */
using UnityEngine;

public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    public static T Instance { get; private set; }

    protected virtual void Awake()
    {
        // The last instance to wake wins; overrides of Awake must call base.Awake.
        Instance = this as T;
    }
}
