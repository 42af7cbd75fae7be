/*
 * Sorts the PathManager children of this object into one list per creature type in Awake, using
 * each child's PathData.pathType. It serves weighted random picks from these lists. GetRandomPath
 * chooses the list for a type, sums the PathData weights, and draws a value in that range. It then
 * walks the list adding weights until the draw falls below the running total.
 */
using System;
using System.Collections.Generic;
using SWS;
using UnityEngine;

namespace Calletix
{
	public class WaypointManagerData : MonoBehaviour
	{
		public List<PathManager> landPathManagers;
		public List<PathManager> treePathManagers;
		public List<PathManager> airPathManagers;
		public List<PathManager> waterPathManagers;
		public List<PathManager> underPathManagers;

		/// <summary>
		/// Set true only at the end of Awake; an unhandled pathType throws first and leaves it
		/// false.
		/// </summary>
		public bool isInitialized;
		
		private void Awake()
		{
			isInitialized = false;

			landPathManagers = new List<PathManager>();
			treePathManagers = new List<PathManager>();
			airPathManagers = new List<PathManager>();
			waterPathManagers = new List<PathManager>();
			underPathManagers = new List<PathManager>();
			
			// Only direct children are scanned; a child missing either component is logged and
			// skipped.
			foreach (Transform child in transform)
			{
				var pathManager = child.GetComponent<PathManager>();
				var pathData = child.GetComponent<PathData>();

				if (pathManager == null || pathData == null)
				{
					Debug.LogError($"PathManager or PathData not found in {child.name}");
					continue;
				}

				switch (pathData.pathType)
				{
					case CreatureType.陆行:
						landPathManagers.Add(pathManager);
						break;
					case CreatureType.树栖:
						treePathManagers.Add(pathManager);
						break;
					case CreatureType.飞行:
						airPathManagers.Add(pathManager);
						break;
					case CreatureType.游动:
						waterPathManagers.Add(pathManager);
						break;
					case CreatureType.底栖:
						underPathManagers.Add(pathManager);
						break;
					default:
						throw new ArgumentOutOfRangeException();
				}
			}

			isInitialized = true;
		}

		// 加权随机选择路径
		public PathManager GetRandomPath(CreatureType creatureType)
		{
			List<PathManager> selectedPathManagers = creatureType switch
			{
				CreatureType.陆行 => landPathManagers,
				CreatureType.树栖 => treePathManagers,
				CreatureType.飞行 => airPathManagers,
				CreatureType.游动 => waterPathManagers,
				CreatureType.底栖 => underPathManagers,
				_ => throw new ArgumentOutOfRangeException()
			};
			
			return GetWeightedRandomPath(selectedPathManagers);
		}

		private PathManager GetWeightedRandomPath(List<PathManager> pathManagers)
		{
			if (pathManagers == null || pathManagers.Count == 0)
			{
				Debug.LogError("PathManagers is null or empty");
				return null;
			}

			float totalWeight = CalculateTotalWeight(pathManagers);
			// Unity's float Range includes both ends; with weights 1 and 3 the draw lies in 0 to
			// 4.
			float randomValue = UnityEngine.Random.Range(0, totalWeight);
			
			return SelectPathByWeight(pathManagers, randomValue);
		}
		
		private float CalculateTotalWeight(List<PathManager> pathManagers)
		{
			float totalWeight = 0;
			
			foreach (var pathManager in pathManagers)
			{
				var pathData = pathManager.GetComponent<PathData>();
				
				if (pathData == null)
				{
					Debug.LogError($"PathData not found in {pathManager.name}");
					continue;
				}
				
				totalWeight += pathData.pathWeight;
			}
			
			return totalWeight;
		}
		
		private PathManager SelectPathByWeight(List<PathManager> pathManagers, float randomValue)
		{
			float cumulativeWeight = 0;

			foreach (var pathManager in pathManagers)
			{
				var pathData = pathManager.GetComponent<PathData>();
				
				if (pathData == null)
				{
					Debug.LogError($"PathData not found in {pathManager.name}");
					continue;
				}

				cumulativeWeight += pathData.pathWeight;
				
				// With weights 1 and 3, a draw of 0.5 picks the first path and 2.7 the second.
				// Entries without PathData count in neither the sum nor this walk. A draw equal to
				// the total, or a zero total, finds no match and returns the last entry.
				if (randomValue < cumulativeWeight)
					return pathManager;
			}

			// 如果没有找到，则返回最后一个路径
			return pathManagers[pathManagers.Count - 1];
		}
	}
}
