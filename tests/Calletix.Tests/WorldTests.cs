/*
 * These tests drive the world managers the way a new player would: through purchases, clicks and
 * time passing, rather than by calling into them directly. Each test buys creatures through Data,
 * advances the engine by a set number of frames or seconds, and then reads back manager state and
 * UI objects. Clicks are turned into screen positions and raycast through the event system, so
 * selection, selling and deselection follow the real hit order. Private fields are read and
 * written by name through Get and Set, so renaming one of those fields breaks the test that uses
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SWS;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Mouse = UnityEngine.EventSystems.PointerEventData.InputButton;

namespace Calletix.Tests
{
    /// <summary>The world managers, driven by a new player past the title and the tutorial.</summary>
    public class WorldTests : GameTest
    {
        /// <summary>
        /// xUnit creates a new instance of the class for every Fact, so each test starts from a
        /// fresh player.
        /// </summary>
        public WorldTests() => StartAsNewUser();

        /// <summary>Buys a creature as a shop row does; returns its view.</summary>
        static IdleObject2D Buy(int id)
        {
            var template = IdleDatabase.instance.GetIdleObjectById(id);
            // The balance is raised by exactly the template's price first, so the purchase cannot
            // fail for lack of money.
            Data.AddMoney(template.price);
            Assert.True(Data.TryBuyIdleObject(template).success);
            EngineLoop.Run(10);
            // The purchase result does not hand back the view, so the view is found by the id of
            // its model.
            return UnityEngine.Object.FindObjectsOfType<IdleObject2D>().Last(v => v.idleObject.id == id);
        }

        /// <summary>A mouse click on the world, sent to the front object under the pointer as the input module does.</summary>
        static void Tap(Vector3 world, Mouse button = Mouse.Left)
        {
            var data = new PointerEventData(EventSystem.current) { button = button, position = Camera.main.WorldToScreenPoint(world) };
            var hits = new List<RaycastResult>();
            EventSystem.current.RaycastAll(data, hits);
            // RaycastAll sorts its hits, so the first one is the front object. ExecuteHierarchy
            // then climbs from that object to the first ancestor that handles clicks. If nothing
            // is hit, FirstOrDefault gives a default result whose gameObject is null.
            ExecuteEvents.ExecuteHierarchy(hits.FirstOrDefault().gameObject, data, ExecuteEvents.pointerClickHandler);
            // Handlers get two frames to apply their effects before the caller asserts anything.
            EngineLoop.Run(2);
        }

        static void Tap(Component view, Mouse button = Mouse.Left) => Tap(view.transform.position, button);
        /// <summary>
        /// Buttons use Unity's numbering: 0 is left and 1 is right. The button is held for one
        /// frame so that a press is seen before the release.
        /// </summary>
        static void Press(int button) { Input.PressMouseButton(button); EngineLoop.Run(1); Input.ReleaseMouseButton(button); }
        /// <summary>
        /// Each piece of food in the world carries an AutoDisable under Holder, so the count is the
        /// number of pieces still uneaten.
        /// </summary>
        static int Food => Holder.instance.GetComponentsInChildren<AutoDisable>().Length;
        static IdleObject2D Selected => LevelManager.instance.selectedObject;
        static GameObject InfoPanel => Get<UIIdleInfoPanel>(UI.UIHud, "idleInfoPanel").gameObject;

        [Fact]
        public void FoodDroppedOverAnInsectIsEatenAndAddsItsExp()
        {
            var egg = Buy(1010);
            // The pointer sits one world unit above the egg, so the food drops onto it.
            Input.SetMousePosition(Camera.main.WorldToScreenPoint(egg.transform.position + Vector3.up));
            float exp = egg.idleObject.exp, time = Time.time;
            Press(1);
            Press(0); // a click during the run drops one more and ends it
            Assert.Equal(2, Food);
            EngineLoop.Run(120);
            Assert.Equal(0, Food);
            // Each of the two pieces adds expPerFeed, and passive growth adds expPerSecond for
            // every elapsed second. For example, with 5 per feed, 1 per second and 3 seconds, the
            // result is exp plus 10 plus 3, checked to two decimal places.
            Assert.Equal(exp + 2 * Data.expPerFeed + (Time.time - time) * RM.instance.expPerSecond, egg.idleObject.exp, 2);
        }

        [Fact]
        public void SellModeTakesAnyButtonEndsTheSelectionAndGivesWayToSkinMode()
        {
            var view = Buy(1010);
            var cursors = CursorManager.instance;
            Tap(view);
            Click(UI.UIHud, "sellButton");
            EngineLoop.Run(1);
            // Entering sell mode hides the HUD's sell icon and shows the sell cursor.
            Assert.Equal((false, true), (Get<GameObject>(UI.UIHud, "sellIcon").activeSelf, Get<GameObject>(cursors, "sellCursor").activeSelf));
            // In sell mode even a right click acts on the creature and sells it.
            Tap(view, Mouse.Right);
            // Unity's overloaded == makes the destroyed view compare equal to null.
            Assert.True(view == null && Selected == null && !InfoPanel.activeSelf);
            cursors.ToggleSkinMode();
            // Turning on skin mode ends sell mode and hides its cursor.
            Assert.Equal((false, true, false), (cursors.isSellMode, cursors.isSkinMode, Get<GameObject>(cursors, "sellCursor").activeSelf));
        }

        [Fact]
        public void CreatureGetsAPathOfItsTypeAndMovesAlongIt()
        {
            var view = Buy(1011);
            // The spline the creature follows belongs to a path whose type matches the creature's
            // type.
            Assert.Equal(CreatureType.陆行, view.GetComponent<splineMove>().pathContainer.GetComponent<PathData>().pathType);
            var xs = new HashSet<float>();
            for (int i = 0; i < 300; i++)
            {
                EngineLoop.Run(1);
                Assert.Equal(-2.2f, view.transform.position.y, 2); // the land path: y -2.2, x -8 to 2
                xs.Add(view.transform.position.x);
            }
            // More than 100 distinct x values over 300 frames shows steady motion along the path,
            // not a view standing still.
            Assert.True(xs.Count > 100 && xs.Min() >= -8f && xs.Max() <= 2f);
        }

        [Fact]
        public void PathsComeFromTheShownBoxAndPerchesOnlyWhileFree()
        {
            var nav = NavManager.instance;
            Data.UnlockEcoBox(1);
            Data.ChangeActiveBox(1);
            EngineLoop.Run(3);
            // Twenty draws all returning the air path of box 1 show that only the shown box
            // supplies paths.
            Assert.All(Enumerable.Range(0, 20), _ => Assert.Equal("Scenery2/Paths/AirPath", Path(nav.GetRandomPath(CreatureType.飞行))));
            var perches = new List<StationPoint>();
            // The loop takes a free perch, adds it, and then occupies it in the increment step. It
            // stops at four perches or when no free perch is left.
            for (PathManager p; perches.Count < 4 && (p = nav.GetRandomStationPath()) != null; perches.Last().Occupy())
                perches.Add(p.GetComponent<StationPoint>());
            // Three of the perches must belong to the shown box's scenery.
            Assert.Equal(3, perches.Count(s => Path(s).StartsWith("Scenery2/")));
            perches[1].Release();
            // With perches 0, 2 and 3 still occupied, the next pick must be the one just released.
            Assert.Same(perches[1].gameObject, nav.GetRandomStationPath().gameObject);
        }

        /// <summary>
        /// The name is built from the grandparent, the parent and the object itself. A component
        /// with fewer than two ancestors throws here.
        /// </summary>
        static string Path(Component c) => string.Join("/", new[] { c.transform.parent.parent, c.transform.parent, c.transform }.Select(t => t.name));

        [Fact]
        public void AnUnlockedBoxBaseRegistersItsTreePathAtOnce()
        {
            // The base is hidden when paths are refreshed, so its tree path is left out of the
            // list.
            NavManager.instance.RefreshPaths(); // as on a box change or when the decor editor closes, the base hidden
            // Passing true includes inactive children, so the hidden tree path is still found.
            var tree = BaseManager.instance.GetComponentsInChildren<PathManager>(true).First();
            Assert.DoesNotContain(tree, Get<List<PathManager>>(NavManager.instance, "pathManagers"));
            Data.AddMoney(1000);
            Open("shopButton");
            // The shop row for tool index 4 buys the box base.
            Click(UnityEngine.Object.FindObjectsOfType<UIShopItemTool>().First(r => Get<ToolModel>(r, "_toolModel").toolIndex == 4), "buyButton");
            EngineLoop.Run(1);
            Assert.True(tree.gameObject.activeInHierarchy);
            // The tree path joins the list on unlock, with no further refresh call.
            Assert.Contains(tree, Get<List<PathManager>>(NavManager.instance, "pathManagers"));
        }

        [Fact]
        public void SelectingACreatureThenClickingTheBackgroundDeselectsIt()
        {
            var view = Buy(4020); // a swimmer, in the pond
            // A right click on an unselected creature leaves nothing selected.
            Tap(view, Mouse.Right);
            Assert.Null(Selected);
            Tap(view);
            Assert.True(Selected == view && InfoPanel.activeSelf);
            Tap(new Vector3(8f, 4.5f), Mouse.Right); // only left clicks select and deselect
            Assert.Same(view, Selected);
            Tap(new Vector3(8f, 4.5f));
            Assert.True(Selected == null && !InfoPanel.activeSelf);
        }

        [Fact]
        public void AGrownCreatureStaysSelected()
        {
            var egg = Buy(1010);
            Tap(egg);
            // Setting exp to the threshold makes the egg grow within the next frames, replacing
            // model 1010 with 1011.
            egg.idleObject.exp = egg.idleObject.nextStageExp;
            EngineLoop.Run(3);
            Assert.Equal(1011, Selected.idleObject.id);
            // Selection survives the growth, and the outline material follows the new model's
            // mutation flag.
            Assert.Same(Selected.idleObject.isMutated ? RM.instance.mutationOutlineMaterial : RM.instance.outlineMaterial, Get<SpriteRenderer>(Selected, "sr").material);
            Assert.Same(Selected.idleObject, Get<IdleObject>(InfoPanel.GetComponent<UIIdleInfoPanel>(), "idleObject"));
            // The nymph is silent; grown to a singing adult, it starts the chorus.
            var chorus = Get<GameObject>(Get<List<InsectSound>>(InsectSoundManager.Instance, "insectSounds")[0], "soundObject");
            // Waiting just over a second gives the sound manager time to react to the current
            // creature.
            EngineLoop.RunSeconds(1.1f);
            Assert.False(chorus.activeSelf);
            Selected.idleObject.exp = Selected.idleObject.nextStageExp;
            EngineLoop.RunSeconds(1.1f);
            Assert.True(Selected.idleObject.id == 1013 && chorus.activeSelf);
        }

        [Fact]
        public void NightTurnsALightingInsectsLightOnUntilDawn()
        {
            var light = Get<GameObject>(Buy(3013).GetComponentInChildren<LightSwitchHelper>(), "lightRoot");
            var seen = new List<bool> { light.activeSelf };
            // The first hour is just before evening, the second just before midnight, and the
            // third just before dawn. After each, 30 frames let the switch react.
            foreach (var hour in new[] { 18.99f, 23.99f, 5.99f })
            {
                LightManager.instance.hour = hour;
                EngineLoop.Run(30);
                seen.Add(light.activeSelf);
            }
            Assert.Equal(new[] { false, true, true, false }, seen);
        }

        [Fact]
        public void FinishedWeatherReportsItsEndAndTheNextCanStart()
        {
            // Tool slot 5 is given level 1, and a frame passes before the weather panel opens.
            Data.toolLevels[5] = 1;
            EngineLoop.Run(1);
            Open("weatherButton");
            var weather = WeatherManager.instance;
            Click(UI.UIWeather, "rainButton");
            Assert.True(weather.IsWeatherActive(WeatherManager.WeatherType.Rain));
            // A fixed one-second frame time makes the 241 frames that follow add up to 241 seconds
            // of weather.
            EngineLoop.DeltaTime = 1f;
            EngineLoop.Run(241);
            Assert.False(weather.IsWeatherActive(WeatherManager.WeatherType.Rain));
            Assert.Contains("Log: [WeatherManager] Weather ended: Rain", Logs);
            Click(UI.UIWeather, "snowButton");
            Assert.True(weather.IsWeatherActive(WeatherManager.WeatherType.Snow));
        }

        [Fact]
        public void ReactingToAQteCountsItAndPaysItsReward()
        {
            Buy(3013);
            UnityEngine.Random.InitState(1); // the manager's pick is Normal
            // Setting the timer to zero makes the QTE fire on the next frame.
            Set(QTEManager.instance, "timer", 0f);
            EngineLoop.Run(1);
            var panel = Get<UINormalQTEPanel>(UI.UIQuickTimeEvent, "normalQTEPanel");
            // The reward is 600 seconds of daily income. For example, 8640 a day gives 0.1 a
            // second, so the total rises by 60.
            double money = Data.GetTotalMoney() + Data.GetIncomePerDay() * 600 / 86400;
            Click(Get<List<GameObject>>(panel, "buttonGameObjects")[0].GetComponent<UnityEngine.UI.Button>());
            Assert.Equal((1, Math.Round(money, 2), false), (Data.qteSolvedCount, Math.Round(Data.GetTotalMoney(), 2), panel.gameObject.activeSelf));
        }

        [Fact]
        public void WallpaperModeComesFromTheOptionsOfTheWallpaperVersion()
        {
            Open("optionsButton");
            Click(UI.UIOptions, "graphicPanelButton");
            Click(UI.UIOptions, "wallpaperButton");
            EngineLoop.Run(2);
            // In a build that is not the wallpaper version, the button opens a modal panel and
            // wallpaper mode stays off.
            Assert.True(UI.UIModalPanel.gameObject.activeSelf && !BorderlessWindow.instance.isWallpaperMode); // not this version
            RM.instance.isWallpaperVersion = true;
            Click(UI.UIOptions, "wallpaperButton");
            EngineLoop.Run(2);
            // Wallpaper mode sets a 1920 by 1080 window that is not full screen.
            Assert.Equal((true, 1920, 1080, false), (BorderlessWindow.instance.isWallpaperMode, Screen.width, Screen.height, Screen.fullScreen));
            Assert.True(Get<GameObject>(UI.UIHud, "wallpaperBottomImage").activeSelf);
            Click(UI.UIOptions, "windowedButton");
            // Leaving wallpaper mode is given ten frames before the flag is checked.
            EngineLoop.Run(10);
            Assert.False(BorderlessWindow.instance.isWallpaperMode);
        }
    }
}
