/*
 * Resets the loop counter to zero and clears the read-book flag in the shared game info.
 */
using DefaultNamespace.Controller;
using GameLogic;
using UnityEngine;

namespace GameLogic.Room
{
    public class ReStartRoom : MonoBehaviour
    {
        public void ClearGameInfo()
        {
            Global.GameInfo.loopTime = 0;
            Global.GameInfo.isReadBook = false;
        }
    }
}
