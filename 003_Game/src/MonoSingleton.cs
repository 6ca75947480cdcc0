/*
 * Stores the most recently awakened T in the static instance and then calls InternalInit. A
 * subclass that overrides Awake must call base.Awake to keep both steps.
 */
using UnityEngine;

public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    public static T instance;

    protected virtual void Awake()
    {
        instance = (T)this;
        InternalInit();
    }

    private void OnDestroy()
    {
        InternalOnDestroy();
    }

    protected abstract void InternalInit();

    protected abstract void InternalOnDestroy();
}
