// The start: builds the scene, runs the commands typed on stdin, one a line, and at their end quits as on closing the game.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        var host = new Host(Console.Out, args.Length > 0 && args[0] == "playback");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            host.Run(line);
        }
        Engine.Quit();
    }
}
