/*
 * Pairs a loaded room's asset id with its scene Transform; Position reads the transform's world
 * position on each get, not a stored copy.
 */
using UnityEngine;

namespace GameLogic.Models
{
    /// <summary>
    /// 一个已加载的房间
    /// </summary>
    public class Room
    {
        public int RoomAssetId { get; }
        public Transform Transform { get; }
        public Vector3 Position => Transform.position;

        public Room(int roomAssetId, Transform transform)
        {
            RoomAssetId = roomAssetId;
            Transform = transform;
        }
    }
}
