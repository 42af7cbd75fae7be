/*
 * Finds, among the given transforms, the longest run of consecutive sibling indices and returns
 * those transforms in sibling order. The points are keyed by GetSiblingIndex only. Points under
 * different parents that share an index therefore collapse into one, and the later point in the
 * list wins.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Calletix
{
    public static class TransformPathUtility
    {
        public static List<Transform> GetLongestLinearPath(List<Transform> points)
        {
            if (points == null || points.Count == 0)
            {
                Debug.LogWarning("[TransformPathUtility] No points provided.");
                // Null or empty input gives a new empty list after a warning.
                return new List<Transform>();
            }

            if (points.Count == 1)
            {
                return new List<Transform>() { points[0] };
            }

            Dictionary<int, Transform> mapping = new();
            foreach (var p in points)
            {
                mapping[p.GetSiblingIndex()] = p;
            }

            List<int> indices = new List<int>(mapping.Keys);
            // Sorting the distinct indices lets one pass find the runs.
            indices.Sort();

            int bestStart = indices[0];
            int bestLength = 1;
            int currentStart = indices[0];
            int currentLength = 1;

            // For indices 2,3,4,7,8 the run 2 to 4 has length 3 and the run 7 to 8 has length 2,
            // so the transforms at 2, 3 and 4 are returned. Because only a strictly longer run
            // replaces the best, ties keep the earliest run.
            for (int i = 1; i < indices.Count; i++)
            {
                if (indices[i] == indices[i - 1] + 1)
                {
                    currentLength++;
                }
                else
                {
                    if (currentLength > bestLength)
                    {
                        bestLength = currentLength;
                        bestStart = currentStart;
                    }

                    currentStart = indices[i];
                    currentLength = 1;
                }
            }

            // The last run is never closed inside the loop, so it is compared here.
            if (currentLength > bestLength)
            {
                bestLength = currentLength;
                bestStart = currentStart;
            }

            List<Transform> longestPath = new List<Transform>(bestLength);
            for (int i = 0; i < bestLength; i++)
            {
                // Every index in the chosen run is a key, because the run was built from
                // consecutive keys.
                int idx = bestStart + i;
                longestPath.Add(mapping[idx]);
            }

            return longestPath;
        }
    }
}
