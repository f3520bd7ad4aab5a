// Stand-in for the Everyplay video-sharing SDK (global Everyplay): Show is counted and printed.
using System;

/// <summary>The video-sharing overlay.</summary>
public class Everyplay
{
    /// <summary>How many times the overlay was asked to open.</summary>
    public static int ShowCount { get; private set; }

    /// <summary>Opens the overlay; the stand-in counts it and prints a line.</summary>
    public static void Show()
    {
        ShowCount++;
        Console.WriteLine("[Everyplay] Show");
    }
}
