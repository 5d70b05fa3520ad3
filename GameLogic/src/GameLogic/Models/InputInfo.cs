using UnityEngine;

namespace GameLogic.Models
{
    /// <summary>
    /// 触屏输入, written by the mobile page and read by the player and the interact proxy.
    /// </summary>
    public class InputInfo
    {
        public Vector2 moveDir;
        public Vector2 viewOffset;
        public bool clickInteract;
    }
}
