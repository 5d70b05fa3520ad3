using System;
using System.IO;
using System.Linq;
using Example;
using GARMEREL.Frame.Manager.Managers.PageManager;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// One started game for every test (Global is static): the example's main scene, built and run
    /// with its files in a fresh folder.
    /// </summary>
    public class GameFixture
    {
        public GameFixture()
        {
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game_tests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Application.persistentDataPath);
            MainScene.Build();
            EngineLoop.Begin();
            EngineLoop.RunFrames(2);
        }

        /// <summary>
        /// Runs typed commands as the example reads them and returns what they print.
        /// </summary>
        public static string Run(params string[] lines)
        {
            var output = new StringWriter();
            foreach (var line in lines)
            {
                Commands.Execute(line, output);
            }
            return output.ToString();
        }

        /// <summary>
        /// The component at a dotted child path of the topmost open page of that name.
        /// </summary>
        public static T Get<T>(string page, string path)
        {
            var go = Commands.OpenPages().First(p => p.name == page + "(Clone)");
            return PageUtils.GenAllChildNameMap(go)[path].GetComponent<T>();
        }

        public static string[] OpenPageNames()
        {
            return Commands.OpenPages().Select(p => p.name.Replace("(Clone)", "")).ToArray();
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
