/*
 * Invokes a two-argument action, doing nothing if it is null. Exceptions are logged through Unity
 * only when catchExceptions is true. Otherwise the exception filter is false and the exception
 * propagates to the caller.
 */
using System;
using UnityEngine;

public static class ActionExtensions
{
    public static void SafeInvoke<T1, T2>(this Action<T1, T2> action, T1 parameter1, T2 parameter2, bool catchExceptions = false)
    {
        try
        {
            action?.Invoke(parameter1, parameter2);
        }
        catch (Exception e) when (catchExceptions)
        {
            Debug.LogException(e);
        }
    }
}
