using System;
using System.IO;
using LitJson;
using UnityEngine;

namespace GameLogic.Models
{
    /// <summary>
    /// 一局游戏的状态; Game.Reset replaces it with a fresh one.
    /// </summary>
    public class GameInfo
    {
        public bool isInGame;
        public bool isOptionPageShow;
        public bool isLockPlayer;
        public bool isReadBook;
        public bool isNpcAngry;
        public bool isNpcDie;

        /// <summary>
        /// 房间0的循环次数
        /// </summary>
        public int loopTime;

        public int npcTalkTime;

        /// <summary>
        /// 回到房间1的次数
        /// </summary>
        public int cycles;

        public Option option = new Option();

        /// <summary>
        /// On first run a default option is written to disk, as ConfigManager does with the game
        /// config.
        /// </summary>
        public void LoadOption()
        {
            string optionPath = Path.Combine(Application.persistentDataPath, "option.json");
            if (!File.Exists(optionPath))
            {
                option = new Option();
                SaveOption();
            }
            else
            {
                option = JsonMapper.ToObject<Option>(File.ReadAllText(optionPath));
            }
        }

        public void SaveOption()
        {
            string optionPath = Path.Combine(Application.persistentDataPath, "option.json");
            File.WriteAllText(optionPath, JsonMapper.ToJson(option));
        }
    }

    /// <summary>
    /// 玩家设置
    /// </summary>
    [Serializable]
    public class Option
    {
        public float mouseSensitivity = 1;
    }
}
