/*
 * Loads the game and checks the creature templates that IdleDatabase builds from the sheet: their
 * ids, their chains of growth stages with exp costs, and their art padded to one entry per colour.
 * Born repeats the game's birth: it copies a template into the active box, then calls
 * InitColorOnBorn. The birth tests use this to check price scaling by RM's colour rates, the
 * archive record and the mutation roll. GetBabyColor is tested on a bare RM. The last test loads
 * the spreadsheet demo scene and compares its hero and quest rows with Es.DataTables.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Calletix.Tests
{
    /// <summary>The templates the start's IdleDatabase builds from the sheet, a creature's birth, RM's colour rule, the spreadsheet demo scene.</summary>
    public class IdleDataTests : SceneTest
    {
        /// <summary>
        /// Looks up a template by id in the database singleton, so a game must be loaded before it
        /// is called.
        /// </summary>
        static IdleObject T(int id) => IdleDatabase.instance.GetIdleObjectById(id);

        [Fact]
        public void TemplatesFollowTheirIdsThroughEveryStage()
        {
            LoadGame();
            var db = IdleDatabase.instance;
            // Only sheet rows with ids of 1000 and above become templates, and the database holds
            // them in ascending id order.
            Assert.Equal(Es.DataTables.GetIdlesList().Select(r => r.Id).Where(id => id >= 1000).OrderBy(id => id), db.idleObjects.Select(x => x.id));
            // Every template is parented under the database's own transform.
            Assert.All(db.idleObjects, x => Assert.Same(db.transform, x.transform.parent));
            // A load that could not resolve a template's references would log "not found" or
            // "Missing config" errors.
            Assert.DoesNotContain(Logs, e => e.StartsWith("Error") && (e.Contains("not found") || e.Contains("Missing config")));

            // Egg -> nymph; a nymph without pupa (no 1012) -> adult; mating -> egg; every stage knows its adult.
            Assert.Equal((GrowthStage.卵, T(1011), 1013), (T(1010).growthStage, T(1010).nextStageIdleObject, T(1010).adultIdleID));
            // Because 1012 is absent, the nymph's next stage is the adult 1013 itself.
            Assert.Equal((GrowthStage.若虫, T(1013), 1013), (T(1011).growthStage, T(1011).nextStageIdleObject, T(1011).adultIdleID));
            // That single step is queued with the nymph's cost of 300 exp.
            Assert.Equal(new[] { (T(1013), 300f) }, T(1011).nextStagesList.Select(s => (s.nextStage, s.exp)));
            // An adult has no next stage and instead points to the baby template 1019.
            Assert.Equal((GrowthStage.成虫, null, T(1019)), (T(1013).growthStage, T(1013).nextStageIdleObject, T(1013).babyIdleObject));
            // The mating stage 1019 leads back to the egg 1010, which closes the cycle.
            Assert.Equal((GrowthStage.交配中, T(1010)), (T(1019).growthStage, T(1019).nextStageIdleObject));
            // A nymph with a pupa goes through it: both steps queued, each at its own stage's cost.
            Assert.Equal(T(3012), T(3011).nextStageIdleObject);
            // The queue holds both steps in order: the pupa at 600 exp, then the adult at 240.
            Assert.Equal(new[] { (T(3012), 600f), (T(3013), 240f) }, T(3011).nextStagesList.Select(s => (s.nextStage, s.exp)));
            Assert.Equal((GrowthStage.蛹, T(3013), 3013), (T(3012).growthStage, T(3012).nextStageIdleObject, T(3012).adultIdleID));

            // Sheet data, with art padded to one entry per colour.
            var adult = T(1013);
            // Price 200 and income 480 are the colour-A base values; icons and prefabs each hold
            // six entries, one per colour.
            Assert.Equal((200d, 480d, 6, 6), (adult.price, adult.income, adult.icons.Count, adult.prefabs.Count));
            Assert.Equal(("Idle_101_Adult_A", Resources.Load<GameObject>("IdlePrefabs/SingingLand")), (adult.icon.name, adult.prefab));
            // The pupa has one sprite, repeated in every colour slot.
            Assert.All(T(3012).icons, i => Assert.Equal("Idle_301_Pupa", i.name));

            Assert.Equal(15, db.GetAdultIdleObjects().Count);
            // Every adult id ends in 3, as with 1013 and 3013 above.
            Assert.All(db.GetAdultIdleObjects(), x => Assert.Equal(3, x.id % 10));
            Assert.True(db.HasCertainSellableIdleObjects(CreatureType.树栖, new() { 1010, 2010 }));
            // Adding the id 9990, which has no template, to the list still gives false for the
            // flying type.
            Assert.False(db.HasCertainSellableIdleObjects(CreatureType.飞行, new() { 1010, 2010, 9990 }));
        }

        /// <summary>A creature born from a template as the game makes one: a copy in the active box, then InitColorOnBorn.</summary>
        static IdleObject Born(int id, ColorType color)
        {
            // Instantiate copies the template's GameObject under the active box's transform, so
            // the clone lives in the box and not under the database.
            var idle = Object.Instantiate(T(id).gameObject, DataManager.instance.GetActiveBox().transform).GetComponent<IdleObject>();
            idle.InitColorOnBorn(color);
            return idle;
        }

        [Fact]
        public void BirthPricesByTheColoursRateAndRecordsAdults()
        {
            LoadGame();
            var data = DataManager.instance;
            // Index 3 is colour D when counted from A at 0, which is the colour used for the birth
            // below.
            RM.instance.colorValueRates[3] = 7f;
            int raised = data.totalRaisedCount;
            var adult = Born(1013, ColorType.D);
            // D's rate of 7 scales the base values: 200 × 7 = 1400 for price and 480 × 7 = 3360
            // for income.
            Assert.Equal((ColorType.D, 1400d, 3360d), (adult.colorType, adult.price, adult.income));
            // Icon and prefab are taken from slot 3 of the padded lists.
            Assert.Equal(("Idle_101_Adult_D", adult.prefabs[3]), (adult.icon.name, adult.prefab));
            Assert.InRange(adult.size, adult.minSize, adult.maxSize);
            Assert.True(adult.isActive);
            // Raising an adult marks its colour slot in the archive and adds one to
            // totalRaisedCount.
            Assert.True(ArchiveManager.instance.GetArchivedIdleData(1013).colorDataList[3].hasBeenRaised);
            Assert.Equal(raised + 1, data.totalRaisedCount);

            // Not adults: no archive entry; a single-colour species stays colour A; a nymph rolls its mutation.
            Born(1010, ColorType.C);
            // Species 2010 has a single colour, so the requested B is replaced by A.
            Assert.Equal(ColorType.A, Born(2010, ColorType.B).colorType);
            Assert.Equal(raised + 1, data.totalRaisedCount);
            // The egg born as C left archive slot 2 unmarked, because only adults are recorded.
            Assert.False(ArchiveManager.instance.GetArchivedIdleData(1013).colorDataList[2].hasBeenRaised);
            // A mutation rate of 1 makes the roll always succeed and a rate of 0 makes it always
            // fail, so a single birth shows each case.
            RM.instance.mutationRate = 1f;
            Assert.True(Born(1011, ColorType.A).isMutated);
            RM.instance.mutationRate = 0f;
            Assert.False(Born(1011, ColorType.A).isMutated);
        }

        [Fact]
        public void BabyColourIsAParentsOrOneAboveTheHigher()
        {
            // A lone RM component with no game loaded is enough, because GetBabyColor only reads
            // its rates.
            var rm = Add<RM>();
            rm.babyColorUpgradeRate = 0f;
            // With no upgrade chance, 200 draws give only the two parents' colours.
            var colours = Enumerable.Range(0, 200).Select(_ => rm.GetBabyColor(ColorType.B, ColorType.E)).Distinct().OrderBy(c => c).ToArray();
            Assert.Equal(new[] { ColorType.B, ColorType.E }, colours);
            rm.babyColorUpgradeRate = 1f;
            // With the upgrade certain, the baby is one above the higher parent: A and C give D.
            Assert.Equal(ColorType.D, rm.GetBabyColor(ColorType.A, ColorType.C));
            // Parent order does not matter: E and B give F.
            Assert.Equal(ColorType.F, rm.GetBabyColor(ColorType.E, ColorType.B));
            Assert.Equal(ColorType.F, rm.GetBabyColor(ColorType.F, ColorType.F)); // gold is the top
        }

        [Fact]
        public void DemoListsOneRowPerHeroAndQuestFromTheData()
        {
            // Loads the spreadsheet demo scene instead of the game, then runs two frames so its
            // lists are built.
            EngineLoop.LoadScene(() => Play.Scenes.Load("EasySpreadsheet"));
            EngineLoop.Run(2);
            var heroList = Object.FindObjectOfType<HeroListExample>();
            // Skip(1) drops the first child, which is the inactive template card checked on the
            // next line.
            var heroes = heroList.herosParent.Cast<Transform>().Skip(1).Select(t => t.GetComponent<HeroUI>()).ToList();
            var heroData = Es.DataTables.GetHeroList();
            Assert.False(heroList.hero.gameObject.activeSelf);
            // Each card shows its row's name, one active star per Star, and the sprite named by
            // the second path segment of Icon.
            Assert.Equal(heroData.Select(h => (h.Name, h.Star, h.Icon.Split('/')[1])),
                heroes.Select(h => (h.heroName.text, h.Stars.Count(s => s.activeSelf), h.icon.sprite.name)));
            Assert.Equal((Color.white, new Color(1f, 0.82f, 0.01f, 1)), (heroes[0].frame.color, heroes[4].frame.color));
            // Five cards a row, each 100x120 plus 15 spacing: the 7th card is in column 1 of row 1.
            Assert.Equal(new Vector3(115, -135, 0), heroes[6].transform.localPosition);
            // Two rows of 120 + 15 give the holder a height of 270.
            Assert.Equal(270f, heroList.herosParent.sizeDelta.y);

            var questList = Object.FindObjectOfType<QuestListExample>();
            var quests = questList.questsParent.Cast<Transform>().Skip(1).Select(t => t.GetComponent<QuestUI>()).ToList();
            var questData = Es.DataTables.GetQuestList();
            // Reward counts are written with an "x" prefix and icons are named "Item_" plus the
            // id; only active reward slots count, since unused slots stay hidden.
            Assert.Equal(questData.Select(q => (q.Content, string.Join(" ", q.RewardNum.Select(n => "x" + n)), string.Join(" ", q.RewardId.Select(i => "Item_" + i)))),
                quests.Select(q => (q.questName.text, string.Join(" ", q.Rewards.Where(r => r.gameObject.activeSelf).Select(r => r.Num.text)),
                    string.Join(" ", q.Rewards.Where(r => r.gameObject.activeSelf).Select(r => r.icon.sprite.name)))));
            Assert.All(quests.Zip(questData, (q, d) => (q, d)), x =>
            {
                // Progress reads "current/target"; the current value is generated below the
                // target, so it lies in the range 0 to target − 1.
                var parts = x.q.Progress.text.Split('/').Select(int.Parse).ToArray();
                Assert.Equal(x.d.TargetNum, parts[1]);
                Assert.InRange(parts[0], 0, x.d.TargetNum - 1);
                // The frame colour comes from HeroUI.QualityColor for the quest's quality, which
                // is the same rule the hero cards use.
                Assert.Equal(HeroUI.QualityColor(x.d.Quality), x.q.frame.color);
            });
            Assert.Equal(new Color(1f, 0.82f, 0.01f, 1), quests[3].frame.color);
            // The scene logs exactly these two lines and nothing else.
            Assert.Equal(new[] { "Log: Hero's name is Aldric", "Log: Quest's name is Hunt Wolves" }, Logs);
        }
    }
}
