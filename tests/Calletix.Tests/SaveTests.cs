using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Xunit;

namespace Calletix.Tests
{
    public class SaveTests : GameTest
    {
        /// <summary>
        /// Every test reads and writes this file, so a path change here must match the name the
        /// game saves under.
        /// </summary>
        string SaveFile => Path.Combine(dataPath, "SaveFile.es3");

        static IEnumerable<IdleObject> Creatures => Data.boxes.SelectMany(b => b.GetIdleObjects());
        static Transform Piece => LandscapeManager.instance.GetLandscapesByID(301)[0].transform;

        /// <summary>
        /// Snapshot of everything the save must keep, compared as one string before and after a
        /// restart. Size is cut to three decimals so float noise from the round trip cannot break
        /// the equality.
        /// </summary>
        static string Game() =>
            string.Join(" | ", Data.boxes.Select(b => string.Join(",", b.GetIdleObjects().Select(i => $"{i.id}/{i.growthStage}/{i.colorType}/{i.size:0.000}/{i.customBioName}"))))
            + " mate " + string.Join(" | ", Data.mateBoxController.mateBoxes.Select(m =>
                $"{m.isUnlocked}/{m.level}/{m.style}/{m.FirstIdle?.id}/{m.SecondIdle?.id}/{m.EggIdle?.id}/{m.FirstIdle?.transform.parent == m.transform}"))
            + $" decor {Piece.localPosition}/{Piece.localScale.x}/{Piece.GetComponent<SortingGroup>().sortingLayerName} stock {LandscapesDataController.instance.GetLandscapeStoreData(301).number}"
            + $" skins {LandscapeManager.instance.GetGroundTypeOfActiveBox()}/{LandscapeManager.instance.GetWallpaperTypeOfActiveBox()}"
            + $" boxes {Data.unlockedBoxes.Count} archive {ArchiveManager.instance.GetArchiveCompletionRatio()}";

        [Fact]
        public void SavedGameComesBackAfterRestart()
        {
            PassTitle();
            Data.AddMoney(1e6);
            Data.UnlockEcoBox(1);
            foreach (var egg in Data.GetShopIdleObjects().Take(2)) Assert.True(Data.TryBuyIdleObject(egg).success);
            Assert.True(Data.TryBuyCardPack(UIShopCard.CardType.Gold, 100).success);
            var adults = Data.GetActiveBox().GetIdleObjects().Where(i => i.growthStage == GrowthStage.成虫).ToList();
            // If no two adults share an id, the first adult is cloned so that a pair always exists
            // for the mate box.
            var pair = adults.GroupBy(i => i.id).FirstOrDefault(g => g.Count() > 1)?.ToList() ?? new List<IdleObject> { adults[0], UnityEngine.Object.Instantiate(adults[0], adults[0].transform.parent) };
            // The mate box is upgraded before the moves, and both moves are asserted to succeed.
            Assert.True(Data.mateBoxController.TryUpgradeMateBox(0, 2));
            foreach (var a in pair.Take(2)) Assert.True(Data.mateBoxController.TryMoveToMateBox(a).success);
            var named = Data.GetActiveBox().GetIdleObjects().Last();
            named.SetCustomName("Bob");
            named.exp = 123f;
            // Box 1 is the one unlocked above, so this move must come after the unlock.
            Assert.True(Data.MoveIdleObjectToBox(Data.GetActiveBox().GetIdleObjects()[0], 1).success);
            ToolManager.Instance.AddGuide();
            Data.ChangeGuideColor(ColorType.C);
            // Bought twice and placed once, so one piece stays in stock and the stock count in the
            // snapshot is not zero.
            LandscapesDataController.instance.BuyLandscapeStoreData(301);
            LandscapesDataController.instance.BuyLandscapeStoreData(301);
            LandscapeManager.instance.PlaceLandscapeObject(301);
            Piece.localPosition = new Vector3(1.5f, -2f, 0);
            Piece.localScale = new Vector3(-1f, 1f, 1f);
            Piece.GetComponent<SortingGroup>().sortingLayerName = "Front";
            LandscapeManager.instance.UnlockArchiveRewardSkins(1013);
            LandscapeManager.instance.ChangeSkin(SkinType.Ground, 1);
            EngineLoop.Run(5);
            // Exp is kept outside the snapshot because it keeps growing over time and can only be
            // checked within a range.
            var (money, game, exp) = (Data.GetTotalMoney(), Game(), Creatures.Select(i => i.exp).ToList());

            Restart();

            // Income between the snapshot and the restart may add up to 1.
            Assert.InRange(Data.GetTotalMoney(), money, money + 1);
            Assert.Equal(game, Game());
            // Exp may rise by up to 5 across the restart but must never drop.
            Assert.All(exp.Zip(Creatures, (e, i) => i.exp - e), d => Assert.InRange(d, 0f, 5f));
            // Prefab and icon must be attached again on load, not only the saved fields.
            Assert.All(Creatures, i => Assert.True(i.prefab != null && i.icon != null, i.id + " has no look"));
            Assert.Empty(Errors);
        }

        [Fact]
        public void TimeAwayPaysItsIncomeGrowsTheEggsAndAClockSetBackPaysNothing()
        {
            Data.AddMoney(1e6);
            Assert.True(Data.TryBuyCardPack(UIShopCard.CardType.Gold, 100).success);
            var egg = Data.GetShopIdleObjects()[0];
            Assert.True(Data.TryBuyIdleObject(egg).success);
            Data.TryBuyLandscapeRefresh(); // the refresh price grows until the next automatic refresh
            EngineLoop.Run(1);
            double income = Data.GetIncomePerDay(), money = Data.GetTotalMoney();
            Assert.True(income > 0);

            // Saved six hours ago, so the offline pay should be income / 4. The upper bound allows
            // income / 8640, which is ten seconds of income (86400 / 8640 = 10).
            Restart(whileClosed: () => ES3.Save("SaveTime", DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 6 * 3600, "SaveFile.es3"));
            Assert.InRange(Data.GetTotalMoney() - money, income / 4, income / 4 + income / 8640);
            // The bought egg's id is gone from the boxes after the time away.
            Assert.DoesNotContain(Creatures, i => i.id == egg.id);
            Assert.Equal(50d, Data.GetLandscapeRefreshCost()); // the offer's automatic refresh came in the time away

            money = Data.GetTotalMoney();
            // A save time six hours ahead is a clock set back, so no more than the ten-second
            // tolerance may be paid.
            Restart(whileClosed: () => ES3.Save("SaveTime", DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 6 * 3600, "SaveFile.es3"));
            Assert.InRange(Data.GetTotalMoney() - money, 0, income / 8640);
        }

        [Fact]
        public void AutosaveKeepsAKilledGameAndAnOpenEditorKeepsTheDecorAsItOpened()
        {
            PassTitle();
            LandscapesDataController.instance.BuyLandscapeStoreData(301);
            LandscapeManager.instance.PlaceLandscapeObject(301);
            Data.AddMoney(5000);
            // Runs past one minute so that an autosave happens. The 1000 added after it is lost
            // because the next restart skips the quit-time save.
            EngineLoop.RunSeconds(61);
            Data.AddMoney(1000);
            Restart(quit: false);
            // 200 from a new game plus the autosaved 5000.
            Assert.Equal(5200d, Math.Round(Data.GetTotalMoney()));

            PassTitle();
            var at = Piece.localPosition;
            // With the decor editor open, the piece is moved and the save is expected to keep its
            // position as the editor opened.
            Click(UI.UIHud, "landscapeButton");
            EngineLoop.Run(30);
            Piece.localPosition = at + Vector3.right;
            Data.AddMoney(1000);
            Restart();
            // 5200 + 1000 = 6200, so the money is saved on quit even while the editor is open.
            Assert.Equal((6200d, at), (Math.Round(Data.GetTotalMoney()), Piece.localPosition));
        }

        void OpenOptions(string page)
        {
            PassTitle();
            Open("optionsButton");
            Click(UI.UIOptions, page + "PanelButton");
        }

        [Fact]
        public void SettingsComeBackAfterRestart()
        {
            OpenOptions("sound");
            Get<Slider>(UI.UIOptions, "musicVolumeSlider").value = 0.5f;
            Get<Toggle>(UI.UIOptions, "muteOnLostFocusToggle").isOn = true;
            SettingsManager.Instance.SetInsectFear(2, true);
            // Closing the options panel is what stores the settings. The frames after it let that
            // finish before the restart.
            UI.UIOptions.OnClose();
            EngineLoop.Run(30);

            Restart();

            Assert.True(Get<AudioMixer>(AudioMixerController.Instance, "audioMixer").GetFloat("MusicVolume", out float db));
            // -6.02 dB is 20 · log10(0.5), the mixer value for a slider at 0.5.
            Assert.Equal((0.5f, true, true, -6.02), (AudioMixerController.Instance.GetMusicVolumeSlider(), AudioMixerController.Instance.GetIsMuteOnFocusLost(),
                SettingsManager.Instance.GetInsectFear(2), Math.Round(db, 2)));
        }

        [Fact]
        public void LanguageAndWindowModeComeBackAfterRestart()
        {
            OpenOptions("language");
            Get<Toggle>(UI.UIOptions, "chineseToggle").isOn = true;
            Click(UI.UIOptions, "graphicPanelButton");
            Click(UI.UIOptions, "windowedButton");
            EngineLoop.Run(2);
            // Index 0 of the resolution list is 1280x720 here.
            Get<TMP_Dropdown>(UI.UIOptions, "resolutionDropdown").value = 0;
            Assert.Equal((1280, 720, false), (Screen.width, Screen.height, Screen.fullScreen));

            Restart();

            Assert.Equal((1280, 720, false), (Screen.width, Screen.height, Screen.fullScreen));
            OpenOptions("language");
            Assert.True(Get<Toggle>(UI.UIOptions, "chineseToggle").isOn);
            Click(UI.UIOptions, "returnButton");
            Click(UI.UIOptions, "quitButton");
            // The quit prompt appears in Chinese, which shows the language came back on its own
            // after the restart.
            Assert.Equal("退出游戏吗？", Text(UI.UIModalPanel, "messageText"));
        }

        [Fact]
        public void LosingFocusMutesTheMixerWhileTheOptionIsOn()
        {
            OpenOptions("sound");
            var mixer = Get<AudioMixer>(AudioMixerController.Instance, "audioMixer");
            float Master() { mixer.GetFloat("MasterVolume", out float db); return db; }
            // Each focus change runs a frame so that the focus callback is handled before the
            // mixer is read.
            void Focus(bool on) { Application.SetFocus(on); EngineLoop.Run(1); }
            Focus(false);
            // With the option off, losing focus leaves the master volume at 0 dB.
            Assert.Equal(0f, Master());
            Focus(true);

            Get<Toggle>(UI.UIOptions, "muteOnLostFocusToggle").isOn = true;
            Focus(false);
            // -80 dB is the mixer floor, which means silence.
            Assert.Equal(-80f, Master());
            Focus(true);
            Assert.Equal(0f, Master());
        }

        [Fact]
        public void ExportButtonWritesACopyOfTheGameAsItIsNow()
        {
            // Restart first so that a save file already exists on disk.
            Restart(); // a save from the last session is there
            OpenOptions("function");
            Data.AddMoney(777);
            double money = Data.GetTotalMoney();
            Click(UI.UIOptions, "exportButton");

            var exported = Directory.GetFiles(Path.Combine(dataPath, "Exports"));
            Assert.Single(exported);
            // The export matches the save file byte for byte and holds the 777 added just before,
            // so exporting saves first and then copies.
            Assert.Equal(File.ReadAllText(SaveFile), File.ReadAllText(exported[0]));
            Assert.Equal(money, ES3.Load<SaveManager.GameData>("DataManager", exported[0]).totalMoney);
            Assert.Equal("The save file was exported.", Text(UI.UIModalPanel, "messageText"));
        }

        [Fact]
        public void ResetDialogDeletesTheSaveKeepsSettingsAndRestarts()
        {
            Data.AddMoney(5000);
            Restart();
            OpenOptions("function");
            Click(UI.UIOptions, "resetButton");
            Click(UI.UIModalPanel, "confirmButton");
            // Quitting is delayed after the confirmation, so the test waits 1.5 s.
            EngineLoop.RunSeconds(1.5f);

            Assert.True(EngineLoop.QuitRequested);
            Assert.False(File.Exists(SaveFile)); // deleted, and not written again on the way out
            Assert.True(File.Exists(Path.Combine(dataPath, "SettingsFile.es3")));
            Restart(quit: false);
            // 200 is the money a new game starts with.
            Assert.Equal(200d, Math.Round(Data.GetTotalMoney()));
        }

        [Fact]
        public void DemoImportGrantsItsMoneyAndDecorOnce()
        {
            // Six raised colour entries for each of the three archive ids.
            var raised = Enumerable.Range(0, 6).Select(_ => new ArchivedIdleColorData { hasBeenRaised = true }).ToList();
            ES3.Save("DataManager", new SaveManager.GameData { totalMoney = 3000 }, "DemoSaveFile.es3");
            ES3.Save("Archive", new[] { 1013, 2013, 3013 }.Select(id => new SaveManager.ArchiveRecord { id = id, colorDataList = raised }).ToList(), "DemoSaveFile.es3");
            OpenOptions("function");
            EngineLoop.Run(2);
            var button = Get<Button>(UI.UIOptions, "importDemoButton");
            Assert.True(button.gameObject.activeSelf);
            double money = Data.GetTotalMoney();

            Click(button);
            Click(UI.UIModalPanel, "confirmButton");
            EngineLoop.Run(2);
            // Up to 1 extra allows for income during the two frames.
            Assert.InRange(Data.GetTotalMoney() - money, 3000, 3001);
            Assert.Equal(1, LandscapesDataController.instance.GetLandscapeStoreData(9101).number);
            Assert.False(button.gameObject.activeSelf);

            Restart();
            OpenOptions("function");
            EngineLoop.Run(2);
            Assert.False(Get<Button>(UI.UIOptions, "importDemoButton").gameObject.activeSelf);
            // After the restart the decor count is still 1, so the import is granted only once.
            Assert.Equal(1, LandscapesDataController.instance.GetLandscapeStoreData(9101).number);
        }

        [Fact]
        public void ADamagedSaveStartsANewGameThatTheNextSaveReplaces()
        {
            Data.AddMoney(5000);
            // A truncated JSON file stands in as the damaged save.
            Restart(whileClosed: () => File.WriteAllText(SaveFile, "{\"DataManager\": {\"value\": [1, 2"));
            Assert.Equal(200d, Math.Round(Data.GetTotalMoney()));
            EngineLoop.Run(30);
            // The damage is logged exactly once.
            Assert.Contains("Save file damaged", Assert.Single(Errors));

            Data.AddMoney(1000);
            Restart();
            // 200 from the new game plus 1000, so the next save replaced the damaged file.
            Assert.Equal(1200d, Math.Round(Data.GetTotalMoney()));
            Assert.Empty(Errors);
        }
    }
}
