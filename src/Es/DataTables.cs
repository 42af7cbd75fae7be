/*
 * Loads four spreadsheet tables once and serves them through static look-ups. Load keeps each
 * table's row list and builds an id index from it with ToDictionary. The getters read those static
 * fields, so calling Load on any instance replaces the data for every caller.
 */
using System.Collections.Generic;
using EasySpreadsheet;
namespace Es
{
	/// <summary>
	/// Every spreadsheet table, loaded once by Load and then read through the static look-ups.
	/// A missing id gives null; a table not loaded yet is empty.
	/// </summary>
	public sealed class DataTables
	{
		private static List<Idles> _IdlesList = new List<Idles>();
		private static Dictionary<int, Idles> _Idles = new Dictionary<int, Idles>();
		private static List<Hero> _HeroList = new List<Hero>();
		private static Dictionary<int, Hero> _Hero = new Dictionary<int, Hero>();
		private static List<Item> _ItemList = new List<Item>();
		private static Dictionary<int, Item> _Item = new Dictionary<int, Item>();
		private static List<Quest> _QuestList = new List<Quest>();
		private static Dictionary<int, Quest> _Quest = new Dictionary<int, Quest>();

		/// <summary>
		/// Tables load in this order. If a load throws partway, the earlier tables are already
		/// replaced and the later ones keep their old data.
		/// </summary>
		public void Load(EsDataLoader loader)
		{
			_IdlesList = loader.LoadTable<Idles>();
			_Idles = ToDictionary(_IdlesList, x => x.Id);
			_HeroList = loader.LoadTable<Hero>();
			_Hero = ToDictionary(_HeroList, x => x.Id);
			_ItemList = loader.LoadTable<Item>();
			_Item = ToDictionary(_ItemList, x => x.Id);
			_QuestList = loader.LoadTable<Quest>();
			_Quest = ToDictionary(_QuestList, x => x.Id);
		}

		/// <summary>
		/// The first row of a key wins.
		/// </summary>
		private static Dictionary<int, T> ToDictionary<T>(List<T> list, System.Func<T, int> key)
		{
			var dict = new Dictionary<int, T>();
			foreach (var row in list)
			{
				// A repeated key keeps the first row: with ids 5, 7, 5 the index holds the first
				// row with id 5, while the list still has all three rows.
				if (!dict.ContainsKey(key(row))) dict.Add(key(row), row);
			}
			return dict;
		}

		public static Idles GetIdles(int id)
		{
			return _Idles.TryGetValue(id, out var row) ? row : null;
		}

		public static List<Idles> GetIdlesList()
		{
			// Returns the stored list itself, so edits to it do not reach the id index, which is
			// built only in Load.
			return _IdlesList;
		}

		public static Hero GetHero(int id)
		{
			return _Hero.TryGetValue(id, out var row) ? row : null;
		}

		public static List<Hero> GetHeroList()
		{
			return _HeroList;
		}

		public static Item GetItem(int id)
		{
			return _Item.TryGetValue(id, out var row) ? row : null;
		}

		public static Quest GetQuest(int id)
		{
			return _Quest.TryGetValue(id, out var row) ? row : null;
		}

		public static List<Quest> GetQuestList()
		{
			return _QuestList;
		}
	}
}
