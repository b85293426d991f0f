// Stand-in for the Unity player: the host that starts the game's first scene.
using System;
using System.Reflection;
using UnityEngine;

public static class Program
{
    /// <summary>Player.exe [frames]: creates the GameObject Main with the game's Main component and runs that many frames (default 300) or until Application.Quit.</summary>
    public static int Main(string[] args)
    {
        int frames = 300;
        if (args.Length > 0 && (!int.TryParse(args[0], out frames) || frames < 0))
        {
            Console.Error.WriteLine("usage: Player [frames]");
            return 2;
        }
        Type mainType = Assembly.Load("Game").GetType("Main");
        if (mainType == null || !typeof(MonoBehaviour).IsAssignableFrom(mainType))
        {
            Console.WriteLine("The game's Main component is not in the build yet: nothing to start.");
            return 0;
        }
        GameObject main = new GameObject("Main");
        try
        {
            main.AddComponent(mainType);
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogException(e);
        }
        int run = EngineLoop.RunRealTime(frames);
        EngineLoop.Shutdown();
        Console.WriteLine("Player: " + run + " frames run" + (EngineLoop.QuitRequested ? ", the game quit." : "."));
        return 0;
    }
}
