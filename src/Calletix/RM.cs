/*
 * Gathers inspector-assigned sounds, prefabs, materials, sprites, colours and tuning numbers
 * behind one static instance, so other scripts read shared assets and balance values from a single
 * place. Several lists are read by position, by ColorType or CreatureType, so their order and
 * length must match those enums. Two helpers sit on top: one picks a random popup to show after
 * buying a guide, the other derives an offspring colour from its two parents.
 */
using System.Collections.Generic;
using Sonity;
using UnityEngine;

namespace Calletix
{
    /// <summary>
    /// Resource Manager: shared sounds, prefabs, materials, sprites and the tuning values kept in
    /// the inspector. Runs its Awake early so the other managers can read it from theirs.
    /// </summary>
    [DefaultExecutionOrder(-100)]
    public class RM : MonoBehaviour
    {
        public static RM instance;

        [Header("音效")]
        public SFXObject buttonClick;
        public SFXObject buttonHover;
        public SFXObject openWindowSfx;
        public SFXObject closeWindowSfx;
        public SFXObject spendSfx;
        public SFXObject eatSfx;
        public SFXObject feedSfx;
        [Tooltip("标题音效，随机一个")] public List<SFXObject> titleSfx = new List<SFXObject>();
        [Tooltip("点击昆虫音效，按SfxType排列")] public List<SFXObject> insectClickSfx = new List<SFXObject>();
        [Tooltip("成虫升级")] public SoundEvent levelUpSfx1;
        [Tooltip("其他阶段升级")] public SoundEvent levelUpSfx2;
        public Playlist playlist;

        [Header("预制体")]
        public GameObject numberHint;
        public GameObject moneyHint;
        public GameObject levelUpEffect;
        public GameObject guideGameObject;

        [Header("材质")]
        public Material defaultMaterial;
        public Material outlineMaterial;
        public Material mutationDefaultMaterial;
        public Material mutationOutlineMaterial;
        public Material fearDefaultMaterial;
        public Material fearOutlineMaterial;
        public Material fearMutationDefaultMaterial;
        public Material fearMutationOutlineMaterial;
        public Material fearDefaultMaterialUI;
        public Material fearOutlineMaterialUI;
        public Material fearMutationDefaultMaterialUI;
        public Material fearMutationOutlineMaterialUI;

        [Header("图片")]
        [Tooltip("全部生物图标，按名称查找")] public List<Sprite> iconsList = new List<Sprite>();
        [Tooltip("按CreatureType排列")] public List<Sprite> creatureTypeSprites = new List<Sprite>();
        [Tooltip("按ColorType排列")] public List<Sprite> creatureColorSprites = new List<Sprite>();
        public List<Sprite> mateBoxLockedSprites = new List<Sprite>();

        [Header("颜色")]
        public Color sensorTrueColor = new Color(0.3f, 1f, 0.3f, 0.5f);
        public Color sensorFalseColor = new Color(1f, 0.3f, 0.3f, 0.5f);
        [Tooltip("按ColorType排列")]
        public List<Color> creatureColors = new List<Color>
        {
            new Color(0.95f, 0.95f, 0.95f), new Color(1f, 0.95f, 0.8f), new Color(1f, 0.9f, 0.3f),
            new Color(0.3f, 0.75f, 0.3f), new Color(0.25f, 0.45f, 0.9f), new Color(0.85f, 0.65f, 0.13f)
        };

        [Header("数值")]
        [Tooltip("颜色价值倍率，按ColorType排列")] public List<float> colorValueRates = new List<float> { 1f, 1f, 1.5f, 2f, 3f, 5f };
        [Tooltip("出售价格比例")] public float sellPriceRate = 0.5f;
        [Tooltip("若虫突变概率")] public float mutationRate = 0.05f;
        [Tooltip("每秒经验")] public float expPerSecond = 1f;
        [Tooltip("卡包昆虫数量")] public int cardInsectCount = 3;
        [Tooltip("子代颜色升级概率")] public float babyColorUpgradeRate = 0.2f;
        public float scrollSpeed = 20f;
        public bool isWallpaperVersion;
        public string archiveDescriptionLink = "https://example.com/calletix/archive-description";

        [Header("弹窗")]
        [Tooltip("图鉴全部解锁")] public PopupContent allUnlockContent;
        [Tooltip("购买向导后随机一个")] public List<PopupContent> buyGuideContents = new List<PopupContent>();

        /// <summary>
        /// The first RM to wake becomes instance; any later copy destroys its whole GameObject, so
        /// assets must be set on the surviving one.
        /// </summary>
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

        /// <summary>
        /// Random.Range with integers excludes its upper bound, so each entry is equally likely; an
        /// empty list logs an error and returns null, which callers must check.
        /// </summary>
        public PopupContent GetRandomBuyGuideContent()
        {
            if (buyGuideContents.Count == 0)
            {
                Debug.LogError("[RM] buyGuideContents is empty");
                return null;
            }
            return buyGuideContents[Random.Range(0, buyGuideContents.Count)];
        }

        /// <summary>
        /// 子代颜色: one parent's colour at random; with babyColorUpgradeRate it is one step above
        /// the higher parent instead (F, gold, is the top).
        /// </summary>
        public ColorType GetBabyColor(ColorType a, ColorType b)
        {
            // Enum values compare by their numbers, so higher is the larger of the two parents;
            // equal parents give that same colour.
            ColorType higher = a > b ? a : b;
            // The upgrade roll happens only below F, so gold parents never step past the top and
            // fall through to the coin flip.
            if (higher < ColorType.F && Random.value < babyColorUpgradeRate)
            {
                return higher + 1;
            }
            // Otherwise a second roll picks a parent evenly: with babyColorUpgradeRate 0.2 and a
            // higher parent below F, the result is one step up 20% of the time and each parent's
            // colour 40%.
            return Random.value < 0.5f ? a : b;
        }
    }
}
