// The start: plays Unity's part for the game. Loads the first scene, runs frames and reads typed
// commands in place of the touch screen. Usage: Play [--data <folder>] [--size <width>x<height>] [--log]
using System;
using UnityEngine;

namespace Play
{
    static class Program
    {
        static int Main(string[] args)
        {
            string data = "playdata";
            int width = 1280, height = 720;
            EngineHost.LogToConsole = false;
            for (int i = 0; i < args.Length; i++)
            {
                string[] size = args[i] == "--size" && i + 1 < args.Length ? args[i + 1].Split('x') : null;
                if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
                else if (size != null && size.Length == 2 && int.TryParse(size[0], out width) && int.TryParse(size[1], out height)) i++;
                else if (args[i] == "--log") EngineHost.LogToConsole = true;
                else
                {
                    Console.Error.WriteLine("usage: Play [--data <folder>] [--size <width>x<height>] [--log]");
                    return 2;
                }
            }
            Player player = Player.Start(data, width, height);
            Console.Write(Player.Help);
            Console.Write(player.Screen());
            string line;
            while (!player.Finished && (line = Console.ReadLine()) != null)
            {
                if (Console.IsInputRedirected) Console.WriteLine("> " + line);
                Console.Write(player.Run(line));
            }
            return 0;
        }
    }
}
