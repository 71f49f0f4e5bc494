/*
 * Abstract base for handlers of Unity log messages, stack traces and types.
 */
using UnityEngine;

public abstract class BuglyCallback
{
    protected BuglyCallback()
    {
    }

    public abstract void OnApplicationLogCallbackHandler(string condition, string stackTrace, LogType type);
}
