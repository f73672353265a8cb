// The start: builds the scene, runs it, and reads one command a line from standard input.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        string dataPath = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".iptv-player");
        Scene.Build(dataPath);
        Engine.RunUntilIdle();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (Console.IsInputRedirected) Console.WriteLine("> " + line);
            if (!Commands.Run(line, Console.Out)) break;
        }
    }
}
