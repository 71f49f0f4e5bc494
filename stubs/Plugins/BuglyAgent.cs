// Stand-in for the crash reporter's agent (Bugly): there is no report service here; each call is
// logged.
using UnityEngine;

public static class BuglyAgent
{
    public static void EnableExceptionHandler()
    {
        Debug.Log("BuglyAgent.EnableExceptionHandler");
    }

    public static void SetUserId(string userId)
    {
        Debug.Log("BuglyAgent.SetUserId " + userId);
    }
}
