/*
 * Drives the player object found by the Player tag. Each update adds the keyboard axes to the
 * touch move vector and the mouse axes to the touch view offset. It then moves along the body's
 * right and forward axes, yaws the body and pitches the interact proxy. Locking goes through the
 * shared GameInfo flag, so Pause, KillPlayer and Reset change what OnUpdate does. OnInit must run
 * before the other methods, because it finds the player and records the start pose that Reset
 * returns to.
 */
using GameLogic;
using GARMEREL.Frame.Manager.Managers.ControllerManager;
using UnityEngine;

namespace Controller
{
    /// <summary>
    /// 玩家控制: moves the player from the keyboard and the mobile drag, turns it from the mouse
    /// and the view drag, unless the player is locked.
    /// </summary>
    public class PlayerController : ControllerBase
    {
        private const float MOVE_SPEED = 3;

        public GameObject player;
        private InteractProxy interactProxy;
        private Vector3 startPosition;
        private Quaternion startRotation;

        public override void OnInit()
        {
            player = GameObject.FindWithTag("Player");
            interactProxy = player.GetComponentInChildren<InteractProxy>();
            startPosition = player.transform.position;
            startRotation = player.transform.rotation;
        }

        public InteractProxy GetInteractProxy()
        {
            return interactProxy;
        }

        public void Pause()
        {
            Global.GameInfo.isLockPlayer = true;
        }

        public void Resume()
        {
            Global.GameInfo.isLockPlayer = false;
        }

        public void KillPlayer()
        {
            // Killing only locks input, and the player object stays where it is.
            Pause();
        }

        /// <summary>
        /// 回到起点并解锁
        /// </summary>
        public void Reset()
        {
            NormalizePosition(startPosition, startRotation);
            Resume();
        }

        public void NormalizePosition(Vector3 position, Quaternion rotation)
        {
            player.transform.position = position;
            player.transform.rotation = rotation;
        }

        public override void OnUpdate()
        {
            if (Global.GameInfo.isLockPlayer)
            {
                return;
            }

            var move = Global.InputInfo.moveDir + new Vector2(Axis(KeyCode.D, KeyCode.A), Axis(KeyCode.W, KeyCode.S));
            var transform = player.transform;
            // The move vector is not normalized, so holding W and D gives (1, 1), which is about
            // 1.41 times MOVE_SPEED diagonally, before any drag is added.
            transform.position += (transform.right * move.x + transform.forward * move.y) * (MOVE_SPEED * Time.deltaTime);

            // 视角: the body turns left and right, the camera up and down.
            var view = (Global.InputInfo.viewOffset + new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"))) * Global.GameInfo.option.mouseSensitivity;
            transform.Rotate(0, view.x, 0);
            interactProxy.transform.Rotate(-view.y, 0, 0);
        }

        private static float Axis(KeyCode positive, KeyCode negative)
        {
            // Gives 1 or -1 for a single key, and 0 when both keys or neither are held.
            return (Input.GetKey(positive) ? 1 : 0) - (Input.GetKey(negative) ? 1 : 0);
        }
    }
}
