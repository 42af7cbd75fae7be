/*
 * Exercises the decor system on a new user who is past the tutorial: buying from the shop's random
 * offer, and placing pieces from the editor's stock rows. It also covers dragging pieces with
 * simulated pointer events, the layer, mirror and cancel tools, box skins, and the sensors that
 * mark a placed piece valid or invalid. Buy adds stock directly through LandscapesDataController,
 * and Place opens the editor and clicks a stock row. The piece that Place returns is the position
 * tools' target, which Press then moves. Every UI step is followed by a few engine frames so that
 * panels and sensors can update.
 */
using System.Collections.Generic;
using System.Linq;
using com.ootii.Messages;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Xunit;

namespace Calletix.Tests
{
    /// <summary>Decor: the shop's offer, the editor (place, return, layers, skins), which placed pieces are valid.</summary>
    public class LandscapeTests : GameTest
    {
        /// <summary>
        /// Every test starts from the same state: past the title, with the tutorial skipped by
        /// Ctrl+T.
        /// </summary>
        public LandscapeTests() => StartAsNewUser();

        static LandscapesDataController Stock => LandscapesDataController.instance;
        static LandscapeManager Decor => LandscapeManager.instance;
        static UILandscape Editor => UI.UILandscape;
        static UIPositionTools Tools => Get<UIPositionTools>(Editor, "positionTools");
        static UILayerButtons Layers => Editor.GetLayerButtons();
        /// <summary>
        /// Slot indexes follow the child order of the shop's offer holder, and slot 0 shows
        /// randomLandscapeObjects[0].
        /// </summary>
        static UIShopLandscape Offer(int slot) => Get<Transform>(UI.UIShop, "landscapeItemHolder").GetChild(slot).GetComponent<UIShopLandscape>();
        /// <summary>
        /// A piece's validity is read from the Result of its LandscapeSensors.
        /// </summary>
        static bool Valid(Landscape piece) => piece.GetComponent<LandscapeSensors>().Result;
        /// <summary>
        /// Positions match within 0.01 world units, so small float drift after a drag still counts.
        /// </summary>
        static bool At(Landscape piece, float x, float y) => (piece.transform.position - new Vector3(x, y, 0f)).magnitude < 0.01f;
        /// <summary>
        /// Goes to the store data directly, without the shop UI, adding one unit per call.
        /// </summary>
        static void Buy(int id, int count = 1) { for (var i = 0; i < count; i++) Stock.BuyLandscapeStoreData(id); }

        /// <summary>Opens the editor from the HUD if needed and clicks the piece's stock row; returns the piece placed.</summary>
        static Landscape Place(int id)
        {
            // The editor is opened only when hidden, so Place can be called several times in a row
            // while it stays open.
            if (!Editor.gameObject.activeSelf) Open("landscapeButton");
            // The stock row is found by its private _id, not by its position, because rows with no
            // stock are hidden.
            Click(Get<Transform>(Editor, "landscapeItemHolder").GetComponentsInChildren<UILandscapeItem>().First(r => Get<int>(r, "_id") == id), "button");
            EngineLoop.Run(2);
            return Tools.target2DObject.GetComponent<Landscape>();
        }

        /// <summary>A left press at a world point, raycast as the event system does, optionally dragged elsewhere.</summary>
        static void Press(Vector3 at, Vector3? to = null)
        {
            // World points are converted to screen coordinates through the main camera, as a real
            // pointer would give them.
            PointerEventData E(Vector3 p) => new PointerEventData(EventSystem.current) { position = Camera.main.WorldToScreenPoint(p) };
            var hits = new List<RaycastResult>();
            EventSystem.current.RaycastAll(E(at), hits);
            // RaycastAll sorts its results, so the first hit is the topmost object under the
            // point.
            var target = hits[0].gameObject;
            // ExecuteHierarchy sends each event to the nearest object in the hit's parents that
            // handles it. Down, an optional drag, and up at the drag's end form one gesture.
            ExecuteEvents.ExecuteHierarchy(target, E(at), ExecuteEvents.pointerDownHandler);
            if (to != null) ExecuteEvents.ExecuteHierarchy(target, E(to.Value), ExecuteEvents.dragHandler);
            ExecuteEvents.ExecuteHierarchy(target, E(to ?? at), ExecuteEvents.pointerUpHandler);
            // Two frames let the sensors re-evaluate after the move.
            EngineLoop.Run(2);
        }

        [Fact]
        public void BuyingAnOfferedPieceAddsOneToItsStock()
        {
            Data.AddMoney(20000);
            Open("shopButton");
            Click(UI.UIShop, "landscapePanelButton");
            // The piece in offer slot 0 is read before buying, to compare its price and stock
            // afterwards.
            var piece = Data.randomLandscapeObjects[0];
            var money = Data.GetTotalMoney();
            Click(Offer(0), "buyButton");
            var stock = Stock.GetLandscapeStoreData(piece.id);
            // One purchase raises both the stock and the purchase count to 1, and takes basicPrice
            // from the money.
            Assert.Equal((1, 1, money - piece.basicPrice), (stock.number, stock.purchasedCount, Data.GetTotalMoney()));
            // A sold slot shows its empty panel instead of the piece.
            Assert.True(Get<GameObject>(Offer(0), "nullPanel").activeSelf);
            Assert.Empty(Errors);
        }

        [Fact]
        public void TheOfferRefusesWhatCannotBePaidAndBuyingALockedSlotFreesIt()
        {
            // Spending all the money makes any purchase from the offer fail.
            Data.SpentMoney(Data.GetTotalMoney());
            Open("shopButton");
            Click(UI.UIShop, "landscapePanelButton");
            Click(Offer(0), "buyButton");
            // The refused purchase leaves the stock at 0 and shows the not-enough-money hint.
            Assert.Equal((0, LocHelper.GetTranslation("S_DataManager_NotEnoughMoney")), (Stock.GetLandscapeStoreData(Data.randomLandscapeObjects[0].id).number, Hint));

            // Locking slot 1 swaps its lock button for the unlock button.
            Click(Offer(1), "lockButton");
            EngineLoop.Run(1);
            Assert.True(Get<Button>(Offer(1), "unlockButton").gameObject.activeSelf);
            Data.AddMoney(100000);
            Click(Offer(1), "buyButton");
            // Buying from a locked slot removes its lock.
            Assert.False(Data.CheckLockedLandscapeIndex(1));
        }

        [Fact]
        public void PlacingFromTheEditorTakesOneFromStockIntoTheActiveBox()
        {
            Buy(101, 2);
            var piece = Place(101);
            // Placing takes one unit from stock, leaving 1 of the 2 bought, and the box then holds
            // exactly this piece.
            Assert.Equal(1, Stock.GetLandscapeStoreData(101).number);
            Assert.Equal(new[] { piece }, Decor.GetLandscapesOfActiveBox());
            // The layer buttons act on the SortingGroup of the piece just placed.
            Assert.Same(piece.GetComponent<SortingGroup>(), Layers.targetSortingGroup);
        }

        [Fact]
        public void ReturningAPieceWithThePositionToolsPutsItBackInStock()
        {
            Buy(102);
            Place(102);
            var row = Get<Transform>(Editor, "landscapeItemHolder").GetChild(0).gameObject;
            var empty = Get<GameObject>(Editor, "emptyHint");
            // With its stock at 0, the row hides and the empty hint shows.
            Assert.True(!row.activeSelf && empty.activeSelf);
            // Cancel sends the target piece back to stock and closes the position tools.
            Click(Tools.cancelButton);
            EngineLoop.Run(2);
            Assert.Equal(1, Stock.GetLandscapeStoreData(102).number);
            Assert.Empty(Decor.GetLandscapesOfActiveBox());
            Assert.True(!Tools.gameObject.activeSelf && row.activeSelf && !empty.activeSelf);
        }

        [Fact]
        public void TheLayerButtonsMoveTheSelectedPieceToAnotherLayerAndTheMirrorFlipsIt()
        {
            Buy(101, 2);
            var other = Place(101);
            // Both pieces are dragged to the same point, (-2, -2), so they would overlap on one
            // layer.
            Press(other.transform.position, new Vector3(-2f, -2f, 0f));
            var piece = Place(101);
            Press(piece.transform.position, new Vector3(-2f, -2f, 0f));
            var group = piece.GetComponent<SortingGroup>();
            var order = group.sortingOrder;
            Click(Layers, "frontLayerButton");
            EngineLoop.Run(2);
            // Moving to the front layer renames the sorting layer to "Front" and raises the
            // sorting order by one.
            Assert.Equal(("Front", order + 1), (group.sortingLayerName, group.sortingOrder));
            // Only the button of the current layer takes the selected colour; the others keep the
            // normal colour.
            Assert.Equal((Get<Color>(Layers, "selectedColor"), Get<Color>(Layers, "normalColor")),
                (Get<Button>(Layers, "frontLayerButton").image.color, Get<Button>(Layers, "middleLayerButton").image.color));
            // Pieces on different layers may overlap; those off the edited layer show faded.
            Assert.True(Valid(piece) && Valid(other));
            // The edited piece keeps full alpha, while the piece on the other layer shows at half
            // alpha.
            Assert.Equal((1f, 0.5f), (piece.sensorSpriteRenderers[0].color.a, other.sensorSpriteRenderers[0].color.a));
            Click(Tools.mirrorButton);
            // Mirroring flips the piece by setting its x scale to -1.
            Assert.Equal(-1f, piece.transform.localScale.x);
        }

        [Fact]
        public void ChoosingASkinChangesTheActiveBoxAndTheStorehouseShowsIt()
        {
            Decor.UnlockArchiveRewardSkins(1013); // the archive's reward: ground skin 1
            Open("landscapeButton");
            Click(Editor, "skinButton");
            EngineLoop.Run(1);
            // Selects the ground-skin row with index 1, the one the archive reward has just
            // unlocked.
            var sand = Get<Transform>(Editor, "skinItemHolder").GetComponentsInChildren<UISkinItem>()
                .First(s => Get<SkinType>(s, "skinType") == SkinType.Ground && Get<int>(s, "skinIndex") == 1);
            Click(sand, "selectButton");
            EngineLoop.Run(1);
            Assert.Equal(1, Decor.GetGroundTypeOfActiveBox());
            // The first box's ground renderer now uses the sand material.
            Assert.Equal("Skin_Ground_Sand", Get<List<LandscapeManager.BoxSkinRenderers>>(Decor, "boxSkinRenderers")[0].ground.material.name);
            Assert.True(Get<Image>(sand, "checkMark").gameObject.activeSelf);
            Click(Editor, "closeButton");
            // Thirty frames let the editor finish closing before the storehouse opens.
            EngineLoop.Run(30);
            Open("storehouseButton");
            Assert.Equal(new[] { false, true, true, true }, // ground 0 and 1, water 0, wallpaper 0
                UI.UIStorehouse.GetComponentsInChildren<UIStoreSkinItem>(true).Select(r => Get<GameObject>(r, "inUseIcon").activeSelf));
            Assert.Empty(Errors);
        }

        [Fact]
        public void OverlappingPiecesShowAsInvalidAndKeepTheEditorOpen()
        {
            Buy(101, 2);
            var a = Place(101);
            Press(a.transform.position, new Vector3(-2f, -2f, 0f));
            var b = Place(101);
            Press(b.transform.position, new Vector3(-2f, -2f, 0f));
            // With both pieces at the same point on the same layer, the sensors mark both invalid.
            Assert.False(Valid(a) || Valid(b));
            var color = b.sensorSpriteRenderers[0].color;
            // Only the colour channels are compared with sensorFalseColor, because alpha is
            // changed by layer fading.
            Assert.Equal(RM.instance.sensorFalseColor, new Color(color.r, color.g, color.b, RM.instance.sensorFalseColor.a));
            // Closing is refused while any piece is invalid; the editor stays open and shows the
            // invalid hint.
            Click(Editor, "closeButton");
            EngineLoop.Run(30);
            Assert.True(Editor.gameObject.activeSelf);
            Assert.Equal(LocHelper.GetTranslation("S_UILandscape_Invalid"), Hint);

            // Moving b to (1, -2) separates the pair, so both become valid and the editor can
            // close.
            Press(b.transform.position, new Vector3(1f, -2f, 0f));
            Assert.True(At(b, 1f, -2f) && Valid(a) && Valid(b));
            Click(Editor, "closeButton");
            EngineLoop.Run(30);
            Assert.False(Editor.gameObject.activeSelf);
        }

        [Fact]
        public void APieceIsValidOnlyOnTheSurfacesOfItsTypes()
        {
            Buy(103);
            Buy(101);
            var lily = Place(103); // on the water
            // (6, -2) lies on water in the new user's box, so the water piece is valid there.
            Press(lily.transform.position, new Vector3(6f, -2f, 0f));
            Assert.True(Valid(lily));
            // (6, 2) is not water, so the sensors reject it.
            Press(lily.transform.position, new Vector3(6f, 2f, 0f));
            Assert.False(Valid(lily));
            // Moved back onto the water so that the final check can expect both pieces to be
            // valid.
            Press(lily.transform.position, new Vector3(6f, -2f, 0f));

            var pebble = Place(101); // on the ground, not in the air nor in the water
            Press(pebble.transform.position, new Vector3(4f, -2f, 0f));
            // (4, -2) is not ground for the ground piece, so it is invalid there, while (-2, -2)
            // is ground.
            Assert.False(Valid(pebble));
            Press(pebble.transform.position, new Vector3(-2f, -2f, 0f));
            Assert.True(Valid(pebble) && Valid(lily));
        }

        [Fact]
        public void OfflineTimeUnlocksOnePieceSkinPerLoadAndSkinModeCyclesThem()
        {
            Buy(102); // skins at 0, 1800 and 7200 s
            var piece = Place(102);
            // Sends the load-done message with 100000 seconds offline.
            MessageDispatcher.SendMessageData("OnLoadDone", 100000L);
            EngineLoop.RunSeconds(1.5f);
            // Only one skin unlocks per load: exp ends at 1800.1, just past the second threshold,
            // rather than gaining the full 100000 seconds.
            Assert.Equal((1, 1800.1f), (piece.currentSkinIndex, Stock.GetLandscapeStoreData(102).exp));
            Click(Editor, "skinButton");
            EngineLoop.Run(1);
            // In skin mode a press cycles through the unlocked skins instead of selecting the
            // piece. With skins 0 and 1 open, index 1 goes to 0 and then back to 1.
            Press(piece.transform.position);
            Assert.Equal(0, piece.currentSkinIndex);
            Press(piece.transform.position);
            // The change is flagged on DataManager, and the position tools stay hidden because the
            // press did not select the piece.
            Assert.True(piece.currentSkinIndex == 1 && Data.isLandscapeSkinChanged && !Tools.gameObject.activeSelf);
        }
    }
}
