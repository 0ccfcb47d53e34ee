// Stand-in for the analytics service: an event's values are printed on one line.
using UnityEngine;

namespace MelvoLiaSystem
{
    public static class MelvoLia
    {
        public static void SendCustomEvent(string[] values)
        {
            Debug.Log("analytics: " + string.Join(", ", values));
        }
    }
}
