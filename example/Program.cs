using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The example's start: builds the Main scene, then reads commands from standard input, one a
/// line, until quit, the end of input, or Application.Quit, and then quits the game. "--debug"
/// makes a debug build.
/// </summary>
public static class Program
{
    /// <summary>
    /// Runs the example.
    /// </summary>
    public static void Main(string[] args)
    {
        Debug.isDebugBuild = args.Contains("--debug");
        MainScene.Build();
        string line;
        while (!Application.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Commands.Run(line);
        }
        Host.Quit();
    }
}
