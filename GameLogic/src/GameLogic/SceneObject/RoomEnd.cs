/*
 * OnEnter waits one second, then pauses the player and shows result 4 on the HUD.
 */
using System.Collections;
using Controller;
using UnityEngine;

namespace GameLogic.SceneObject
{
    public class RoomEnd : MonoBehaviour
    {
        private MapController mapController;

        public void OnEnter()
        {
            StartCoroutine(ShowResult());
        }

        IEnumerator ShowResult()
        {
            yield return new WaitForSeconds(1f);
            Global.GetController<PlayerController>().Pause();
            Global.GetController<DefaultNamespace.Controller.HudController>().ShowResult(4);
        }
    }
}
