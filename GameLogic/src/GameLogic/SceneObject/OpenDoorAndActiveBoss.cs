/*
 * Runs once, on the first interaction. It opens the door with sound and turns the boss toward the
 * player with its angry animation. It also unfreezes the boss, moves it to spawnPos, activates
 * show and plays the room warning.
 */
using Controller;
using UnityEngine;

namespace GameLogic.SceneObject
{
    public class OpenDoorAndActiveBoss : InteractObjectBase
    {
        [Header("Open Door")]
        public Animator openDoor;

        public AudioSource openDoorAudio;

        [Header("Boss")]
        public BossMovement bossMovement;

        public Animator bossAnimator;
        public GameObject show;
        public Transform spawnPos;
        public Animator warning;

        private bool isTrigger;

        public override void Interact()
        {
            if (isTrigger)
            {
                return;
            }

            isTrigger = true;
            //打开门
            openDoor.Play("door_open", 0, 0);
            openDoorAudio.Play();
            //boss朝向玩家
            bossMovement.target = Global.GetController<PlayerController>().player.transform;
            //boss动画 快跑
            bossAnimator.Play("npc_angry", 0, 0);
            bossMovement.freeze = false;
            show.SetActive(true);
            bossMovement.transform.position = spawnPos.position;

            warning.Play("room2_warning", 0, 0);
        }
    }
}
