// Builds the scenes in code, as Unity's scene files and prefabs would hold them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Calletix;
using UnityEngine;

namespace Play
{
    public static class Scenes
    {
        static readonly List<Action> reports = new List<Action>();
        static Scenes() => EngineLoop.OnReset += reports.Clear;

        public static void Load(string name)
        {
            switch (name)
            {
                case "Game": BuildGame(); break;
                case "Movers": BuildMovers(); break;
                case "EasySpreadsheet": UiScene.BuildEasySpreadsheetDemo(); break;
                default: throw new ArgumentException($"Unknown scene '{name}'");
            }
        }

        /// <summary>Prints what the built scenes show, one line per scene (the game's state, the movers' positions).</summary>
        public static void Report()
        {
            foreach (var report in reports) report();
        }

        /// <summary>
        /// The game's scene: the world, the UI, then every reference the scene left empty (prefab holders, inactive roots, excepted).
        /// </summary>
        public static void BuildGame()
        {
            WorldScene.Build();
            UiScene.Build();
            foreach (var root in UnityEngine.Object.FindObjectsOfType<Transform>(true).Where(t => t.parent == null && t.gameObject.activeSelf).ToList())
                Build.FillEmptyReferences(root.gameObject);
            reports.Add(ReportGame);
        }

        /// <summary>One line of what the game shows: the HUD's money, income and capacity, the boxes, the creatures on screen, food, time of day, weather.</summary>
        static void ReportGame()
        {
            var data = DataManager.instance;
            if (data == null || !data.IsInitialized) { Console.WriteLine("Game: loading"); return; }
            var boxes = string.Join(" ", data.boxes.Select((b, i) => b.isUnlocked ? $"{i + 1}:{b.GetCount()}/{b.capacity}" : $"{i + 1}:locked"));
            var views = UnityEngine.Object.FindObjectsOfType<IdleObject2D>();
            var moving = views.Select(v => v.GetComponent<SWS.splineMove>()).Count(m => m != null && m.IsMoving() && !m.IsPaused());
            var food = Holder.instance == null ? 0 : Holder.instance.GetComponentsInChildren<AutoDisable>().Length;
            var light = LightManager.instance;
            var weather = WeatherManager.instance == null ? "" : string.Join("+", Enum.GetValues(typeof(WeatherManager.WeatherType)).Cast<WeatherManager.WeatherType>()
                .Where(WeatherManager.instance.IsWeatherActive));
            string Hud(string field) => Regex.Replace(((TMPro.TMP_Text)Build.Get(UIManager.instance.UIHud, field)).text, "<[^>]+>", "");
            Console.WriteLine($"Game: {Time.time,6:0.0}s HUD {Hud("moneyText")}, {Hud("incomeText")}, {Hud("capacityText")} | boxes {boxes} (showing {data.boxes.IndexOf(data.GetActiveBox()) + 1})" +
                $" | {views.Length} creatures on screen, {moving} moving | food {food}" +
                (light == null ? "" : $" | {(int)light.hour:00}:{(int)(light.hour % 1 * 60):00} {(light.IsNight() ? "night" : "day")}") +
                $" | {(weather.Length == 0 ? "clear" : weather)}");
        }

        /// <summary>A LineMoveInitializer between two end points and a SplineMoveInitializer over a root of waypoints.</summary>
        public static (LineMoveInitializer line, SplineMoveInitializer spline) BuildMovers()
        {
            var lineStart = Build.Object("LineStart", null, new Vector3(0, 0, 0));
            var lineEnd = Build.Object("LineEnd", null, new Vector3(10, 0, 0));
            var lineTarget = Build.Object("LineTarget");
            var line = Build.Add<LineMoveInitializer>("LineMoveInitializer");
            line.lineStart = lineStart.transform;
            line.lineEnd = lineEnd.transform;
            line.targetObject = lineTarget;

            var root = Build.Object("SplineRoot");
            Build.Object("Waypoint0", root.transform, new Vector3(0, 5, 0));
            Build.Object("Waypoint1", root.transform, new Vector3(5, 8, 0));
            Build.Object("Waypoint2", root.transform, new Vector3(10, 5, 0));
            var spline = Build.Add<SplineMoveInitializer>("SplineMoveInitializer");
            spline.splineRoot = root.transform;
            spline.moveSpeed = 0.5f;

            reports.Add(() => Console.WriteLine($"Movers: line {lineTarget.transform.position}, spline {spline.transform.position}"));
            return (line, spline);
        }
    }
}
