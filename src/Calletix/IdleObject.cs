/*
 * Models one creature at one growth stage: it holds values loaded from a data table, gains
 * experience from time, feeding or offline time, and replaces itself with a clone of the next
 * stage's template object once it has enough. Setup runs as InitID, which parses id from the
 * object's name, then InitSheetData, then Init, which links next stages through IdleDatabase
 * lookups and so needs the neighbouring templates already loaded. InitColorOnBorn then fixes
 * price, icon, prefab and size for one color on a new object. While running, Start schedules name
 * retries, a once-per-second rebuild of incomeMultiplier and sideEffectText from the parent
 * BoxData, and a delayed activation. Stage, next-stage, baby and adult lookups are all worked out
 * by arithmetic on the four-digit id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using com.ootii.Messages;
using UnityEngine;

namespace Calletix
{
    /// <summary>
    /// Live objects are Instantiate clones of templates, so they start with the template's
    /// serialized field values and only change color, exp and the carried-over fields.
    /// </summary>
    public class IdleObject : MonoBehaviour
    {
        [Header("基本信息")]
        [Tooltip("生物名称")] public string bioName = "";
        [Tooltip("生物名称Key")] public string bioNameKey = "";
        [Tooltip("自定义生物名称")] public string customBioName = "";
        [Tooltip("描述")] public string description = "";
        [Tooltip("等级")] public int level = 1;
        /// <summary>
        /// Rebuilt from 1 every second by UpdateSideEffects, and reset to 1 whenever the parent has
        /// no BoxData.
        /// </summary>
        [Tooltip("收入系数")] public float incomeMultiplier = 1f;
        /// <summary>
        /// On the first tick inside a box this is replaced by a new list built from the database
        /// template's entries.
        /// </summary>
        [Tooltip("协同效果配置")] public List<SideEffectConfig> sideEffectConfigs;
        [Tooltip("协同效果文本")] public string sideEffectText;
        [Tooltip("是否生态单一")] public bool isSingleHabitat;
        [Tooltip("是否生态丰富")] public bool isRichHabitat;
        [Tooltip("是否水中世界")] public bool isAquaticWorld;
        [Tooltip("是否空中世界")] public bool isAerialWorld;
        [Tooltip("是否爬行世界")] public bool isCrawlingWorld;
        /// <summary>
        /// Once true, the side effect list is not rebuilt again, even if the object leaves a box
        /// and enters another.
        /// </summary>
        [Tooltip("协同效果是否初始化")] public bool isSideEffectInit;
        /// <summary>
        /// Indexed by (int)colorType in InitBioName and GetBioName, so it needs an entry for every
        /// color an adult can have.
        /// </summary>
        [Tooltip("颜色前缀名称")] public List<string> colorTerms;
        [Tooltip("基础出售价格")] public double basicPrice;
        [Tooltip("基础每日收益")] public double basicIncome;
        [Tooltip("下阶段需要经验")] public float nextStageExp;
        [Tooltip("是否单色")] public bool isSingleColor;
        /// <summary>
        /// Indexed by (int)ColorType; InitIcon pads it to six entries by repeating the first.
        /// </summary>
        [Tooltip("生物图片")] public List<Sprite> icons;
        [Tooltip("预制体")] public List<GameObject> prefabs;
        [Tooltip("繁殖箱显示比例")] public float mateBoxScale = 0.6f;
        [Tooltip("恐虫类型")] public int fearType = -1; // 默认值为-1, 表示未设置

        [Header("表现")]
        [Tooltip("栖息地要求")] public HabitatType habitatType;
        [Tooltip("生物类型")] public CreatureType creatureType;
        [Tooltip("活动时间")] public ActiveTime activeTime;
        [Tooltip("鸣虫")] public bool isSingingInsect;
        [Tooltip("发光")] public bool isLightingInsect;
        [Tooltip("发光列表")] public List<bool> isLightingList;

        [Header("ID关联数据")]
        [Tooltip("生物编号")] public int id = -1;
        [Tooltip("目前阶段")] public GrowthStage growthStage = GrowthStage.默认值;
        [Tooltip("下一阶段生物")] public IdleObject nextStageIdleObject;
        /// <summary>
        /// Ordered chain of upcoming stages with the exp each step needs; AddOfflineExp consumes it
        /// from the front.
        /// </summary>
        [Tooltip("下一阶段列表")] public List<NextStage> nextStagesList = new List<NextStage>();
        [Tooltip("幼虫ID")] public IdleObject babyIdleObject;
        /// <summary>
        /// Stays 0 when no adult entry is found, which GetAdultIdleObject treats as missing.
        /// </summary>
        [Tooltip("成虫ID")] public int adultIdleID;
        [Tooltip("卡包概率")] public float cardRate = 1f;

        [Header("颜色关联数据")]
        [Tooltip("颜色类型")] public ColorType colorType;
        [Tooltip("实际图片")] public Sprite icon;
        [Tooltip("实际预制体")] public GameObject prefab;
        [Tooltip("实际出售价格")] public double price;
        [Tooltip("实际每日收益")] public double income;

        [Header("新添加数据")]
        [Tooltip("最小尺寸")] public float minSize;
        [Tooltip("最大尺寸")] public float maxSize;
        [Tooltip("生物学名")] public List<string> scientificNames;
        [Tooltip("维基链接")] public List<string> wikiLinks;
        [Tooltip("档案描述")] public List<string> archiveDescriptions;
        [Tooltip("记录员")] public List<string> recorders;
        [Tooltip("族谱")] public List<int> familyIDList;

        [Header("动态数据")]
        public float exp;
        public float size;
        /// <summary>
        /// Gates experience gain and feeding, and is cleared before an upgrade so no second upgrade
        /// starts while the old object waits to be destroyed.
        /// </summary>
        public bool isActive;
        public bool canSell = true;
        public bool isMutated;

        // -------------------------
        // Load from xlsx
        // -------------------------
        private void OnEnable()
        {
            // Registers for the language change message so bioName is rebuilt in the new language;
            // OnDisable removes the same handler so disabled or destroyed objects stop receiving
            // it.
            MessageDispatcher.AddListener(
                "OnLanguageChanged",
                InitBioName,
                true
            );
        }

        private void OnDisable()
        {
            MessageDispatcher.RemoveListener(
                "OnLanguageChanged",
                InitBioName,
                true
            );
        }
        /// <summary>
        /// Parses the object's name as the id, e.g. an object named 1231 gets id 1231, whose last
        /// digit 1 is later read as GrowthStage.若虫. A name that is not four characters leaves id
        /// unchanged, a non-numeric name gives -1, and last digits from 4 to 8 only log an error.
        /// </summary>
        public void InitID()
        {
            if (name.Length != 4)
            {
                Debug.LogError("Wrong ID format");
                return;
            }
            id = int.TryParse(name, out int result) ? result : -1;

            if (id == -1)
            {
                Debug.LogError("Wrong ID format");
            }

            int type = id % 10;

            // 类型大于3即
            // 4蛹 5雄 6雌 7产卵雌 8未交配 死 都不要
            if (type > 3 && type != 9) // 交配中是9
            {
                Debug.LogError("Wrong ID format");
            }

        }
        /// <summary>
        /// Copies the table data for id into this object's fields, loads prefabs by path with
        /// Resources.Load and matches icons by name in RM.instance.iconsList. It must run after
        /// InitID. Both lists are appended to, so a second call would add duplicates; an unknown
        /// path or icon name adds null, which the checks at the end report.
        /// </summary>
        public void InitSheetData()
        {
            var idleData = Es.DataTables.GetIdles(id);

            if (idleData == null)
            {
                Debug.LogError($"[IdleObject] Missing config data for ID: {id}");
                return;
            }

            // 装入配置数据
            bioNameKey = idleData.BioName;
            colorTerms = idleData.ColorPrefixes;
            // Runs before Init sets growthStage from id, so the full adult name with its color
            // term is built later by InitColorOnBorn.
            InitBioName(); // 生物名称
            description = idleData.Description;
            level = idleData.Level;
            basicPrice = idleData.BasicPrice;
            basicIncome = idleData.BasicIncome;
            nextStageExp = idleData.NextStageExp;
            isSingleColor = idleData.IsSingleColor;
            habitatType = (HabitatType)idleData.HabitatType;
            creatureType = (CreatureType)idleData.CreatureType;
            activeTime = (ActiveTime)idleData.ActiveTime;
            isSingingInsect = idleData.IsSingingInsect;
            isLightingInsect = idleData.IsLightingInsect;
            isLightingList = idleData.IsLightingList;
            mateBoxScale = idleData.MateBoxScale;
            fearType = idleData.FearType;
            minSize = idleData.MinSize;
            maxSize = idleData.MaxSize;
            scientificNames = idleData.ScienceNames;
            wikiLinks = idleData.WikiLinks;
            archiveDescriptions = idleData.ArchiveDescriptions;
            recorders = idleData.Recorders;
            cardRate = idleData.CardRate;

            // 装入预制体
            foreach (var prefabPath in idleData.PrefabPaths)
            {
                prefabs.Add(Resources.Load<GameObject>(prefabPath));
            }


            // 装入图片
            foreach (var iconName in idleData.IconNames)
            {
                icons.Add(RM.instance.iconsList.Find(x => x.name == iconName));
            }

            // 族谱
            familyIDList = idleData.familyID;

            // 检查
            if (prefabs == null || prefabs.Count == 0 || prefabs.Contains(null))
            {
                Debug.LogError("Prefab not found " + id);
                return;
            }
            if (icons == null || icons.Count == 0 || icons.Contains(null))
            {
                Debug.LogError("Icon not found " + id);
                return;
            }
        }
        /// <summary>
        /// Sets up a template from its loaded data: price and income start at the base values, the
        /// first icon and prefab are the defaults, growthStage comes from id, and next-stage links
        /// come from IdleDatabase. A next stage with nextStageExp of zero or less is logged because
        /// CheckUpgrade would then upgrade on the first Update tick.
        /// </summary>
        public void Init()
        {
            // 新生物
            price = basicPrice;
            income = basicIncome;
            InitIcon();
            InitPrefab();
            // Must come before the next-stage lookups, which all branch on growthStage.
            InitGrowthStage();
            nextStageIdleObject = GetNextStageById(id);

            if (nextStageIdleObject != null)
            {
                if (nextStageExp <= 0) { Debug.LogError($"Next stage exp error: {id}"); }
            }

            InitNextStagesList();
            InitBabyIdleObject();
            InitAdultIdleID();
        }
        /// <summary>
        /// Finalizes a new object for one color: price and income are the base values times
        /// RM.instance.colorValueRates at the color index, e.g. basicPrice 100 with a rate of 2.5
        /// gives 250. Size is drawn between minSize and maxSize, and icon and prefab are picked by
        /// the color index when the lists are long enough. Adults update the archive, the raised
        /// count and achievement checks, and 若虫 roll for mutation.
        /// </summary>
        public void InitColorOnBorn(ColorType color)
        {
            colorType = color;

            // Single-color species store colorType A whatever color is passed, so their names and
            // GetColoredID use A.
            if (isSingleColor) { colorType = ColorType.A; }

            // Rebuilt here because colorType has just changed and the adult name includes the
            // color term.
            InitBioName(); // 因为colorTerms是最后才装载的

            price = basicPrice * RM.instance.colorValueRates[(int)color];
            income = basicIncome * RM.instance.colorValueRates[(int)color];

            // 随机尺寸
            size = UnityEngine.Random.Range(minSize, maxSize);

            // Init pads icons and prefabs to six entries, so after it has run these branches fail
            // only for color indexes above 5.
            if (icons.Count <= (int)color)
            {
                Debug.LogError("Icon not found");
            }
            else
            {
                icon = icons[(int)color];
            }
            if (prefabs.Count <= (int)color)
            {
                Debug.LogError("Prefab not found");
            }
            else
            {
                prefab = prefabs[(int)color];
            }

            // Runs on every adult creation, including upgrades into the adult stage, so each grown
            // adult is archived and counted once.
            if (growthStage == GrowthStage.成虫)
            {
                ArchiveManager.instance.UpdateArchiveData(this);
                DataManager.instance.totalRaisedCount++;
            }

            if (growthStage == GrowthStage.成虫)
            {
                if (color == ColorType.F)
                {
                    // 触发首次黄金昆虫成就
                    SteamAchievements.Instance.FirstGoldIdle();
                }

                // size is the random draw above, so this can only pass when maxSize is above 8.
                if (size > 8)
                {
                    // 触发首次大型昆虫成就
                    SteamAchievements.Instance.FirstBigIdle();
                }

                // 检查档案是否完成
                SteamAchievements.Instance.CheckAllGoldenArchiveCompleted();
                SteamAchievements.Instance.CheckAllArchiveCompleted();
                // 卡包提示
                if (ArchiveManager.instance.IsAllArchiveCompleted() && !DataManager.instance.isCardHintShown)
                {
                    // The flag is set before the popup opens, so later adult births skip it.
                    DataManager.instance.isCardHintShown = true;
                    UIManager.instance.UIPopupPanel.Initialize(RM.instance.allUnlockContent);
                }
            }

            // 若虫期突变判定
            if (growthStage == GrowthStage.若虫)
            {
                // The upgrade code copies isMutated onto the new object, and this roll overwrites
                // it at 若虫 births only; with mutationRate 0.05 about one in twenty 若虫 births
                // mutate.
                float randomValue = UnityEngine.Random.value; // 生成0-1之间的随机数
                isMutated = (randomValue < RM.instance.mutationRate);

                if (isMutated)
                {
                    SteamAchievements.Instance.CheckMutation();
                    Debug.Log($"[IdleObject] Mutation occurred for ID: {id}, Color: {color}");
                }
            }

            // InitIsActive checks the flag again two seconds after Start, based on the parent.
            isActive = true;
        }
        // 初始化图片
        private void InitIcon()
        {
            // Pads the list to six entries with copies of the first, so color indexes 0 to 5 in
            // InitColorOnBorn resolve; e.g. [a, b] becomes [a, b, a, a, a, a]. The first icon is
            // the default until a color is chosen.
            if (icons == null || icons.Count == 0)
            {
                Debug.LogError("Icon not found " + id);
                return;
            }

            // 仅仅某些数据有这个问题，应该修表
            if (icons.Count < 6)
            {
                for (int i = icons.Count; i < 6; i++)
                {
                    icons.Add(icons[0]);
                }
            }

            icon = icons[0];
        }
        // 初始化预制体
        private void InitPrefab()
        {
            // Same padding as InitIcon: fewer than six prefabs are filled up with copies of the
            // first, which is also the default.
            if (prefabs == null || prefabs.Count == 0)
            {
                Debug.LogError("Prefab not found " + id);
                return;
            }

            // 仅仅某些数据有这个问题，应该修表
            if (prefabs.Count < 6)
            {
                for (int i = prefabs.Count; i < 6; i++)
                {
                    prefabs.Add(prefabs[0]);
                }
            }

            prefab = prefabs[0];
        }
        // 初始化生命周期
        private void InitGrowthStage()
        {
            // Maps the last digit of id to the stage: 0 卵, 1 若虫, 2 蛹, 3 成虫, 9 交配中; e.g. 1232 % 10
            // = 2 gives 蛹.
            switch (id % 10)
            {
                case 0:
                    growthStage = GrowthStage.卵;
                    break;
                case 1:
                    growthStage = GrowthStage.若虫;
                    break;
                case 2:
                    growthStage = GrowthStage.蛹;
                    break;
                case 3:
                    growthStage = GrowthStage.成虫;
                    break;
                case 9:
                    growthStage = GrowthStage.交配中;
                    break;
                default:
                    growthStage = GrowthStage.默认值;
                    Debug.LogError("GrowthStage not found");
                    break;
            }
        }
        /// <summary>
        /// Returns the template this object turns into once exp reaches nextStageExp, found by
        /// offset within the same family of IDs. 成虫 returns null, which stops online growth and
        /// feeding; 蛹 and 卵 use id + 1, and 交配中 uses id - 9, so 1239 leads to the 卵 entry 1230.
        /// </summary>
        private IdleObject GetNextStageById(int id)
        {
            if (growthStage == GrowthStage.成虫)
            {
                // 成虫的下一阶段在接收到喂食转化
                return null;
            }
            if (growthStage == GrowthStage.蛹)
            {
                if (IdleDatabase.instance.GetIdleObjectById(id + 1) == null)
                {
                    Debug.LogError("NextStageId not found " + id);
                    return null;
                }
                return IdleDatabase.instance.GetIdleObjectById(id + 1); // 下一阶段一定是成虫
            }
            if (growthStage == GrowthStage.若虫)
            {
                // For 1231, if 1232 is absent the result is 1233, going straight to the adult
                // entry.
                if (IdleDatabase.instance.GetIdleObjectById(id + 1) == null)
                {
                    if (IdleDatabase.instance.GetIdleObjectById(id + 2) == null)
                    {
                        Debug.LogError("NextStageId not found " + id);
                        return null;
                    }
                    else
                    {
                        return IdleDatabase.instance.GetIdleObjectById(id + 2);
                    }
                }   // 有些昆虫若虫阶段有2个常驻子阶段
                    // 当另一个不为空的时候默认优先前面的
                return IdleDatabase.instance.GetIdleObjectById(id + 1);
            }
            if (growthStage == GrowthStage.卵)
            {
                if (IdleDatabase.instance.GetIdleObjectById(id + 1) == null)
                {
                    Debug.LogError("NextStageId not found " + id);
                    return null;
                }
                return IdleDatabase.instance.GetIdleObjectById(id + 1); // 下一阶段一定是若虫
            }
            if (growthStage == GrowthStage.交配中)
            {
                if (IdleDatabase.instance.GetIdleObjectById(id - 9) == null)
                {
                    Debug.LogError("NextStageId not found " + id);
                    return null;
                }
                return IdleDatabase.instance.GetIdleObjectById(id - 9); // 下一阶段是卵
            }
            Debug.LogError("NextStageId not found " + id);
            return null;

        }
        /// <summary>
        /// Builds the chain that AddOfflineExp walks; each entry holds a target and the exp needed
        /// to reach it from the step before. For 若虫 with both id + 1 and id + 2 present the chain
        /// is [id + 1 at this nextStageExp, id + 2 at the nextStageExp of id + 1]. 交配中 chains to
        /// the 卵 at id - 9 and then the 若虫 at id - 8, and 成虫 gets no entries.
        /// </summary>
        private void InitNextStagesList()
        {
            if (growthStage == GrowthStage.蛹)
            {
                IdleObject next = IdleDatabase.instance.GetIdleObjectById(id + 1);
                if (next != null)
                {
                    nextStagesList.Add(new NextStage(next, nextStageExp));
                }
                else
                {
                    Debug.LogError("NextStageId not found " + id);
                }
            }
            if (growthStage == GrowthStage.若虫)
            {
                IdleObject next = IdleDatabase.instance.GetIdleObjectById(id + 1);
                IdleObject nextnext = IdleDatabase.instance.GetIdleObjectById(id + 2);
                if (nextnext == null)
                {
                    Debug.LogError("NextStageId not found " + id);
                }
                if (next == null) // 情况1：当当前昆虫的下一个阶段（next）为空时
                {
                    nextStagesList.Add(new NextStage(nextnext, nextStageExp));
                }
                else
                {
                    nextStagesList.Add(new NextStage(next, nextStageExp));
                    nextStagesList.Add(new NextStage(nextnext, next.nextStageExp));
                }
            }
            if (growthStage == GrowthStage.卵)
            {
                IdleObject next = IdleDatabase.instance.GetIdleObjectById(id + 1);
                if (next != null)
                {
                    nextStagesList.Add(new NextStage(next, nextStageExp));
                }
                else
                {
                    Debug.LogError("NextStageId not found " + id);
                }
            }
            if (growthStage == GrowthStage.交配中)
            {
                IdleObject egg = IdleDatabase.instance.GetIdleObjectById(id - 9);
                IdleObject nymph = IdleDatabase.instance.GetIdleObjectById(id - 8);
                if (egg != null && nymph != null)
                {
                    nextStagesList.Add(new NextStage(egg, nextStageExp));
                    nextStagesList.Add(new NextStage(nymph, egg.nextStageExp));
                }
                else
                {
                    Debug.LogError("NextStageId not found " + id);
                }
            }

        }
        private void InitBabyIdleObject()
        {
            // Only adults get a baby link, taken at id + 6, e.g. adult 1233 links to 1239, the 交配中
            // entry.
            if (growthStage != GrowthStage.成虫) { return; }

            if (IdleDatabase.instance.GetIdleObjectById(id + 6) != null)
            {
                babyIdleObject = IdleDatabase.instance.GetIdleObjectById(id + 6);
                return;
            }
            Debug.LogError("BabyId not found " + id);
            return;
        }
        private void InitAdultIdleID()
        {
            // Rounds id down to its tens and adds 3, so every stage of a family points at its
            // adult: 1231 / 10 * 10 + 3 = 1233. The value is stored only when the database has
            // that entry.
            int adultID = (id / 10 * 10) + 3;
            if (IdleDatabase.instance.GetIdleObjectById(adultID) != null)
            {
                adultIdleID = adultID;
                return;
            }
            Debug.LogError("AdultId not found " + id);
            return;
        }
        // Init BioName

        private void InitBioName(IMessage message)
        {
            // Lets the message dispatcher call the rebuild; the message content is ignored.
            InitBioName();
        }

        // Init BioName
        private void InitBioName()
        {
            // Non-single-color adults join the translated color term for colorType to the
            // translated species name, e.g. Red and Mantis become Red Mantis in English and are
            // joined with no space in other languages. A color term that contains @ stands alone,
            // with the @ removed, as the whole name. Every other case uses only the translated
            // bioNameKey.
            if (growthStage == GrowthStage.成虫 && !isSingleColor)
            {
                string colorTerm = LocHelper.GetTranslation(colorTerms[(int)colorType]) ?? string.Empty;
                string bioNameValue = LocHelper.GetTranslation(bioNameKey) ?? string.Empty;

                if (colorTerm.Contains("@"))
                {
                    colorTerm = colorTerm.Replace("@", "");
                    bioNameValue = "";
                }
                if (I2.Loc.LocalizationManager.CurrentLanguage == "English")
                {
                    // 在生物名称和颜色之间加空格；英文系列需要添加空格
                    bioName = colorTerm + " " + bioNameValue;
                }
                else
                {
                    bioName = colorTerm + bioNameValue;
                }
            }
            else
            {
                bioName = LocHelper.GetTranslation(bioNameKey);
            }
        }
        /// <summary>
        /// Same rules as InitBioName, but for any color passed in, and it returns the name without
        /// changing bioName.
        /// </summary>
        public string GetBioName(ColorType color)
        {
            if (growthStage == GrowthStage.成虫 && !isSingleColor)
            {
                string colorTerm = LocHelper.GetTranslation(colorTerms[(int)color]) ?? string.Empty;
                string bioNameValue = LocHelper.GetTranslation(bioNameKey) ?? string.Empty;

                if (colorTerm.Contains("@"))
                {
                    colorTerm = colorTerm.Replace("@", "");
                    bioNameValue = "";
                }
                if (I2.Loc.LocalizationManager.CurrentLanguage == "English")
                {
                    // 在生物名称和颜色之间加空格；英文系列需要添加空格
                    return colorTerm + " " + bioNameValue;
                }
                else
                {
                    return colorTerm + bioNameValue;
                }
            }
            else
            {
                return LocHelper.GetTranslation(bioNameKey);
            }
        }
        // -------------------------
        // Idle Function
        // -------------------------
        private void Update()
        {
            UpdateExp();
        }
        private void UpdateExp()
        {
            // Nothing grows without a next stage, while inactive, or while the shop card panel is
            // open. Each frame adds expPerSecond × deltaTime × the mate box multiplier, e.g. a
            // rate of 2 at 0.02 s per frame outside a box adds 0.04. At tutorial step index 1 no
            // exp is added, but CheckUpgrade still runs.
            if (nextStageIdleObject == null) return;
            if (!isActive) return;

            // 可选：是否在商店面板时暂停
            if (UIManager.instance.UIShop.IsCardPanelActive()) return;

            // 第一步不增加经验
            if (DataManager.instance.completedTutorialStepIndex != 1)
            {
                exp += RM.instance.expPerSecond * Time.deltaTime * GetMateBoxSpeedMul();
            }

            CheckUpgrade();
        }
        private void CheckUpgrade()
        {
            // Carries overflow into the next stage: with nextStageExp 100 and exp 103.5 the new
            // object starts at 3.5. Only one stage is crossed per call, however large the
            // overflow.
            if (exp >= nextStageExp)
            {
                UpgradeIdleObject(exp - nextStageExp);
            }
        }
        /// <summary>
        /// Refuses 蛹 stages, objects without a next stage (adults after Init) and inactive ones;
        /// reaching the threshold is handled by CheckUpgrade on the next Update.
        /// </summary>
        public bool TryFeed()
        {
            if (growthStage == GrowthStage.蛹) { return false; } // 蛹不能被喂食
            if (nextStageIdleObject == null) { return false; } // 没有下一阶段，所以无法进化
            if (!isActive) { return false; }
            exp += DataManager.instance.GetExpPerFeed();
            return true;

        }
        /// <summary>
        /// Adds time away as raw exp and walks nextStagesList from the front, so several stages can
        /// be passed at once. Example: exp 10, timePassed 100 and a chain [(A, 50), (B, 30)] give
        /// 110, then 60 after A, then 30 after B; the list is then empty, so exp becomes 0 and a B
        /// object is spawned. In a mate box the time is first scaled by GetMateBoxTimePassed.
        /// </summary>
        public void AddOfflineExp(long timePassed)
        {
            if (!isActive) { return; }
            if (nextStagesList.Count == 0) { return; } // 成虫无需补齐经验
            if (IsInMateBox())
            {
                timePassed = GetMateBoxTimePassed(timePassed);
            }

            IdleObject tempNext = null;

            exp += timePassed;

            while (nextStagesList.Count > 0 && exp >= nextStagesList[0].exp)
            {
                tempNext = nextStagesList[0].nextStage;         // 先保留下一个阶段
                exp -= nextStagesList[0].exp;                   // 计算升级后剩余经验
                nextStagesList.RemoveAt(0);                     // 移除已升级的阶段
            }

            if (nextStagesList.Count == 0)
            {
                exp = 0f;
            }

            // If no step was reached, the object just keeps the added exp.
            if (tempNext == null) { return; }

            // Deactivating and clearing the chain before the coroutine runs stops Update and a
            // second offline call from starting another upgrade during its one-frame wait.
            this.isActive = false;
            nextStagesList.Clear();
            StartCoroutine(UpgradeIdleObject(tempNext, exp));

        }
        /// <summary>
        /// Replaces this object with a clone of nextStageIdleObject under the same parent and
        /// sibling index, carrying over canSell, isMutated, customBioName, colorType and the
        /// leftover exp, then destroys itself. Leaving a 交配中 stage first reports to DataManager
        /// whether the color is A or B.
        /// </summary>
        private void UpgradeIdleObject(float newExp = 0f)
        {
            if (nextStageIdleObject == null)
            {
                Debug.Log("No next stage");
                return;
            }

            if (growthStage == GrowthStage.交配中)
            {
                DataManager.instance.SetMateBoxWhiteCount(colorType == ColorType.A || colorType == ColorType.B);
            }

            isActive = false;
            // The clone starts with the template's data from Init; InitColorOnBorn then applies
            // this object's color to it.
            GameObject newGameObject = Instantiate(nextStageIdleObject.gameObject, transform.parent);
            newGameObject.transform.SetSiblingIndex(transform.GetSiblingIndex());
            newGameObject.GetComponent<IdleObject>().canSell = canSell;
            newGameObject.GetComponent<IdleObject>().isMutated = isMutated;

            newGameObject.GetComponent<IdleObject>().customBioName = customBioName;
            newGameObject.GetComponent<IdleObject>().InitColorOnBorn(colorType);

            // Negative leftovers are clamped to 0, so the new stage never starts below zero.
            newExp = Mathf.Max(0f, newExp);

            Debug.Log($"[IdleObject] UpgradeIdleObject: newExp = {newExp}");
            newGameObject.GetComponent<IdleObject>().exp = newExp;

            // 刷新关卡的相机
            LevelManager.instance.OnUpgradeRefresh(this, newGameObject.GetComponent<IdleObject>());

            UIManager.instance.UIStorehouse.DelayedInitIdles();
            // Destroy takes effect at the end of the frame; isActive was cleared above, so Update
            // does not upgrade again in the meantime.
            Destroy(gameObject);
            Debug.Log("Upgrade idle object");

        }
        /// <summary>
        /// Offline form of the upgrade: it waits one frame, takes its target from AddOfflineExp
        /// instead of nextStageIdleObject, does not clamp exp, and sends OnIdleObjectDestroy
        /// instead of notifying LevelManager.
        /// </summary>
        IEnumerator UpgradeIdleObject(IdleObject nextStage, float newExp)
        {
            yield return null;

            if (nextStage == null)
            {
                Debug.Log("No next stage");
                yield break;
            }

            if (growthStage == GrowthStage.交配中)
            {
                DataManager.instance.SetMateBoxWhiteCount(colorType == ColorType.A || colorType == ColorType.B);
            }
            GameObject newGameObject = Instantiate(nextStage.gameObject, transform.parent);
            newGameObject.transform.SetSiblingIndex(transform.GetSiblingIndex());
            newGameObject.GetComponent<IdleObject>().canSell = canSell;
            newGameObject.GetComponent<IdleObject>().isMutated = isMutated;

            newGameObject.GetComponent<IdleObject>().customBioName = customBioName;
            newGameObject.GetComponent<IdleObject>().InitColorOnBorn(colorType);

            newGameObject.GetComponent<IdleObject>().exp = newExp;
            MessageDispatcher.SendMessage("OnIdleObjectDestroy", 0f);

            UIManager.instance.UIStorehouse.DelayedInitIdles();
            Destroy(gameObject);
            Debug.Log("Upgrade idle object by offline exp");
        }
        public bool IsInMateBox()
        {
            // Assumes the object has a parent; only a MateBox on the direct parent counts.
            return transform.parent.GetComponent<MateBox>() != null;
        }
        public MateBox GetMateBox()
        {
            return transform.parent.GetComponent<MateBox>();
        }
        private float GetMateBoxSpeedMul()
        {
            // Outside a mate box growth runs at full speed; inside one, 交配中 and 卵 use the box's
            // speed multipliers and every other stage gets 0, so it stops gaining exp there.
            if (!IsInMateBox())
            {
                return 1f;
            }
            if (growthStage == GrowthStage.交配中)
            {
                return GetMateBox().mateSpeedMul;
            }
            if (growthStage == GrowthStage.卵)
            {
                return GetMateBox().eggSpeedMul;
            }
            return 0f;
        }
        private long GetMateBoxTimePassed(long timePassed)
        {
            // Offline counterpart of GetMateBoxSpeedMul: e.g. 1000 s for a 卵 with eggSpeedMul 1.5
            // becomes 1500, and fractional results are cut off by the cast to long. Stages not
            // listed keep the full time.
            switch (growthStage)
            {
                case GrowthStage.若虫:
                case GrowthStage.蛹:
                case GrowthStage.成虫:
                    return 0;
                case GrowthStage.卵:
                    return (long)(timePassed * GetMateBox().eggSpeedMul);
                case GrowthStage.交配中:
                    return (long)(timePassed * GetMateBox().mateSpeedMul);
                default:
                    return timePassed;
            }
        }
        public IdleObject GetAdultIdleObject()
        {
            // 0 is treated as unset, since InitAdultIdleID assigns the field only when the adult
            // entry exists.
            if (adultIdleID == 0)
            {
                Debug.LogError("Adult ID not found " + id);
                return null;
            }
            return IdleDatabase.instance.GetIdleObjectById(adultIdleID);
        }
        public bool HasPupaStage()
        {
            // True only for a non-null family list with five or more entries.
            return familyIDList != null && familyIDList.Count >= 5; // 5是n龄蛹
        }

        // 入口函数
        private void Start()
        {
            // Name retries run every 0.1 s, side effects refresh every second, and activation is
            // decided once after two seconds. The methods are named by string, so renaming them
            // breaks these calls without a compile error.
            InvokeRepeating("TryInitBioName", 0.1f, 0.1f);
            InvokeRepeating("UpdateSideEffects", 1f, 1f);
            Invoke("InitIsActive", 2f);
        }
        private void InitIsActive()
        {
            // Objects parented under an IdleDatabase stay inactive and never grow; all others
            // become active.
            isActive = (transform.parent.GetComponent<IdleDatabase>() == null);
        }
        private void TryInitBioName()
        {

            // Once a name exists this does nothing, though the repeating invoke keeps firing.
            if (bioName == "")
            {
                InitBioName();
            }
        }
        // 协同效果
        private void UpdateSideEffects()
        {
            // 获取当前父对象对应的图鉴
            var boxData = transform.parent.GetComponent<BoxData>();
            // Runs once per second from Start and rebuilds every output from scratch, so nothing
            // builds up between ticks.
            if (boxData == null) // 如果图鉴对象为空，则将所有协同效果设为未激活，并将收入系数设为1
            {
                foreach (var effectConfig in sideEffectConfigs)
                {
                    effectConfig.isActivated = false;
                }
                incomeMultiplier = 1f;
                sideEffectText = ""; // 清空协同效果文本
                isSingleHabitat = false;
                isRichHabitat = false;
                isAquaticWorld = false;
                isAerialWorld = false;
                isCrawlingWorld = false;
                return;
            }

            // 第一次进入判断
            if (!isSideEffectInit)
            {
                if (id != 3)
                {
                    // The new list means the isActivated flags written below belong to this
                    // object's list, not to the template's list.
                    List<SideEffectConfig> sourceSideEffectConfigs = IdleDatabase.instance.GetIdleObjectById(this.id).sideEffectConfigs;
                    sideEffectConfigs = new List<SideEffectConfig>();
                    foreach (var effectConfig in sourceSideEffectConfigs)
                    {
                        sideEffectConfigs.Add(new SideEffectConfig(effectConfig));
                    }
                }
                isSideEffectInit = true;
            }

            // Prepare flags
            isSingleHabitat = boxData.CountUniqueIDs() <= 3;
            isRichHabitat = boxData.CountUniqueIDs() >= 15;
            isCrawlingWorld = creatureType == CreatureType.陆行 && boxData.CountUniqueIDsByCreatureType(CreatureType.陆行) >= 10;
            isAquaticWorld = (creatureType == CreatureType.底栖 || creatureType == CreatureType.游动)
                && (boxData.CountUniqueIDsByCreatureType(CreatureType.底栖) + boxData.CountUniqueIDsByCreatureType(CreatureType.游动)) >= 6;
            isAerialWorld = (creatureType == CreatureType.飞行 || creatureType == CreatureType.树栖)
                && (boxData.CountUniqueIDsByCreatureType(CreatureType.飞行) + boxData.CountUniqueIDsByCreatureType(CreatureType.树栖)) >= 6;

            // Side Effects
            foreach (var effectConfig in sideEffectConfigs)
            {
                // An effect applies when the box holds at least minTargetCount objects with
                // targetID.
                effectConfig.isActivated = boxData.GetIdleObjectCount(effectConfig.targetID) >= effectConfig.minTargetCount;
            }

            // Income Multiplier
            incomeMultiplier = 1f;
            // Example: a single-habitat 游动 creature in an aquatic world with one active effect of
            // 0.05 gets 1 - 0.1 + 0.2 + 0.05 = 1.15. Single and rich cannot both hold, and each
            // world flag needs its own creatureType, so at most one of them applies.
            if (isSingleHabitat) { incomeMultiplier -= 0.1f; }
            if (isRichHabitat) { incomeMultiplier += 0.1f; }
            if (isAquaticWorld) { incomeMultiplier += 0.2f; }
            if (isAerialWorld) { incomeMultiplier += 0.2f; }
            if (isCrawlingWorld) { incomeMultiplier += 0.2f; }

            foreach (var effectConfig in sideEffectConfigs)
            {
                if (effectConfig.isActivated)
                {
                    incomeMultiplier += effectConfig.effectValue;
                }
            }

            // Side Effect Text
            sideEffectText = "";

            if (isSingleHabitat)
                sideEffectText += LocHelper.GetTranslation("S_isSingleHabitat") + Environment.NewLine;
            if (isRichHabitat)
                sideEffectText += LocHelper.GetTranslation("S_isRichHabitat") + Environment.NewLine;
            if (isAquaticWorld)
                sideEffectText += LocHelper.GetTranslation("S_isAquaticWorld") + Environment.NewLine;
            if (isAerialWorld)
                sideEffectText += LocHelper.GetTranslation("S_isAerialWorld") + Environment.NewLine;
            if (isCrawlingWorld)
                sideEffectText += LocHelper.GetTranslation("S_isCrawlingWorld") + Environment.NewLine;

            foreach (var effectConfig in sideEffectConfigs)
            {
                if (effectConfig.isActivated)
                {
                    var targetName = LocHelper.GetTranslation(IdleDatabase.instance.GetIdleObjectById(effectConfig.targetID).bioNameKey);
                    var effectType = LocHelper.GetTranslation("Enum_" + effectConfig.sideEffectType.ToString());
                    var effectValue = NumberFormatter.FloatToSignedPercentage(effectConfig.effectValue, true);

                    // Zero-valued effects use a separate text key that leaves out the percentage.
                    if (effectConfig.effectValue != 0)
                    {
                        sideEffectText += LocHelper.GetTranslation("S_IdleObject_SideEffectText", targetName, effectType, effectValue);
                        sideEffectText += Environment.NewLine;
                    }
                    else
                    {
                        sideEffectText += LocHelper.GetTranslation("S_IdleObject_SideEffectText_Zero", targetName, effectType);
                        sideEffectText += Environment.NewLine;
                    }
                }
            }

            // Removes the line break after the last line; TrimEnd strips every trailing newline
            // character.
            sideEffectText = sideEffectText.TrimEnd(Environment.NewLine.ToCharArray());

        }
        // 检查是否有正向效果
        private bool HasActivePositiveSideEffect()
        {
            return sideEffectConfigs.Any(config => config.isActivated && config.effectValue > 0);
        }

        // 检查是否有负向效果
        private bool HasActiveNegativeSideEffect()
        {
            return sideEffectConfigs.Any(config => config.isActivated && config.effectValue < 0);
        }

        // 组合判断
        public bool HasBothActiveSideEffect()
        {
            // True when at least one active effect raises income and another active one lowers it;
            // zero-valued effects count as neither.
            return HasActivePositiveSideEffect() && HasActiveNegativeSideEffect();
        }
        private int GetFearType()
        {
            // A cached fearType of 0 or more is returned at once; otherwise the template's value
            // for this id is copied and cached. An id of 3 returns 0, and failed lookups return 0
            // without caching.
            if (id == 3) return 0; // 成虫默认值为0

            if (fearType >= 0)
            {
                return fearType;
            }
            if (IdleDatabase.instance == null)
            {
                Debug.LogError("[GetFearType] IdleDatabase is null.");
                return 0;
            }
            var template = IdleDatabase.instance.GetIdleObjectById(id);
            if (template == null)
            {
                Debug.LogError($"[GetFearType] IdleObject with ID {id} not found in database.");
                return 0;
            }
            else
            {
                fearType = template.fearType;
            }
            return fearType;
        }
        public bool IsFear()
        {
            // Type 0 never counts as fear; a positive type n reads the setting at index n - 1,
            // e.g. type 2 checks GetInsectFear(1). A value still at -1 after the template lookup
            // is logged and treated as no fear.
            int fear = GetFearType();
            if (fear == -1)
            {
                Debug.LogError("[IsFear] Fear type is -1, this should not happen.");
                return false;
            }

            if (fear == 0)
            {
                return false;
            }
            else
            {
                return SettingsManager.Instance.GetInsectFear(fear - 1);
            }
        }

        // ID和颜色的集成数据
        public bool HasCustomName()
        {
            return !string.IsNullOrEmpty(customBioName);
        }
        public string GetBioName()
        {
            // A non-empty custom name always takes priority over the localized bioName.
            return HasCustomName() ? customBioName : bioName;
        }
        public void SetCustomName(string customName)
        {
            customBioName = customName;
        }
        public bool IsLightingByColor(ColorType color)
        {
            // Loads isLightingList from the database template when this object has none yet, then
            // reads the flag at the color index; an index outside the list returns false.
            if (id == 3) return false; // 成虫不发光
            // 如果此时数据为空，这说明可能在initialIdle之前，赋值isLightingList
            if (isLightingList == null || isLightingList.Count == 0)
            {
                if (IdleDatabase.instance == null)
                {
                    Debug.LogError("[IdleObject] IdleDatabase is null.");
                    return false;
                }

                if (IdleDatabase.instance.GetIdleObjectById(id) == null)
                {
                    Debug.LogError($"[IdleObject] IdleObject with ID {id} not found in database.");
                    return false;
                }
                isLightingList = IdleDatabase.instance.GetIdleObjectById(id).isLightingList;
            }

            // 再次检查是否成功获取数据
            if (isLightingList == null || isLightingList.Count == 0)
            {
                Debug.LogError("[IdleObject] isLightingList is null or empty.");
                return false;
            }

            // 确保colorType在有效范围内
            if ((int)color < 0 || (int)color >= isLightingList.Count)
            {
                Debug.LogError($"[IdleObject] ColorType {color} is out of range for isLightingList.");
                return false;
            }

            // 返回发光状态
            return isLightingList[(int)color];
        }
        public bool GetIsLighting()
        {
            return IsLightingByColor(colorType);
        }
        public int GetColoredID()
        {
            // Appends the color index as an extra digit, e.g. id 1233 with color index 5 gives
            // 12335; this stays unique only while color indexes are below 10.
            return id * 10 + (int)colorType;
        }

    }
}
