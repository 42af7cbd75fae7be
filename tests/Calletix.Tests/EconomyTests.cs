/*
 * Tests drive the game as a player would. Creatures are copied from IdleDatabase templates into
 * boxes, actions go through clicks on HUD, info panel and shop buttons, and outcomes are read from
 * Data, ArchiveManager, hint text, UI text and the error log. EngineLoop.Run steps frames between
 * actions so that per-frame growth, cooldowns and pending work take effect before each check.
 * Several tests set fields such as totalMoney or a box's capacity directly to reach edge cases.
 */
using System.Linq;
using com.ootii.Messages;
using UnityEngine;
using Xunit;

namespace Calletix.Tests
{
    /// <summary>DataManager and ArchiveManager in the game's scene: state, income, selling, moving, shop, archive, decor offer, offline time.</summary>
    public class EconomyTests : GameTest
    {
        /// <summary>
        /// Boxes by index. In a new game, index 0 is the only unlocked box and the active one.
        /// </summary>
        static BoxData Box(int i) => Data.boxes[i];
        static UIIdleInfoPanel InfoPanel => Get<UIIdleInfoPanel>(UI.UIHud, "idleInfoPanel");

        /// <summary>A creature born into a box as the shop and the cards make it (a copy of its template), and its view built.</summary>
        static IdleObject Born(int id, int box = 0)
        {
            // The copy is parented under the box's transform, and colour A is set on it as at
            // birth.
            var idle = UnityEngine.Object.Instantiate(IdleDatabase.instance.GetIdleObjectById(id).gameObject, Box(box).transform).GetComponent<IdleObject>();
            idle.InitColorOnBorn(ColorType.A);
            // A zero delay makes the dispatcher deliver OnIdleObjectMoved at once, inside this
            // call. Run(2) then gives the new creature two frames of its own updates before the
            // test reads it.
            MessageDispatcher.SendMessage("OnIdleObjectMoved", 0f);
            EngineLoop.Run(2);
            return idle;
        }


        [Fact]
        public void NewGameHasItsBoxesMoneyAndTheHudShowsThem()
        {
            Assert.True(Data.IsInitialized);
            Assert.Equal((4, 1, 200d), (Data.boxes.Count, Data.unlockedBoxes.Count, Data.GetTotalMoney()));
            Assert.Same(Box(0), Data.GetActiveBox());
            var hud = UI.UIHud;
            // Money shows whole dollars with the fraction in a smaller size tag, so 200 is written
            // as 200 followed by .000.
            Assert.Equal(("$ 200<size=70%>.000</size>", "$ 0/day", "0/10"), (Text(hud, "moneyText"), Text(hud, "incomeText"), Text(hud, "capacityText")));
            // "OnDataInitDone" reached the HUD: its box selector lists the one unlocked box.
            Assert.Equal(new[] { 0 }, Get<UISelectorButtonGroup>(hud, "ecoBoxSelector").selectorItems.Select(x => x.indexLinked));
            Assert.Empty(Errors);
        }

        [Fact]
        public void IncomeAccruesOverGameTimeByTheInsectsIncome()
        {
            Born(1013);
            Born(1011);
            Born(1013, 1); // a locked box earns nothing
            EngineLoop.Run(60); // side effects settle: a box of few species earns 10% less
            double perDay = Data.GetIncomePerDay(), before = Data.GetTotalMoney();
            float start = Time.time;
            // (480 + 144) * 0.9 = 561.6 per day. The HUD below shows it as 561 followed by .6.
            Assert.Equal((480 + 144) * 0.9, perDay, 4);
            EngineLoop.Run(300);
            // Income accrues over game seconds at perDay / 86400. For example, 10 seconds at 561.6
            // per day adds 561.6 * 10 / 86400 = 0.065.
            Assert.Equal(before + perDay * (Time.time - start) / 86400, Data.GetTotalMoney(), 7);
            Assert.Equal(("$ 561<size=70%>.6</size>/day", "2/10"), (Text(UI.UIHud, "incomeText"), Text(UI.UIHud, "capacityText")));
        }

        [Fact]
        public void SellingPaysPriceTimesTheRateAndRemovesTheInsectButNotALockedOne()
        {
            var kept = Born(1013);
            var sold = Born(1011);
            ClickCreature(kept);
            Click(InfoPanel, "unlockButton"); // the player locks it against selling
            Click(UI.UIHud, "sellButton"); // sell mode: a click on a creature sells it
            double before = Data.GetTotalMoney();
            ClickCreature(kept);
            Assert.Equal("This one cannot be sold.", Hint);
            ClickCreature(sold);
            // The sale pays 80 * 0.5 = 40, the same figure the hint shows.
            Assert.Equal(before + 80 * 0.5, Data.GetTotalMoney());
            Assert.Equal("Sold for $40.", Hint);
            // Run(2) lets the removal take effect before sold is compared with null and the box's
            // contents are read.
            EngineLoop.Run(2);
            Assert.True(sold == null);
            Assert.Equal(new[] { kept }, Box(0).GetIdleObjects());
        }

        [Fact]
        public void SellingAGrowingNymphOrAnEggAsItWakesLogsNoError()
        {
            var nymph = Born(1011);
            EngineLoop.Run(60); // past its first two seconds: it grows each frame
            var egg = Born(1010);
            EngineLoop.Run(58); // its InitIsActive is due in the next frame
            Click(UI.UIHud, "sellButton");
            ClickCreature(nymph);
            ClickCreature(egg);
            EngineLoop.Run(2);
            // Empty Errors means that neither the growth step nor the pending activation logged an
            // error after its creature was sold.
            Assert.True(nymph == null && egg == null);
            Assert.Empty(Errors);
        }

        [Fact]
        public void MovingToAFullBoxFailsWithAHint()
        {
            // Box 1 is unlocked and given room for one creature, which the next birth fills.
            Data.UnlockEcoBox(1);
            Box(1).capacity = 1;
            Born(1013, 1);
            var idle = Born(1011);
            ClickCreature(idle);
            var move = Get<UISelectorButtonGroup>(InfoPanel, "moveSelector");
            // The select button targets box 1, as the final parent check shows.
            Click(move, "selectButton");
            Assert.Equal("That eco box is full.", Hint);
            // A failed move leaves the creature under box 0.
            Assert.Same(Box(0).transform, idle.transform.parent);
            Box(1).capacity = 2;
            Click(move, "selectButton");
            Assert.Same(Box(1).transform, idle.transform.parent);
        }

        [Fact]
        public void BuyingInTheShopChargesThePriceIntoTheActiveBoxAndNeedsTheMoney()
        {
            Open("shopButton");
            // Rows are ordered by sibling index, so the first one is the top row. Here it sells
            // 1010.
            var row = UnityEngine.Object.FindObjectsOfType<UIShopItem>().OrderBy(x => x.transform.GetSiblingIndex()).First();
            Assert.Contains(1010, Data.newUnlockedInsectIndexList);
            Click(row, "buyButton");
            // Buying charges 200 - 160 = 40 and clears 1010 from the new-unlocks list. The later
            // tries use that price: 39 is short by one, and capacity 1 is already filled by this
            // creature.
            Assert.Equal(160d, Data.GetTotalMoney(), 3);
            Assert.Equal(1010, Box(0).GetIdleObjects().Single().id);
            Assert.DoesNotContain(1010, Data.newUnlockedInsectIndexList);
            Data.totalMoney = 39;
            Click(row, "buyButton");
            Assert.Equal(("Not enough money.", 1), (Hint, Box(0).GetCount()));
            Data.totalMoney = 1000;
            Box(0).capacity = 1;
            Click(row, "buyButton");
            Assert.Equal(("This eco box is full.", 1), (Hint, Box(0).GetCount()));
        }

        [Fact]
        public void AnAdultsBirthLandsInTheArchiveAndMovesTheCompletionRatio()
        {
            var archive = ArchiveManager.instance;
            // slots counts every species-colour pair in the archive, so each new pair raises the
            // ratio by 1 / slots.
            int slots = archive.archivedIdleDataList.Sum(x => x.colorDataList.Count);
            Assert.Equal(0f, archive.GetArchiveCompletionRatio());
            Born(1011).exp = 299.9f; // a nymph about to grow up
            // Ten frames let the nymph grow. After that, the box holds only the adult, id 1013.
            EngineLoop.Run(10);
            Assert.Equal(1013, Box(0).GetIdleObjects().Single().id);
            // Records are indexed by ColorType, so entry A is the one Born filled.
            var record = archive.GetArchivedIdleData(1013).colorDataList[(int)ColorType.A];
            Assert.Equal((1, true), (record.count, record.hasBeenRaised));
            Assert.Equal(1f / slots, archive.GetArchiveCompletionRatio());
            // Raising a level-1 species opens level 2 in the shop.
            Assert.Equal(2, Data.unlockedShopLevel);
            Assert.Contains(2010, Data.newUnlockedInsectIndexList);
            // The same colour again counts, but fills no new slot.
            Born(1013);
            Assert.Equal(2, record.count);
            Assert.Equal(1f / slots, archive.GetArchiveCompletionRatio());
            Assert.Empty(Errors);
        }

        [Fact]
        public void TheDecorOfferRefreshesForItsCostAndKeepsLockedSlots()
        {
            Open("shopButton");
            var rows = UnityEngine.Object.FindObjectsOfType<UIShopLandscape>().OrderBy(x => x.transform.GetSiblingIndex()).ToList();
            // Row 1 is locked, so slot 1 of the offer survives the refresh below.
            Click(rows[1], "lockButton");
            UnityEngine.Random.InitState(1);
            Data.CheatRefreshLandscape(); // an offer drawn from a known seed, so that the refresh draws another
            var offer = Data.randomLandscapeObjects.ToList();
            Click(UI.UIShop, "refreshButton");
            // The first refresh costs 200 - 150 = 50.
            Assert.Equal(("Decor offers refreshed.", 150d), (Hint, Data.GetTotalMoney()));
            Assert.Same(offer[1], Data.randomLandscapeObjects[1]);
            Assert.False(offer.SequenceEqual(Data.randomLandscapeObjects));
            EngineLoop.Run(31); // the button cools down for a second
            // After the cooldown of 31 frames, the next refresh is priced at $100.
            Assert.EndsWith("$ 100", Text(UI.UIShop, "refreshCostText"));
            offer = Data.randomLandscapeObjects.ToList();
            Data.totalMoney = 99;
            Click(UI.UIShop, "refreshButton");
            // With 99 below the 100 cost, the click only sets the hint, and money and offer stay
            // as they were.
            Assert.Equal(("Not enough money.", 99d), (Hint, Data.GetTotalMoney()));
            Assert.Equal(offer, Data.randomLandscapeObjects);
        }

        [Fact]
        public void UnlockingAnEarlierBoxKeepsTheShownBox()
        {
            // Box 2 is unlocked and shown before box 1 is unlocked. Unlocking box 1 leaves the
            // active box alone, and unlockedBoxes stays in index order.
            Data.UnlockEcoBox(2);
            Data.ChangeActiveBox(1);
            Data.UnlockEcoBox(1);
            Assert.Same(Box(2), Data.GetActiveBox());
            Assert.Equal(new[] { Box(0), Box(1), Box(2) }, Data.unlockedBoxes);
        }
    }
}
