// Builds the scenes in code, as Unity's scene files and prefabs would hold them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Play
{
    public static class Scenes
    {
        static readonly List<Action> reports = new List<Action>();

        public static void Load(string name)
        {
            switch (name)
            {
                case "Movers": BuildMovers(); break;
                default: throw new ArgumentException($"Unknown scene '{name}'");
            }
        }

        /// <summary>Prints what the built scenes show (positions of moving objects).</summary>
        public static void Report()
        {
            foreach (var report in reports) report();
        }

        /// <summary>A LineMoveInitializer between two end points and a SplineMoveInitializer over a root of waypoints.</summary>
        public static (LineMoveInitializer line, SplineMoveInitializer spline) BuildMovers()
        {
            var lineStart = Build.Object("LineStart", null, new Vector3(0, 0, 0));
            var lineEnd = Build.Object("LineEnd", null, new Vector3(10, 0, 0));
            var lineTarget = Build.Object("LineTarget");
            var line = Build.Object("LineMoveInitializer").AddComponent<LineMoveInitializer>();
            line.lineStart = lineStart.transform;
            line.lineEnd = lineEnd.transform;
            line.targetObject = lineTarget;

            var root = Build.Object("SplineRoot");
            Build.Object("Waypoint0", root.transform, new Vector3(0, 5, 0));
            Build.Object("Waypoint1", root.transform, new Vector3(5, 8, 0));
            Build.Object("Waypoint2", root.transform, new Vector3(10, 5, 0));
            var spline = Build.Object("SplineMoveInitializer").AddComponent<SplineMoveInitializer>();
            spline.splineRoot = root.transform;
            spline.moveSpeed = 0.5f;

            reports.Add(() => Console.WriteLine($"Movers: line {lineTarget.transform.position}, spline {spline.transform.position}"));
            return (line, spline);
        }
    }
}
