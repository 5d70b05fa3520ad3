/*
 * Counts cycles through room 1 each time its door opens, and ends the game with result 2 once
 * enough cycles are done.
 */
using Controller;
using DefaultNamespace.Controller;
using UnityEngine;

namespace GameLogic.SceneObject
{
    public class RoomCycle : MonoBehaviour
    {
        private MapController mapController;

        // Start is called before the first frame update
        void Start()
        {
            mapController = Global.GetController<MapController>();
        }

        public void OnOpenDoor()
        {
            // The limit is 3 when the NPC is angry, otherwise 2. For example, a calm NPC with
            // cycles at 2 ends the game on this opening. Otherwise the count grows only when the
            // next room is room 1.
            if (Global.GameInfo.cycles >= (Global.GameInfo.isNpcAngry ? 3 : 2))
            {
                Global.GetController<PlayerController>().Pause();
                Global.GetController<HudController>().ShowResult(2);
            }
            else
            {
                if (mapController.NextRoomId == 1)
                {
                    Global.GameInfo.cycles++;
                }
            }
        }
    }
}
