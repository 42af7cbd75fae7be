/*
 * Holds one quest row of spreadsheet data: Unity serializes the private fields, read-only
 * properties expose them, and _Id is marked as the row key.
 */
using System.Collections.Generic;
using EasySpreadsheet;
using UnityEngine;
namespace Es
{
	[System.Serializable]
	public sealed class Quest : EsRowData
	{
		[EsKeyField()]
		[SerializeField] private int _Id;
		[SerializeField] private string _Name;
		[SerializeField] private string _Content;
		[SerializeField] private string _Icon;
		[SerializeField] private int _TargetNum;
		[SerializeField] private int _Quality;
		[SerializeField] private List<int> _RewardId;
		[SerializeField] private List<int> _RewardNum;
		public int Id => _Id;
		public string Name => _Name;
		public string Content => _Content;
		public string Icon => _Icon;
		public int TargetNum => _TargetNum;
		public int Quality => _Quality;
		/// <summary>
		/// Returns the stored list itself, so a caller's changes alter this row's data.
		/// </summary>
		public List<int> RewardId => _RewardId;
		public List<int> RewardNum => _RewardNum;
		protected override void OnDeserialized() { }
	}
}
