using EasySpreadsheet;
using UnityEngine;
namespace Es
{
	/// <summary>
	/// One hero row of the demo table.
	/// </summary>
	[System.Serializable]
	public sealed class Hero : EsRowData
	{
		[EsKeyField()]
		[SerializeField] private int _Id;
		[SerializeField] private string _Name;
		[SerializeField] private string _Icon;
		[SerializeField] private int _Quality;
		[SerializeField] private int _Star;
		public int Id => _Id;
		public string Name => _Name;
		/// <summary>
		/// A Resources path.
		/// </summary>
		public string Icon => _Icon;
		public int Quality => _Quality;
		public int Star => _Star;
		protected override void OnDeserialized() { }
	}
}
