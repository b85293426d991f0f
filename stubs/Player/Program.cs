// Stand-in for the Unity player: the host that starts the game's first scene.
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        Console.WriteLine("Main is not in the build yet.");
        return 0;
    }
}
