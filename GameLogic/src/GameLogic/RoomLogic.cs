/*
 * Chooses the room to append whenever a room is activated. The choice depends on the activated
 * room's asset id, the shared loop counter and the NPC anger flag.
 */
using UnityEngine;

namespace GameLogic
{
    public class RoomLogic
    {
        private Controller.MapController mapController;

        /// <summary>
        /// Room 0 repeats until the loop counter reaches this value, after which room 4 follows.
        /// </summary>
        private readonly int maxLoopTime = 3;

        public RoomLogic()
        {
            mapController = Global.GetController<Controller.MapController>();
        }

        public void RoomActivated(int roomAssetId)
        {
            GARMEREL.Frame.Common.Debugger.RMDebug.Log($"房间激活[{roomAssetId}] 房间总数[{mapController.RoomCount}]");
            // Unused assets are unloaded and inactive rooms cleared before the next room is
            // appended.
            Resources.UnloadUnusedAssets();
            mapController.ClearInactiveRooms();
            switch (roomAssetId)
            {
                case 0:
                    // Example: with loopTime 2, room 0 is appended and loopTime becomes 3; the
                    // next activation of room 0 then appends room 4.
                    if (Global.GameInfo.loopTime >= maxLoopTime)
                    {
                        //结束
                        mapController.AppendRoom(4);
                    }
                    else
                    {
                        mapController.AppendRoom(0);
                        //进入循环计数
                        Global.GameInfo.loopTime++;
                    }

                    break;
                case 2:
                    if (Global.GameInfo.isNpcAngry)
                    {
                        //开门 调查lvl3
                        mapController.AppendRoom(3);
                    }
                    else
                    {
                        //开门 重来
                        mapController.AppendRoom(0);
                    }

                    break;
                case 3:
                    //lvl3开门出去 结局
                    mapController.AppendRoom(1);
                    break;
                case 5:
                    //草图 重来
                    mapController.AppendRoom(0);
                    break;
                // Room 4 appends nothing.
                case 4:
                    break;
                default:
                    // Other ids chain to the next id; for example, room 1 appends room 2.
                    mapController.AppendRoom(roomAssetId + 1);
                    break;
            }
        }
    }
}
