/*
 * Ends the game on interact by pausing the player and showing result 1 on the HUD. Its prompt is
 * language item 108.
 */
using Controller;
using DefaultNamespace.Controller;
using GARMEREL.Frame.Manager.Managers;
using UnityEngine;
using UnityEngine.Serialization;

namespace GameLogic.SceneObject.InDraw
{
    public class SpriteOutDoor : InteractObjectBase
    {
        private LanguageItem tipText;
        public override string TipText => tipText.value;

        void Start()
        {
            tipText = Global.MultiLanguageManager.GetItem(108);
        }

        public override void Interact()
        {
            Global.GetController<PlayerController>().Pause();
            Global.GetController<HudController>().ShowResult(1);
        }
    }
}
