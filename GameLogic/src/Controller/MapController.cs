using System;
using System.Collections.Generic;
using GameLogic.Room;
using GARMEREL.Frame.Manager.Managers.ControllerManager;
using UnityEngine;
using Object = UnityEngine.Object;
using RoomModel = GameLogic.Models.Room;

namespace Controller
{
    /// <summary>
    /// 房间链: rooms are loaded one after another along the last room's forward direction; the
    /// room the player last entered is the active one.
    /// </summary>
    public class MapController : ControllerBase
    {
        /// <summary>
        /// 房间长度, the distance from one room's entrance to the next.
        /// </summary>
        private const float ROOM_LENGTH = 10;

        private List<RoomModel> rooms = new List<RoomModel>();
        private RoomModel activeRoom;

        public event Action<int> onRoomActivated;

        public int RoomCount => rooms.Count;

        /// <summary>
        /// The id of the room after the active one, -1 when there is none.
        /// </summary>
        public int NextRoomId
        {
            get
            {
                int index = rooms.IndexOf(activeRoom);
                return index >= 0 && index + 1 < rooms.Count ? rooms[index + 1].RoomAssetId : -1;
            }
        }

        public void AppendRoom(int roomAssetId)
        {
            var prefab = Global.ResourceManager.LoadAsset<GameObject>($"Rooms/room_{roomAssetId}.prefab");
            var go = Object.Instantiate(prefab);
            if (rooms.Count > 0)
            {
                var last = rooms[rooms.Count - 1].Transform;
                go.transform.position = last.position + last.forward * ROOM_LENGTH;
                go.transform.rotation = last.rotation;
            }

            var room = new RoomModel(roomAssetId, go.transform);
            rooms.Add(room);
            go.GetComponentInChildren<DoorProxy>().SetRoom(room);
        }

        public void Active(RoomModel room)
        {
            activeRoom = room;
            onRoomActivated?.Invoke(room.RoomAssetId);
        }

        public void ClearInactiveRooms()
        {
            foreach (var room in rooms.ToArray())
            {
                if (room != activeRoom)
                {
                    Object.Destroy(room.Transform.gameObject);
                    rooms.Remove(room);
                }
            }
        }

        public void Clear()
        {
            foreach (var room in rooms)
            {
                Object.Destroy(room.Transform.gameObject);
            }
            rooms.Clear();
            activeRoom = null;
        }

        public Transform GetActiveRoomTransform()
        {
            return activeRoom?.Transform;
        }
    }
}
