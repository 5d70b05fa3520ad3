/*
 * Loads two sets of data when the manager initialises: a player save read with LitJson from
 * game_config.json under Application.persistentDataPath, and a binary table file that the tabtoy
 * reader deserialises into Table. The save is written back when the manager is destroyed, so
 * changes to GameConfig persist only through that call or an explicit SaveGameConfig.
 */
using System;
using System.IO;
using LitJson;
using GARMEREL.Excel;
using GARMEREL.Frame.Config;
using GARMEREL.Frame.Manager.ManagerBase;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace GARMEREL.Frame.Manager.Managers.ConfigManager
{
    public class ConfigManager : ManagerBase.ManagerBase
    {
        private Table tableConfig;

        private GameConfig gameConfig;

        public Table TableConfig => tableConfig;
        public GameConfig GameConfig => gameConfig;

        protected override void OnInit()
        {
            //玩家数据
            gameConfig = LoadGameConfig();
            //系统配置数据
            LoadTableConfig();
        }

        protected override void OnAfterInit()
        {
        }


        protected override void OnDestroy()
        {
            SaveGameConfig(gameConfig);
        }

        private void LoadTableConfig()
        {
            // Plain string concatenation, so binaryExportDir has to end with a path separator for
            // the file name to land inside that directory.
            string fileName = InitConfig.Config.excelExportConfig.binaryExportDir + "table_gen.bytes";
            // 定位二进制Excel表
            var textAsset = Global.ResourceManager.LoadAsset<TextAsset>(fileName);

            // 进行读取
            Stream stream = new MemoryStream(textAsset.bytes);

            // byte[]数组下标的开头从0开始
            stream.Position = 0;


            // 使用tabtoy提供的读取功能
            var reader = new tabtoy.TableReader(stream);

            // 创建Table类实例
            Table table = new Table();

            try
            {
                // 执行反序列化处理

                table.Deserialize(reader);
            }
            catch (Exception e)
            {
                // The exception is logged and rethrown, so tableConfig stays unset when the table
                // data cannot be read.
                Console.WriteLine(e);
                throw;
            }

            this.tableConfig = table;


            // 关闭资源
            stream.Dispose();
            stream.Close();
        }


        public static GameConfig LoadGameConfig()
        {
            string gameConfigPath = Path.Combine(Application.persistentDataPath, "game_config.json");

            // On a first run a default GameConfig is created and also written out, so the file
            // exists from then on.
            if (!File.Exists(gameConfigPath))
            {
                GameConfig gameConfigTemp = new GameConfig();
                SaveGameConfig(gameConfigTemp);
                return gameConfigTemp;
            }
            else
            {
                string gameConfigJsonStr = File.ReadAllText(gameConfigPath);
                return JsonMapper.ToObject<GameConfig>(gameConfigJsonStr);
            }
        }

        public static void SaveGameConfig(GameConfig gameConfig)
        {
            string gameConfigPath = Path.Combine(Application.persistentDataPath, "game_config.json");
            if (!File.Exists(gameConfigPath))
            {
                File.Create(gameConfigPath).Dispose();
            }

            var gameConfigJsonStr = JsonMapper.ToJson(gameConfig);
            // WriteAllText replaces the whole file with the current fields serialised as JSON.
            File.WriteAllText(gameConfigPath, gameConfigJsonStr);
        }
    }

    /// <summary>
    /// 游戏存档
    /// </summary>
    [Serializable]
    public class GameConfig
    {
        /// <summary>
        /// Hidden in the Unity inspector but still a public field for LitJson; 0 is the value
        /// written on a first run.
        /// </summary>
        [HideInInspector]
        public int language = 0;
    }
}
