// Builds the game's UI in code, as the scene and its prefabs hold it: the canvas, the UIManager with every panel, their
// rows, row prefabs, buttons (inspector listeners as persistent ones), the tutorial and the options; and the Easy
// Spreadsheet demo scene. World objects (RM, DataManager, managers) are only looked up, to size lists; never built here.
using System;
using System.Collections.Generic;
using System.Linq;
using Calletix;
using I2.Loc;
using ModelShark;
using TMPro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using static Play.Build;

namespace Play
{
    /// <summary>
    /// Build and BuildEasySpreadsheetDemo are the two entry points. Build sets the static canvas
    /// and prefabs before any panel is made, because Make, Landscape and Qte read canvas, and
    /// Storehouse, Landscape and Pomodoro place their row and timer prefabs under prefabs. A second
    /// Build call overwrites both fields.
    /// </summary>
    public static class UiScene
    {
        // Serialized references the game expects to be empty in the scene (set or found at run time).
        static readonly HashSet<string> LeftEmpty = new HashSet<string> { "target", "target2DObject", "targetSortingGroup", "blockCloseGameObject", "mainCamera" };
        /// <summary>
        /// Parallel to LanguageFields and read with the same index in Options. Languages[i] becomes
        /// the SetLanguage._Language of the i-th button, while LanguageFields[i] forms the
        /// UIOptions field names "&lt;field&gt;Toggle" and "&lt;field&gt;Button".
        /// </summary>
        static readonly string[] Languages = { "English", "Chinese", "Japanese", "Chinese (Traditional)", "Korean", "Portuguese (Brazil)" };
        /// <summary>
        /// Adding a language means adding to both arrays at the same position, and UIOptions needs
        /// the two matching fields; otherwise Set throws MissingFieldException.
        /// </summary>
        static readonly string[] LanguageFields = { "english", "chinese", "japanese", "traditionalChinese", "korean", "brazilianPortuguese" };
        /// <summary>
        /// Used by Shop and Storehouse through Choices with the suffix "IdleButton", so the panels
        /// need fields such as "allIdleButton" and "underwaterIdleButton". Archive keeps its own
        /// list, with "bottom" in place of "underwater".
        /// </summary>
        static readonly string[] CreatureTabs = { "all", "land", "tree", "air", "water", "underwater" };

        // Rows of the shop's decor offer: the offer has DataManager.landscapeRefreshItemCount slots, which a tool raises.
        const int OfferRows = 6;

        /// <summary>
        /// Null until Build runs NewCanvas. Make hands this one canvas to any empty Canvas field
        /// rather than creating a new one. Landscape's position tools and the move QTE's path
        /// helper also read it.
        /// </summary>
        static Canvas canvas;
        /// <summary>
        /// Built as an inactive root. Row and timer prefabs kept here don't run as scene objects.
        /// Build.IsPrefab treats anything under an inactive root as a prefab, and Scenes.BuildGame
        /// passes only active roots to FillEmptyReferences, so these objects are neither searched
        /// nor taken as scene references.
        /// </summary>
        static Transform prefabs;

        // ---------------------------------------------------------------- helpers

        static GameObject Go(string name, Transform parent, bool active = true)
        {
            // Creating with a RectTransform makes every UI object a RectTransform. Scroll and
            // Landscape cast the transform to RectTransform, and those casts would throw on a
            // plain Transform.
            var go = new GameObject(name, typeof(RectTransform));
            // worldPositionStays false keeps the new object's local values unchanged under the
            // parent.
            if (parent != null) go.transform.SetParent(parent, false);
            // The object is deactivated before Add<T> puts its component on. A MonoBehaviour on an
            // inactive panel therefore doesn't get Awake or OnEnable until the panel is first
            // shown.
            go.SetActive(active);
            return go;
        }

        /// <summary>
        /// On&lt;T&gt; reuses a component of type T if the object already has one. A fresh Go
        /// object carries only its RectTransform, so in practice the component is added.
        /// </summary>
        static T Add<T>(string name, Transform parent, bool active = true) where T : Component => On<T>(Go(name, parent, active));

        /// <summary>An EventTrigger entry calling a method when the pointer enters the object, as the inspector wires it.</summary>
        static void OnPointerEnter(Component c, UnityAction call)
        {
            // A new entry per call. On<EventTrigger> reuses the object's trigger, so a second call
            // adds to the same trigger's list.
            var entry = new EventTrigger.Entry { eventID = EventTriggerType.PointerEnter };
            // Stored as a persistent listener, the kind the inspector serializes, not a run-time
            // AddListener.
            UnityEventTools.AddVoidPersistentListener(entry.callback, call);
            On<EventTrigger>(c).triggers.Add(entry);
        }

        static TextMeshProUGUI Text(string name, Transform parent, string text = "")
        {
            // Text objects are ordinary children, so the name given here becomes the child's
            // object name.
            var t = Add<TextMeshProUGUI>(name, parent);
            t.text = text;
            return t;
        }

        static Image Img(string name, Transform parent, bool active = true) => Add<Image>(name, parent, active);

        /// <summary>A button (Image, Button, the click sound helper); click is an inspector listener.</summary>
        static Button Btn(string name, Transform parent, UnityAction click = null, bool active = true)
        {
            // The Button goes on the Image's object. Setting b.image also makes that Image the
            // button's target graphic.
            var b = Img(name, parent, active).gameObject.AddComponent<Button>();
            b.image = b.GetComponent<Image>();
            // The sound helper is a game component. The fill loop at the end of Build reaches
            // these helpers as well, including those on buttons that Fill itself creates.
            b.gameObject.AddComponent<ButtonSFXHelper>();
            // With no click, onClick stays empty; the panel scripts may add their own listeners at
            // run time.
            if (click != null) UnityEventTools.AddPersistentListener(b.onClick, click);
            return b;
        }

        static Toggle Tgl(string name, Transform parent, ToggleGroup group = null)
        {
            // The toggle sits on its own Image like a button, with a sound helper of its own.
            var t = Img(name, parent).gameObject.AddComponent<Toggle>();
            t.gameObject.AddComponent<ToggleSFXHelper>();
            // A null group leaves the toggle ungrouped.
            if (group != null) t.group = group;
            return t;
        }

        static TMP_Dropdown Dropdown(string name, Transform parent)
        {
            var d = Add<TMP_Dropdown>(name, parent);
            // The caption label is a child named "Label" and is assigned as the dropdown's
            // captionText.
            d.captionText = Text("Label", d.transform);
            return d;
        }

        /// <summary>
        /// ToList runs make immediately for indices 0 to n-1 in order. This matters because make
        /// creates objects: with a lazy sequence, nothing would exist until the list was
        /// enumerated.
        /// </summary>
        static List<T> Many<T>(int n, Func<int, T> make) => Enumerable.Range(0, n).Select(make).ToList();

        /// <summary>
        /// Six references to one colour. InfoPanel fills its five colour lists with these.
        /// </summary>
        static List<Color> Six(Color c) => Enumerable.Repeat(c, 6).ToList();

        /// <summary>A scroll view (with the game's scroll helpers); returns its content, which holds the rows.</summary>
        static Transform Scroll(string name, Transform parent)
        {
            // Hierarchy is ScrollRect, then Viewport, then Content. Callers place their rows under
            // the returned Content.
            var scroll = Add<ScrollRect>(name, parent);
            // The cast holds because Go creates objects with a RectTransform.
            var content = (RectTransform)Go("Content", Go("Viewport", scroll.transform).transform).transform;
            scroll.content = content;
            // Both scroll helpers go on the ScrollRect's object.
            scroll.gameObject.AddComponent<UIScrollSpeedHelper>();
            scroll.gameObject.AddComponent<ResetScrollRectCoroutine>();
            return content;
        }

        /// <summary>A button with a "Selected" child (the highlight the panel turns on for the current choice).</summary>
        static (Button button, GameObject selected) Choice(string name, Transform parent)
        {
            var b = Btn(name, parent);
            // The highlight starts inactive; no choice is shown as selected until the panel picks
            // one.
            return (b, Go("Selected", b.transform, false));
        }

        /// <summary>
        /// One Choice per name (named name + suffix, each set into target's field of that name, then passed to also);
        /// returns their "Selected" highlights in order.
        /// </summary>
        static List<GameObject> Choices(Component target, Transform parent, string suffix, IEnumerable<string> names, Action<string, Button> also = null)
        {
            // Example: target shop, suffix "PanelButton", names idle and landscape create buttons
            // "idlePanelButton" and "landscapePanelButton" and set the shop fields of those names.
            var selected = new List<GameObject>();
            foreach (var n in names)
            {
                // The object name and the field name are the same string, so any later lookup by
                // object name matches the field.
                var (b, sel) = Choice(n + suffix, parent);
                selected.Add(sel);
                // Set throws MissingFieldException if target has no field of that name.
                Set(target, n + suffix, b);
                // also runs after the field is set and receives the bare name, not the suffixed
                // one.
                also?.Invoke(n, b);
            }
            // The highlights come back in the order of names, so a panel's selected-object list
            // lines up index by index with its buttons.
            return selected;
        }

        static TooltipTrigger Tooltip(Component c, string key = null)
        {
            // On reuses an existing trigger, so calling Tooltip twice on one object gives one
            // TooltipTrigger.
            var trigger = On<TooltipTrigger>(c);
            // With no key, the trigger gets no TooltipTextHelper here.
            if (key != null) Set(On<TooltipTextHelper>(c), "key", key);
            return trigger;
        }

        /// <summary>
        /// Fills the component's empty serialized references to UI parts with children named after the fields: buttons,
        /// texts, images, sliders, plain objects and transforms. Game components, assets and intended-empty fields stay
        /// as set by hand.
        /// </summary>
        static void Fill(Component c)
        {
            // Runs on the game components that the end of Build collects, one at a time.
            foreach (var f in SerializedFields(c.GetType()))
            {
                // Non-Unity fields are skipped, as are fields already holding a live object. The
                // Unity != treats destroyed objects as empty.
                if (!typeof(Object).IsAssignableFrom(f.FieldType) || f.GetValue(c) is Object o && o != null) continue;
                // The field name becomes the child's name. For example, an empty "closeButton"
                // field of type Button gets a child button named "closeButton".
                var made = LeftEmpty.Contains(f.Name) ? null : Make(f.FieldType, f.Name, c.transform);
                // Fields in LeftEmpty, and types Make returns null for (game components, assets,
                // abstract types), fall to LeaveEmpty. Build.FillEmptyReferences, run later by
                // Scenes.BuildGame, then skips them rather than creating an object or taking one
                // from the scene.
                if (made != null) f.SetValue(c, made);
                // What is still None (assets the build has none of, run-time targets, the first step's previous step)
                // stays None: the game falls back (e.g. RM's shared click sound) or sets it itself.
                else LeaveEmpty(c, f.Name);
            }
        }

        /// <summary>
        /// Checks run in order, and the order matters. TMP_Text is abstract and would be rejected
        /// at the abstract check, so it is matched first and given a TextMeshProUGUI.
        /// </summary>
        static Object Make(Type type, string name, Transform parent)
        {
            if (type == typeof(GameObject)) return Go(name, parent);
            // Both Transform and RectTransform fields get a new child's transform. Because Go is
            // used, that is a RectTransform.
            if (type == typeof(Transform) || type == typeof(RectTransform)) return Go(name, parent).transform;
            // Canvas fields share the single scene canvas; no new one is made.
            if (type == typeof(Canvas)) return canvas;
            // Buttons, toggles, texts and dropdowns go through their helpers, so they carry their
            // sound helper, image or caption as hand-built ones do.
            if (type == typeof(Button)) return Btn(name, parent);
            if (type == typeof(Toggle)) return Tgl(name, parent);
            if (type == typeof(TMP_Text) || type == typeof(TextMeshProUGUI)) return Text(name, parent);
            if (type == typeof(TMP_Dropdown)) return Dropdown(name, parent);
            // Abstract types and anything that isn't a Component, such as ScriptableObject assets,
            // return null and are left empty.
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) return null;
            // Namespace-matched types (Image, Slider and the other UnityEngine.UI or TMPro
            // components), plus TooltipTrigger, CanvasGroup and Animator, each get a bare child
            // with that one component. Every other component type returns null.
            if (type.Namespace == "UnityEngine.UI" || type.Namespace == "TMPro" || type == typeof(TooltipTrigger)
                || type == typeof(CanvasGroup) || type == typeof(Animator))
                return On(Go(name, parent), type);
            return null;
        }

        /// <summary>The Es tables (loaded here if nothing has yet), to size the lists that the scene holds one row per species for.</summary>
        static List<Es.Idles> IdleRows()
        {
            // Loads the tables through the Resources loader only when the idle list is empty. A
            // second call reuses the loaded list.
            if (Es.DataTables.GetIdlesList().Count == 0) new Es.DataTables().Load(new EasySpreadsheet.EsDataLoaderResources());
            return Es.DataTables.GetIdlesList();
        }

        /// <summary>
        /// true includes inactive objects, so world managers under inactive parents are found too.
        /// Returns null if the scene has none.
        /// </summary>
        static T Find<T>() where T : Object => Object.FindObjectOfType<T>(true);

        /// <summary>A scene's canvas, and the EventSystem if the scene has none yet.</summary>
        static Canvas NewCanvas()
        {
            // The canvas is a root object of its own.
            var c = Add<Canvas>("Canvas", null);
            // Added as a separate root through Play.Build.Add, with a plain Transform, and only
            // when none exists. Loading Game and the EasySpreadsheet demo together therefore
            // leaves one EventSystem.
            if (Find<EventSystem>() == null) Play.Build.Add<EventSystem>("EventSystem");
            return c;
        }

        // ---------------------------------------------------------------- the game's UI

        public static void Build()
        {
            // Read before the canvas exists. The counts size the shop rows and the archive cells.
            var idles = IdleRows();
            // Keeps rows with Id at least 1000 whose last digit is 3: 1013 is kept, 1010 and 999
            // are not.
            var adults = idles.Where(r => r.Id >= 1000 && r.Id % 10 == 3).ToList();
            // Same Id floor, last digit 0: 1010 counts, 1013 doesn't.
            int shopRows = idles.Count(r => r.Id >= 1000 && r.Id % 10 == 0);

            // canvas and prefabs must be set before the panel builders below run, since they read
            // both fields.
            canvas = NewCanvas();
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            canvas.scaleFactor = 1f;
            prefabs = Go("UIPrefabs", null, false).transform;
            var c = canvas.transform;

            // UIManager sits on the canvas object itself.
            var ui = On<UIManager>(canvas);
            // The HUD comes first; Tutorial, the last step, reads its buttons back by field name.
            ui.UIHud = Hud(c);
            ui.UIShop = Shop(c, shopRows);
            ui.UIStorehouse = Storehouse(c);
            ui.UIMateBox = MateBox(c);
            // Tutorial also reads UILandscape and puts a layer helper and a Canvas on it, so
            // Landscape must be built before Tutorial.
            ui.UILandscape = Landscape(c);
            ui.UIArchive = Archive(c, adults);
            ui.UIWeather = Weather(c);
            ui.UITutorial = TutorialPanel(c);
            ui.UIOptions = Options(c);
            ui.UIPomodoro = Pomodoro(c);
            ui.UIQuickTimeEvent = Qte(c);
            // Both panels are bare inactive objects. Their other references are left for the fill
            // loop below.
            ui.UIModalPanel = Add<UIModalPanel>("UIModalPanel", c, false);
            ui.UIPopupPanel = Add<UIPopupPanel>("UIPopupPanel", c, false);
            // typeBackgrounds is ordered tutorial background first, pomodoro background second.
            Set(ui.UIPopupPanel, "image", Img("Image", ui.UIPopupPanel.transform),
                "typeBackgrounds", new List<GameObject> { Go("TutorialBackground", ui.UIPopupPanel.transform), Go("PomodoroBackground", ui.UIPopupPanel.transform) });
            ui.UIHint = Hint(c);
            ui.UITitle = Title(c);
            ui.UIFade = Add<UIFade>("UIFade", c, false);
            // The fade's CanvasGroup is on the fade object itself.
            Set(ui.UIFade, "canvasGroup", On<CanvasGroup>(ui.UIFade));
            Tutorial(c, ui, adults);

            // Fill what is left, including the parts the filling itself makes (their buttons' sound helpers).
            var done = new HashSet<MonoBehaviour>();
            // Each pass collects game components under the canvas and under the inactive prefabs
            // root; prefabs isn't under the canvas and needs its own search. A pass's Fill can
            // create new ones: a "closeButton" field filled with Btn brings a new ButtonSFXHelper,
            // which the next pass picks up. The loop stops when a pass finds nothing new.
            for (List<MonoBehaviour> next; (next = canvas.GetComponentsInChildren<MonoBehaviour>(true).Concat(prefabs.GetComponentsInChildren<MonoBehaviour>(true))
                     .Where(x => IsGameType(x.GetType()) && done.Add(x)).ToList()).Count > 0;)
                foreach (var component in next) Fill(component);
        }

        static UIHud Hud(Transform c)
        {
            // UIHud gets its own Canvas, nested under the scene canvas, with scale factor 1.
            var hud = Add<UIHud>("UIHud", c);
            var t = hud.transform;
            On<Canvas>(hud).scaleFactor = 1f;
            var top = Go("TopBar", t).transform;
            var money = Text("MoneyText", top);
            Set(hud, "moneyText", money, "incomeText", Text("IncomeText", top), "capacityText", Text("CapacityText", top),
                "doubleIncomeEffect", Go("DoubleIncomeEffect", top, false));
            // The money text carries MoneyUnitHelper, whose tooltip trigger and tooltip text are
            // on the text object and its child.
            var moneyHelper = On<MoneyUnitHelper>(money);
            Set(moneyHelper, "moneyText", money, "tooltipTrigger", Tooltip(money), "tooltipText", Text("TooltipText", money.transform));
            // Reads back incomeText, which the line above just set, to put the duration button
            // under it. Swapping the two lines would throw.
            Set(hud, "changeDurationButton", Btn("ChangeDurationButton", Get<TextMeshProUGUI>(hud, "incomeText").transform));

            var bottomImage = Img("BottomImage", t);
            var holder = Go("BottomHolder", t).transform;
            var triggers = new List<TooltipTrigger>();
            // Each name gives a button named name+"Button" in the bottom holder, and HUD fields
            // name+"Button" and name+"ButtonHelper".
            foreach (var n in new[] { "shop", "storehouse", "mateBox", "landscape", "archive", "weather", "tutorial", "options", "pomodoro" })
            {
                var b = Btn(n + "Button", holder);
                var helper = Set(On<UIHudButtonHelper>(b), "upperIcon", Go("UpperIcon", b.transform, false), "buttonImage", b.image);
                // The key's first letter is upper-cased: "mateBox" gives "UIHud_Tooltip_MateBox".
                // The triggers collect in the order of the names.
                triggers.Add(Tooltip(b, "UIHud_Tooltip_" + char.ToUpper(n[0]) + n.Substring(1)));
                Set(hud, n + "Button", b, n + "ButtonHelper", helper);
            }
            // Red dots go under three buttons only, which the loop above must already have set.
            foreach (var n in new[] { "shop", "mateBox", "archive" })
                Set(hud, n + "RedDot", Go("RedDot", Get<Button>(hud, n + "Button").transform, false));
            var sell = Btn("SellButton", holder);
            // addOneHourButton starts hidden. The sell button has no tooltip and isn't in
            // tooltipTriggers, which holds the nine bottom buttons' triggers.
            Set(hud, "sellButton", sell, "sellIcon", Go("SellIcon", sell.transform), "addOneHourButton", Btn("AddOneHourButton", holder, null, false),
                "tooltipTriggers", triggers, "bottomImage", bottomImage.transform, "bottomHolder", holder,
                "miscPanel", Go("MiscPanel", t), "wallpaperBottomImage", Go("WallpaperBottomImage", t, false), "saveHint", Go("SaveHint", t, false));

            Set(hud, "ecoBoxSelector", Selector("EcoBoxSelector", t), "idleInfoPanel", InfoPanel("UIIdleInfoPanel", t));
            // The ecological bonus icons sit on the top bar next to money, income and capacity.
            SideEffects(Add<UISideEffectHolder>("UISideEffectHolder", top));
            HudPopup(t);

            // Twelve helpers: a Show and a Hide for each of six panels, each inactive with its own
            // CanvasGroup.
            var transitions = Go("Transitions", t).transform;
            // The field names use "store", not "storehouse": "storeShowAnimation",
            // "storeHideAnimation".
            foreach (var n in new[] { "shop", "store", "mateBox", "landscape", "archive", "options" })
                foreach (var kind in new[] { "Show", "Hide" })
                {
                    var helper = Add<UITransitionHelper>(n + kind + "Animation", transitions, false);
                    // The inner Set returns the helper, which the outer Set stores in the HUD
                    // field.
                    Set(hud, n + kind + "Animation", Set(helper, "canvasGroup", On<CanvasGroup>(helper)));
                }
            return hud;
        }

        /// <summary>The box's ecological bonus icons, each with its tooltip text.</summary>
        static void SideEffects(UISideEffectHolder holder)
        {
            // Each pair gives the UISideEffectHolder field name, also used as the icon's object
            // name, and the tooltip's localization key.
            var keys = new (string field, string key)[]
            {
                ("shengtaidanyi", "S_isSingleHabitat"), ("shengtaifengfu", "S_isRichHabitat"), ("shuizhongshijie", "S_isAquaticWorld"),
                ("kongzhongshijie", "S_isAerialWorld"), ("paxingshijie", "S_isCrawlingWorld"), ("lieshiguanxi", "Enum_Predation"),
                ("xietonggongzuo", "Enum_Cooperation"), ("huliguanxi", "Enum_Mutualism"), ("jishenggongsong", "Enum_Parasitism"),
                ("jikangguanxi", "Enum_Antagonism"), ("jingzhengguanxi", "Enum_Competition"),
            };
            foreach (var (field, key) in keys)
            {
                // Icons start hidden; UISideEffectHolder turns them on.
                var icon = Img(field, holder.transform, false);
                Tooltip(icon, key);
                // The holder keeps the icon's GameObject, not its Image.
                Set(holder, field, icon.gameObject);
            }
        }

        static void HudPopup(Transform parent)
        {
            var popup = Add<UIHudPopup>("UIHudPopup", parent);
            var panel = Go("Panel", popup.transform);
            // The panel object carries the CanvasGroup and the background Image. The start and end
            // points are its siblings under the popup.
            Set(popup, "panel", panel, "canvasGroup", On<CanvasGroup>(panel.transform), "bgImage", On<Image>(panel.transform),
                "idleImage", Img("IdleImage", panel.transform), "text", Text("Text", panel.transform),
                "confirmButton", Btn("ConfirmButton", panel.transform), "startPoint", Go("StartPoint", popup.transform).transform,
                "endPoint", Go("EndPoint", popup.transform).transform);
        }

        static UISelectorButtonGroup Selector(string name, Transform parent)
        {
            // The selector is reused for the HUD's eco box choice, the info panel's move and
            // return choices, and the mate box unit's buy buttons.
            var s = Add<UISelectorButtonGroup>(name, parent);
            Set(s, "text", Text("Text", s.transform), "prevButton", Btn("PrevButton", s.transform), "nextButton", Btn("NextButton", s.transform),
                "selectButton", Btn("SelectButton", s.transform));
            return s;
        }

        static UIIdleInfoPanel InfoPanel(string name, Transform parent)
        {
            // Starts inactive. InfoPanel is called twice, for the HUD and for the mate box, and
            // each call builds a separate panel.
            var p = Add<UIIdleInfoPanel>(name, parent, false);
            var t = p.transform;
            var bg = On<Image>(t);
            var bar = Add<UIExpBar>("UIExpBar", t);
            // The two-stage bar is visible and the three-stage bar hidden; their sliders are
            // "Stage0".."Stage1" and "Stage0".."Stage2".
            var two = Go("TwoStageBar", bar.transform);
            var three = Go("ThreeStageBar", bar.transform, false);
            Set(bar, "twoStageBar", two, "twoStageSliders", Many(2, i => Add<Slider>("Stage" + i, two.transform)),
                "threeStageBar", three, "threeStageSliders", Many(3, i => Add<Slider>("Stage" + i, three.transform)));
            var nameText = Text("NameText", t);
            // These texts and buttons are named after their fields, so the loops at the end can
            // set each one by its object name.
            var texts = new[] { "expText", "sizeText", "incomeText", "valueText", "incomeMultiplierText" }.Select(f => Text(f, t)).ToList();
            var buttons = new[] { "sellButton", "mateBoxButton", "renameButton", "confirmRenameButton" }.Select(f => Btn(f, t)).ToList();
            // One "Label" child per button, in button order, forming buttonTextColorGroup.
            var labels = buttons.Select(b => Text("Label", b.transform)).ToList();
            var lockHolder = Go("LockButtonHolder", t).transform;
            // Each icon is set into its field inside the Select. ToList runs these sets and
            // collects the tooltip triggers before the Set below.
            var triggers = new[] { "lightingIcon", "singingIcon", "singleColorIcon", "hasPupaIcon", "positiveIncomeIcon", "negativeIncomeIcon" }
                .Select(f => { var icon = Img(f, t); Set(p, f, icon.gameObject); return Tooltip(icon); }).ToList();
            // Colour groups: the name text for titles, the panel's own Image for the background,
            // the five texts, the four buttons' images and their four labels.
            Set(p, "nameText", nameText, "expBar", bar, "tooltipTriggers", triggers,
                "moveSelector", Selector("MoveSelector", t), "returnSelector", Selector("ReturnSelector", t),
                "lockButtonHolder", lockHolder.gameObject, "lockButton", Btn("LockButton", lockHolder), "unlockButton", Btn("UnlockButton", lockHolder),
                "renameInputField", Add<TMP_InputField>("RenameInputField", t),
                "titleColors", Six(Color.white), "bgColors", Six(new Color(0.2f, 0.2f, 0.2f, 0.9f)), "textColors", Six(Color.white),
                "buttonColors", Six(new Color(0.9f, 0.8f, 0.5f, 1f)), "buttonTextColors", Six(Color.black),
                "titleColorGroup", new List<TextMeshProUGUI> { nameText }, "bgColorGroup", new List<Image> { bg }, "textColorGroup", texts,
                "buttonColorGroup", buttons.Select(b => b.image).ToList(), "buttonTextColorGroup", labels);
            // tx.name is the object name given at creation, for example "expText", so it matches
            // the UIIdleInfoPanel field.
            foreach (var tx in texts) Set(p, tx.name, tx);
            foreach (var b in buttons) Set(p, b.name, b);
            return p;
        }

        static UIShop Shop(Transform c, int shopRows)
        {
            // The shop and all its pages are built under an inactive panel.
            var shop = Add<UIShop>("UIShop", c, false);
            var t = shop.transform;
            // Wired to the shop's own OnClose as a persistent listener; the button isn't kept in a
            // field.
            Btn("CloseButton", t, shop.OnClose);
            var tabs = Go("PanelButtons", t).transform;
            // Four buttons, set as "idlePanelButton" .. "cardPanelButton". Their highlights are in
            // the same order as shopPanels below.
            var panelSelected = Choices(shop, tabs, "PanelButton", new[] { "idle", "landscape", "tool", "card" });
            // Reads back idlePanelButton, set by Choices just above, to hang its red dot.
            Set(shop, "idleRedDot", Go("RedDot", Get<Button>(shop, "idlePanelButton").transform, false), "panelSelectedGOs", panelSelected);
            var switchBg = Go("SwitchBg", t);
            var sw = Go("Switch", t);
            Set(shop, "switchBgGameObject", switchBg, "switchGameObject", sw, "switchToStorehouseButton", Btn("SwitchToStorehouseButton", sw.transform),
                "shopRedDot", Go("ShopRedDot", sw.transform, false));

            // Creatures: one placed row per shop creature (the egg of every species).
            var idlePanel = Go("IdlePanel", t);
            // The callback names each tab's red dot field: "land" gives "landIdleRedDot", but
            // "underwater" gives "bottomIdleRedDot".
            var typeSelected = Choices(shop, idlePanel.transform, "IdleButton", CreatureTabs,
                (n, b) => Set(shop, (n == "underwater" ? "bottom" : n) + "IdleRedDot", Go("RedDot", b.transform, false)));
            var sort = Btn("SortButton", idlePanel.transform);
            Set(shop, "creatureTypeSelectedGOs", typeSelected, "sortButton", sort,
                "ascendingIcon", Go("AscendingIcon", sort.transform), "descendingIcon", Go("DescendingIcon", sort.transform, false));
            var idleHolder = Scroll("IdleScroll", idlePanel.transform);
            // Rows are placed directly in the scroll content, shopRows of them, not cloned from a
            // prefab.
            for (int i = 0; i < shopRows; i++) Add<UIShopItem>("UIShopItem" + i, idleHolder);

            // Decor offer: rows for the most slots a tool can open.
            var landscapePanel = Go("LandscapePanel", t);
            landscapePanel.AddComponent<LandscapeRedDotHelper>(); // the refreshed offer counts as seen while it is on screen
            var landscapeHolder = Scroll("LandscapeScroll", landscapePanel.transform);
            // OfferRows rows, whatever the current slot count is.
            for (int i = 0; i < OfferRows; i++) Add<UIShopLandscape>("UIShopLandscape" + i, landscapeHolder);
            var refresh = Btn("RefreshButton", landscapePanel.transform);
            // The cooldown helper is on the refresh button itself.
            On<ButtonCooldownHelper>(refresh);
            Set(shop, "refreshButton", refresh, "refreshCostText", Text("RefreshCostText", refresh.transform),
                "countdownText", Text("CountdownText", landscapePanel.transform), "buyAllLandscapeButton", Btn("BuyAllLandscapeButton", landscapePanel.transform));

            // Tools: one row per tool (ToolManager's ToolOrderModel children).
            var toolPanel = Go("ToolPanel", t);
            var toolHolder = Scroll("ToolScroll", toolPanel.transform);
            // Counts ToolOrderModel objects in the world, inactive ones included, so the world
            // must already be built; Scenes.BuildGame runs WorldScene.Build first. With none, the
            // tool page has no rows.
            int tools = Object.FindObjectsOfType<ToolOrderModel>(true).Length;
            for (int i = 0; i < tools; i++) Add<UIShopItemTool>("UIShopItemTool" + i, toolHolder);

            // Card packs, one per type, each with its price.
            var cardPanel = Go("CardPanel", t);
            // Indexed by each CardType's integer value, so the array needs an entry for every
            // value the enum has.
            var cardPrices = new[] { 1e9, 5e8, 2e8, 3e8, 3e8, 3e8 };
            // Each card gets its type and price as serialized fields, as the inspector would set
            // them.
            foreach (UIShopCard.CardType type in Enum.GetValues(typeof(UIShopCard.CardType)))
                Set(Add<UIShopCard>("UIShopCard_" + type, cardPanel.transform), "cardType", type, "price", cardPrices[(int)type]);
            var unpack = CardUnpack(t);
            var select = CardSelect(t);
            Set(shop, "idleItemHolder", idleHolder, "landscapeItemHolder", landscapeHolder, "toolItemHolder", toolHolder,
                "shopPanels", new List<GameObject> { idlePanel, landscapePanel, toolPanel, cardPanel },
                "cardUnpackPanel", unpack.gameObject, "cardUnpackPanelScript", unpack, "cardSelectPanel", select.gameObject, "cardSelectPanelScript", select);
            return shop;
        }

        static UICardUnpack CardUnpack(Transform parent)
        {
            var unpack = Add<UICardUnpack>("UICardUnpack", parent, false);
            // Each kind gets a holder object plus fields kind, kind+"Button", kind+"Image" and
            // kind+"Animator", the animator sitting on the button.
            foreach (var kind in new[] { "gold", "purple", "green", "ground", "water", "air" })
            {
                var pack = Go(kind, unpack.transform);
                var b = Btn(kind + "Button", pack.transform);
                Set(unpack, kind, pack, kind + "Button", b, kind + "Image", b.image, kind + "Animator", On<Animator>(b));
            }
            return unpack;
        }

        static UICardSelect CardSelect(Transform parent)
        {
            var select = Add<UICardSelect>("UICardSelect", parent, false);
            // Item count comes from the world's RM. Find returns null without one, and this line
            // then throws, so the world must be built first.
            var items = Many(Find<RM>().cardInsectCount, i => Add<UICardItem>("UICardItem" + i, select.transform));
            // Every card item gets the same four background and four text colours.
            foreach (var item in items) Set(item, "button", Btn("Button", item.transform), "color1", Color.white, "color2", new Color(0.6f, 0.4f, 0.9f),
                "color3", new Color(0.9f, 0.5f, 0.9f), "color4", new Color(1f, 0.82f, 0.01f), "textColor1", Color.black, "textColor2", Color.white,
                "textColor3", Color.white, "textColor4", Color.black);
            Set(select, "cardItems", items);
            return select;
        }

        static UIStorehouse Storehouse(Transform c)
        {
            var s = Add<UIStorehouse>("UIStorehouse", c, false);
            var t = s.transform;
            Btn("CloseButton", t, s.OnClose);
            // TabManager's tabs and pages are filled in the same order, so tab i sits beside page
            // i.
            var tabManager = Add<Chimeforest.TabManager.TabManager>("Tabs", t);
            var pageNames = new[] { "idle", "landscape", "skin", "stats" };
            // All four pages start active.
            var pages = pageNames.Select(n => Go(n + "Panel", t)).ToList();
            var tabSelected = new List<GameObject>();
            foreach (var n in pageNames)
            {
                var (b, sel) = Choice(n + "Tab", tabManager.transform);
                tabManager.tabs.Add(b);
                tabSelected.Add(sel);
            }
            tabManager.pages.AddRange(pages);
            // Fields "idlePanel", "landscapePanel", "skinPanel", "statsPanel".
            for (int i = 0; i < pages.Count; i++) Set(s, pageNames[i] + "Panel", pages[i]);

            var idle = pages[0].transform;
            // Storehouse fields use the full tab names, "underwaterIdleButton" included.
            var typeSelected = Choices(s, idle, "IdleButton", CreatureTabs);
            var sort = Btn("SortButton", idle);
            var sortColor = Btn("SortColorButton", idle);
            var sellMature = Btn("SellAllMatureButton", idle);
            var sellRepeat = Btn("SellAllRepeatButton", idle);
            // One ButtonGroupCooldownHelper on the idle page covers both sell-all buttons.
            Set(On<ButtonGroupCooldownHelper>(idle), "buttons", new List<Button> { sellMature, sellRepeat });
            var dropdown = Dropdown("BoxDropdown", idle);
            // Both sort buttons start ascending: ascending icons visible, descending ones hidden.
            Set(s, "sortButton", sort, "ascendingIcon", Go("AscendingIcon", sort.transform), "descendingIcon", Go("DescendingIcon", sort.transform, false),
                "sortColorButton", sortColor, "ascendingColorIcon", Go("AscendingIcon", sortColor.transform),
                "descendingColorIcon", Go("DescendingIcon", sortColor.transform, false), "boxDropdown", dropdown,
                "sellAllMatureButton", sellMature, "sellAllRepeatButton", sellRepeat,
                "tooltipTriggers", new List<TooltipTrigger> { Tooltip(sellMature), Tooltip(sellRepeat) },
                "idleItemHolder", Scroll("IdleScroll", idle), "creatureTypeSelectedEffects", typeSelected);

            var sizeSelected = Choices(s, pages[1].transform, "LandscapeButton", new[] { "all", "small", "medium", "large", "extraLarge" });
            var skinSelected = Choices(s, pages[2].transform, "SkinButton", new[] { "all", "land", "water", "wallpaper" });
            Text("StatsText", pages[3].transform);
            var sw = Go("Switch", t);
            Set(s, "landscapeItemHolder", Scroll("LandscapeScroll", pages[1].transform), "skinItemHolder", Scroll("SkinScroll", pages[2].transform),
                "landscapeSizeLevelSelectedEffects", sizeSelected, "skinTypeSelectedEffects", skinSelected, "panelSelectedEffects", tabSelected,
                "switchBgGameObject", Go("SwitchBg", t), "switchGameObject", sw, "switchToShopButton", Btn("SwitchToShopButton", sw.transform),
                "idleItemPrefab", Add<UIStoreIdleItem>("UIStoreIdleItem", prefabs).gameObject,
                "landscapeItemPrefab", Add<UIStoreLandscapeItem>("UIStoreLandscapeItem", prefabs).gameObject,
                "skinItemPrefab", Add<UIStoreSkinItem>("UIStoreSkinItem", prefabs).gameObject);
            return s;
        }

        static UIMateBox MateBox(Transform c)
        {
            // The outline group sits on the mate box panel itself.
            var mb = Add<UIMateBox>("UIMateBox", c, false);
            var t = mb.transform;
            var outlines = On<UIOutlineGroup>(mb);
            // The background click runs the panel's OnBgClick, then the outline group's
            // OnBgClicked; persistent listeners run in the order added.
            var bg = Btn("Background", t, mb.OnBgClick);
            UnityEventTools.AddPersistentListener(bg.onClick, outlines.OnBgClicked);
            // Both counts come from world objects, so the world must be built first. Each box gets
            // one unit, and each unit one style per locked sprite in RM.
            int boxes = Find<MateBoxController>().mateBoxes.Count, styles = Find<RM>().mateBoxLockedSprites.Count;
            var units = Go("Units", t).transform;
            Set(mb, "quitButton", Btn("QuitButton", t), "moneyText", Text("MoneyText", t),
                "mateBoxUnits", Many(boxes, i => MateBoxUnit(units, i, styles)), "idleInfoPanel", InfoPanel("UIIdleInfoPanel", t));
            return mb;
        }

        static UIMateBoxUnit MateBoxUnit(Transform parent, int index, int styles)
        {
            // The unit's own OnPointerEnter is wired through an EventTrigger entry.
            var u = Add<UIMateBoxUnit>("UIMateBoxUnit" + index, parent);
            OnPointerEnter(u, u.OnPointerEnter);
            var t = u.transform;
            Set(u, "index", index, "lockedBoxImage", Img("LockedBoxImage", t), "redDot", Go("RedDot", t, false));
            var boxGOs = new List<GameObject>();
            var masks = new List<GameObject>();
            for (int s = 0; s < styles; s++)
            {
                var style = Add<UIMateBoxPointGroup>("Style" + s, t);
                // Five points per list, named kind+1 .. kind+5, with type (CreatureType)1 ..
                // (CreatureType)5.
                List<UIMateBoxPoint> Points(string kind, bool egg, bool effect) => Many(5, k =>
                    Set(Add<UIMateBoxPoint>(kind + (k + 1), style.transform), "type", (CreatureType)(k + 1), "isEgg", egg, "isEffect", effect));
                style.firstIdlePoints = Points("First", false, false);
                style.secondIdlePoints = Points("Second", false, false);
                style.eggIdlePoints = Points("Egg", true, false);
                style.effectIdlePoints = Points("Effect", false, true);
                // A style's object and its water mask share index s in unlockedBoxGOs and
                // waterMaskGOs.
                boxGOs.Add(style.gameObject);
                masks.Add(Go("WaterMask" + s, t));
            }
            Set(u, "unlockedBoxGOs", boxGOs, "waterMaskGOs", masks);
            var slots = new[] { "first", "second", "egg" };
            // k is 0 for first, 1 for second, 2 for egg. It becomes the outline's idleType and the
            // int argument passed to OnIdleButtonClick.
            for (int k = 0; k < slots.Length; k++)
            {
                var b = Btn(slots[k] + "Button", t);
                var outline = Set(On<UIOutlineOnClick>(b), "image", b.image, "mateBoxUnit", u, "idleType", k);
                UnityEventTools.AddIntPersistentListener(b.onClick, u.OnIdleButtonClick, k);
                // The unit's click handler is added before the outline's, so it runs first.
                UnityEventTools.AddPersistentListener(b.onClick, outline.OnPointerClick);
                // The egg slot uses "eggButton" and "eggImage"; the others use
                // "firstIdleButton"/"firstIdleImage" and "secondIdleButton"/"secondIdleImage".
                Set(u, slots[k] == "egg" ? "eggButton" : slots[k] + "IdleButton", b, slots[k] == "egg" ? "eggImage" : slots[k] + "IdleImage", b.image);
            }
            var upgrade = Btn("UpgradeButton", t);
            // Reads back eggButton, set in the loop above, to put the egg animator on it.
            Set(u, "eggButtonAnimator", On<Animator>(Get<Button>(u, "eggButton")), "buyButtonGroup", Selector("BuyButtonGroup", t),
                "upgradeButton", upgrade, "upgradeButtonText", Text("Text", upgrade.transform));
            return u;
        }

        static UILandscape Landscape(Transform c)
        {
            var l = Add<UILandscape>("UILandscape", c, false);
            var t = l.transform;
            var panel = Go("UIPanel", t);
            // The panel slides in from the right edge each time it shows.
            var hidden = Go("PanelHidden", t).transform;
            // A local x of 400 puts the start point right of the shown position, which is
            // PanelShown at the origin.
            hidden.localPosition = new Vector3(400f, 0f, 0f);
            // The tween moves the panel between the two points over 0.3 seconds.
            Set(On<PanelTweenMover>(panel.transform), "startTransform", hidden, "endTransform", Go("PanelShown", t).transform, "duration", 0.3f);
            var landscapePanel = Go("LandscapePanel", panel.transform);
            // The skin panel starts hidden behind the landscape panel.
            var skinPanel = Go("SkinPanel", panel.transform, false);
            Add<MouseEnterDetector>("EdgeStrip", t).gameObject.AddComponent<Image>();
            var rowPrefab = Add<UILandscapeItem>("UILandscapeItem", prefabs);
            var skinPrefab = Add<UISkinItem>("UISkinItem", prefabs);
            // Starts inactive. Its fields are assigned directly because they are public.
            var tools = Add<UIPositionTools>("UIPositionTools", t, false);
            tools.canvas = canvas;
            tools.rect = (RectTransform)tools.transform;
            tools.uiLandscape = l;
            tools.moveButton = Btn("MoveButton", tools.transform);
            tools.rotateButton = Btn("RotateButton", tools.transform);
            tools.mirrorButton = Btn("MirrorButton", tools.transform);
            tools.cancelButton = Btn("CancelButton", tools.transform);
            // The move helper on the move button points back at the tools.
            On<Move2DObjectWithUI>(tools.moveButton).parentScript = tools;
            var layers = Add<UILayerButtons>("UILayerButtons", tools.transform);
            // One colour for two uses: the layer buttons' selectedColor and the labels' mapping.
            // If only one is changed, the labels no longer go dark on the selected layer.
            var layerSelected = new Color(1f, 0.85f, 0.3f);
            Set(layers, "normalColor", Color.white, "selectedColor", layerSelected);
            foreach (var n in new[] { "front", "middle", "back" })
            {
                // The label turns dark on the highlighted layer's button.
                var b = Btn(n + "LayerButton", layers.transform);
                var label = Text("Label", b.transform);
                Set(On<TextToImageSyncHelper>(label), "referenceImage", b.image, "textComponent", label,
                    "colorMappings", new List<ColorMapping> { new ColorMapping { imageColor = layerSelected, textColor = Color.black } });
                // Fields "frontLayerButton", "middleLayerButton", "backLayerButton".
                Set(layers, n + "LayerButton", b);
            }
            var skin = Btn("SkinButton", t);
            Set(l, "uiPanel", panel, "landscapePanel", landscapePanel, "skinPanel", skinPanel, "emptyHint", Go("EmptyHint", landscapePanel.transform, false),
                "landscapeItemHolder", Scroll("LandscapeScroll", landscapePanel.transform), "skinItemHolder", Scroll("SkinScroll", skinPanel.transform),
                "landscapeItemPrefab", rowPrefab.gameObject, "skinItemPrefab", skinPrefab.gameObject, "positionTools", tools, "layerButtons", layers,
                "skinButton", skin, "skinButtonSelected", Go("Selected", skin.transform, false), "closeButton", Btn("CloseButton", t));
            return l;
        }

        static UIArchive Archive(Transform c, List<Es.Idles> adults)
        {
            var a = Add<UIArchive>("UIArchive", c, false);
            var t = a.transform;
            Btn("CloseButton", t, a.OnClose);
            var tabs = Add<Chimeforest.TabManager.TabManager>("Tabs", t);
            // The tabs use "bottom" where the shop's list uses "underwater", so the fields are
            // "bottomContent" and "bottomContentRedDot".
            var contents = new[] { "all", "land", "tree", "air", "water", "bottom" };
            var selected = new List<GameObject>();
            for (int k = 0; k < contents.Length; k++)
            {
                var (tab, sel) = Choice(contents[k] + "Tab", tabs.transform);
                tabs.tabs.Add(tab);
                selected.Add(sel);
                // Only the first page, "all", starts active.
                var page = Go(contents[k] + "Page", t, k == 0);
                tabs.pages.Add(page);
                var content = Scroll("Scroll", page.transform);
                // Page 0 lists every adult. Page k lists adults whose CreatureType equals k, so
                // "land" (k 1) counts those with CreatureType 1.
                int cells = k == 0 ? adults.Count : adults.Count(r => r.CreatureType == k);
                for (int i = 0; i < cells; i++) ArchiveCell(content, i);
                // Fields contents[k]+"Content" and contents[k]+"ContentRedDot", the red dot under
                // the tab.
                Set(a, contents[k] + "Content", content, contents[k] + "ContentRedDot", Go("RedDot", tab.transform, false));
            }
            var info = Add<UIArchiveInfo>("UIArchiveInfo", t, false);
            // The info panel has an EventTrigger wiring its pointer-enter handler, and a close
            // button of its own.
            OnPointerEnter(info, info.OnPointerEnter);
            Btn("CloseButton", info.transform, info.OnClose);
            var reward = Add<UIArchiveReward>("UIArchiveReward", t, false);
            // Three skin items under the reward panel.
            Set(reward, "uiArchiveSkinItems", Many(3, i => Add<UIArchiveSkinItem>("UIArchiveSkinItem" + i, reward.transform)));
            Set(a, "tabManager", tabs, "panelSelectedGOs", selected, "progressText", Text("ProgressText", t),
                "allUnlockText", Text("AllUnlockText", t), "uiArchiveInfo", info, "uiArchiveReward", reward);
            return a;
        }

        /// <summary>One species of the archive: its picture, name, six colour cells in colour order and the reward button.</summary>
        static void ArchiveCell(Transform content, int i)
        {
            // Cells are numbered by their index in the page's content.
            var g = Add<UIArchiveItemGroup>("UIArchiveItemGroup" + i, content);
            var cells = Go("Colors", g.transform).transform;
            // Six colour buttons named after ColorType values 0 to 5. Their images, icons and red
            // dots form lists in the same order.
            var buttons = Many(6, k => Btn("Color" + (ColorType)k, cells));
            Set(g, "colorButtons", buttons, "colorBgs", buttons.Select(b => b.image).ToList(),
                "colorIcons", buttons.Select(b => Img("Icon", b.transform)).ToList(),
                "colorRedDots", buttons.Select(b => Go("RedDot", b.transform, false)).ToList());
        }

        static UIWeather Weather(Transform c)
        {
            var w = Add<UIWeather>("UIWeather", c, false);
            // Choices sets "fogButton" .. "clearButton" on the panel itself, and the highlights
            // become selectedGOs in that order.
            return Set(w, "selectedGOs", Choices(w, w.transform, "Button", new[] { "fog", "rain", "snow", "clear" }));
        }

        static UITutorial TutorialPanel(Transform c)
        {
            var p = Add<UITutorial>("UITutorial", c, false);
            // The next button calls the panel's OnNext.
            Btn("NextButton", p.transform, p.OnNext);
            return Set(p, "tutorialImage", Img("TutorialImage", p.transform));
        }

        static UIOptions Options(Transform c)
        {
            // Starts active: UIOptions hides itself on its first enable, as the scene loads it.
            var o = Add<UIOptions>("UIOptions", c);
            var t = o.transform;
            Btn("CloseButton", t, o.OnClose);
            var main = Go("MainPanel", t).transform;
            var panels = new[] { "function", "language", "graphic", "sound" };
            // Fields "functionPanelButton" .. "soundPanelButton" on the main page.
            foreach (var n in panels) Set(o, n + "PanelButton", Btn(n + "PanelButton", main));
            Set(o, "creditButton", Btn("CreditButton", main), "hintButton", Btn("HintButton", main), "mainPanel", main.gameObject);
            // The four pages start active and are kept by name so the sections below can reach
            // them.
            var pages = panels.ToDictionary(n => n, n => Go(n + "Panel", t).transform);
            foreach (var p in pages) Set(o, p.Key + "Panel", p.Value.gameObject);

            // The save buttons and quit grey out, labels too, while the decor editor is open.
            Button Greyed(Button b)
            {
                Set(On<ButtonTextColorHelper>(b), "button", b, "textMeshPro", Text("Label", b.transform));
                return b;
            }
            // Four function-page buttons share the field name and the object name.
            foreach (var n in new[] { "exportButton", "openSaveFolderButton", "resetButton", "importDemoButton" }) Set(o, n, Greyed(Btn(n, pages["function"])));
            // Insect fear: a page the function page's button opens, a toggle per fear type and one for all.
            var fear = Go("FearPanel", pages["function"], false);
            // A persistent bool listener passes true to SetActive, so the button shows the fear
            // page.
            UnityEventTools.AddBoolPersistentListener(Btn("FearButton", pages["function"]).onClick, fear.SetActive, true);
            // One toggle per entry in the world's SettingsManager.insectFears, named "FearToggle1"
            // upward, plus the all-toggle; the world must be built first.
            Set(On<UIFearPanel>(fear), "fearToggles", Many(Find<SettingsManager>().insectFears.Count, i => Tgl("FearToggle" + (i + 1), fear.transform)),
                "allFearToggle", Tgl("AllFearToggle", fear.transform));
            Set(o, "fearPanel", fear);

            // Languages: a toggle per language; its button carries I2's SetLanguage, wired as the button's inspector listener.
            var group = Add<ToggleGroup>("LanguageToggles", pages["language"]);
            var toggles = new List<Toggle>();
            for (int i = 0; i < Languages.Length; i++)
            {
                // Passing group sets the toggle's group.
                var toggle = Tgl(LanguageFields[i] + "Toggle", group.transform, group);
                var button = Btn(LanguageFields[i] + "Button", toggle.transform);
                // SetLanguage goes on the button, which is a child of the toggle.
                var setLanguage = On<SetLanguage>(button);
                setLanguage._Language = Languages[i];
                UnityEventTools.AddPersistentListener(button.onClick, setLanguage.ApplyLanguage);
                Set(o, LanguageFields[i] + "Toggle", toggle, LanguageFields[i] + "Button", button);
                toggles.Add(toggle);
            }
            // The initializer gets the group and the toggles in Languages order.
            Set(o, "languageToggleGroupInitializer", Set(On<ToggleGroupInitializer>(group), "group", group, "toggles", toggles));

            var graphic = pages["graphic"];
            foreach (var n in new[] { "wallpaperButton", "fullscreenButton", "windowedButton" }) Set(o, n, Btn(n, graphic));
            var resolution = Go("Resolution", graphic);
            // The resolution dropdown sits under its own holder object, which UIOptions keeps as
            // resolutionGameObject.
            Set(o, "resolutionGameObject", resolution, "resolutionDropdown", Dropdown("ResolutionDropdown", resolution.transform));

            // Fields "masterVolumeSlider" .. "envVolumeSlider".
            foreach (var n in new[] { "master", "music", "ui", "insect", "env" }) Set(o, n + "VolumeSlider", Add<Slider>(n + "VolumeSlider", pages["sound"]));
            Set(o, "muteOnLostFocusToggle", Tgl("MuteOnLostFocusToggle", pages["sound"]));

            var credit = Go("CreditPanel", t, false);
            // The credit page's link button carries its URL as a serialized field.
            Set(On<ButtonLinkHelper>(Btn("LinkButton", credit.transform)), "url", "https://example.com/calletix");
            var hint = Go("HintPanel", t, false);
            // A persistent bool listener passes false to SetActive, so the close button hides the
            // hint page.
            UnityEventTools.AddBoolPersistentListener(Btn("CloseButton", hint.transform).onClick, hint.SetActive, false);
            // Quit is greyed like the save buttons. The return button starts hidden.
            return Set(o, "creditPanel", credit, "hintPanel", hint, "quitButton", Greyed(Btn("QuitButton", t)), "returnButton", Btn("ReturnButton", t, null, false));
        }

        static UIPomodoro Pomodoro(Transform c)
        {
            var p = Add<UIPomodoro>("UIPomodoro", c, false);
            // The first child stays; every later one (the timer made from the prefab) goes when the panel closes.
            Btn("CloseButton", Go("Background", p.transform).transform, p.OnClose);
            // The timer: "1" and "2" start a focus or a break session, "3" (shown while running) stops it.
            var timer = Add<UIPomodoroTimer>("PomodoroTimer", prefabs);
            // The time text starts at "25:00". The stop button starts hidden while the two start
            // buttons show.
            Set(timer, "timeText", Text("0", timer.transform, "25:00"), "stopButton", Btn("3", timer.transform, timer.OnStopButton, false),
                "focusButton", Btn("1", timer.transform, timer.OnFocusButton), "breakButton", Btn("2", timer.transform, timer.OnBreakButton),
                "finishContent", Set(Asset<PopupContent>("S_Popup_PomodoroTimer_End"), "message", "S_Popup_PomodoroTimer_End", "type", PopupContent.PopupType.Pomodoro));
            // The field holds the timer's GameObject, used as the prefab.
            return Set(p, "pomodoroPrefab", timer.gameObject);
        }

        static UIQuickTimeEvent Qte(Transform c)
        {
            // The QTE root is active while its four panels start inactive.
            var q = Add<UIQuickTimeEvent>("UIQuickTimeEvent", c);
            // Each panel gets a "Sound" child with a QTEMusicHelper, kept as soundGameObject.
            GameObject Sound(Component panel) => Go("Sound", panel.transform).AddComponent<QTEMusicHelper>().gameObject;

            var normal = Add<UINormalQTEPanel>("UINormalQTEPanel", q.transform, false);
            // The normal panel has one button, wired to its click handler.
            Set(normal, "soundGameObject", Sound(normal), "buttonGameObjects", Many(1, i => Btn("QTEButton" + i, normal.transform, normal.OnQTEButtonClick).gameObject));

            var move = Add<UIMoveQTEPanel>("UIMoveQTEPanel", q.transform, false);
            Set(move, "soundGameObject", Sound(move), "buttonGameObjects", Many(1, i =>
            {
                var b = Btn("QTEButton" + i, move.transform, move.OnQTEButtonClick);
                // The path helper needs the canvas rect, so canvas must be set before Qte runs.
                Set(On<UIRandomPathHelper>(b), "canvasRect", (RectTransform)canvas.transform, "selfRect", (RectTransform)b.transform);
                return b.gameObject;
            }));

            // Chain and storm buttons hide themselves when clicked (the panels bring them back).
            var chain = Add<UIChainQTEPanel>("UIChainQTEPanel", q.transform, false);
            var chainButton = Btn("QTEButton", chain.transform, chain.OnQTEButtonClick);
            // Added after OnQTEButtonClick, so the panel handles the click before the button hides
            // itself.
            UnityEventTools.AddBoolPersistentListener(chainButton.onClick, chainButton.gameObject.SetActive, false);
            Set(chain, "soundGameObject", Sound(chain), "buttonGameObject", chainButton.gameObject);

            var storm = Add<UIStormQTEPanel>("UIStormQTEPanel", q.transform, false);
            // Twenty storm buttons, each wired like the chain button: the panel's handler first,
            // then hiding itself.
            Set(storm, "soundGameObject", Sound(storm), "buttonGameObjects", Many(20, i =>
            {
                var b = Btn("QTEButton" + i, storm.transform, storm.OnQTEButtonClick);
                UnityEventTools.AddBoolPersistentListener(b.onClick, b.gameObject.SetActive, false);
                return b.gameObject;
            }));
            return Set(q, "normalQTEPanel", normal, "moveQTEPanel", move, "chainQTEPanel", chain, "stormQTEPanel", storm);
        }

        static UIHint Hint(Transform c)
        {
            var h = Add<UIHint>("UIHint", c);
            // The hint panel carries the CanvasGroup the hint fades with, plus its image and text.
            var panel = Go("HintPanel", h.transform);
            return Set(h, "hintPanel", panel, "hintCanvasGroup", On<CanvasGroup>(panel.transform), "hintImage", Img("HintImage", panel.transform),
                "hintText", Text("HintText", panel.transform), "positiveTextColor", Color.white, "negativeTextColor", new Color(1f, 0.45f, 0.45f),
                "timeTextColor", Color.white, "sexTextColor", new Color(1f, 0.6f, 0.8f), "moneyTextColor", new Color(1f, 0.85f, 0.3f),
                "expTextColor", new Color(0.6f, 1f, 0.6f), "banTextColor", new Color(1f, 0.45f, 0.45f), "lockTextColor", Color.white, "moveTextColor", Color.white);
        }

        static UITitle Title(Transform c)
        {
            var title = Add<UITitle>("UITitle", c);
            // The normal panel shows and the first-time panel is hidden; the title's CanvasGroup
            // is on the title object.
            var normal = Go("NormalPanel", title.transform);
            var first = Go("FirstTimePanel", title.transform, false);
            return Set(title, "canvasGroup", On<CanvasGroup>(title), "normalPanel", normal, "bgButton", Btn("BgButton", normal.transform),
                "firstTimePanel", first, "startButton1", Btn("StartButton1", first.transform), "startButton2", Btn("StartButton2", first.transform));
        }

        // ---------------------------------------------------------------- the tutorial

        /// <summary>
        /// TutorialManager with its steps in order (a step's sibling index is what the save keeps), their conditions,
        /// the highlights on the HUD buttons, the mask and its fade.
        /// </summary>
        static void Tutorial(Transform c, UIManager ui, List<Es.Idles> adults)
        {
            var hud = ui.UIHud;
            var mask = Add<UITutorialMask>("UITutorialMask", c);
            // The fade starts inactive with an Image to draw. The mask keeps it both as an object
            // and as a script.
            var fade = Add<Abu.TutorialFadeImage>("Fade", mask.transform, false);
            fade.gameObject.AddComponent<Image>();
            mask.fadeGameObject = fade.gameObject;
            mask.tutorialFadeImage = fade;
            mask.skipHintText = Text("SkipHintText", mask.transform);
            // The decor editor's own canvas comes above the tutorial fade while the fade is up.
            Set(On<UILandscapeLayerHelper>(ui.UILandscape), "tutorial", fade.gameObject, "canvas", On<Canvas>(ui.UILandscape));

            var manager = Add<TutorialManager>("TutorialManager", c);
            var steps = new List<TutorialStep>();
            // Ids count from 1 in the order of Step calls: Welcome is 1 and End is 22. Inserting a
            // step shifts every later id, together with the gates named below.
            TutorialStep Step(string name, bool hasMask, bool popupClick, Button highlight)
            {
                var step = Add<TutorialStep>(name, manager.transform);
                int id = steps.Count + 1;
                // Null for the first step, so its previousStep stays None.
                var previous = steps.LastOrDefault();
                // Each step's popup asset is named "Tutorial_"+name, with message key
                // "S_Tutorial_"+name.
                var content = Asset<PopupContent>("Tutorial_" + name);
                content.message = "S_Tutorial_" + name;
                content.type = PopupContent.PopupType.Tutorial;
                // needClick is true exactly when a button to highlight is given.
                Set(step, "stepID", id, "hasMask", hasMask, "needClick", highlight != null, "needPopupClick", popupClick,
                    "popupContent", content, "previousStep", previous);
                // Links both ways; the last step's nextStep is left unset.
                if (previous != null) Set(previous, "nextStep", step);
                // One UITutorialButton per step that highlights the button (the shop button has two).
                if (highlight != null) Set(highlight.gameObject.AddComponent<UITutorialButton>(), "stepID", id, "button", highlight, "tutorialHighlight", On<Abu.TutorialHighlight>(highlight));
                steps.Add(step);
                return step;
            }
            // Adds the condition as a component on the step's object and appends it to the start
            // or complete list. fieldValues are set on the condition.
            void Cond<T>(TutorialStep step, bool start, params object[] fieldValues) where T : TutorialCondition =>
                Get<List<TutorialCondition>>(step, start ? "startConditions" : "completeConditions").Add(Set(step.gameObject.AddComponent<T>(), fieldValues));
            // Reads HUD buttons by field, so Hud must have set them.
            Button B(string field) => Get<Button>(hud, field);

            // The order follows the game's gates: after step 12 the shop/storehouse switch shows, after 16 the time skip,
            // after 21 the guide may be unlocked for sale.
            Cond<TutorialConditionUIOff>(Step("Welcome", true, true, null), true, "titleUI", true, "upperUI", true);
            Cond<TutorialConditionUIOn>(Step("OpenShop", true, false, B("shopButton")), false, "shopUI", true);
            Cond<TutorialConditionUIOff>(Step("BuyGuide", false, false, null), false, "shopUI", true);
            var feed = Step("FeedGuide", false, false, null);
            Cond<TutorialConditionFeedGuide>(feed, false);
            var earn = Step("EarnMoney", false, false, null);
            Cond<TutorialConditionMoney>(earn, false);
            Cond<TutorialConditionUIOn>(Step("BuyInsect", true, false, B("shopButton")), false, "shopUI", true);
            Cond<TutorialConditionUIOff>(Step("CloseShop", false, false, null), false, "shopUI", true);
            // The first adult row's Id, or 0 if there are no adults.
            Cond<TutorialConditionFirstMature>(Step("FirstMature", false, false, null), false, "matureId", adults.Count > 0 ? adults[0].Id : 0);
            Cond<TutorialConditionUIOn>(Step("OpenStorehouse", true, false, B("storehouseButton")), false, "storehouseUI", true);
            Cond<TutorialConditionUIOff>(Step("CloseStorehouse", false, false, null), false, "storehouseUI", true);
            Cond<TutorialConditionUIOn>(Step("OpenLandscape", true, false, B("landscapeButton")), false, "landscapeUI", true);
            var skin = Step("ChangeSkin", false, false, null);
            // When this step starts, its onStart event calls the manager's OnSkinButton.
            UnityEventTools.AddPersistentListener(Get<UnityEvent>(skin, "onStart"), manager.OnSkinButton);
            Cond<TutorialConditionChangeSkin>(skin, false);
            Cond<TutorialConditionUIOff>(Step("CloseLandscape", false, false, null), false, "landscapeUI", true);
            Cond<TutorialConditionUIOn>(Step("OpenArchive", true, false, B("archiveButton")), false, "archiveUI", true);
            var closeArchive = Step("CloseArchive", false, false, null);
            Cond<TutorialConditionUIOff>(closeArchive, false, "archiveUI", true);
            var rightClick = Step("RightClick", false, false, null);
            // This condition is on the step's object but in neither list. The duration condition
            // below holds it.
            var calm = Set(rightClick.gameObject.AddComponent<TutorialConditionUIOff>(), "upperUI", true);
            // The duration condition gets the previous step, this step and the unlisted condition.
            Cond<TutorialConditionDurationOnStart>(rightClick, true, "lastStep", closeArchive, "thisStep", rightClick, "condition", calm);
            Cond<TutorialConditionMouseClick>(rightClick, false);
            Cond<TutorialConditionUIOff>(Step("TimeSkip", true, true, null), true, "upperUI", true);
            Cond<TutorialConditionCanMate>(Step("CanMate", false, false, null), false);
            // The mate box button shows only once its tool is bought (in the shop), and a button that is hidden when its step
            // starts never hears of it: the step waits for the tool and for the HUD to be back.
            var openMateBox = Step("OpenMateBox", false, false, B("mateBoxButton"));
            // Both start conditions go in startConditions; opening the mate box completes the
            // step.
            Cond<TutorialConditionToolLevel>(openMateBox, true);
            Cond<TutorialConditionUIOff>(openMateBox, true, "upperUI", true);
            Cond<TutorialConditionUIOn>(openMateBox, false, "mateBoxUI", true);
            Cond<TutorialConditionMateBoxHasSpecialColor>(Step("SpecialColor", false, false, null), false);
            Cond<TutorialConditionUIOff>(Step("CloseMateBox", false, false, null), false, "mateBoxUI", true);
            Cond<TutorialConditionUIOff>(Step("End", true, true, null), true, "upperUI", true);
            manager.tutorialSteps = steps;
            // Identity mapping: position i is saved as i, for 0 to 21.
            manager.saveIndexMapping = Enumerable.Range(0, steps.Count).ToList();

            // Highlights: the money counter while earning, and a marker that follows the guide while feeding it.
            var money = Get<TextMeshProUGUI>(hud, "moneyText");
            // The money highlight is a child of the money text, lit during EarnMoney's id.
            Highlight(Img("MoneyHighlight", money.transform), Get<int>(earn, "stepID"));
            var guideMarker = Img("GuideMarker", hud.transform);
            // The marker is a child of the HUD. Highlight returns its UITutorialImage, lit during
            // FeedGuide's id.
            Set(On<UITutorialFollowTargetOverlay>(guideMarker), "tutorialImage", Highlight(guideMarker, Get<int>(feed, "stepID")), "rect", guideMarker.rectTransform,
                "idleName", Resources.Load<GameObject>("IdlePrefabs/Guide").name + "_3");
        }

        /// <summary>An image lit (cut out of the tutorial fade) while the step with that id runs.</summary>
        static UITutorialImage Highlight(Image image, int stepID) =>
            Set(On<UITutorialImage>(image), "stepID", stepID, "image", image, "tutorialHighlight", On<Abu.TutorialHighlight>(image));

        // ---------------------------------------------------------------- the Easy Spreadsheet demo

        public static void BuildEasySpreadsheetDemo()
        {
            // The loader object is a root of its own, created before the lists that use its
            // tables.
            Play.Build.Add<InitializeEasySpreadsheet>("InitializeEasySpreadsheet");
            // NewCanvas here doesn't touch the static canvas field used by the game's UI.
            var root = NewCanvas().transform;

            var heroes = (RectTransform)Go("Heroes", root).transform;
            // The list comes first in the scene, so its Start clones and hides the template before the template's own Start
            // could lay it out (HeroUI places each card by its sibling index, counting the hidden template out).
            var heroList = Play.Build.Add<HeroListExample>("HeroListExample");
            var hero = Add<HeroUI>("HeroTemplate", heroes);
            ((RectTransform)hero.transform).sizeDelta = new Vector2(100, 120);
            hero.frame = On<Image>(hero);
            hero.icon = Img("Icon", hero.transform);
            hero.heroName = Add<Text>("Name", hero.transform);
            var stars = Go("Stars", hero.transform).transform;
            // Five stars. The report counts the active ones.
            hero.Stars = Enumerable.Range(0, 5).Select(i => Go("Star" + i, stars)).ToArray();
            heroList.hero = hero;
            heroList.herosParent = heroes;

            var quests = Go("Quests", root).transform;
            var quest = Add<QuestUI>("QuestTemplate", quests);
            quest.frame = On<Image>(quest);
            quest.icon = Img("Icon", quest.transform);
            quest.questName = Add<Text>("Name", quest.transform);
            quest.Progress = Add<Text>("Progress", quest.transform);
            // Three rewards, each with its Image on its own object and a "Num" text child.
            quest.Rewards = Enumerable.Range(0, 3).Select(i =>
            {
                var r = Add<RewardUI>("Reward" + i, quest.transform);
                r.icon = On<Image>(r);
                r.Num = Add<Text>("Num", r.transform);
                return r;
            }).ToArray();
            var questList = Play.Build.Add<QuestListExample>("QuestListExample");
            questList.quest = quest;
            questList.questsParent = quests;

            // Report once, after the lists' Start has filled them.
            Action report = null;
            report = () =>
            {
                // Waits until both templates are hidden, which happens once the lists have filled.
                // The Unity == null check also stops it once the template has been destroyed.
                if (hero == null || hero.gameObject.activeSelf || quest.gameObject.activeSelf) return;
                // Unsubscribes before printing, so the report prints once.
                EngineLoop.AfterLateUpdate -= report;
                // GetComponentsInChildren without true skips inactive objects, so the hidden
                // template is left out of the rows.
                var heroRows = heroes.GetComponentsInChildren<HeroUI>().Select(h => $"{h.heroName.text} ({h.Stars.Count(x => x.activeSelf)}*)");
                // Rewards are filtered to the active ones, so hidden reward slots add no number.
                var questRows = quests.GetComponentsInChildren<QuestUI>().Select(q =>
                    $"{q.questName.text} [{q.Progress.text}; {string.Join(", ", q.Rewards.Where(r => r.gameObject.activeSelf).Select(r => r.Num.text))}]");
                Console.WriteLine("EasySpreadsheet: heroes: " + string.Join(", ", heroRows));
                Console.WriteLine("EasySpreadsheet: quests: " + string.Join(", ", questRows));
            };
            EngineLoop.AfterLateUpdate += report;
        }
    }
}
