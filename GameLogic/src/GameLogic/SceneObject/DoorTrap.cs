/*
 * A knocking trap. StartTrap unmutes the knock and starts a timer. From then on, the door opens as
 * soon as the player comes within openRadius or openDelayTime seconds pass. Opening mutes the
 * knock, plays the door animation and sets the boss chasing the player.
 */
using Controller;
using UnityEngine;

namespace GameLogic.SceneObject
{
    public class DoorTrap : MonoBehaviour
    {
        [Header("敲门引诱")]
        public AudioSource knockAudio;

        public float openRadius;
        public float openDelayTime;

        [Header("boss")]
        public BossMovement bossMovement;

        [Header("开门")]
        public Animator openAnim;

        private bool isTrapActive;
        private GameObject playerGo;

        void Awake()
        {
            // Read in Awake, so the player controller must be registered before this object wakes.
            playerGo = Global.GetController<PlayerController>().player;
        }

        public void StartTrap()
        {
            knockAudio.mute = false;
            isTrapActive = true;
            recordTime = Time.time;
        }

        private bool isOpen;
        private float recordTime;

        void Update()
        {
            if (!isTrapActive)
            {
                return;
            }

            // Example: if StartTrap runs at 10 s with openDelayTime 5, the door opens on the first
            // frame after 15 s, unless the player comes within range sooner.
            if (Vector3.Distance(playerGo.transform.position, transform.position) <= openRadius ||
                Time.time - recordTime > openDelayTime)
            {
                OpenDoor();
            }
        }

        void OpenDoor()
        {
            // Update keeps calling this while the condition holds, and this flag makes every later
            // call do nothing.
            if (isOpen)
            {
                return;
            }

            isOpen = true;
            knockAudio.mute = true;
            openAnim.Play("door_power_open");
            bossMovement.GetComponent<Animator>().Play("npc_angry");
            bossMovement.target = playerGo.transform;
            bossMovement.freeze = false;
        }
    }
}
