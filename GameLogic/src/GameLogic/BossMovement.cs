/*
 * Drives an enemy that chases a target across the horizontal plane through its Rigidbody and ends
 * the run when it touches the player. The freeze flag is shared state: it is set either by
 * catching the player or by being stabbed, and once set it stops movement and further catches.
 * Touching a Player-tagged collider kills the player and shows result 3 on the HUD 1.3 seconds
 * later. Interacting while the player holds the object named real_knife uses it up, plays the
 * death animation, destroys this object when the animation ends and records the kill in game info.
 * Awake reads the player controller's interact proxy, so that controller must already be
 * registered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DefaultNamespace.Controller;
using GameLogic.SceneObject;
using Pages;
using GARMEREL.Frame.Manager.Managers;
using UnityEngine;

namespace GameLogic
{
    public class BossMovement : InteractObjectBase
    {
        public Transform target;
        
        public bool freeze = false;
        
        /// <summary>
        /// Set in Update each frame: the attack tip while the real knife is held, else the empty text.
        /// </summary>
        public override string TipText => tipText.value;
        
        private Rigidbody rigidbody;
        
        private LanguageItem tipText;
        
        private InteractProxy interactProxy;
        
        [Space]
        public float speed = 5f;

        public List<Func<float>> speedOverrides = new List<Func<float>>();

        void Awake()
        {
            rigidbody = GetComponent<Rigidbody>();
            interactProxy = Global.GetController<Controller.PlayerController>().GetInteractProxy();
        }

        void FixedUpdate()
        {
            if (freeze)
            {
                // Zeroing the whole velocity every step, y included, keeps a frozen enemy from
                // drifting on.
                rigidbody.velocity = Vector3.zero;
                return;
            }

            var direction = target.position - transform.position;
            // Dropping y before normalizing keeps the chase horizontal at full speed: a direction
            // of (4, 3, 0) becomes (4, 0, 0), normalizes to (1, 0, 0), and with speed 5 the
            // velocity is 5 along x.
            direction.y = 0;
            direction = direction.normalized;

            // Only x and z are driven; y keeps the current vertical velocity, so gravity still
            // acts.
            rigidbody.velocity = new Vector3(direction.x * speed, rigidbody.velocity.y, direction.z * speed);
            transform.rotation = Quaternion.LookRotation(direction);

            if (transform.position.y < -10)
            {
                transform.position = Vector3.zero;
                rigidbody.velocity = Vector3.zero;
            }
        }

        void OnTriggerStay(Collider other)
        {
            if (freeze)
            {
                return;
            }
            
            // Setting freeze before the kill makes later OnTriggerStay calls return early, so the
            // player is killed and the result coroutine is started only once.
            if (other.CompareTag("Player"))
            {
                var playerController = Global.GetController<Controller.PlayerController>();
                playerController.player.GetComponent<Animator>().enabled = true;
                freeze = true;
                playerController.KillPlayer();
                
                StartCoroutine(ShowResult());
            }
        }

        private void Update()
        {
            if (interactProxy.PickedGo && interactProxy.PickedGo.name == "real_knife")
            {
                tipText = Global.MultiLanguageManager.GetItem(109);
            }
            else
            {
                tipText = Global.MultiLanguageManager.GetItem(1);
            }
        }

        public override void Interact()
        {
            if (interactProxy.PickedGo && interactProxy.PickedGo.name == "real_knife")
            {
                interactProxy.UseUp();
                // Freezing stops the chase and keeps the dying enemy from catching the player
                // while the animation plays.
                freeze = true;
                Global.AnimationManager.PlayAnimWithFinishCallback(GetComponent<Animator>(), "npc_die", () =>
                {
                    Destroy(gameObject);
                });
                Global.GameInfo.isNpcDie = true;
                tipText = Global.MultiLanguageManager.GetItem(1);
            }
        }

        IEnumerator ShowResult()
        {
            yield return new WaitForSeconds(1.3f);
            Global.GetController<HudController>().ShowResult(3);
        }
    }
}
