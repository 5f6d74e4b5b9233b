/*
 * Serializable UnityEvent with a string argument, so spectate handlers can be assigned in the
 * Inspector.
 */
using UnityEngine.Events;

namespace DiscordPresence
{
    [System.Serializable] public class DiscordSpectateEvent : UnityEvent<string> { }
}
