/*
 * An NPC whose lines depend on the loop count. On the first loop it speaks firstTalk, on later
 * loops firstMissedTalk, and before the first loop it says nothing. A shared talk counter in
 * GameInfo picks the line and grows with every talk.
 */
using System;
using DefaultNamespace.Controller;
using GARMEREL.Frame.Manager.Managers;
using Util;

namespace GameLogic.SceneObject
{
    public class LobbyNpc : InteractObjectBase
    {
        public LanguageItem tipText;

        public override string TipText => tipText.value;

        void Start()
        {
            tipText = Global.MultiLanguageManager.GetItem(100);
            // Both lists share their second and third lines and differ only in the first.
            firstTalk = new[]
            {
                Global.MultiLanguageManager.GetItem(40),
                Global.MultiLanguageManager.GetItem(41),
                Global.MultiLanguageManager.GetItem(42),
            };

            firstMissedTalk = new[]
            {
                Global.MultiLanguageManager.GetItem(43),
                Global.MultiLanguageManager.GetItem(41),
                Global.MultiLanguageManager.GetItem(42),
            };
        }

        private LanguageItem[] firstTalk;
        private LanguageItem[] firstMissedTalk;

        public override void Interact()
        {
            var value = Global.GameInfo.loopTime;
            if (value == 1)
            {
                var time = Math.Min(Global.GameInfo.npcTalkTime, firstTalk.Length - 1);
                if (Global.GameInfo.npcTalkTime < 2)
                {
                  Global.GetController<HudController>().ShowTalk(firstTalk[time].value);
                }
                else
                {
                    Global.GetController<HudController>().ShowWarning(firstTalk[time].value);
                }

                // The counter lives in GameInfo and is shared by both branches, so a player who
                // talked twice on loop 1 gets warnings on later loops too.
                Global.GameInfo.npcTalkTime++;
            }
            else if (value > 1)
            {
                var time = Math.Min(Global.GameInfo.npcTalkTime, firstMissedTalk.Length - 1);
                if (Global.GameInfo.npcTalkTime < 2)
                {
                    Global.GetController<HudController>().ShowTalk(firstMissedTalk[time].value);
                }
                else
                {
                    Global.GetController<HudController>().ShowWarning(firstMissedTalk[time].value);
                }

                Global.GameInfo.npcTalkTime++;
            }
        }
    }
}
