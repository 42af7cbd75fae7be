// The start: stands in for the Unity host that loads the game's scene and runs its player loop.
// Usage: Play [frames] [scene...]   (scenes: Game (default), Movers, EasySpreadsheet)
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Play
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int frames = 600;
            var scenes = new List<string>();
            foreach (var arg in args)
            {
                if (int.TryParse(arg, out int n)) frames = n;
                else scenes.Add(arg);
            }
            if (scenes.Count == 0) scenes.Add("Game");

            EngineLoop.LoadScene(() =>
            {
                foreach (var scene in scenes) Scenes.Load(scene);
            });
            int ran = 0;
            while (ran < frames && !EngineLoop.QuitRequested)
            {
                ran += EngineLoop.Run(1);
                if (ran % 30 == 0) Scenes.Report();
            }
            bool quitByGame = EngineLoop.QuitRequested;
            Console.WriteLine($"Play: ran {ran} frames ({Time.time:0.0} s of game time){(quitByGame ? ", quit by the game" : "")}.");
            if (!quitByGame) Application.Quit(); // the frame budget ends the run as closing the window would
            EngineLoop.Reset(); // and, as on quitting, every object is destroyed (OnDisable, OnDestroy)
            return 0;
        }
    }
}
