// The program: starts the game in a data folder and plays the commands read from standard input.
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        string dataDir = "data";
        string scene = "MainMenuScene";
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--data")
            {
                dataDir = args[i + 1];
            }
            else if (args[i] == "--scene")
            {
                scene = args[i + 1];
            }
        }
        Host.Echo = true;
        Host.Start(dataDir, scene);
        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Host.Run(line);
            if (line.Trim() == "quit")
            {
                break;
            }
        }
        // The application quits: the engine destroys every object, so their OnDestroy runs.
        EngineHost.Reset();
    }
}
