// Stand-in for the analytics SDK (TPSDK, whose MobClickAgent events go to the analytics service):
// there is no analytics service here; each event is logged.
using UnityEngine;

namespace TPSDK
{
    public static class TPSDK
    {
        public static void MobClickAgentEvent(string eventId)
        {
            Debug.Log("TPSDK.MobClickAgentEvent " + eventId);
        }

        public static void MobClickAgentEvent(string eventId, string value)
        {
            Debug.Log("TPSDK.MobClickAgentEvent " + eventId + " " + value);
        }
    }

    /// <summary>
    /// The SDK's ad placement names (the placement a rewarded video is shown for).
    /// </summary>
    public static class TPSDKStaticString
    {
        public const string VideoPosNamePveBallIn = "pve_ball_in";
    }
}
