using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        /// <summary>
        /// The example as a user starts it: the first room, the option file, the mobile and start
        /// pages; the language picked in the options is saved in the game config when the game
        /// quits, and the next start shows that language.
        /// </summary>
        [Fact]
        public void StartOpensTheFirstPagesAndQuitSavesTheGameConfigForTheNextStart()
        {
            var folder = Path.Combine(System.AppContext.BaseDirectory, "persistent");
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }

            var first = RunExample("show\nclick GameObject.option\ndropdown GameObject.language.languages 1\nquit\n");
            Assert.Contains("房间总数[1]", first);
            Assert.Contains("[mobile_page(Clone)]", first);
            Assert.Contains("[start_page(Clone)]", first);
            Assert.True(File.Exists(Path.Combine(folder, "option.json")));
            Assert.Contains("[Timer]卸载", first);
            Assert.Contains("\"language\":1", File.ReadAllText(Path.Combine(folder, "game_config.json")));

            var second = RunExample("show\nclick GameObject.exit\n");
            Assert.Contains("GameObject.start.Text: Start", second);
            Assert.Contains("[Timer]卸载", second);
        }

        private static string RunExample(string input)
        {
            var start = new ProcessStartInfo("dotnet", Path.Combine(System.AppContext.BaseDirectory, "Example.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                WorkingDirectory = System.AppContext.BaseDirectory,
            };
            using var process = Process.Start(start);
            process.StandardInput.Write(input);
            process.StandardInput.Close();
            var output = process.StandardOutput.ReadToEnd();
            Assert.True(process.WaitForExit(60000));
            return output;
        }
    }
}
