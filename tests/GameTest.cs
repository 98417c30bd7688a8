using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the start's main scene through its host, as the program does, one frame in.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly StringWriter output = new StringWriter();
    protected readonly Host host;

    protected GameTest()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Console.SetOut(output);
        host = new Host(output);
        Run("frames 1");
    }

    public void Dispose()
    {
        Engine.Quit();
    }

    protected static AirTrafficController Atc { get { return AirTrafficController.Instance; } }

    protected void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            host.Run(line);
        }
    }

    /// <summary>Picks the plane in the loader's list and clicks Start.</summary>
    protected PlaneController Fly(string plane)
    {
        int slot = Array.IndexOf(PlaneLoader.Instance.planes, plane) + 1;
        Run("send Option" + slot + " OnClick", "send Start OnClick", "frames 1");
        return Atc.currentController;
    }

    protected string Print()
    {
        output.GetStringBuilder().Clear();
        Run("print");
        return output.ToString();
    }
}
