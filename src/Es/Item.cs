using EasySpreadsheet;
using UnityEngine;
namespace Es
{
	/// <summary>
	/// One item row of the demo table; quests name items as rewards.
	/// </summary>
	[System.Serializable]
	public sealed class Item : EsRowData
	{
		[EsKeyField()]
		[SerializeField] private int _Id;
		[SerializeField] private string _Icon;
		public int Id => _Id;
		/// <summary>
		/// A Resources path.
		/// </summary>
		public string Icon => _Icon;
		protected override void OnDeserialized() { }
	}
}
