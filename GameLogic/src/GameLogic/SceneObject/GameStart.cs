/*
 * Fires onGameStart on each frame where isInGame turns true, because isGameStart holds the
 * previous frame's value.
 */
using GameLogic;
using UnityEngine;

namespace GameLogic.SceneObject
{
    public class GameStart : MonoBehaviour
    {
        public UnityEngine.Events.UnityEvent onGameStart;
        private bool isGameStart;

        private void Update()
        {
            if (!isGameStart && Global.GameInfo.isInGame)
            {
                onGameStart?.Invoke();
            }

            isGameStart = Global.GameInfo.isInGame;
        }
    }
}
