/*
 * Inspector-set timing for the HUD typewriter and the clips its typing sounds are picked from.
 */
using UnityEngine;

namespace Pages
{
    public class HudTextProxy : MonoBehaviour
    {
        [Min(0.05f)] public float interval = 0;

        [Min(0.1f)] public float lineDelay = 0;
        
        public AudioClip[] clips;
    }
}
