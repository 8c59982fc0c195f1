using System;
using UnityEngine;

// dotnet run --project example [-- --prefs FILE]: starts the game and plays the commands read from stdin, one a line.
public static class Program
{
    public static int Main(string[] args)
    {
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--prefs")
            {
                PlayerPrefs.FilePath = args[i + 1];
            }
        }

        Player player = new Player(true);
        string line;
        while (!player.HasQuit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            player.Run(line);
        }
        return 0;
    }
}
