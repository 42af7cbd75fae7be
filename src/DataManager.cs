/*
 * Holds the running game's economy and collection state, and the rules that change it. Creatures
 * are not kept in a list: each query walks the children of the BoxData transforms. Buying, moving
 * and selling therefore work by instantiating, reparenting or destroying GameObjects, and income,
 * counts and groups follow at once. Money comes in through AddMoney and goes out through
 * SpentMoney after each caller's own price check. Offline time that arrives before Init is held
 * and applied once the boxes exist. The landscape offer advances both per frame and through
 * offline time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calletix;
using com.ootii.Messages;
using UnityEngine;

/// <summary>
/// 数据管理：金钱与收益、生态箱、工具等级、教程标记、商店（生物、卡包、造景）和出售。
/// The fields below are the game state a save keeps; their initializers are a new game's values.
/// Start builds the eco boxes from the scene's BoxData objects, then sets IsInitialized and sends
/// "OnDataInitDone". Income is per day of 24 real hours: GetIncomePerDay() / 86400 every second.
/// </summary>
[DefaultExecutionOrder(-50)]
public class DataManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake by the first instance; any later instance destroys its own GameObject.
    /// </summary>
    public static DataManager instance;

    /// <summary>
    /// Converts per-day income to per-second income. For example, 8640 a day earns 0.1 a second.
    /// </summary>
    private const double SecondsPerDay = 86400d;
    /// <summary>
    /// The sheet id of the guide creature. IsGuide also accepts the "Guide" tag, and
    /// ChangeGuideColor names a newly set-up guide "0003" from this value.
    /// </summary>
    private const int GuideId = 3;

    #region Boxes

    [Header("生态箱")]
    [Tooltip("场景里的生态箱，按顺序")] public List<BoxData> boxes = new List<BoxData>();
    /// <summary>
    /// Derived from boxes by filtering on isUnlocked, so direct edits are lost at the next rebuild.
    /// </summary>
    [Tooltip("已解锁的生态箱，顺序同boxes")] public List<BoxData> unlockedBoxes = new List<BoxData>();
    /// <summary>
    /// Indexes unlockedBoxes, not boxes. GetActiveBox clamps it, so a stale value still returns a
    /// box while any box is unlocked.
    /// </summary>
    [Tooltip("当前显示的生态箱，unlockedBoxes的索引")] public int activeBoxIndex;
    [Tooltip("配对箱")] public MateBoxController mateBoxController;

    /// <summary>
    /// Stays false until Init finishes. Update and OnLoadDone check it, so no income or offline
    /// time is applied before the boxes are built.
    /// </summary>
    public bool IsInitialized { get; private set; }

    #endregion

    #region Money

    [Header("金钱")]
    public double totalMoney = 200;
    /// <summary>
    /// The peak money reached. AddMoney raises it, and spending leaves it unchanged.
    /// </summary>
    public double maxTotalMoney = 200;
    /// <summary>
    /// Multiplies the summed income of all creatures in GetIncomePerDay. For example, 1.5 turns
    /// 1000 a day into 1500.
    /// </summary>
    [Tooltip("全局收益倍率")] public float incomeMultiplier = 1f;
    [Tooltip("+1小时按钮使用次数")] public int cheatCount;

    #endregion

    #region Tools, feeding, guide

    [Header("工具")]
    [Tooltip("工具等级，按ToolModel.toolIndex排列")] public List<int> toolLevels = new List<int>(new int[16]);
    public float expPerFeed = 5f;
    /// <summary>
    /// The Range attribute limits the inspector only; values assigned in code are not clamped.
    /// </summary>
    [Range(1, 8)] public int foodLevel = 1;
    public float autoFeedInterval = 0.5f;
    [Tooltip("向导进食产出")] public float guideOutput = 1f;
    public int guideFeedCount;
    public ColorType guideColor = ColorType.A;
    public int qteSolvedCount;

    #endregion

    #region Tutorial and flags

    [Header("教程与标记")]
    public int completedTutorialStepIndex = -1;
    public bool isTutorialDone;
    public bool isFirstGuideDone;
    public bool isCardHintShown;
    public bool isDemoRewardClaimed;
    public bool isLandscapeSkinChanged;
    public bool hasFirstSpecialColor;
    public int totalRaisedCount;
    public int mateBoxHatchCount;
    [Tooltip("连续白色（A/B）交配次数")] public int mateBoxWhiteCount;
    /// <summary>
    /// The white streak length at which SetMateBoxWhiteCount reports bad luck. With the default,
    /// the tenth white mating in a row triggers it.
    /// </summary>
    [SerializeField] private int mateBoxBadLuckCount = 10;
    public int sortingOrderIndex;

    #endregion

    #region Shop

    [Header("商店")]
    [Tooltip("商店已解锁的生物等级；0为新游戏")] public int unlockedShopLevel;
    [SerializeField] private int startShopLevel = 1;
    /// <summary>
    /// Only creatures whose id ends in this digit are sold. With 0, ids 120 and 130 qualify and 121
    /// does not.
    /// </summary>
    [Tooltip("商店出售的阶段（ID末位，0为卵）")] [SerializeField] private int shopStageDigit = 0;
    /// <summary>
    /// UnlockShopLevel adds ids here; buying that egg in TryBuyIdleObject removes its id.
    /// </summary>
    [Tooltip("新解锁的商店生物ID（红点）")] public List<int> newUnlockedInsectIndexList = new List<int>();
    /// <summary>
    /// TryBuyCardPack fills this list and clears it for each new pack. An entry whose creature was
    /// destroyed compares equal to null in Unity, and the RemoveAll calls below drop such entries.
    /// </summary>
    [Tooltip("卡包中待选择的生物")] public List<IdleObject> pendingCardIdleObjects = new List<IdleObject>();
    /// <summary>
    /// One weight per ColorType index for packs that draw a colour. The weights need not sum to
    /// 100; with the defaults, index 0 wins 40 times out of 100.
    /// </summary>
    [Tooltip("分类卡包的颜色权重，按ColorType排列")] [SerializeField] private List<float> cardColorWeights = new List<float> { 40f, 30f, 15f, 10f, 4f, 1f };

    [Header("造景商店")]
    public List<LandscapeObject> randomLandscapeObjects = new List<LandscapeObject>();
    /// <summary>
    /// Slot indexes that keep their piece through a full reroll. BuyLandscapeSlot and a shrinking
    /// slot count remove entries.
    /// </summary>
    public List<int> lockedLandscapeIndexes = new List<int>();
    public bool isLandscapeRefreshed;
    /// <summary>
    /// Selects the automatic refresh interval. Values outside the list clamp to its first or last
    /// entry.
    /// </summary>
    public int landscapeRefreshLevel;
    /// <summary>
    /// The number of offer slots. After a change, the next UpdateLandscapeRefresh adds or trims
    /// slots without rerolling the existing ones.
    /// </summary>
    public int landscapeRefreshItemCount = 3;
    [Tooltip("距离自动刷新的秒数")] public float landscapeRefreshTimer;
    /// <summary>
    /// The exponent of the bought-refresh price; the automatic refresh resets it to 0.
    /// </summary>
    [Tooltip("本轮已购买刷新次数")] public int landscapeRefreshBoughtCount;
    /// <summary>
    /// With the defaults, refresh level 2 refreshes every 900 seconds.
    /// </summary>
    [Tooltip("自动刷新间隔（秒），按landscapeRefreshLevel排列")] [SerializeField] private List<float> landscapeRefreshIntervals = new List<float> { 1800f, 1200f, 900f, 600f, 300f };
    [SerializeField] private double landscapeRefreshCost = 50d;
    /// <summary>
    /// The growth factor per bought refresh. With the defaults, successive refreshes cost 50, 100,
    /// then 200.
    /// </summary>
    [SerializeField] private float landscapeRefreshCostGrowth = 2f;

    #endregion

    #region Storehouse

    /// <summary>
    /// Replaced as a whole by RefreshIdleObjectGroups.
    /// </summary>
    public List<IdleObjectGroup> idleObjectGroups = new List<IdleObjectGroup>();

    #endregion

    #region Achievements

    [Header("成就")]
    [SerializeField] private float achievementCheckInterval = 10f;
    /// <summary>
    /// The offline span that counts as long: one day with the default.
    /// </summary>
    [SerializeField] private long longOfflineSeconds = 24 * 3600L;
    private float _achievementTimer;

    #endregion

    /// <summary>
    /// Offline seconds received before Init. They are summed, so several early messages all count.
    /// </summary>
    private long _pendingOfflineSeconds;

    #region Unity Message Handler

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    private void OnEnable()
    {
        // Registered in OnEnable, which Unity runs before Start's Init, so an early OnLoadDone is
        // caught and deferred.
        MessageDispatcher.AddListener("OnLoadDone", OnLoadDone, true);
        MessageDispatcher.AddListener("OnIdleArchiveUnlocked", OnIdleArchiveUnlocked, true);
    }

    private void OnDisable()
    {
        MessageDispatcher.RemoveListener("OnLoadDone", OnLoadDone, true);
        MessageDispatcher.RemoveListener("OnIdleArchiveUnlocked", OnIdleArchiveUnlocked, true);
    }

    private void Start()
    {
        Init();
    }

    private void Update()
    {
        if (!IsInitialized) return;

        // 在线收益：每日收益按秒平分
        AddMoney(GetIncomePerDay() * Time.deltaTime / SecondsPerDay);
        // Uses the same countdown as the offline catch-up, so the offer timing advances in real
        // time whether or not the game is running.
        UpdateLandscapeRefresh(Time.deltaTime);

        _achievementTimer += Time.deltaTime;
        // Frame time accumulates until it reaches the interval. The timer then resets to zero,
        // dropping any fraction left over.
        if (_achievementTimer >= achievementCheckInterval)
        {
            _achievementTimer = 0f;
            CheckAchievements();
        }
    }

    #endregion

    #region Init and boxes

    /// <summary>
    /// Builds the boxes from the current state (a new game's defaults or what a save has set),
    /// then announces it. The first box is always unlocked.
    /// </summary>
    private void Init()
    {
        // The first box is unlocked only when no box is, so a save that unlocked other boxes keeps
        // its state.
        if (boxes.Count > 0 && !boxes.Any(x => x.isUnlocked)) boxes[0].isUnlocked = true;
        // IsInitialized is still false here, so the active box is kept by clamping its index
        // rather than by looking it up.
        RebuildUnlockedBoxes();

        // A loaded amount above the recorded peak raises the peak.
        maxTotalMoney = Math.Max(maxTotalMoney, totalMoney);
        if (unlockedShopLevel < startShopLevel) UnlockShopLevel(startShopLevel);
        // An empty offer or an expired timer gets a fresh interval and a full roll.
        if (randomLandscapeObjects.Count == 0 || landscapeRefreshTimer <= 0f)
        {
            landscapeRefreshTimer = GetLandscapeRefreshInterval();
            RollLandscapeSlots(true);
        }

        // Set before the message is sent, so listeners that call back into this class find it
        // ready.
        IsInitialized = true;
        Debug.Log($"[DataManager] Init done: {unlockedBoxes.Count}/{boxes.Count} boxes, money {totalMoney}");
        MessageDispatcher.SendMessage("OnDataInitDone", 0f);

        // Offline time that arrived early is applied only after the boxes exist, so income and
        // growth see the creatures.
        if (_pendingOfflineSeconds > 0)
        {
            AddOfflineTime(_pendingOfflineSeconds);
            _pendingOfflineSeconds = 0;
        }
    }

    /// <summary>
    /// The shown box stays shown when a box before it gets unlocked.
    /// </summary>
    private void RebuildUnlockedBoxes()
    {
        // Before Init no active box is worth keeping, so none is looked up.
        var activeBox = IsInitialized ? GetActiveBox() : null;
        unlockedBoxes = boxes.Where(x => x != null && x.isUnlocked).ToList();
        // Example: the shown box is unlockedBoxes[1], which is boxes[2]. Unlocking boxes[1] moves
        // it to unlockedBoxes[2], and the index follows it to 2.
        int index = activeBox != null ? unlockedBoxes.IndexOf(activeBox) : -1;
        // If the shown box is not found, the old index is clamped into range. With no unlocked
        // boxes, the index becomes 0.
        activeBoxIndex = index >= 0 ? index : Mathf.Clamp(activeBoxIndex, 0, Mathf.Max(0, unlockedBoxes.Count - 1));
    }

    /// <summary>
    /// Rebuilds unlockedBoxes from BoxData.isUnlocked (e.g. after a load) and tells the HUD.
    /// </summary>
    public void RefreshUnlockedBoxes()
    {
        RebuildUnlockedBoxes();
        MessageDispatcher.SendMessage("OnBoxChanged", 0f);
    }

    public BoxData GetActiveBox()
    {
        if (unlockedBoxes.Count == 0) return null;
        // Clamped, so an out-of-range activeBoxIndex yields the nearest unlocked box.
        return unlockedBoxes[Mathf.Clamp(activeBoxIndex, 0, unlockedBoxes.Count - 1)];
    }

    /// <param name="index">unlockedBoxes的索引</param>
    public void ChangeActiveBox(int index)
    {
        // Not range-checked here; GetActiveBox clamps the value when it is read.
        activeBoxIndex = index;
        MessageDispatcher.SendMessage("OnBoxChanged", 0f);
    }

    /// <param name="boxIndex">boxes的索引</param>
    public void UnlockEcoBox(int boxIndex)
    {
        // Indexes the full boxes list; an out-of-range index throws.
        boxes[boxIndex].isUnlocked = true;
        RefreshUnlockedBoxes();
    }

    /// <param name="ecoBoxIndex">boxes的索引</param>
    public void AddEcoBoxCapacity(int ecoBoxIndex, int capacity)
    {
        boxes[ecoBoxIndex].IncreaseCapacity(capacity);
    }

    /// <summary>
    /// Creatures directly under the boxes (the guide too); pass unlockedBoxes or boxes.
    /// </summary>
    private static IEnumerable<IdleObject> GetIdleObjectsIn(IEnumerable<BoxData> boxList)
    {
        // Lazily evaluated, and only direct children are found; a null box is skipped. Callers
        // that reparent or destroy creatures while iterating take a copy first with ToList.
        foreach (var box in boxList)
        {
            if (box == null) continue;
            foreach (Transform child in box.transform)
            {
                var idle = child.GetComponent<IdleObject>();
                if (idle != null) yield return idle;
            }
        }
    }

    private static bool IsGuide(IdleObject idle)
    {
        // Either the tag or the id marks the guide, so a guide whose id is not yet 3 still matches
        // by its tag.
        return idle.CompareTag("Guide") || idle.id == GuideId;
    }

    #endregion

    #region Money and income

    public double GetTotalMoney()
    {
        return totalMoney;
    }

    public void AddMoney(double amount)
    {
        totalMoney += amount;
        // Raises the peak on any gain, including online income and sales.
        if (totalMoney > maxTotalMoney) maxTotalMoney = totalMoney;
    }

    /// <summary>
    /// No affordability check: callers compare with GetTotalMoney first.
    /// </summary>
    public void SpentMoney(double amount)
    {
        totalMoney -= amount;
    }

    /// <summary>
    /// Only creatures in unlocked eco boxes earn; those in mate boxes do not.
    /// </summary>
    public double GetIncomePerDay()
    {
        double sum = 0d;
        // Each creature adds its income times its own multiplier, and the sum is scaled by the
        // global multiplier. For example, creatures earning 100 at ×1 and 50 at ×2 give 200; at a
        // global 1.5 that is 300 a day.
        foreach (var idle in GetIdleObjectsIn(unlockedBoxes))
        {
            sum += idle.income * idle.incomeMultiplier;
        }
        return sum * incomeMultiplier;
    }

    public void AddCheatCount()
    {
        cheatCount++;
    }

    /// <summary>
    /// "OnLoadDone" carries the offline seconds (a long); the +1 hour button sends 3600.
    /// </summary>
    private void OnLoadDone(IMessage message)
    {
        // Null data counts as zero, and Convert accepts an int as well as a long payload.
        long seconds = message.Data == null ? 0L : Convert.ToInt64(message.Data);
        // Zero or negative spans are ignored.
        if (seconds <= 0) return;
        if (!IsInitialized)
        {
            // Added rather than overwritten, so every early message counts.
            _pendingOfflineSeconds += seconds;
            return;
        }
        AddOfflineTime(seconds);
    }

    private void AddOfflineTime(long seconds)
    {
        // 先按离线前的生物结算收益，再让生物成长
        double income = GetIncomePerDay() * seconds / SecondsPerDay;
        // For example, 3000 a day over 3600 offline seconds adds 125.
        AddMoney(income);

        // Growth covers every box, locked ones included, whereas income counts only unlocked
        // boxes. ToList takes a snapshot, so changes to the boxes' children during the loop do not
        // disturb it.
        foreach (var idle in GetIdleObjectsIn(boxes).ToList())
        {
            idle.AddOfflineExp(seconds);
        }
        // Creatures in the mate boxes grow through their controller.
        mateBoxController.AddOfflineExp(seconds);

        // The whole offline span goes into one countdown step. The timer is then reset to a full
        // interval, so a long absence causes at most one full roll.
        UpdateLandscapeRefresh(seconds);
        // With the default, any absence of 86400 seconds or more counts.
        if (seconds >= longOfflineSeconds) SteamAchievements.Instance.CheckLongOffline();
        Debug.Log($"[DataManager] Offline {seconds}s: income {income}");
    }

    #endregion

    #region Tools, feeding, guide

    public float GetExpPerFeed()
    {
        return expPerFeed;
    }

    public IdleObject GetGuideIdleObject()
    {
        // Returns the first guide found in any box, locked ones included, or null when there is
        // none.
        return GetIdleObjectsIn(boxes).FirstOrDefault(IsGuide);
    }

    public void ChangeGuideColor(ColorType colorType)
    {
        guideColor = colorType;
        ChangeGuideColor();
    }

    /// <summary>
    /// Applies guideColor to the guide. A guide just spawned from its prefab gets its data from
    /// sheet row 3 first.
    /// </summary>
    public void ChangeGuideColor()
    {
        var guide = GetGuideIdleObject();
        if (guide == null) return;

        // A guide whose id is not 3, or which has no icons, is set up from the sheet before it is
        // coloured.
        if (guide.id != GuideId || guide.icons == null || guide.icons.Count == 0)
        {
            // It is named "0003" and given empty lists where they are null. InitID then runs, and
            // InitSheetData runs only if there are still no icons.
            guide.name = GuideId.ToString("D4");
            guide.icons = guide.icons ?? new List<Sprite>();
            guide.prefabs = guide.prefabs ?? new List<GameObject>();
            guide.InitID();
            if (guide.icons.Count == 0) guide.InitSheetData();
            // 向导在教程第21步之前不能出售
            guide.canSell = false;
        }
        // The colour is applied whether or not the setup above ran.
        guide.InitColorOnBorn(guideColor);
        MessageDispatcher.SendMessage("OnIdleObjectMoved", 0f);
    }

    /// <summary>
    /// Told after each mating whether the pair was colour A or B; a long white streak is bad luck.
    /// </summary>
    public void SetMateBoxWhiteCount(bool isWhite)
    {
        // Any non-white mating resets the streak to zero.
        if (!isWhite)
        {
            mateBoxWhiteCount = 0;
            return;
        }
        mateBoxWhiteCount++;
        // The achievement check runs on every white mating at or past the threshold, not only when
        // the threshold is first reached.
        if (mateBoxWhiteCount >= mateBoxBadLuckCount)
        {
            SteamAchievements.Instance.CheckMateBoxBadLuck();
        }
    }

    #endregion

    #region Selling and moving

    /// <param name="isBatch">true: no hint and no deselect per creature (SellIdleObjects shows one hint)</param>
    public bool TrySellIdleObject(IdleObject idle, bool isBatch)
    {
        if (idle == null) return false;
        // Locked creatures are refused before the mate-box check.
        if (!idle.canSell)
        {
            if (!isBatch) UIManager.instance.UIHint.ShowHint(LocHelper.GetTranslation("S_DataManager_Sell_Locked"), false);
            return false;
        }
        // A creature whose parent carries a MateBox component cannot be sold.
        if (idle.transform.parent != null && idle.transform.parent.GetComponent<MateBox>() != null)
        {
            if (!isBatch) UIManager.instance.UIHint.ShowHint(LocHelper.GetTranslation("S_DataManager_Sell_InMateBox"), false);
            return false;
        }

        // Money changes only after both checks pass.
        double money = SellIdle(idle);
        if (!isBatch)
        {
            UIManager.instance.UIHint.ShowHint(LocHelper.GetTranslation("S_DataManager_Sell_Success", NumberFormatter.NumberFormatThreeDigits(money, true, true, true)), true);
            // Clears the selection, since the sold creature is gone.
            MessageDispatcher.SendMessageData("OnIdle2DSelected", null);
        }
        return true;
    }

    public void SellIdleObjects(List<IdleObject> idles, bool isBatch)
    {
        if (idles == null) return;
        int count = 0;
        // The sale total is taken from the change in money. For example, 500 before and 740 after
        // gives 240.
        double moneyBefore = totalMoney;
        // A copy is iterated because SellIdle removes each sold creature from
        // pendingCardIdleObjects, which may be the list passed in.
        foreach (var idle in idles.ToList())
        {
            // Each sale runs silently; a single summary hint follows.
            if (TrySellIdleObject(idle, true)) count++;
        }
        double money = totalMoney - moneyBefore;
        // When nothing was sold, there is no deselect and no hint.
        if (count == 0) return;
        MessageDispatcher.SendMessageData("OnIdle2DSelected", null);
        // Here isBatch suppresses only the summary hint; the deselect message is still sent.
        if (!isBatch) UIManager.instance.UIHint.ShowHint(LocHelper.GetTranslation("S_DataManager_SellIdleObjects_Success", count, NumberFormatter.NumberFormatThreeDigits(money, true, true, true)), true);
    }

    /// <summary>
    /// Pays price * sellPriceRate, then takes the creature out of its box at once (counts and
    /// income drop this frame) into DataManager's own object, so it keeps a parent until it is destroyed.
    /// </summary>
    private double SellIdle(IdleObject idle)
    {
        // For example, a price of 200 at a sell rate of 0.5 pays 100.
        double money = idle.price * RM.instance.sellPriceRate;
        AddMoney(money);
        if (IsGuide(idle))
        {
            SteamAchievements.Instance.SellGuide();
            toolLevels[8] = 0; // the guide tool can be bought again; the output and colour tools keep their levels
        }

        pendingCardIdleObjects.Remove(idle);
        // Destroy takes effect at the end of the frame. Reparenting first means the creature stops
        // counting for income and capacity in this frame.
        idle.transform.SetParent(transform);
        Destroy(idle.gameObject);
        MessageDispatcher.SendMessage("OnIdleObjectDestroy", 0f);
        return money;
    }

    /// <param name="boxIndex">unlockedBoxes的索引</param>
    public (bool success, string hintMsg) MoveIdleObjectToBox(IdleObject idle, int boxIndex)
    {
        if (idle == null || boxIndex < 0 || boxIndex >= unlockedBoxes.Count)
        {
            return (false, LocHelper.GetTranslation("S_DataManager_MoveIdleObjectToBox_Fail1"));
        }
        var box = unlockedBoxes[boxIndex];
        // A creature already in that box reports success without sending any messages.
        if (idle.transform.parent == box.transform)
        {
            return (true, LocHelper.GetTranslation("S_DataManager_MoveIdleObjectToBox_Success", LocHelper.GetTranslation(box.boxName)));
        }
        // The guide may enter a full box.
        if (box.IsFull() && !IsGuide(idle))
        {
            return (false, LocHelper.GetTranslation("S_DataManager_MoveIdleObjectToBox_Fail1"));
        }

        idle.transform.SetParent(box.transform);
        MessageDispatcher.SendMessage("OnIdleObjectMoved", 0f);
        MessageDispatcher.SendMessageData("OnIdle2DSelected", null);
        return (true, LocHelper.GetTranslation("S_DataManager_MoveIdleObjectToBox_Success", LocHelper.GetTranslation(box.boxName)));
    }

    /// <summary>
    /// One group per id, colour and mutation. Inside a group, locked and bigger ones come first,
    /// so "sell repeats" keeps the best one.
    /// </summary>
    /// <param name="boxIndex">unlockedBoxes的索引，-1为全部</param>
    public void RefreshIdleObjectGroups(int boxIndex, bool isAscending, bool isColorAscending, bool isSortIdFirst)
    {
        // Any negative index means all unlocked boxes. An index past the end yields an empty
        // source and so no groups.
        IEnumerable<BoxData> source = boxIndex < 0
            ? unlockedBoxes
            : unlockedBoxes.Skip(boxIndex).Take(1);

        // The guide is left out. The key includes mutation, so a mutated creature and a plain one
        // of the same id and colour form separate groups.
        var groups = GetIdleObjectsIn(source)
            .Where(x => !IsGuide(x))
            .GroupBy(x => (x.id, x.colorType, x.isMutated))
            .ToList();

        Func<IGrouping<(int id, ColorType colorType, bool isMutated), IdleObject>, int> byId = g => g.Key.id;
        Func<IGrouping<(int id, ColorType colorType, bool isMutated), IdleObject>, int> byColor = g => (int)g.Key.colorType;
        // The primary key is id or colour, chosen by the flag, and the other is the secondary key.
        // A descending secondary key is made by negating it: colours 1 and 3 become -1 and -3,
        // which puts 3 first.
        var ordered = isSortIdFirst
            ? (isAscending ? groups.OrderBy(byId) : groups.OrderByDescending(byId))
                .ThenBy(g => isColorAscending ? byColor(g) : -byColor(g))
            : (isColorAscending ? groups.OrderBy(byColor) : groups.OrderByDescending(byColor))
                .ThenBy(g => isAscending ? byId(g) : -byId(g));

        // On ties, plain groups come before mutated ones, since false sorts before true. Within a
        // group, OrderBy(canSell) puts locked creatures first, then larger sizes come before
        // smaller ones.
        idleObjectGroups = ordered
            .ThenBy(g => g.Key.isMutated)
            .Select(g => new IdleObjectGroup { idleObjects = g.OrderBy(x => x.canSell).ThenByDescending(x => x.size).ToList() })
            .ToList();
    }

    #endregion

    #region Shop: creatures

    /// <summary>
    /// Egg templates (shopStageDigit) of every species up to unlockedShopLevel.
    /// </summary>
    public List<IdleObject> GetShopIdleObjects()
    {
        // Three conditions apply: the id ends in the stage digit, the creature has an adult, and
        // its level is within the unlocked level. At unlocked level 2, eggs of level 2 and below
        // qualify.
        return IdleDatabase.instance.idleObjects
            .Where(x => x != null && x.id % 10 == shopStageDigit && x.adultIdleID != 0 && x.level <= unlockedShopLevel)
            .ToList();
    }

    /// <summary>
    /// The shop offers every level up to <paramref name="level"/>; the eggs that just became
    /// buyable get the red dot.
    /// </summary>
    private void UnlockShopLevel(int level)
    {
        // A lower or equal level is ignored.
        if (level <= unlockedShopLevel) return;
        int oldLevel = unlockedShopLevel;
        unlockedShopLevel = level;
        // Only eggs above the old level get the mark. Raising from 1 to 2 marks level-2 eggs only,
        // and an id already in the list is not added twice.
        foreach (var idle in GetShopIdleObjects().Where(x => x.level > oldLevel))
        {
            if (!newUnlockedInsectIndexList.Contains(idle.id)) newUnlockedInsectIndexList.Add(idle.id);
        }
    }

    /// <summary>
    /// First raise of an adult colour: raising a level-L species opens level L+1 in the shop.
    /// </summary>
    private void OnIdleArchiveUnlocked(IMessage message)
    {
        // The guide's archive entry does not unlock a shop level.
        if (message.Data is IdleObject idle && idle.id != GuideId)
        {
            // A level that is already open is ignored by UnlockShopLevel.
            UnlockShopLevel(idle.level + 1);
        }
    }

    public (bool success, string hintMsg) TryBuyIdleObject(IdleObject shopIdle)
    {
        var box = GetActiveBox();
        // Checks run in order: template and box, then space, then money. Nothing is spent unless
        // all of them pass.
        if (shopIdle == null || box == null) return (false, LocHelper.GetTranslation("S_DataManager_BoxFull"));
        if (box.IsFull()) return (false, LocHelper.GetTranslation("S_DataManager_BoxFull"));
        if (GetTotalMoney() < shopIdle.price) return (false, LocHelper.GetTranslation("S_DataManager_NotEnoughMoney"));

        SpentMoney(shopIdle.price);
        // A shop creature is colour A or B with even odds and is never mutated.
        var color = UnityEngine.Random.value < 0.5f ? ColorType.A : ColorType.B;
        var idle = BornIdleObject(shopIdle, box, color, false);
        // Buying an egg clears its red dot.
        newUnlockedInsectIndexList.Remove(shopIdle.id);
        MessageDispatcher.SendMessage("OnIdleObjectMoved", 0f);
        return (true, LocHelper.GetTranslation("S_DataManager_TryBuyIdleObject_Success", idle.GetBioName()));
    }

    /// <summary>
    /// A copy of the template, born into the box. Mutation is set before InitColorOnBorn so the
    /// archive records it (a nymph rolls its own).
    /// </summary>
    private IdleObject BornIdleObject(IdleObject template, BoxData box, ColorType color, bool isMutated)
    {
        // Instantiated under the box, so the creature counts there at once. It is named with its
        // four-digit id, so id 120 gives "0120".
        var go = Instantiate(template.gameObject, box.transform);
        go.name = template.id.ToString("D4");
        var idle = go.GetComponent<IdleObject>();
        idle.isMutated = isMutated;
        // A born creature is sellable and starts with zero experience, whatever the template
        // holds.
        idle.canSell = true;
        idle.exp = 0f;
        idle.InitColorOnBorn(color);
        return idle;
    }

    #endregion

    #region Shop: card packs

    /// <summary>
    /// Pays and puts RM.cardInsectCount adults of the pack into the active box; they wait in
    /// pendingCardIdleObjects until kept or sold.
    /// </summary>
    public (bool success, string hintMsg) TryBuyCardPack(UIShopCard.CardType cardType, double price)
    {
        var box = GetActiveBox();
        // Space is checked first, then candidates, then money. Nothing is spent unless all of them
        // pass.
        if (box == null || box.IsFullByCard()) return (false, LocHelper.GetTranslation("S_DataManager_CardBoxFull"));
        var candidates = GetCardCandidates(cardType);
        if (candidates.Count == 0) return (false, LocHelper.GetTranslation("S_DataManager_CardBoxFull"));
        if (GetTotalMoney() < price) return (false, LocHelper.GetTranslation("S_DataManager_NotEnoughMoney"));

        SpentMoney(price);
        // Creatures left pending from the previous pack lose only their pending entry and stay in
        // their box.
        pendingCardIdleObjects.Clear();
        for (int i = 0; i < RM.instance.cardInsectCount; i++)
        {
            // Each draw is independent and weighted by cardRate, so one pack can contain the same
            // species more than once.
            var template = PickWeighted(candidates, x => x.cardRate);
            // Each creature rolls for mutation separately. A rate of 0.05 gives each one a 5%
            // chance.
            bool isMutated = UnityEngine.Random.value < RM.instance.mutationRate;
            // The colour is also drawn per creature; Gold gives colour F every time.
            var idle = BornIdleObject(template, box, GetCardColor(cardType), isMutated);
            if (isMutated) SteamAchievements.Instance.CheckMutation();
            pendingCardIdleObjects.Add(idle);
        }
        MessageDispatcher.SendMessage("OnIdleObjectMoved", 0f);
        return (true, LocHelper.GetTranslation("S_DataManager_TryBuyCardPack_Success"));
    }

    private List<IdleObject> GetCardCandidates(UIShopCard.CardType cardType)
    {
        var adults = IdleDatabase.instance.GetAdultIdleObjects();
        switch (cardType)
        {
            case UIShopCard.CardType.Gold:
            case UIShopCard.CardType.Purple:
                // Gold and Purple exclude single-colour species. Green, and any value not listed,
                // take all adults.
                return adults.Where(x => !x.isSingleColor).ToList();
            case UIShopCard.CardType.Ground:
                return adults.Where(x => x.creatureType == CreatureType.陆行).ToList();
            case UIShopCard.CardType.Water:
                return adults.Where(x => x.creatureType == CreatureType.游动 || x.creatureType == CreatureType.底栖).ToList();
            case UIShopCard.CardType.Air:
                return adults.Where(x => x.creatureType == CreatureType.飞行 || x.creatureType == CreatureType.树栖).ToList();
            default:
                return adults;
        }
    }

    private ColorType GetCardColor(UIShopCard.CardType cardType)
    {
        switch (cardType)
        {
            case UIShopCard.CardType.Gold:
                return ColorType.F;
            case UIShopCard.CardType.Purple:
                // The integer Random.Range excludes its maximum, so the +1 makes C, D and E
                // equally likely.
                return (ColorType)UnityEngine.Random.Range((int)ColorType.C, (int)ColorType.E + 1);
            case UIShopCard.CardType.Green:
                return UnityEngine.Random.value < 0.5f ? ColorType.A : ColorType.B;
            default:
                var colors = Enumerable.Range(0, cardColorWeights.Count).ToList();
                // Draws a colour index weighted by cardColorWeights; the indexes follow ColorType
                // order.
                return (ColorType)PickWeighted(colors, x => cardColorWeights[x]);
        }
    }

    private static T PickWeighted<T>(List<T> items, Func<T, float> weight)
    {
        // Negative weights count as zero. The list must not be empty: TryBuyCardPack checks that
        // it has candidates before drawing.
        float total = items.Sum(x => Mathf.Max(0f, weight(x)));
        // When every weight is zero, the draw falls back to a uniform pick.
        if (total <= 0f) return items[UnityEngine.Random.Range(0, items.Count)];
        // Example with weights 40, 30, 30 and a roll of 55: subtracting 40 leaves 15, and
        // subtracting 30 goes below zero, so the second item is picked.
        float roll = UnityEngine.Random.value * total;
        foreach (var item in items)
        {
            roll -= Mathf.Max(0f, weight(item));
            if (roll <= 0f) return item;
        }
        // Catches a roll left just above zero by float rounding.
        return items[items.Count - 1];
    }

    public bool IsPendingCardIdleObjectMutated()
    {
        // Destroyed entries are pruned before the check.
        pendingCardIdleObjects.RemoveAll(x => x == null);
        return pendingCardIdleObjects.Any(x => x.isMutated);
    }

    /// <summary>
    /// Keeps the mutated ones: they leave the pending list and stay in the box.
    /// </summary>
    public void RemoveMutatedPendingCardIdleObjects()
    {
        // Only the pending reference goes; the kept creatures stay parented to their box.
        pendingCardIdleObjects.RemoveAll(x => x == null || x.isMutated);
    }

    public void RemovePendingCardIdleObject(IdleObject idle)
    {
        pendingCardIdleObjects.Remove(idle);
    }

    public bool IsPendingCardIdleObjectNull()
    {
        pendingCardIdleObjects.RemoveAll(x => x == null);
        return pendingCardIdleObjects.Count == 0;
    }

    public void SellAllPendingCardIdleObjects()
    {
        // Copied and cleared before selling, so the list ends up empty. The non-batch call shows a
        // single summary hint.
        var idles = pendingCardIdleObjects.Where(x => x != null).ToList();
        pendingCardIdleObjects.Clear();
        SellIdleObjects(idles, false);
    }

    #endregion

    #region Shop: landscape offer

    private float GetLandscapeRefreshInterval()
    {
        // An empty list falls back to 1800 seconds.
        if (landscapeRefreshIntervals.Count == 0) return 1800f;
        return landscapeRefreshIntervals[Mathf.Clamp(landscapeRefreshLevel, 0, landscapeRefreshIntervals.Count - 1)];
    }

    public int GetLandscapeRefreshTimeLeft()
    {
        // Rounded up and never below zero, so 12.2 seconds shows as 13.
        return Mathf.Max(0, Mathf.CeilToInt(landscapeRefreshTimer));
    }

    /// <summary>
    /// Each bought refresh costs more until the next automatic one.
    /// </summary>
    public double GetLandscapeRefreshCost()
    {
        // For example, the third bought refresh costs 50 × 2² = 200.
        return landscapeRefreshCost * Math.Pow(landscapeRefreshCostGrowth, landscapeRefreshBoughtCount);
    }

    /// <summary>
    /// Counts the automatic refresh down; a tool that adds slots fills them at once.
    /// </summary>
    private void UpdateLandscapeRefresh(float deltaTime)
    {
        // deltaTime can be a frame's time or a whole offline span.
        landscapeRefreshTimer -= deltaTime;
        if (landscapeRefreshTimer <= 0f)
        {
            landscapeRefreshTimer = GetLandscapeRefreshInterval();
            // An automatic refresh resets the bought-refresh price.
            landscapeRefreshBoughtCount = 0;
            RollLandscapeSlots(true);
        }
        else if (randomLandscapeObjects.Count != landscapeRefreshItemCount)
        {
            // When the slot count has changed, slots are only added or trimmed; existing pieces
            // stay.
            RollLandscapeSlots(false);
        }
    }

    /// <summary>
    /// rerollAll: every unlocked slot gets a new piece; otherwise only slots added since the last
    /// roll. Pieces are not repeated within one offer while the catalogue has others.
    /// </summary>
    private void RollLandscapeSlots(bool rerollAll)
    {
        int count = Mathf.Max(0, landscapeRefreshItemCount);
        int oldCount = randomLandscapeObjects.Count;
        while (randomLandscapeObjects.Count < count) randomLandscapeObjects.Add(null);
        // Extra slots are trimmed from the end, and locks on removed slots are dropped.
        if (randomLandscapeObjects.Count > count) randomLandscapeObjects.RemoveRange(count, randomLandscapeObjects.Count - count);
        lockedLandscapeIndexes.RemoveAll(x => x >= count);

        // Two passes over the same slots. The first clears every slot to be redrawn, so
        // DrawLandscapeObject's repeat check ignores the outgoing pieces. The second fills them,
        // avoiding pieces still shown, including those drawn earlier in this pass. Locked slots
        // are skipped, and without rerollAll only new slots are touched.
        for (int i = 0; i < count; i++)
        {
            bool isNewSlot = i >= oldCount;
            if (!isNewSlot && (!rerollAll || CheckLockedLandscapeIndex(i))) continue;
            randomLandscapeObjects[i] = null;
        }
        for (int i = 0; i < count; i++)
        {
            bool isNewSlot = i >= oldCount;
            if (!isNewSlot && (!rerollAll || CheckLockedLandscapeIndex(i))) continue;
            // Bought slots hold null and are unlocked, so a full roll refills them too.
            randomLandscapeObjects[i] = DrawLandscapeObject();
        }

        // This class only ever sets the flag to true.
        isLandscapeRefreshed = true;
        MessageDispatcher.SendMessage("OnLandscapeRefreshed", 0f);
    }

    private LandscapeObject DrawLandscapeObject()
    {
        var pool = LandscapeDatabase.instance.GetShopLandscapeObjects();
        // Pieces already in the offer are excluded. If every piece is shown, the whole pool is
        // used, so repeats appear only then; an empty database gives null.
        var fresh = pool.Where(x => !randomLandscapeObjects.Contains(x)).ToList();
        if (fresh.Count > 0) pool = fresh;
        return pool.Count == 0 ? null : pool[UnityEngine.Random.Range(0, pool.Count)];
    }

    public bool TryBuyLandscapeRefresh()
    {
        double cost = GetLandscapeRefreshCost();
        if (GetTotalMoney() < cost)
        {
            UIManager.instance.UIHint.ShowHint(LocHelper.GetTranslation("S_DataManager_NotEnoughMoney"), false);
            return false;
        }
        SpentMoney(cost);
        landscapeRefreshBoughtCount++;
        // A bought refresh keeps locked slots and does not reset the automatic timer.
        RollLandscapeSlots(true);
        UIManager.instance.UIHint.ShowHint(LocHelper.GetTranslation("S_DataManager_Landscape_Refreshed"), true);
        return true;
    }

    public void CheatRefreshLandscape()
    {
        // Rerolls without charging money or counting a bought refresh.
        RollLandscapeSlots(true);
    }

    public bool CheckLockedLandscapeIndex(int slotIndex)
    {
        return lockedLandscapeIndexes.Contains(slotIndex);
    }

    public void AddLockedLandscapeIndex(int slotIndex)
    {
        // Only a slot that holds a piece can be locked. Out-of-range or empty slots are ignored,
        // and a slot is not locked twice.
        if (slotIndex < 0 || slotIndex >= randomLandscapeObjects.Count || randomLandscapeObjects[slotIndex] == null) return;
        if (!lockedLandscapeIndexes.Contains(slotIndex)) lockedLandscapeIndexes.Add(slotIndex);
    }

    public void RemoveLockedLandscapeIndex(int slotIndex)
    {
        lockedLandscapeIndexes.Remove(slotIndex);
    }

    public (bool isSuccess, string message) TryBuyLandScapeObject(LandscapeObject landscapeObject, int slotIndex)
    {
        // The slot must still hold this same piece, so a click made before a refresh or purchase
        // reports it as sold out.
        if (landscapeObject == null || slotIndex < 0 || slotIndex >= randomLandscapeObjects.Count ||
            randomLandscapeObjects[slotIndex] != landscapeObject)
        {
            return (false, LocHelper.GetTranslation("S_DataManager_Landscape_SoldOut"));
        }
        if (GetTotalMoney() < landscapeObject.basicPrice)
        {
            return (false, LocHelper.GetTranslation("S_DataManager_NotEnoughMoney"));
        }
        // Affordability is checked against basicPrice, the same price BuyLandscapeSlot charges.
        BuyLandscapeSlot(slotIndex);
        return (true, LocHelper.GetTranslation("S_DataManager_Landscape_Success", LocHelper.GetTranslation(landscapeObject.itemName)));
    }

    /// <summary>
    /// Buys the offered pieces in slot order while the money lasts.
    /// </summary>
    public (bool success, string hint) TryBuyAllLandScapeObject()
    {
        if (!randomLandscapeObjects.Any(x => x != null))
        {
            return (false, LocHelper.GetTranslation("S_DataManager_Landscape_Empty"));
        }
        int count = 0;
        for (int i = 0; i < randomLandscapeObjects.Count; i++)
        {
            var landscapeObject = randomLandscapeObjects[i];
            // Unaffordable pieces are skipped while later, cheaper ones are still bought. With 100
            // money and prices 80, 50 and 20, the first and third are bought.
            if (landscapeObject == null || GetTotalMoney() < landscapeObject.basicPrice) continue;
            BuyLandscapeSlot(i);
            count++;
        }
        return count == 0
            ? (false, LocHelper.GetTranslation("S_DataManager_NotEnoughMoney"))
            : (true, LocHelper.GetTranslation("S_DataManager_Landscape_BuyAll_Success", count));
    }

    private void BuyLandscapeSlot(int slotIndex)
    {
        var landscapeObject = randomLandscapeObjects[slotIndex];
        SpentMoney(landscapeObject.basicPrice);
        LandscapesDataController.instance.BuyLandscapeStoreData(landscapeObject.id);
        // The slot stays empty until the next full roll, and its lock is removed.
        randomLandscapeObjects[slotIndex] = null;
        RemoveLockedLandscapeIndex(slotIndex);
        SteamAchievements.Instance.BuyLandscape();
    }

    /// <summary>
    /// For a save: the offer as landscape ids, -1 for a bought slot.
    /// </summary>
    public List<int> GetRandomLandscapeIds()
    {
        // For example, [12, -1, 7] for three slots with the middle one bought.
        return randomLandscapeObjects.Select(x => x == null ? -1 : x.id).ToList();
    }

    public void SetRandomLandscapeIds(List<int> ids)
    {
        // Negative ids become empty slots. If the restored count differs from
        // landscapeRefreshItemCount, the next UpdateLandscapeRefresh adds or trims slots.
        randomLandscapeObjects = ids.Select(id => id < 0 ? null : LandscapeDatabase.instance.GetLandscapeObjectByID(id)).ToList();
        MessageDispatcher.SendMessage("OnLandscapeRefreshed", 0f);
    }

    #endregion

    #region Achievement checks

    /// <summary>
    /// Periodic checks of the running game: income, and two-sided side effects in the active box.
    /// (The side-effect count is checked by UISideEffectHolder, long sessions by PomodoroManager.)
    /// </summary>
    private void CheckAchievements()
    {
        // Passes the current daily income on each periodic check.
        SteamAchievements.Instance.CheckIncome(GetIncomePerDay());

        var box = GetActiveBox();
        if (box != null)
        {
            // Only creatures in the active box are examined.
            if (GetIdleObjectsIn(new[] { box }).Any(x => x.sideEffectConfigs != null && x.HasBothActiveSideEffect())) SteamAchievements.Instance.CheckTwoSide();
        }
    }

    #endregion
}
