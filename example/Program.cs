using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

/// <summary>
/// The example host: builds the scene, answers the page's config request with the file named on
/// the command line, and runs the player loop at 60 frames a second, fed by typed commands.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string configPath = args.Length > 0 ? args[0] : "example/config.xml";
        FigureScene.Build(File.ReadAllText(configPath));
        Frame();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            switch (words[0])
            {
                case "move":
                    Engine.MoveMouse(Number(words[1]), Number(words[2]));
                    Frame();
                    break;
                case "down":
                    Engine.PressMouse();
                    Frame();
                    break;
                case "up":
                    Engine.ReleaseMouse();
                    Frame();
                    break;
                case "click":
                    Engine.MoveMouse(Number(words[1]), Number(words[2]));
                    Frame();
                    Engine.PressMouse();
                    Frame();
                    Engine.ReleaseMouse();
                    Frame();
                    break;
                case "wait":
                    for (int i = int.Parse(words[1]); i > 0; i--) Frame();
                    break;
                case "screen":
                    Console.WriteLine("screen " + Screen.width + " x " + Screen.height + (Screen.fullScreen ? " full screen" : " windowed"));
                    foreach (string entry in Engine.Listing) Console.WriteLine(entry);
                    break;
                case "quit":
                    return;
                default:
                    Console.WriteLine("commands: move X Y, down, up, click X Y, wait N, screen, quit");
                    break;
            }
        }
    }

    static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

    // One frame, paced to 60 a second of real time so that downloads keep up with game time.
    static void Frame()
    {
        Stopwatch watch = Stopwatch.StartNew();
        Engine.Step();
        int rest = 1000 / 60 - (int)watch.ElapsedMilliseconds;
        if (rest > 0) Thread.Sleep(rest);
    }
}
