/*
 * Serializable UnityEvent passing a DiscordRpc.JoinRequest, so handlers can be assigned in the
 * Inspector.
 */
using UnityEngine.Events;

namespace DiscordPresence
{
    [System.Serializable] public class DiscordJoinRequestEvent : UnityEvent<DiscordRpc.JoinRequest> { }
}
