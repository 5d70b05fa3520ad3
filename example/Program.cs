// The start: builds the main scene, then runs the player loop on typed commands until quit or end of
// input; quitting destroys the scene, so AppMain's OnDestroy runs.
using System;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static void Main()
        {
            MainScene.Build();
            EngineLoop.Begin();
            EngineLoop.Frame();
            Console.WriteLine(Commands.HELP);

            string line;
            while (EngineLoop.IsRunning && (line = Console.ReadLine()) != null)
            {
                Commands.Execute(line, Console.Out);
            }
            EngineLoop.Shutdown();
        }
    }
}
