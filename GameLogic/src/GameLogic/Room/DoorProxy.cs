/*
 * When a collider tagged Player enters this trigger, passes the stored room's position and
 * rotation to the player controller, then has the map controller activate that room.
 */
using GameLogic.Models;
using UnityEngine;

namespace GameLogic.Room
{
    public class DoorProxy : MonoBehaviour
    {
        public GameObject door;
        public Collider enter;
        public GameObject closeDoor;
        private Models.Room room;

        /// <summary>
        /// Must run before the player can reach the trigger, since OnTriggerEnter reads room
        /// without a null check.
        /// </summary>
        public void SetRoom(Models.Room room)
        {
            this.room = room;
        }

        private void OnTriggerEnter(Collider other)
        {
            if (!other.CompareTag("Player"))
            {
                return;
            }

            Global.GetController<Controller.PlayerController>().NormalizePosition(room.Position, room.Transform.rotation);
            Global.GetController<Controller.MapController>().Active(room);
        }
    }
}
