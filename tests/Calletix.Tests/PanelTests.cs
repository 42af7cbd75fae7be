/*
 * Drives the game's panels the way a player would, through button clicks, pointer events and
 * simulated input, starting from a fresh save. Each test starts its own new user with NewUser, or
 * in the tutorial test passes the title itself. The helpers read private fields, list active rows
 * and buy through the shop's rows. Waits matter: panel transitions need fractions of a second, and
 * growth, hatching and timers need simulated time or the HUD's one-hour button. One test walks the
 * whole tutorial step by step, and the others check the shop, storehouse, archive, options, card
 * packs, experience bar and pomodoro timer.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Names = Calletix.UIManager.UINames;

namespace Calletix.Tests
{
    public class PanelTests : GameTest
    {
        static void NewUser(double money = 0)
        {
            // Ctrl+T skips the tutorial, so every tutorial step is finished before money is added.
            StartAsNewUser();
            Data.AddMoney(money);
        }

        /// <summary>
        /// Every panel here has a child named CloseButton; 0.6 s covers its hide transition.
        /// </summary>
        static void Close(Component panel) { Click(panel.transform.Find("CloseButton").GetComponent<Button>()); EngineLoop.RunSeconds(0.6f); }
        /// <summary>
        /// Only active children count, so hidden template or empty rows are left out and the
        /// indexes match what the player sees.
        /// </summary>
        static List<T> Rows<T>(object panel, string holder) => Get<Transform>(panel, holder).Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<T>()).ToList();
        /// <summary>
        /// The field may hold a GameObject or a component, and either case is reduced to its
        /// activeSelf.
        /// </summary>
        static bool On(object o, string field) => Get<object>(o, field) is GameObject go ? go.activeSelf : Get<Component>(o, field).gameObject.activeSelf;
        static string Loc(string term) => LocHelper.GetTranslation(term);
        /// <summary>
        /// Rows are looked up again on every click, because buying can rebuild the holder.
        /// </summary>
        static void BuyEggs(int row, int count) { for (int i = 0; i < count; i++) Click(Rows<UIShopItem>(UI.UIShop, "idleItemHolder")[row], "buyButton"); }
        /// <summary>
        /// Single throws unless exactly one row shows that tool index.
        /// </summary>
        static UIShopItemTool Tool(int index) => Rows<UIShopItemTool>(UI.UIShop, "toolItemHolder").Single(r => Get<ToolModel>(r, "_toolModel").toolIndex == index);
        /// <summary>
        /// Re-read on every use, so it reflects births, sales and moves at once.
        /// </summary>
        static List<IdleObject> Box => Data.GetActiveBox().GetIdleObjects();

        [Fact]
        public void ShopButtonOpensTheShopUnderItsTransitionAndItsCloseReturnsToTheHud()
        {
            NewUser();
            var hud = UI.UIHud;
            // The HUD's overlays for showing and hiding the shop; the panel switch happens part of
            // the way through each one.
            var show = Get<UITransitionHelper>(hud, "shopShowAnimation");
            var hide = Get<UITransitionHelper>(hud, "shopHideAnimation");
            Click(hud, "shopButton");
            Click(hud, "storehouseButton"); // dropped while animating
            // Right after the click only the overlay is up; the shop itself activates once
            // transitionTime has passed.
            Assert.True(show.gameObject.activeSelf && !UI.UIShop.gameObject.activeSelf);
            EngineLoop.RunSeconds(show.transitionTime + 0.05f);
            Assert.True(UI.UIShop.gameObject.activeSelf);
            // Just past the switch the overlay is still almost opaque, with an alpha between 0.8
            // and 1.
            Assert.InRange(Get<CanvasGroup>(show, "canvasGroup").alpha, 0.8f, 1f);
            EngineLoop.RunSeconds(show.totalTime);
            // After totalTime the overlay is gone, the HUD is no longer animating, and the
            // storehouse click made during the animation was never applied.
            Assert.False(show.gameObject.activeSelf || hud.GetIsAnimating() || UI.UIStorehouse.gameObject.activeSelf);

            Click(UI.UIShop.transform.Find("CloseButton").GetComponent<Button>());
            Assert.True(hide.gameObject.activeSelf && UI.UIShop.gameObject.activeSelf);
            EngineLoop.RunSeconds(hide.transitionTime + 0.05f);
            Assert.False(UI.UIShop.gameObject.activeSelf);
            EngineLoop.RunSeconds(hide.totalTime);
            Assert.False(hide.gameObject.activeSelf || hud.GetIsAnimating());
            // Once the hide finishes, the HUD records itself as the current panel again.
            Assert.Equal(Names.Hud, Get<Names>(hud, "currentPanel"));
        }

        [Fact]
        public void AToolRowChargesItsPriceAndAppliesItsEffectUntilItsLastLevel()
        {
            NewUser(1000);
            Open("shopButton");
            Click(Tool(7), "buyButton"); // food quality, 300
            // Level 1 of tool 7 costs 300: 1000 − 300 = 900, and foodLevel rises to 2.
            Assert.Equal((900d, 1, 2), (Data.GetTotalMoney(), Data.toolLevels[7], Data.foodLevel));
            // The row now shows level 1 and the next level's price of 900.
            Assert.Equal(("Lv.1", "$ 900"), (Text(Tool(7), "levelText"), Text(Tool(7), "priceText")));
            Data.SpentMoney(800);
            // With 100 left, the 900 price cannot be paid: money, level and foodLevel all stay the
            // same and a hint explains why.
            Click(Tool(7), "buyButton");
            Assert.Equal((100d, 1, 2), (Data.GetTotalMoney(), Data.toolLevels[7], Data.foodLevel));
            Assert.Equal(Loc("S_UIShopItemTool_OnBuyButtonClick_2"), Hint);

            Data.AddMoney(4900);
            Click(Tool(10), "buyButton"); // the mate box tool has one level
            // 100 + 4900 = 5000, and the purchase brings money to exactly 0, so the tool's one
            // level costs 5000.
            Assert.Equal((0d, 1), (Data.GetTotalMoney(), Data.toolLevels[10]));
            // At its last level the row swaps the buy button for the max-level marker.
            Assert.True(On(Tool(10), "maxLevelGO") && !On(Tool(10), "buyButton"));
            Assert.Equal(Loc("UIShop_Max"), Text(Tool(10), "levelText"));

            Data.AddMoney(50);
            Click(Tool(8), "buyButton"); // the guide has one level, but a sold guide can be bought again
            Close(UI.UIShop);
            // Selects the guide creature, clicks the info panel's lock button, then sells the
            // guide.
            ClickCreature(Data.GetGuideIdleObject());
            Click(UI.UIHud.GetIdleInfoPanel(), "lockButton");
            Click(UI.UIHud.GetIdleInfoPanel(), "sellButton");
            Open("shopButton");
            // With the guide sold, its shop row offers it for sale again.
            Assert.True(On(Tool(8), "buyButton"));
        }

        [Fact]
        public void TheQuitDialogQuitsOnConfirmOnlyAndANoticeOffersNoCancel()
        {
            NewUser();
            Open("optionsButton");
            var modal = UI.UIModalPanel;
            // The quit button asks for confirmation in the modal panel instead of quitting at
            // once.
            Click(UI.UIOptions, "quitButton");
            Assert.True(modal.gameObject.activeSelf);
            Assert.Equal(Loc("UIModalPanel_OnQuit"), Text(modal, "messageText"));
            Click(modal, "cancelButton");
            // Cancel closes the modal without requesting a quit.
            Assert.False(modal.gameObject.activeSelf || EngineLoop.QuitRequested);

            Click(UI.UIOptions, "functionPanelButton");
            Click(UI.UIOptions, "exportButton");
            // The export shows a notice, which has only a confirm button; confirming it neither
            // quits nor leaves the modal open.
            Assert.False(On(modal, "cancelButton"));
            Click(modal, "confirmButton");
            Assert.False(modal.gameObject.activeSelf || EngineLoop.QuitRequested);

            Click(UI.UIOptions, "returnButton");
            Click(UI.UIOptions, "quitButton");
            // The cancel button shows again for the next question, so the notice's hidden cancel
            // does not carry over.
            Assert.True(On(modal, "cancelButton"));
            Click(modal, "confirmButton");
            // Confirming this time requests the quit and closes the modal.
            Assert.True(EngineLoop.QuitRequested && !modal.gameObject.activeSelf);
        }

        [Fact]
        public void ANewUserWhoDoesWhatEachStepAsksReachesTheTutorialsEnd()
        {
            var steps = TutorialManager.Instance.tutorialSteps;
            var popup = UI.UIPopupPanel;
            void Until(System.Func<bool> done, float seconds, System.Action each = null)
            {
                // Steps one frame at a time and sums Time.deltaTime as a timeout. The optional
                // action runs before each frame, which lets the feeding helper re-aim while
                // creatures move.
                for (float t = 0; t < seconds && !done(); t += Time.deltaTime) { each?.Invoke(); EngineLoop.Run(1); }
                // The failure message gives the game time and how many steps were done, to show
                // where the walk stopped.
                Assert.True(done(), $"at {Time.time:0} s, {steps.Count(x => x.IsCompleted)} steps done");
            }
            // A step's popup shows a second after the step starts; the user reads it, then does what it asks.
            void Await(int step) { Until(() => steps[step].IsStarted, 10f); EngineLoop.RunSeconds(1.5f); }
            void Feed(System.Func<IdleObject, bool> who, System.Func<bool> done)
            {
                // Aims one unit above the first creature view that matches who, so the food falls
                // onto it.
                void Aim() => Input.SetMousePosition(Camera.main.WorldToScreenPoint(Object.FindObjectsOfType<IdleObject2D>().First(v => who(v.idleObject)).transform.position + Vector3.up));
                Aim();
                Input.PressMouseButton(1); EngineLoop.Run(1); Input.ReleaseMouseButton(1); // food drops until the next click
                // Re-aims every frame for up to 600 s, since the target walks around while it
                // eats.
                Until(done, 600f, Aim);
                // A left click ends the food drop started by the right click.
                Input.PressMouseButton(0); EngineLoop.Run(1); Input.ReleaseMouseButton(0);
            }
            // Id 3 is the guide; it is fed until the money reaches the given amount.
            void FeedGuide(double money) => Feed(x => x.id == 3, () => Data.GetTotalMoney() >= money);
            void BuyTool(int index) { Open("shopButton"); Click(Tool(index), "buyButton"); Close(UI.UIShop); }
            void MoveToMateBox(IdleObject adult) { ClickCreature(adult); EngineLoop.Run(1); Click(UI.UIHud.GetIdleInfoPanel(), "mateBoxButton"); }

            Get<PopupContent>(steps[0], "popupContent").duration = 4f; // the welcome popup closes by itself, which counts as its click
            PassTitle();
            // The welcome popup's shortened 4 s duration runs out here, which finishes step 0.
            Await(0);
            EngineLoop.RunSeconds(4f);
            Await(1);
            // Step 1's popup asks the player to open the shop.
            Assert.Equal(Loc("S_Tutorial_OpenShop"), Text(popup, "messageText"));
            Open("shopButton");
            Await(2);
            Click(Tool(8), "buyButton"); // the guide
            Close(UI.UIShop);
            Await(3);
            Feed(x => x.id == 3, () => steps[3].IsCompleted); // each bite pays
            Await(5); // past EarnMoney
            Open("shopButton");
            // Buying two eggs of one species leaves a pair to mate later.
            BuyEggs(0, 2); // the species of the first adult, two to mate later
            Await(6);
            Close(UI.UIShop);
            Await(7);
            Feed(x => x.id != 3, () => steps[7].IsCompleted); // FirstMature
            Await(8);
            Open("storehouseButton");
            Await(9);
            Close(UI.UIStorehouse);
            Await(10);
            Open("landscapeButton");
            Await(11);
            // Choosing any skin, here the first row, is what step 11 asks for.
            Click(Get<Transform>(UI.UILandscape, "skinItemHolder").GetComponentsInChildren<UISkinItem>().First(), "selectButton");
            Await(12);
            Close(UI.UILandscape);
            Await(13);
            Open("archiveButton");
            Await(14);
            Close(UI.UIArchive);
            Await(15);
            Input.PressMouseButton(1); EngineLoop.Run(1); Input.ReleaseMouseButton(1); // RightClick
            Input.PressMouseButton(0); EngineLoop.Run(1); Input.ReleaseMouseButton(0);
            Await(16);
            Click(popup, "confirmButton"); // TimeSkip
            Await(17);
            Click(UI.UIHud, "addOneHourButton"); // CanMate: the second one grows up
            Until(() => steps[17].IsCompleted, 5f);

            // OpenMateBox waits for the mate box tool, and breeding needs a mate box: the guide earns them.
            FeedGuide(200);
            // The guide's earnings pay for each purchase; the amounts are only thresholds waited
            // for before buying tool 9 twice and then tool 10.
            BuyTool(9);
            FeedGuide(1000);
            BuyTool(9);
            FeedGuide(7000);
            BuyTool(10);
            Await(18);
            Open("mateBoxButton");
            Await(19);
            // Buys the first mate box unit through its selector group, then leaves the mate box
            // panel.
            Click(Get<UISelectorButtonGroup>(Get<List<UIMateBoxUnit>>(UI.UIMateBox, "mateBoxUnits")[0], "buyButtonGroup"), "selectButton");
            Click(UI.UIMateBox, "quitButton");
            // ToList fixes the adults before the loop, so it walks a snapshot while adults leave
            // the box.
            foreach (var adult in Box.Where(x => x.id == 1013).ToList()) MoveToMateBox(adult);
            EngineLoop.Run(5); // the brood's first frames
            Click(UI.UIHud, "addOneHourButton"); // it hatches: the first brood of two coloured parents is special
            Until(() => steps[19].IsCompleted, 5f);
            Await(21); // past CloseMateBox: the mate box is closed
            Click(popup, "confirmButton"); // End
            EngineLoop.RunSeconds(1.5f);
            Assert.True(steps.All(x => x.IsCompleted));
            // The saved index points at the last step, one less than the step count.
            Assert.Equal(steps.Count - 1, Data.completedTutorialStepIndex);
            Assert.Empty(Errors);
        }

        [Fact]
        public void KeepOneOfEachSellsAllButOneOfEveryGroupAndKeepsLockedOnes()
        {
            NewUser(1000);
            Open("shopButton");
            BuyEggs(0, 5); // born A or B: one group holds three or more
            BuyEggs(1, 2);
            Close(UI.UIShop);
            // The largest group, by species, colour and mutation, is the one that can keep more
            // than one member.
            var big = Box.GroupBy(x => (x.id, x.colorType, x.isMutated)).OrderByDescending(g => g.Count()).First().ToList();
            // Two members of the big group are locked through the info panel.
            foreach (var idle in big.Take(2)) { ClickCreature(idle); Click(UI.UIHud.GetIdleInfoPanel(), "unlockButton"); } // locks it
            Open("storehouseButton");
            var groups = Box.Select(x => (x.id, x.colorType, x.isMutated)).Distinct().OrderBy(k => k).ToList();
            // One creature per group is kept, plus one more, because the big group keeps both of
            // its locked members.
            int kept = groups.Count + 1;
            // Each creature sold pays 40 × sellPriceRate. For example, 7 creatures in 3 groups
            // keep 4 and sell 3, which pays 120 × the rate.
            var money = Data.GetTotalMoney() + (Box.Count - kept) * 40 * RM.instance.sellPriceRate;
            Click(UI.UIStorehouse, "sellAllRepeatButton");
            EngineLoop.Run(2);
            Assert.Equal(kept, Box.Count);
            Assert.Equal(groups, Box.Select(x => (x.id, x.colorType, x.isMutated)).Distinct().OrderBy(k => k));
            // Both locked creatures survive the sale.
            Assert.Equal(2, Box.Count(big.Contains));
            Assert.Equal(money, Data.GetTotalMoney(), 3);

            EngineLoop.RunSeconds(1.1f); // the sell buttons' shared cooldown
            Click(UI.UIStorehouse, "sellAllRepeatButton");
            // With one creature per group left and the locked ones kept, a second press has
            // nothing to sell and shows its hint.
            Assert.Equal(Loc("S_UIStorehouse_OnSellAllRepeatButtonClicked"), Hint);
        }

        [Fact]
        public void AnArchiveCellOpensTheInfoOfItsRaisedColoursOnly()
        {
            NewUser(1000);
            Open("shopButton");
            BuyEggs(0, 1);
            Close(UI.UIShop);
            for (int i = 0; i < 2; i++) { Click(UI.UIHud, "addOneHourButton"); EngineLoop.Run(3); } // egg, nymph, adult
            var adult = Box.Single();
            Assert.Equal(GrowthStage.成虫, adult.growthStage);
            Open("archiveButton");
            var cells = Rows<UIArchiveItemGroup>(UI.UIArchive, "allContent");
            // The archive has one cell for every archived species.
            Assert.Equal(ArchiveManager.instance.archivedIdleDataList.Count, cells.Count);
            // A species that has never been raised shows "???" instead of its name.
            Assert.Equal("???", Text(cells[1], "nameText"));
            var buttons = Get<List<Button>>(cells[0], "colorButtons");
            var info = UI.UIArchive.uiArchiveInfo;
            // Index 1 when the adult is A, otherwise 0: this picks a colour the adult does not
            // have, so the info stays closed.
            Click(buttons[adult.colorType == ColorType.A ? 1 : 0]);
            Assert.False(info.gameObject.activeSelf);
            Click(buttons[(int)adult.colorType]);
            Assert.True(info.gameObject.activeSelf);
            // The raised colour opens the info with the creature's name and a count of 1.
            Assert.Equal((adult.GetBioName(), "1"), (Text(info, "bioNameText"), Text(info, "countText")));
            EngineLoop.Run(1);
            // Opening that colour clears its red dot in the cell.
            Assert.False(Get<List<GameObject>>(cells[0], "colorRedDots")[(int)adult.colorType].activeSelf);
            Assert.True(On(info, "maxLengthRedDot")); // a new longest, until the pointer passes over the info
            ExecuteEvents.Execute(info.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
            EngineLoop.Run(1);
            Assert.False(On(info, "maxLengthRedDot"));
        }

        [Fact]
        public void AFearToggleGivesItsCreaturesTheFearLookWhenTheOptionsClose()
        {
            NewUser(1000);
            Open("shopButton");
            BuyEggs(0, 1); // fear type 1
            Close(UI.UIShop);
            var look = Get<SpriteRenderer>(Object.FindObjectsOfType<IdleObject2D>().Single(v => v.idleObject == Box.Single()), "sr");
            var fear = Get<GameObject>(UI.UIOptions, "fearPanel").GetComponent<UIFearPanel>();
            var toggles = Get<List<Toggle>>(fear, "fearToggles");
            void OpenFear()
            {
                Open("optionsButton");
                Click(UI.UIOptions, "functionPanelButton");
                Click(Get<GameObject>(UI.UIOptions, "functionPanel").transform.Find("FearButton").GetComponent<Button>());
            }
            OpenFear();
            toggles[0].isOn = true;
            // The setting turns on at once, but the creature keeps its default material while the
            // options stay open.
            Assert.Equal((true, RM.instance.defaultMaterial), (SettingsManager.Instance.GetInsectFear(0), look.material));
            Close(UI.UIOptions);
            // Closing the options saves toggle 0 under InsectFear1 and gives the creature the fear
            // material.
            Assert.Equal((true, RM.instance.fearDefaultMaterial), (SaveManager.LoadData("InsectFear1", "SettingsFile.es3", false), look.material));

            OpenFear();
            // Reopening restores toggle 0, while the all toggle stays off because not every fear
            // is on.
            Assert.True(toggles[0].isOn && !Get<Toggle>(fear, "allFearToggle").isOn);
            Get<Toggle>(fear, "allFearToggle").isOn = true;
            // The all toggle turns every single toggle on.
            Assert.True(toggles.All(t => t.isOn) && SettingsManager.Instance.AreAllInsectFearsEnabled());
            toggles[7].isOn = false;
            // Clearing any single toggle, here index 7, also clears the all toggle.
            Assert.False(Get<Toggle>(fear, "allFearToggle").isOn);
        }

        [Fact]
        public void ACardPackPaysAndOpensTheUnpackPanelOfItsKind()
        {
            NewUser();
            Open("shopButton");
            var card = UI.UIShop.GetComponentsInChildren<UIShopCard>().Single(c => Get<UIShopCard.CardType>(c, "cardType") == UIShopCard.CardType.Gold);
            var unpack = Get<UICardUnpack>(UI.UIShop, "cardUnpackPanelScript");
            // With no money the pack is refused: the unpack panel stays closed and the
            // not-enough-money hint shows.
            Click(card, "buyButton");
            Assert.False(unpack.gameObject.activeSelf);
            Assert.Equal(Loc("S_DataManager_NotEnoughMoney"), Hint);

            Data.AddMoney(1e9);
            Click(card, "buyButton");
            // Only 200 of the 1e9 remain, so the gold pack costs 999,999,800.
            Assert.Equal(200d, Data.GetTotalMoney(), 3);
            Assert.Equal(RM.instance.cardInsectCount, Data.pendingCardIdleObjects.Count);
            // Every pending creature from the pack is an adult of colour F and is already in the
            // box.
            Assert.All(Data.pendingCardIdleObjects, x => Assert.True(Box.Contains(x) && x.growthStage == GrowthStage.成虫 && x.colorType == ColorType.F));
            Assert.True(unpack.gameObject.activeSelf && On(unpack, "gold") && !On(unpack, "green"));
            // The unpack panel replaces the shop's panels, all of which are hidden.
            Assert.All(Get<List<GameObject>>(UI.UIShop, "shopPanels"), p => Assert.False(p.activeSelf));
            Click(unpack, "goldButton"); // the pack opens onto its cards, each named gold
            EngineLoop.RunSeconds(1.1f);
            var items = Get<List<UICardItem>>(Get<UICardSelect>(UI.UIShop, "cardSelectPanelScript"), "cardItems");
            Assert.All(items, c => Assert.StartsWith("Golden ", Text(c, "nameText")));
            Box[0].icon = Sprite.Create(new Texture2D(250, 200), new Rect(0, 0, 250, 200), new Vector2(0.5f, 0.5f));
            items[0].Init(Box[0]); // an icon larger than the card both ways shrinks by its longer side
            // The 250 × 200 sprite is limited by its longer side: a scale of 0.4 brings 250 down
            // to 100.
            Assert.Equal(0.4f, Get<Image>(items[0], "icon").rectTransform.localScale.x, 3);
        }

        [Fact]
        public void TheExpBarFillsTheStagesBehindAndShowsProgressWithinTheCurrentOne()
        {
            NewUser(1000);
            Open("shopButton");
            BuyEggs(0, 1); // species of egg, nymph, adult
            BuyEggs(1, 1); // egg, nymph, pupa, adult
            Close(UI.UIShop);
            // Twenty seconds of growth give the egg between 15 and 25 exp.
            EngineLoop.RunSeconds(20f);
            var bar = Get<UIExpBar>(UI.UIHud.GetIdleInfoPanel(), "expBar");
            var egg = Box[0];
            ClickCreature(egg);
            EngineLoop.Run(1);
            var v = Get<List<Slider>>(bar, "twoStageSliders").Select(s => s.value).ToList();
            // This species grows egg, nymph, adult, which takes two steps, so the two-stage bar
            // shows.
            Assert.True(On(bar, "twoStageBar") && !On(bar, "threeStageBar"));
            Assert.InRange(egg.exp, 15f, 25f);
            // The first slider is the egg's exp as a fraction of its stage cost; the next stage's
            // slider stays empty.
            Assert.Equal(egg.exp / egg.nextStageExp, v[0], 0.005);
            Assert.Equal(0f, v[1]);

            Click(UI.UIHud, "addOneHourButton");
            EngineLoop.RunSeconds(5f);
            // One hour on, the second species' egg has hatched into the nymph 1021, whose path
            // egg, nymph, pupa, adult takes three steps.
            var nymph = Box.Single(x => x.id == 1021);
            ClickCreature(nymph);
            EngineLoop.Run(1);
            v = Get<List<Slider>>(bar, "threeStageSliders").Select(s => s.value).ToList();
            Assert.True(On(bar, "threeStageBar") && !On(bar, "twoStageBar") && nymph.exp > 1f);
            // The finished egg stage is full, the nymph's slider shows its progress, and the
            // pupa's slider is still empty.
            Assert.Equal((1f, 0f), (v[0], v[2]));
            Assert.Equal(nymph.exp / nymph.nextStageExp, v[1], 0.005);
        }

        [Fact]
        public void APomodoroFocusPeriodCountsDownKeepsThePanelOpenAndTellsItsEndWhileStopResets()
        {
            NewUser();
            Open("pomodoroButton");
            var timer = UI.UIPomodoro.GetComponentInChildren<UIPomodoroTimer>();
            var close = UI.UIPomodoro.transform.Find("Background/CloseButton").GetComponent<Button>();
            Click(timer, "focusButton");
            // Setting DeltaTime to 1 makes each frame one second: 60 frames take 25:00 down to
            // 24:00.
            EngineLoop.DeltaTime = 1f;
            EngineLoop.Run(60);
            Click(close); // refused while the stop button shows
            Assert.True(UI.UIPomodoro.gameObject.activeSelf && On(timer, "stopButton") && !On(timer, "focusButton"));
            Assert.Equal("24:00", Text(timer, "timeText"));
            // Twenty-five more minutes run past the remaining 24, and the display stops at 00:00.
            EngineLoop.Run(25 * 60);
            Assert.Equal("00:00", Text(timer, "timeText"));
            // At the end the stop button hides, focus and break come back, and a popup shows the
            // end message.
            Assert.True(!On(timer, "stopButton") && On(timer, "focusButton") && On(timer, "breakButton") && UI.UIPopupPanel.IsActive());
            Assert.Equal(Loc("S_Popup_PomodoroTimer_End"), Text(UI.UIPopupPanel, "messageText"));

            Click(timer, "breakButton");
            EngineLoop.Run(10);
            // Ten seconds into the break the display reads 04:50, so a break lasts five minutes.
            Assert.Equal("04:50", Text(timer, "timeText"));
            Click(timer, "stopButton");
            // Stop resets the display to the full 25:00 focus time.
            Assert.Equal("25:00", Text(timer, "timeText"));
            Assert.True(!On(timer, "stopButton") && On(timer, "focusButton"));
            Click(close);
            EngineLoop.Run(1);
            // With the stop button hidden, the close button now works.
            Assert.False(UI.UIPomodoro.gameObject.activeSelf);
        }

        [Fact]
        public void EachHudButtonOpensItsPanelAndTheListsShowTheGamesData()
        {
            NewUser(1e5);
            // A new user sees neither the mate box nor the weather button; they appear only after
            // the shop purchases below.
            Assert.False(On(UI.UIHud, "mateBoxButton") || On(UI.UIHud, "weatherButton"));
            string decor = null;
            // The order matters: the shop comes first, so its purchases provide the mate box and
            // weather buttons and the decor that later panels list.
            foreach (var name in new[] { Names.Shop, Names.Storehouse, Names.MateBox, Names.Landscape, Names.Archive, Names.Weather, Names.Tutorial, Names.Options, Names.Pomodoro })
            {
                // The button field is the panel name with its first letter lowercased, for example
                // MateBox → mateBoxButton, and the panel is the UI field with the same name.
                var button = char.ToLower(name.ToString()[0]) + name.ToString().Substring(1) + "Button";
                var panel = Get<Component>(UI, "UI" + name);
                Open(button);
                Assert.True(panel.gameObject.activeSelf, button);
                if (name == Names.Shop)
                {
                    Assert.Equal(Data.GetShopIdleObjects().Select(x => x.GetBioName()), Rows<UIShopItem>(panel, "idleItemHolder").Select(r => Text(r, "nameText")));
                    // Tool rows follow the models in ToolManager's order.
                    Assert.Equal(ToolManager.Instance.GetToolModels(), Rows<UIShopItemTool>(panel, "toolItemHolder").Select(r => Get<ToolModel>(r, "_toolModel")));
                    var offer = Rows<UIShopLandscape>(panel, "landscapeItemHolder");
                    Assert.Equal(Data.randomLandscapeObjects.Select(x => Loc(x.itemName)), offer.Select(r => Text(r, "nameText")));
                    // Keeps the name of the piece bought from offer slot 0, to find it later in
                    // the editor's stock.
                    decor = Text(offer[0], "nameText");
                    Click(offer[0], "buyButton");
                    BuyEggs(0, 3);
                    Click(Tool(10), "buyButton"); // these show the mate box and weather buttons
                    Click(Tool(5), "buyButton");
                }
                if (name == Names.Storehouse)
                    Assert.Equal(Data.idleObjectGroups.Select(g => $"{g.idleObjects[0].GetBioName()} x {g.idleObjects.Count}"),
                        Rows<UIStoreIdleItem>(panel, "idleItemHolder").Select(r => Text(r, "nameText") + " " + Text(r, "countText")));
                if (name == Names.Landscape)
                    Assert.Equal(new[] { decor }, Rows<UILandscapeItem>(panel, "landscapeItemHolder").Select(r => Text(r, "itemName")));
                if (name == Names.MateBox) // a locked box's unit shows no dot
                    Assert.Equal(Data.mateBoxController.mateBoxes.Select(m => m.isUnlocked && m.hasNewMessage), Get<List<UIMateBoxUnit>>(panel, "mateBoxUnits").Select(u => On(u, "redDot")));
                // Hides the panel through the HUD, as its close would, and waits for the
                // transition.
                UI.UIHud.OnHidePanel(name);
                EngineLoop.RunSeconds(0.6f);
                Assert.False(panel.gameObject.activeSelf, button);
            }
            Assert.Empty(Errors);
        }
    }
}
