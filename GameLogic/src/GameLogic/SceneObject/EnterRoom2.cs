/*
 * On PlayerEnter, shows exactly one of the normal or angry objects, chosen by the shared NPC anger
 * flag at that moment.
 */
using GameLogic;
using UnityEngine;

namespace GameLogic.SceneObject
{
    public class EnterRoom2 : MonoBehaviour
    {
        public GameObject normal;
        public GameObject angry;

        public void PlayerEnter()
        {
            if (!Global.GameInfo.isNpcAngry)
            {
                normal.SetActive(true);
                angry.SetActive(false);
            }
            else
            {
                normal.SetActive(false);
                angry.SetActive(true);
            }
        }
    }
}
