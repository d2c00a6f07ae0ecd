using System;

/// <summary>
/// The start: does the engine's part for the boot scene (see README).
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Console.WriteLine("The boot scene needs the engine stand-in, which is not in the build yet.");
        return 0;
    }
}
