/*
 * Holds one creature row as loaded from the spreadsheet: private serialized fields, each exposed
 * by a read-only property named like the field without its underscore. The id field carries the
 * key attribute, and its Id property is what DataTables indexes rows by. The empty OnDeserialized
 * adds no post-load step, so callers see the values exactly as loaded.
 */
using System.Collections.Generic;
using EasySpreadsheet;
using UnityEngine;
namespace Es
{
	/// <summary>
	/// One creature row: a growth stage of one species. The id's last digit is the stage (0 egg, 1 nymph,
	/// 2 pupa, 3 adult, 9 mating); the lists are per colour where the game indexes them by ColorType.
	/// </summary>
	[System.Serializable]
	public sealed class Idles : EsRowData
	{
		[EsKeyField()]
		[SerializeField] private int _Id;
		[SerializeField] private string _BioName;
		/// <summary>
		/// List properties return the stored list itself, so a caller that edits one changes the
		/// shared row that DataTables hands to every later caller.
		/// </summary>
		[SerializeField] private List<string> _ColorPrefixes;
		[SerializeField] private string _Description;
		[SerializeField] private int _Level;
		/// <summary>
		/// Price and income are doubles while the other numeric fields are floats or ints; code
		/// reading them should keep the double type to avoid losing precision.
		/// </summary>
		[SerializeField] private double _BasicPrice;
		[SerializeField] private double _BasicIncome;
		[SerializeField] private float _NextStageExp;
		[SerializeField] private bool _IsSingleColor;
		/// <summary>
		/// These type fields are stored as raw ints and nothing here maps them to named values, so
		/// any number in the sheet loads as it is.
		/// </summary>
		[SerializeField] private int _HabitatType;
		[SerializeField] private int _CreatureType;
		[SerializeField] private int _ActiveTime;
		[SerializeField] private bool _IsSingingInsect;
		[SerializeField] private bool _IsLightingInsect;
		[SerializeField] private List<bool> _IsLightingList;
		[SerializeField] private float _MateBoxScale;
		[SerializeField] private int _FearType;
		[SerializeField] private float _MinSize;
		[SerializeField] private float _MaxSize;
		[SerializeField] private List<string> _ScienceNames;
		[SerializeField] private List<string> _WikiLinks;
		[SerializeField] private List<string> _ArchiveDescriptions;
		[SerializeField] private List<string> _Recorders;
		[SerializeField] private float _CardRate;
		[SerializeField] private List<string> _PrefabPaths;
		[SerializeField] private List<string> _IconNames;
		/// <summary>
		/// familyID holds ints, unlike the string lists beside it, and its property keeps the
		/// lower-case name, so callers use familyID, not FamilyID.
		/// </summary>
		[SerializeField] private List<int> _familyID;
		[SerializeField] private bool _isAnimationRelated;
		/// <summary>
		/// Each timing setting comes as a separate min and max field, with day and night variants
		/// for the move and idle states; the row returns them unchanged and picks no value between
		/// them.
		/// </summary>
		[SerializeField] private float _minClickTime;
		[SerializeField] private float _maxClickTime;
		[SerializeField] private float _minMoveStateTime;
		[SerializeField] private float _maxMoveStateTime;
		[SerializeField] private float _minIdleStateTime;
		[SerializeField] private float _maxIdleStateTime;
		[SerializeField] private float _minMoveStateTimeNight;
		[SerializeField] private float _maxMoveStateTimeNight;
		[SerializeField] private float _minIdleStateTimeNight;
		[SerializeField] private float _maxIdleStateTimeNight;
		[SerializeField] private float _specialIdleAnimTime;
		[SerializeField] private float _specialIdleAnimTriggerRate;
		public int Id => _Id;
		public string BioName => _BioName;
		public List<string> ColorPrefixes => _ColorPrefixes;
		public string Description => _Description;
		public int Level => _Level;
		public double BasicPrice => _BasicPrice;
		public double BasicIncome => _BasicIncome;
		public float NextStageExp => _NextStageExp;
		public bool IsSingleColor => _IsSingleColor;
		public int HabitatType => _HabitatType;
		public int CreatureType => _CreatureType;
		public int ActiveTime => _ActiveTime;
		public bool IsSingingInsect => _IsSingingInsect;
		public bool IsLightingInsect => _IsLightingInsect;
		public List<bool> IsLightingList => _IsLightingList;
		public float MateBoxScale => _MateBoxScale;
		public int FearType => _FearType;
		public float MinSize => _MinSize;
		public float MaxSize => _MaxSize;
		public List<string> ScienceNames => _ScienceNames;
		public List<string> WikiLinks => _WikiLinks;
		public List<string> ArchiveDescriptions => _ArchiveDescriptions;
		public List<string> Recorders => _Recorders;
		public float CardRate => _CardRate;
		public List<string> PrefabPaths => _PrefabPaths;
		public List<string> IconNames => _IconNames;
		public List<int> familyID => _familyID;
		public bool isAnimationRelated => _isAnimationRelated;
		public float minClickTime => _minClickTime;
		public float maxClickTime => _maxClickTime;
		public float minMoveStateTime => _minMoveStateTime;
		public float maxMoveStateTime => _maxMoveStateTime;
		public float minIdleStateTime => _minIdleStateTime;
		public float maxIdleStateTime => _maxIdleStateTime;
		public float minMoveStateTimeNight => _minMoveStateTimeNight;
		public float maxMoveStateTimeNight => _maxMoveStateTimeNight;
		public float minIdleStateTimeNight => _minIdleStateTimeNight;
		public float maxIdleStateTimeNight => _maxIdleStateTimeNight;
		public float specialIdleAnimTime => _specialIdleAnimTime;
		public float specialIdleAnimTriggerRate => _specialIdleAnimTriggerRate;
		protected override void OnDeserialized() { }
	}
}
