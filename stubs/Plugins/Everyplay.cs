// Stand-in for the Everyplay video-sharing SDK (global Everyplay): Show is printed.
using System;

/// <summary>The video-sharing overlay.</summary>
public class Everyplay
{
    /// <summary>Opens the overlay; the stand-in prints a line.</summary>
    public static void Show() => Console.WriteLine("[Everyplay] Show");
}
