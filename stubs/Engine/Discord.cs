// Stand-in for the Discord client's rich presence: keeps the last presence where a test can read it,
// and logs it.
using UnityEngine;

namespace DiscordPresence
{
    public static class PresenceManager
    {
        public static (string details, string state, long start) Last { get; private set; }

        public static void UpdatePresence(string detail, string state, long start)
        {
            Last = (detail, state, start);
            Debug.Log($"Discord presence: {detail} / {state}");
        }
    }

    public static class DiscordRpc
    {
        public struct JoinRequest
        {
        }
    }
}
