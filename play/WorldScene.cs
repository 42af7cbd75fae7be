// The game's world as its scene and prefabs hold it: the camera, the managers, the eco boxes with their scenery and
// paths, the mate boxes, the shop tools, and the prefabs the code instantiates or loads from Resources.
// The UI canvas and its panels are UiScene's. References left empty here are filled by Build.FillEmptyReferences.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Calletix;
using DamageNumbersPro;
using Lean.Pool;
using Newtonsoft.Json;
using SWS;
using TMPro;
using UnityEngine;
using UnityEditor.Events;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using Make = Play.Build;

namespace Play
{
    public static class WorldScene
    {
        const int BoxCount = 4, MateBoxCount = 4;
        static Transform prefabs;
        static Material skinModeMaterial, normalMaterial;

        public static void Build()
        {
            // Prefab assets sit under one inactive root so their scripts never run; the prefab roots themselves are active.
            prefabs = Make.Object("Prefabs").transform;
            prefabs.gameObject.SetActive(false);
            normalMaterial = NewMaterial("Sprite-Lit-Default");
            skinModeMaterial = NewMaterial("SkinModeHighlight");

            BuildCamera();
            Make.Add<InitializeEasySpreadsheet>("InitializeEasySpreadsheet");
            BuildResources();
            Make.Add<IdleDatabase>("IdleDatabase");
            Make.Add<ArchiveManager>("ArchiveManager");
            var boxes = BuildEcoBoxes();
            var mateBoxes = BuildMateBoxes();
            BuildTools();
            var dataManager = Make.Add<DataManager>("DataManager");
            dataManager.boxes = boxes;
            dataManager.mateBoxController = mateBoxes;
            BuildLandscape();
            BuildFeeding();
            BuildCreatureViews();
            BuildWorldManagers();
            BuildWeather();
            BuildSystem();
            BuildAudio();
            // Unity's loader never leaves a serialized list or string null, in prefabs either.
            Make.FillEmptyCollections(prefabs.gameObject);
        }

        #region Helpers

        /// <summary>A prefab asset: an active root under the inactive "Prefabs" holder.</summary>
        static GameObject Prefab(string name) => Make.Object(name, prefabs);

        static Material NewMaterial(string name) => new Material(Shader.Find("Sprites/Default")) { name = name };

        static Sprite Placeholder(string name)
        {
            var sprite = Sprite.Create(new Texture2D(32, 32) { name = name }, new Rect(0, 0, 32, 32), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }

        static T Child<T>(string name, Transform parent, Vector3 position, string layer = null) where T : Component
        {
            var component = Make.Add<T>(name, parent, position);
            if (layer != null) component.gameObject.layer = LayerMask.NameToLayer(layer);
            return component;
        }

        static BoxCollider2D Box(string name, Transform parent, Vector2 center, Vector2 size, string layer, bool trigger = false)
        {
            var box = Child<BoxCollider2D>(name, parent, center, layer);
            box.size = size;
            box.isTrigger = trigger;
            return box;
        }

        /// <summary>A roaming path: PathManager, PathData, PathInitHelper (waypoints inside the ground are dropped), waypoint children.</summary>
        static PathManager Path(string name, Transform parent, CreatureType type, params Vector2[] points)
        {
            var path = Make.Add<PathManager>(name, parent);
            path.gameObject.AddComponent<PathData>().pathType = type;
            var helper = path.gameObject.AddComponent<PathInitHelper>();
            Make.Set(helper, "targetLayers", (LayerMask)LayerMask.GetMask("Ground"));
            Make.LeaveEmpty(helper, "downPoint"); // no direction check: a down point would become a waypoint
            for (var i = 0; i < points.Length; i++) Make.Object("Waypoint" + i, path.transform, points[i]);
            return path;
        }

        #endregion

        static void BuildCamera()
        {
            var camera = Make.Add<Camera>("Main Camera");
            camera.tag = "MainCamera";
            camera.orthographic = true;
            camera.orthographicSize = 5f;
            camera.transform.position = new Vector3(0f, 0f, -10f);
            // Clicks on the world go through the normal raycaster; in skin mode only decor (layer Landscape) is hit.
            var normal = camera.gameObject.AddComponent<Physics2DRaycaster>();
            // The scenery's physics-only colliders (ground, water, pond bed, air walls) take no clicks, or swimmers and the
            // background in front of them could not be clicked.
            normal.eventMask = ~LayerMask.GetMask("Ground", "Water", "Underwater", "AirWall");
            var skin = camera.gameObject.AddComponent<Physics2DRaycaster>();
            skin.eventMask = LayerMask.GetMask("Landscape");
            var skinLayer = camera.gameObject.AddComponent<SkinLayerHelper>();
            Make.Set(skinLayer, "physics2DRaycasterNormal", normal);
            Make.Set(skinLayer, "physics2DRaycasterSkin", skin);

            var volume = Make.Add<Volume>("Global Volume");
            volume.sharedProfile = Make.Asset<VolumeProfile>("PostProcessProfile");
            volume.sharedProfile.Add<Bloom>();
            volume.sharedProfile.Add<ChromaticAberration>().active = false;
            volume.gameObject.AddComponent<PostProcessingHelper>().volume = volume;
        }

        /// <summary>RM: the shared sprites, sounds, materials, prefabs and popup contents.</summary>
        static void BuildResources()
        {
            var rm = Make.Add<RM>("RM");
            Sprite Load(string path) => Resources.Load<Sprite>(path);
            var icons = System.IO.Path.Combine(Resources.RootPath, "IdleIcons");
            rm.iconsList = (Directory.Exists(icons) ? Directory.GetFiles(icons, "*.png") : new string[0]).OrderBy(f => f)
                .Select(f => Load("IdleIcons/" + System.IO.Path.GetFileNameWithoutExtension(f))).ToList();
            rm.creatureTypeSprites = Enumerable.Range(0, 6).Select(i => Load("RMSprites/CreatureType_" + i)).ToList();
            rm.creatureColorSprites = "ABCDEF".Select(c => Load("RMSprites/CreatureColor_" + c)).ToList();
            rm.mateBoxLockedSprites = Enumerable.Range(0, 3).Select(i => Load("RMSprites/MateBoxLocked_" + i)).ToList();
            rm.titleSfx = new List<SFXObject> { Make.Asset<SFXObject>("TitleSfx") };
            rm.insectClickSfx = Enum.GetNames(typeof(SfxType)).Select(n => Make.Asset<SFXObject>("InsectClick_" + n)).ToList();
            foreach (var field in typeof(RM).GetFields().Where(f => f.FieldType == typeof(Material)))
                field.SetValue(rm, NewMaterial(field.Name));

            rm.numberHint = NumberPrefab("NumberHint");
            rm.moneyHint = NumberPrefab("MoneyHint");
            rm.levelUpEffect = Prefab("LevelUpEffect");
            rm.levelUpEffect.AddComponent<ParticleSystem>();
            rm.levelUpEffect.AddComponent<AutoDisableHelper>().disableAfterTime = 1.5f;

            // The guide as ToolManager.AddGuide spawns it: data only (DataManager fills it from sheet row 3); LevelManager makes its view.
            rm.guideGameObject = Prefab("Guide");
            var guide = rm.guideGameObject.AddComponent<IdleObject>();
            Make.Set(rm.guideGameObject.AddComponent<Guide>(), "idleObject", guide);

            rm.allUnlockContent = Popup("S_Popup_AllArchiveUnlocked");
            rm.buyGuideContents = Enumerable.Range(1, 3).Select(i => Popup("S_Popup_BuyGuide_" + i)).ToList();
        }

        static GameObject NumberPrefab(string name)
        {
            var prefab = Prefab(name);
            prefab.AddComponent<DamageNumberMesh>();
            Make.Add<TextMeshPro>("Text", prefab.transform);
            return prefab;
        }

        static PopupContent Popup(string message, PopupContent.PopupType type = PopupContent.PopupType.Tutorial)
        {
            var content = Make.Asset<PopupContent>(message);
            content.message = message;
            content.type = type;
            content.duration = 4f;
            content.sfx = Make.Asset<SFXObject>("PopupSfx");
            return content;
        }

        /// <summary>The eco boxes' data objects; the creatures of a box are its direct children.</summary>
        static List<BoxData> BuildEcoBoxes()
        {
            var root = Make.Object("EcoBoxes").transform;
            return Enumerable.Range(1, BoxCount).Select(i =>
            {
                var box = Make.Add<BoxData>("EcoBox" + i, root);
                box.boxName = "S_EcoBox_" + i;
                box.capacity = 10;
                return box;
            }).ToList();
        }

        /// <summary>The breeding rooms; their creatures are their direct children. Level configs: unlock price, then upgrades.</summary>
        static MateBoxController BuildMateBoxes()
        {
            var controller = Make.Add<MateBoxController>("MateBoxController");
            controller.mateBoxes = new List<MateBox>();
            for (var i = 0; i < MateBoxCount; i++)
            {
                var mateBox = Make.Add<MateBox>("MateBox" + (i + 1), controller.transform);
                mateBox.mateBoxName = "S_MateBox_" + (i + 1);
                var price = 2000L * (long)Math.Pow(5, i);
                mateBox.configs = new[] { (1, 1f, 1f), (3, 1.5f, 1.5f), (10, 2f, 2f) }
                    .Select(c => new MateBoxLevelConfig { price = price * c.Item1, mateSpeedMultiplier = c.Item2, eggSpeedMultiplier = c.Item3 }).ToList();
                Make.LeaveEmpty(mateBox, "firstIdle", "secondIdle", "eggIdle");
                controller.mateBoxes.Add(mateBox);
            }
            return controller;
        }

        /// <summary>
        /// The shop's tools: one ToolOrderModel per tool, one ToolModel child per level (the last one the maxed row), each
        /// level's onPurchase calling ToolManager's setters as the scene's persistent listeners do.
        /// </summary>
        static void BuildTools()
        {
            var tools = Make.Add<ToolManager>("ToolManager");
            void Tool(int index, double price, double growth, int levels, Action<UnityEvent, int> purchase, int preTool = -1, bool noGuide = false)
            {
                var order = Make.Add<ToolOrderModel>("Tool" + index, tools.transform);
                Make.Set(order, "toolIndex", index);
                Make.Set(order, "toolOrderIndex", index);
                Make.Set(order, "preToolIndex", preTool);
                Make.Set(order, "noGuide", noGuide);
                for (var level = 0; level <= levels; level++)
                {
                    var model = Make.Add<ToolModel>("Level" + level, order.transform);
                    model.toolIndex = index;
                    model.toolName = $"Tool_{index}_Name";
                    model.description = $"Tool_{index}_Desc";
                    model.price = Math.Round(price * Math.Pow(growth, level));
                    model.isFirstLevel = level == 0;
                    model.isMaxLevel = level == levels;
                    model.onPurchase = new UnityEvent();
                    if (level < levels) purchase(model.onPurchase, level);
                }
                if (index == 0) Make.Set(tools, "expTransform", order.transform);
                if (index == 1) Make.Set(tools, "autoFeedTransform", order.transform);
            }
            // Each level passes its value to one setter, as the inspector's persistent listeners do.
            void Float(UnityEvent e, UnityAction<float> call, float value) => UnityEventTools.AddFloatPersistentListener(e, call, value);
            void Int(UnityEvent e, UnityAction<int> call, int value) => UnityEventTools.AddIntPersistentListener(e, call, value);
            void Void(UnityEvent e, UnityAction call) => UnityEventTools.AddVoidPersistentListener(e, call);
            Tool(0, 100, 4, 4, (e, l) => { Float(e, tools.SetFeedExp, 10f * (1 << l)); Void(e, tools.CheckEfficientFeeding); });
            Tool(1, 150, 4, 5, (e, l) => { Float(e, tools.ChangeAutoFeedInterval, 0.4f - 0.07f * l); Void(e, tools.CheckEfficientFeeding); });
            Tool(2, 500, 1.4, 24, (e, l) => { Int(e, tools.AddEcoBoxCapacity, l % BoxCount * 1000 + 5); if (l == 23) Void(e, tools.BuyAllBoxTypes); });
            Tool(3, 2000, 8, BoxCount - 1, (e, l) => { Int(e, tools.UnlockEcoBox, l + 1); if (l == BoxCount - 2) Void(e, tools.BuyAllEcoBoxes); });
            Tool(4, 1000, 6, BoxCount, (e, l) => Int(e, tools.UnlockBoxBase, l));
            Tool(5, 800, 5, 4, (e, l) => Int(e, tools.SetLandscapeRefreshLevel, l + 1));
            Tool(6, 1200, 6, 2, (e, l) => Int(e, tools.SetLandscapeRefreshItemCount, 4 + l));
            Tool(7, 300, 3, 7, (e, l) => Int(e, tools.SetFoodLevel, l + 2));
            Tool(8, 50, 1, 1, (e, l) => Void(e, tools.AddGuide), noGuide: true);
            Tool(9, 200, 5, 4, (e, l) => Float(e, tools.SetGuideOutput, new[] { 3f, 10f, 30f, 100f }[l]), preTool: 8);
            Tool(10, 5000, 1, 1, (e, l) => { });
            Tool(11, 1000, 2, 5, (e, l) => Int(e, tools.ChangeGuideColor, l + 1), preTool: 8);
            // Repeatable: the purchase is taken back, so the row stays on level 0.
            Tool(12, 100, 1, 1, (e, l) => { Void(e, tools.CheatRefreshLandscape); Int(e, tools.ReduceToolLevel, 12); });
        }

        /// <summary>
        /// Decor: the catalogue, the stock, the manager with one scenery holder per eco box (ground, water, wallpaper, paths,
        /// perches), the box bases with the default log, and every decor prefab registered at its Resources path.
        /// </summary>
        static void BuildLandscape()
        {
            Make.Add<LandscapeDatabase>("LandscapeDatabase");
            Make.Add<LandscapesDataController>("LandscapesDataController");
            var manager = Make.Add<LandscapeManager>("LandscapeManager");
            var catalogue = JsonConvert.DeserializeObject<List<LandscapeObject>>(Resources.Load<TextAsset>("Landscapes").text);
            foreach (var entry in catalogue) Resources.Register(entry.prefabPath, Decor(entry, prefabs));

            var baseManager = Make.Add<BaseManager>("BaseManager");
            var holders = new List<Transform>();
            var skins = new List<LandscapeManager.BoxSkinRenderers>();
            var bases = new List<GameObject>();
            for (var i = 0; i < BoxCount; i++)
            {
                holders.Add(Scenery(i, manager.transform, out var skin));
                skins.Add(skin);
                var boxBase = Make.Object("BoxBase" + (i + 1), baseManager.transform);
                var log = Decor(catalogue.Find(x => x.id == 201), boxBase.transform);
                log.transform.position = new Vector3(-5.5f, -2f, 0f);
                Make.Set(log.GetComponent<LandscapeSensors>(), "isFixed", true);
                log.AddComponent<DefaultLandscape>().landscape = log.GetComponent<Landscape>();
                bases.Add(boxBase);
            }
            Make.Set(manager, "landscapeHolders", holders);
            Make.Set(manager, "boxSkinRenderers", skins);
            Make.Set(baseManager, "boxBases", bases);
        }

        /// <summary>
        /// One eco box's scenery (shown while it is the active box): land on the left, a pond on the right, air walls at the
        /// sides, a branch; a path per creature type and three perches for flyers.
        /// </summary>
        static Transform Scenery(int index, Transform parent, out LandscapeManager.BoxSkinRenderers skin)
        {
            var root = Make.Object("Scenery" + (index + 1), parent).transform;
            skin = new LandscapeManager.BoxSkinRenderers
            {
                wallpaper = Child<SpriteRenderer>("Wallpaper", root, Vector3.zero),
                ground = Box("Ground", root, new Vector2(-3f, -4f), new Vector2(12f, 3f), "Ground").gameObject.AddComponent<SpriteRenderer>(),
                water = Box("Water", root, new Vector2(6f, -2.75f), new Vector2(6f, 3.5f), "Water", trigger: true).gameObject.AddComponent<SpriteRenderer>(),
            };
            skin.wallpaper.sortingLayerName = skin.ground.sortingLayerName = skin.water.sortingLayerName = "Back";
            skin.wallpaper.sortingOrder = -10;
            Child<SpriteMask>("Interior", root, Vector3.zero).sprite = Placeholder("EcoBoxInterior"); // creatures show inside the box
            Box("Pondbed", root, new Vector2(6f, -5f), new Vector2(6f, 1f), "Underwater");
            Box("AirWallLeft", root, new Vector2(-9.2f, 0f), new Vector2(0.4f, 12f), "AirWall");
            Box("AirWallRight", root, new Vector2(9.2f, 0f), new Vector2(0.4f, 12f), "AirWall");
            Child<SpriteRenderer>("Branch", root, new Vector3(-7.5f, -0.3f, 0f)).sortingLayerName = "Middle";

            var paths = Make.Add<WaypointManagerData>("Paths", root);
            paths.gameObject.AddComponent<SortingGroup>().sortingLayerName = "Middle";
            Path("LandPath", paths.transform, CreatureType.陆行, V(-8, -2.2f), V(-6, -2.2f), V(-4, -2.2f), V(-2, -2.2f), V(0, -2.2f), V(2, -2.2f));
            Path("TreePath", paths.transform, CreatureType.树栖, V(-7.5f, -2.2f), V(-7.4f, -1.2f), V(-7.6f, -0.2f), V(-7.5f, 0.8f), V(-7.4f, 1.6f));
            Path("AirPath", paths.transform, CreatureType.飞行, V(-7, 2), V(-3, 3.2f), V(1, 2.4f), V(5, 3.4f), V(7.5f, 2));
            Path("WaterPath", paths.transform, CreatureType.游动, V(3.8f, -2), V(5.5f, -2.6f), V(7, -1.8f), V(8.4f, -2.8f));
            Path("BottomPath", paths.transform, CreatureType.底栖, V(3.8f, -4.2f), V(5.5f, -4.2f), V(7, -4.2f), V(8.4f, -4.2f));

            // Perches: a landing path above a centre point on the ground or the branch.
            var perches = Make.Object("Perches", root).transform;
            perches.gameObject.AddComponent<SortingGroup>().sortingLayerName = "Middle";
            foreach (var (perch, centre) in new[] { (V(-5, -1.6f), V(-5, -2.5f)), (V(-1, -1.7f), V(-1, -2.5f)), (V(-7.5f, 1.9f), V(-7.5f, 1f)) })
            {
                var station = Make.Add<StationPoint>("Perch" + perch.x, perches, perch);
                Make.Set(station, "centerPoint", Make.Object(station.name + "Centre", perches, centre).transform);
                station.gameObject.AddComponent<PathManager>();
                Make.Object("Approach", station.transform, perch + V(0, 1.5f));
                Make.Object("Landing", station.transform, perch);
            }

            var lamp = Make.Add<LightSwitchHelper>("NightLight", root);
            Make.Set(lamp, "lightRoot", Make.Object("Moonlight", lamp.transform));
            return root;
        }

        static Vector2 V(float x, float y) => new Vector2(x, y);

        /// <summary>
        /// A decor prefab as Landscapes.json describes it: one skin child per skin (sprite, collider on layer Landscape),
        /// a tree path when the piece carries one, night lights when it glows, a swaying animation for plants.
        /// </summary>
        static GameObject Decor(LandscapeObject entry, Transform parent)
        {
            var root = Make.Object("Landscape" + entry.id, parent);
            var landscape = root.AddComponent<Landscape>();
            landscape.id = entry.id;
            var group = root.AddComponent<SortingGroup>();
            group.sortingLayerName = "Middle";
            var sensors = root.AddComponent<LandscapeSensors>();
            Make.Set(sensors, "landscape", landscape);
            Make.Set(sensors, "sortingGroup", group);
            root.AddComponent<Move2DObject>();
            var size = 0.6f + 0.5f * (int)entry.sizeLevel;
            // Large pieces: the position tools sit at the foot (first child) rather than over the piece.
            if (entry.sizeLevel >= LandscapeSizeLevel.L)
                Make.Add<UIPositionAnchorHelper>("ToolbarAnchor", root.transform).transform.localPosition = V(0, -size / 2);
            for (var i = 0; i < Math.Max(1, entry.skinExpList.Count); i++)
            {
                var skin = Child<SpriteRenderer>("Skin" + i, root.transform, Vector3.zero, "Landscape");
                skin.sprite = Resources.Load<Sprite>(entry.iconPath);
                skin.gameObject.AddComponent<BoxCollider2D>().size = Vector2.one * size;
                var highlight = skin.gameObject.AddComponent<ChangeMaterialOnSkinMode>();
                Make.Set(highlight, "normalMaterial", normalMaterial);
                Make.Set(highlight, "skinModeMaterial", skinModeMaterial);
                // Creatures behind the piece show as silhouettes; the mask is made at run time.
                var mask = skin.gameObject.AddComponent<SpriteMaskAutoConfigHelper>();
                Make.Set(mask, "spriteRenderer", skin);
                Make.Set(mask, "sortingGroup", group);
                Make.LeaveEmpty(mask, "maskObject", "spriteMask");
                landscape.skinObjects.Add(skin.gameObject);
            }
            // Trigger sensors on a strip at the piece's foot: the positive one must touch a surface of the piece's types, the
            // negative one none of the others (bar the water, which a piece on the pondbed stands in).
            var foot = Box("Foot", root.transform, V(0, 0.1f - size / 2), V(size / 2, 0.2f), null, trigger: true).gameObject;
            var positive = foot.AddComponent<Micosmo.SensorToolkit.TriggerSensor2D>();
            var negative = foot.AddComponent<Micosmo.SensorToolkit.TriggerSensor2D>();
            var surfaces = new[] { "Ground", "Water", "Underwater" }; // by LandscapeType
            positive.DetectsOnLayers = LayerMask.GetMask(entry.landscapeTypeList.Select(t => surfaces[(int)t]).ToArray());
            negative.DetectsOnLayers = LayerMask.GetMask(surfaces) & ~positive.DetectsOnLayers & ~(entry.landscapeTypeList.Contains(LandscapeType.水底) ? LayerMask.GetMask("Water") : 0);
            Make.Set(sensors, "positiveSensors", new List<Micosmo.SensorToolkit.Sensor> { positive }, "negativeSensors", new List<Micosmo.SensorToolkit.Sensor> { negative });
            if (entry.hasTreePath)
                Path("TreePath", root.transform, CreatureType.树栖, V(-size / 3, -size / 2 + 0.2f), V(0, 0), V(size / 3, size / 2), V(size / 3, size / 2 + 0.8f));
            if (entry.isLighting)
            {
                var light = Make.Add<LightLayerHelper>("Light", root.transform);
                Make.Set(light, "targetSortingGroup", group);
                foreach (var layer in new[] { "Back", "Middle", "Front" }) Make.Set(light, layer.ToLower() + "LayerLight", Make.Object(layer + "Light", light.transform));
                Make.Set(root.AddComponent<LightSwitchHelper>(), "lightRoot", light.gameObject);
                // The glow sits off-centre and drifts across the piece: mirroring the piece flips its side and its drift.
                var glow = Make.Add<ParticleSystem>("Glow", root.transform);
                glow.transform.localPosition = V(size / 4, size / 4);
                var drift = glow.gameObject.AddComponent<ParticleDirectionHelper>();
                Make.Set(drift, "centerPoint", root.transform);
                Make.Set(drift, "emitPoint", glow.transform);
                Make.Set(drift, "leftVectorMin", new Vector3(0.1f, 0.2f, 0f));
                Make.Set(drift, "leftVectorMax", new Vector3(0.4f, 0.6f, 0f));
                Make.Set(drift, "rightVectorMin", new Vector3(-0.4f, 0.2f, 0f));
                Make.Set(drift, "rightVectorMax", new Vector3(-0.1f, 0.6f, 0f));
                root.AddComponent<LandscapeParticleHelper>();
            }
            if (entry.isPlant) Make.Set(root.AddComponent<LandscapeAnimationHelper>(), "animator", root.GetComponent<Animator>());
            if (!entry.isInShop && entry.id != 201)
            {
                var interactive = root.AddComponent<InterLandscapeAnimationHelper>();
                Make.Set(interactive, "animator", root.GetComponent<Animator>());
                Make.Set(interactive, "clickCollider", Box("ClickArea", root.transform, Vector2.zero, Vector2.one * size, "Default", trigger: true).gameObject);
                Make.Set(interactive, "clickSound", Make.Asset<Sonity.SoundEvent>("DecorClick"));
            }
            return root;
        }

        /// <summary>Dropped food: the Holder, the pool with the food prefab, the FeedManager, and the background click.</summary>
        static void BuildFeeding()
        {
            Make.Add<Holder>("Holder");
            var food = Prefab("Food");
            food.tag = "Food";
            var sprites = food.AddComponent<FoodRandomSpriteHelper>();
            for (var level = 1; level <= 8; level++)
                Make.Set(sprites, "spritesLevel" + level, Enumerable.Range(0, 3).Select(i => Placeholder($"Food_{level}_{i}")).ToList());
            var collider = food.AddComponent<CircleCollider2D>();
            collider.isTrigger = true;
            collider.radius = 0.05f;
            food.AddComponent<StopOnGroundHelper>();
            food.AddComponent<AutoDisable>();

            var pools = Make.Add<ObjectPoolManager>("ObjectPoolManager");
            var pool = Make.Add<LeanGameObjectPool>(ObjectPoolManager.PoolType.Food.ToString(), pools.transform);
            pool.Prefab = food;
            Make.Set(pools, "pools", new List<LeanGameObjectPool> { pool });
            Make.Add<FeedManager>("FeedManager");

            var background = Child<BoxCollider2D>("Background", null, new Vector3(0f, 0f, 10f));
            background.size = new Vector2(18f, 10f);
            background.gameObject.AddComponent<SpriteRenderer>().sortingOrder = -20;
            background.gameObject.AddComponent<BgButtonHelper>();
        }

        /// <summary>
        /// The creature views LevelManager instantiates, registered at the sheet's prefab paths (IdlePrefabs/...):
        /// eggs, pupae and mating pairs stay put; walkers, swimmers and climbers pause and go; flyers roam and perch.
        /// </summary>
        static void BuildCreatureViews()
        {
            Make.Add<LevelManager>("LevelManager");
            View("Egg", SfxType.无, moves: false);
            View("Pupa", SfxType.无, moves: false);
            View("Mating", SfxType.无, moves: false);
            View("Land", SfxType.弹跳);
            View("Tree", SfxType.多足);
            View("SingingLand", SfxType.弹跳).AddComponent<InsectSoundConfig>(); // a singing insect's: it starts the chorus
            View("SingingTree", SfxType.多足).AddComponent<InsectSoundConfig>();
            View("Air", SfxType.飞行, flyer: true);
            View("Firefly", SfxType.飞行, flyer: true, glows: true); // a lighting colour's flyer: its light is on at night
            View("Water", SfxType.水生);
            View("Bottom", SfxType.甲虫);
            View("Guide", SfxType.小型, guide: true);
        }

        static GameObject View(string kind, SfxType sfx, bool moves = true, bool flyer = false, bool guide = false, bool glows = false)
        {
            var root = Prefab("Idle" + kind);
            var model = Make.Object("Model", root.transform);
            var sprite = model.AddComponent<SpriteRenderer>();
            model.AddComponent<Animator>();
            var emoji = Make.Object("Emoji", root.transform);
            emoji.AddComponent<SpriteRenderer>();
            emoji.SetActive(false);
            // A different face each time it shows.
            Make.Set(emoji.AddComponent<RandomSpriteHelper>(), "sprites", Enumerable.Range(0, 3).Select(i => Placeholder("Emoji_" + i)).ToList());
            var customName = Make.Add<TextMeshPro>("CustomName", root.transform);
            customName.gameObject.SetActive(false);
            var collider = root.AddComponent<BoxCollider2D>();
            collider.isTrigger = true;
            collider.size = new Vector2(0.8f, 0.6f);
            root.AddComponent<splineMove>().loopType = splineMove.LoopType.pingPong;

            var view = root.AddComponent<IdleObject2D>();
            Make.Set(view, "sr", sprite);
            Make.Set(view, "damageNumberHelper", root.AddComponent<DamageNumberHelper>());
            Make.Set(view, "emoji", emoji);
            Make.Set(view, "emojiOffset", new Vector2(0f, 0.6f));
            Make.Set(view, "customName", customName.gameObject);
            Make.Set(view, "customNameText", customName);
            Make.Set(view, "canGenerateMoney", guide);
            Make.Set(view, "sfxTypeEnum", sfx);
            Make.Set(view, "sfxEvent", Make.Asset<Sonity.SoundEvent>(kind + "Click"));
            var mover = root.AddComponent<Calletix.SplineMoveInitializer>();
            Make.Set(mover, "idleObject2D", view);
            if (!moves) mover.minSpeed = mover.maxSpeed = 0f;
            else if (flyer) root.AddComponent<SplineMoveIdleAirHelper>();
            else root.AddComponent<SplineMoveIdleHelper>();
            if (glows) Make.Set(root.AddComponent<LightSwitchHelper>(), "lightRoot", Make.Object("Glow", root.transform));
            Resources.Register("IdlePrefabs/" + kind, root);
            return root;
        }

        static void BuildWorldManagers()
        {
            var cursors = Make.Add<CursorManager>("CursorManager");
            foreach (var mode in new[] { "Sell", "Skin" })
                Make.Set(cursors, mode.ToLower() + "Cursor", Make.Add<SpriteRenderer>(mode + "Cursor", cursors.transform).gameObject);
            Make.Add<NavManager>("NavManager");
            Make.Add<LightManager>("LightManager");
            Make.Add<QTEManager>("QTEManager");
            // Break reminders after each hour of play; the last, at eight hours, is when the long-play achievement is checked.
            var breaks = Enumerable.Range(1, 3).Select(i => Popup("S_Popup_Pomodoro_" + i, PopupContent.PopupType.Pomodoro)).ToList();
            var longPlay = new List<PopupContent> { Popup("S_Popup_Pomodoro_LongPlay", PopupContent.PopupType.Pomodoro) };
            Make.Set(Make.Add<PomodoroManager>("PomodoroManager"), "pomodoroDataList", Enumerable.Range(1, 8)
                .Select(h => new PomodoroManager.PomodoroData { time = h * 3600f, contentPool = h < 8 ? breaks : longPlay }).ToList());
            Make.Add<DOTweenManager>("DOTweenManager");
        }

        static void BuildWeather()
        {
            var weather = Make.Add<WeatherManager>("WeatherManager");
            var fog = Make.Add<FogController>("Fog", weather.transform);
            Make.Set(fog, "fogObjects", new List<GameObject> { Make.Object("FogBank", fog.transform) });
            Make.Set(fog, "fogParticleHelper", Make.Add<FogParticleHelper>("FogParticles", fog.transform));
            Make.Set(fog, "fogFlashParticleHelper", Make.Add<FogFlashParticleHelper>("FogFlash", fog.transform));
            var rain = Make.Add<RainController>("Rain", weather.transform);
            Make.Set(rain, "durations", new List<float> { 90f, 150f, 240f });
            Make.Set(rain, "rainObjects", new List<GameObject> { Make.Add<ParticleSystem>("RainDrops", rain.transform).gameObject });
            var snow = Make.Add<SnowController>("Snow", weather.transform);
            var flakes = Make.Add<SnowParticleHelper>("SnowFlakes", snow.transform);
            Make.Set(snow, "snowObjects", new List<GameObject> { flakes.gameObject });
            Make.Set(snow, "snowParticleHelpers", new List<SnowParticleHelper> { flakes });
            Make.Set(weather, "fogController", fog);
            Make.Set(weather, "rainController", rain);
            Make.Set(weather, "snowController", snow);
        }

        /// <summary>The window, settings, saving, single-instance lock, restart and Steam.</summary>
        static void BuildSystem()
        {
            Make.Add<MutexLock>("MutexLock");
            Make.Add<RunInBgHelper>("RunInBackground");
            Make.Add<BorderlessWindow>("BorderlessWindow");
            var resolutions = Make.Add<ResolutionManager>("ResolutionManager");
            Make.Set(resolutions, "customResolutions", new List<Vector2Int>
                { new Vector2Int(1280, 720), new Vector2Int(1600, 900), new Vector2Int(1920, 1080), new Vector2Int(2560, 1440) });
            Make.Add<SettingsManager>("SettingsManager");
            Make.Add<SaveManager>("SaveManager");
            Make.Add<RestartManager>("RestartManager");
            Make.Add<SteamManager>("SteamManager");
            Make.Add<SteamAchievements>("SteamAchievements");
        }

        static void BuildAudio()
        {
            Make.Set(Make.Add<AudioMixerController>("AudioMixerController"), "audioMixer", new AudioMixer { name = "MainMixer" });
            var sounds = Make.Add<Calletix.SoundManager>("SoundManager");
            Make.Set(Make.Add<Sonity.SoundManager>("Sonity SoundManager").gameObject.AddComponent<SonityHelper>(), "soundManager", sounds);
            Make.Add<SFXManager>("SFXManager");
            Make.Add<PlaylistManager>("PlaylistManager");
            // One ambient chorus, played while a creature with an InsectSoundConfig of its type is on screen.
            var insects = Make.Add<InsectSoundManager>("InsectSoundManager");
            var chorus = Make.Add<InsectSound>("Chorus", insects.transform);
            Make.Set(chorus, "soundObject", Make.Object("ChorusSource", chorus.transform));
            Make.Set(insects, "insectSounds", new List<InsectSound> { chorus });
            Make.Set(insects, "hasSound", new List<bool> { false });
        }
    }
}
