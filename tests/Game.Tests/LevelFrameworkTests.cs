/*
 * Runs level features in the live engine and checks the results. Each test builds a stage and its
 * elements with Layout, steps or waits the host, then checks parents, active flags, cell sprites
 * and the win count. Layout.Build keeps each new component inactive under a holder until setup has
 * filled its fields. Stage and Item add an item bar and clickable elements on top of Build. In the
 * tests an item is collected, then chosen with a click on it, then used by a click or a drag onto
 * a target, in that order. The mini-game tests share the mini field, which StageWithPanel fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.Events;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Level layouts as prefabs hold them.</summary>
    internal static class Layout
    {
        /// <summary>A component built as a prefab holds it: placeholders fill its fields, setup sets the ones
        /// the prefab sets (Empty for those it leaves empty), then it wakes under parent.</summary>
        internal static T Build<T>(Transform parent, string name, Action<T> setup = null, params Type[] more) where T : Component
        {
            var holder = Host.CreateObject("holder", null);
            // The holder is made inactive first, so the object created under it is not active in
            // the hierarchy and does not wake before setup has run.
            holder.SetActive(false);
            // The extra types come first and T last, so T is added to an object that already has
            // the Image and collider that Item relies on.
            var c = Host.CreateObject(name, holder.transform, more.Append(typeof(T)).ToArray()).GetComponent<T>();
            setup?.Invoke(c);
            // worldPositionStays is false, so the local position setup gave is kept under the new
            // parent; under an active parent the component wakes here, after setup.
            c.transform.SetParent(parent, false);
            // The component has already left the holder, so only the empty holder is destroyed.
            Host.DestroyNow(holder);
            return c;
        }

        /// <summary>A stage with an item bar of `cells` cells along the bottom.</summary>
        internal static StageBase Stage(Transform parent, int cells = 2, Action<StageBase> setup = null) =>
            Build<StageBase>(parent, "Stage", s =>
            {
                // The stage is built with no door; the door test wires in its own.
                EngineTest.Empty(s, "door");
                var bar = s.BaseItemBar;
                // The bar sits 500 units below the stage centre, under the items the tests place
                // at y 300 and 0.
                bar.transform.localPosition = new Vector3(0, -500);
                EngineTest.Set(bar, "cellSprite", Resources.Load<Sprite>("Art/cell"));
                EngineTest.Set(bar, "activeCellSprite", Resources.Load<Sprite>("Art/cell_active"));
                // Cells run left to right 150 apart from -150: two cells sit at -150 and 0, three
                // at -150, 0 and 150. Both lists are filled in the same order, so index i names
                // the same cell in each.
                for (int i = 0; i < cells; i++)
                {
                    var cell = Host.CreateObject("cell" + i, bar.transform, typeof(Image));
                    cell.transform.localPosition = new Vector3(-150 + 150 * i, 0);
                    bar.cellPositions.Add(cell.transform);
                    bar.cellImages.Add(cell.GetComponent<Image>());
                }
                // The caller's setup runs last, after the bar exists, so it may add children or
                // change stage fields.
                setup?.Invoke(s);
            });

        /// <summary>An element with its image and a 200x200 collider at a point of its parent.</summary>
        internal static T Item<T>(Transform parent, string name, ElementType type, int id, float x, float y, Action<T> setup = null) where T : Element =>
            Build<T>(parent, name, e =>
            {
                EngineTest.Empty(e, "openObj");
                e.elementType = type;
                e.id = id;
                // Only Affect and Key elements are marked collectible; a setup can still turn this
                // off, as the drawer test does.
                e.isCollectible = type == ElementType.Affect || type == ElementType.Key;
                e.transform.localPosition = new Vector3(x, y);
                ((RectTransform)e.transform).sizeDelta = new Vector2(200, 200);
                // The collider matches the 200x200 image, so the area that takes clicks and drops
                // is the visible one.
                e.GetComponent<BoxCollider2D>().size = new Vector2(200, 200);
                setup?.Invoke(e);
            }, typeof(Image), typeof(BoxCollider2D));
    }

    public class LevelFrameworkTests : EngineTest
    {
        /// <summary>
        /// The game canvas that every element in a test is built under.
        /// </summary>
        readonly Transform canvas;

        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own StartGame, canvas
        /// and CountWins before it runs.
        /// </summary>
        public LevelFrameworkTests()
        {
            StartGame();
            canvas = GameCanvas().transform;
            CountWins();
        }

        /// <summary>
        /// The cell's sprite name shows whether it is drawn as chosen (cell_active) or not (cell).
        /// </summary>
        static Sprite CellSprite(StageBase stage, int i) => stage.BaseItemBar.cellImages[i].sprite;

        /// <summary>
        /// Waits after the click so the item has settled in its cell before the caller checks it.
        /// Items take cells in call order, so two Collect calls fill cells 0 and 1.
        /// </summary>
        static void Collect(Element item) { Host.Click(item.gameObject); Host.Wait(2); }

        /// <summary>
        /// An inactive object; when its activeSelf turns true, the test knows an effect has fired.
        /// </summary>
        static GameObject Hidden(string name, Transform parent)
        {
            var go = Host.CreateObject(name, parent);
            go.SetActive(false);
            return go;
        }

        [Fact]
        public void CollectedItemChosenAndUsedOnItsTargetShowsWhatItOpens()
        {
            var stage = Layout.Stage(canvas);
            var shown = Hidden("shown", canvas);
            var effect = Layout.Build<SucceedCallBack>(canvas, "effect", c => Set(c, "openTargets", new List<GameObject> { shown }));
            var target = Layout.Item<Element>(stage.transform, "target", ElementType.Affected, 1, 200, 300, e =>
            {
                Host.CreateObject("opened", e.transform);
                Set(e, "affect", effect);
            });
            var key = Layout.Item<Element>(stage.transform, "key", ElementType.Affect, 1, -200, 300);
            // One step lets the new elements start; after it the target's opened child is
            // inactive, which is the baseline for the final checks.
            Host.Step();
            Assert.False(target.transform.Find("opened").gameObject.activeSelf);

            // The first collected item takes cell 0 and is reparented to it.
            Collect(key);
            Assert.Same(stage.BaseItemBar.cellPositions[0], key.transform.parent);
            // A click on an item already in the bar chooses it instead of collecting it again, and
            // its cell switches to the active sprite.
            Host.Click(key.gameObject);
            Assert.Same(key, stage.BaseChooseItem);
            Assert.Equal("cell_active", CellSprite(stage, 0).name);

            // The key is chosen and both ids are 1, so this click uses it: the key is destroyed,
            // the choice is cleared, the opened child shows and the SucceedCallBack set as affect
            // turns on its target.
            Host.Click(target.gameObject);
            Host.Step();
            // Unity's == reports a destroyed object as null even though the C# reference is still
            // set, so == null is checked instead of Assert.Null.
            Assert.True(key == null);
            Assert.Null(stage.BaseChooseItem);
            Assert.True(target.transform.Find("opened").gameObject.activeSelf);
            Assert.True(shown.activeSelf);
        }

        [Fact]
        public void ItemDraggedOntoItsTargetCombinesAndOneThatFitsNothingGoesBack()
        {
            var stage = Layout.Stage(canvas);
            var target = Layout.Item<Element>(stage.transform, "target", ElementType.Affected, 1, 200, 300, e => Host.CreateObject("opened", e.transform));
            var key = Layout.Item<Element>(stage.transform, "key", ElementType.Affect, 1, -200, 300);
            // other has id 2, so no target here accepts it.
            var other = Layout.Item<Element>(stage.transform, "other", ElementType.Affect, 2, -200, 0);
            Host.Step();
            Collect(key);
            Collect(other);
            // Because they were collected in this order, key sits in cell 0 and other in cell 1.
            var cell1 = stage.BaseItemBar.cellPositions[1];

            // other is dropped on a target it does not fit. After 0.5 it is back in cell 1, by
            // both parent and world position, and the target stays closed.
            Host.Drag(other.gameObject, target.transform.position);
            Host.Wait(0.5f);
            Assert.Same(cell1, other.transform.parent);
            Assert.Equal(cell1.position, other.transform.position);
            Assert.False(target.transform.Find("opened").gameObject.activeSelf);

            // The same drop with matching ids (1 and 1), done as a mouse drag, combines: one step
            // later the key is gone and the target is open.
            Host.Drag(key.gameObject, target.transform.position, mouse: true);
            Host.Step();
            Assert.True(key == null);
            Assert.True(target.transform.Find("opened").gameObject.activeSelf);
        }

        [Fact]
        public void ItemBarRefusesItemsWhenFullAndChoosingSwapsOrUnchooses()
        {
            // Two cells hold three items, so the third collect has nowhere to go.
            var stage = Layout.Stage(canvas, 2);
            var a = Layout.Item<Element>(stage.transform, "a", ElementType.Affect, 1, -200, 300);
            var b = Layout.Item<Element>(stage.transform, "b", ElementType.Affect, 2, 0, 300);
            var c = Layout.Item<Element>(stage.transform, "c", ElementType.Affect, 3, 200, 300);
            Host.Step();
            Collect(a);
            Collect(b);
            // c is clicked directly rather than through Collect because it must stay put: the full
            // bar refuses it and a Toast appears among the roots.
            Host.Click(c.gameObject);
            Host.Step();
            Assert.False(c.isCollected);
            Assert.Same(stage.transform, c.transform.parent);
            Assert.Contains(Host.Roots, r => r.GetComponent<Toast>() != null);

            // Clicking b while a is chosen moves the choice to b, so only cell 1 shows the active
            // sprite; clicking the chosen b again clears the choice.
            Host.Click(a.gameObject);
            Host.Click(b.gameObject);
            Assert.Same(b, stage.BaseChooseItem);
            Assert.Equal(new[] { "cell", "cell_active" }, new[] { CellSprite(stage, 0).name, CellSprite(stage, 1).name });
            Host.Click(b.gameObject);
            Assert.Null(stage.BaseChooseItem);
            Assert.Equal("cell", CellSprite(stage, 1).name);
        }

        [Fact]
        public void AFlagSliderSnapsBackUnderItsParentAndAHandleLeavesItsMovedParentAsItWas()
        {
            var stage = Layout.Stage(canvas);
            // The slider is a draggable Flag limited to x between -300 and 300; a Flag is not
            // collectible, so a drag only slides it.
            var slider = Layout.Item<Element>(stage.transform, "slider", ElementType.Flag, 0, -200, 300, e =>
            {
                e.isDraggable = true;
                e.dragType = DragType.Horizontal;
                (e.dragMinPosition, e.dragMaxPosition) = (-300, 300);
            });
            // Collecting is turned off for drawer and handle, so clicks and drags do not send
            // these Affect elements to the bar.
            var drawer = Layout.Item<Element>(stage.transform, "drawer", ElementType.Affect, 0, 200, 0, e => e.isCollectible = false);
            var handle = Layout.Item<Element>(drawer.transform, "handle", ElementType.Affect, 0, 0, 0, e =>
            {
                e.isCollectible = false;
                e.isMoveParent = e.isDraggable = true;
            });
            Host.Step();

            // A drag of 150 to the right stays within the slider's range, yet after 0.6 the slider
            // is back at (-200, 300) under the stage.
            Host.Drag(slider.gameObject, slider.transform.position + new Vector3(150, 0));
            Host.Wait(0.6f);
            Assert.Same(stage.transform, slider.transform.parent);
            Assert.Equal(new Vector3(-200, 300), slider.transform.localPosition);

            // isMoveParent makes the drag move the drawer: it starts at (200, 0), and a drag by
            // (-100, 50) leaves it at (100, 50).
            Host.Drag(handle.gameObject, handle.transform.position + new Vector3(-100, 50));
            Host.Wait(0.6f);
            Assert.Equal(new Vector3(100, 50), drawer.transform.localPosition);
            // The handle ends up as it started inside the drawer, with the same parent, local
            // position zero and scale one.
            Assert.Same(drawer.transform, handle.transform.parent);
            Assert.Equal((Vector3.zero, Vector3.one), (handle.transform.localPosition, handle.transform.localScale));
        }

        [Fact]
        public void TheRoomScalesUpByTheLargerRatioToCoverItsContainer()
        {
            // The container is 1000x2000 and the room 400x1350. The width ratio is 1000/400 = 2.5
            // and the height ratio is 2000/1350 ≈ 1.48. The larger ratio, 2.5, is used, so the
            // room spans 1000x3375 and covers the container.
            var stage = Layout.Stage(canvas, 2, s =>
            {
                Get<RectTransform>(s, "gameViewContainer").sizeDelta = new Vector2(1000, 2000);
                Get<RectTransform>(s, "gameChildRect").sizeDelta = new Vector2(400, 1350);
            });
            // The scale is read right after this call, checked to three decimals.
            stage.InitTouchTranslate();
            Assert.Equal(2.5f, Get<RectTransform>(stage, "gameChildRect").localScale.x, 3);
        }

        [Fact]
        public void DoorOpensOnlyForAKeyWithItsIdAndWinsTheLevel()
        {
            // Set inside setup so the test keeps the door that Build wires into the stage.
            Door door = null;
            var stage = Layout.Stage(canvas, 3, s =>
            {
                door = Host.CreateObject("door", s.transform, typeof(Image), typeof(Door)).GetComponent<Door>();
                // The door's other references are left empty; the test uses only its image, id,
                // opened sprite and the stage's door field.
                Empty(door, "gameChildRect", "arrow", "gameHud", "lightBg", "light");
                door.elementType = ElementType.Door;
                door.id = 1;
                Set(door, "openedSprite", Resources.Load<Sprite>("Art/door_open"));
                Set(s, "door", door);
            });
            var wrongKey = Layout.Item<Element>(stage.transform, "wrongKey", ElementType.Key, 2, -200, 300);
            var notKey = Layout.Item<Element>(stage.transform, "notKey", ElementType.Affect, 1, 0, 300);
            var key = Layout.Item<Element>(stage.transform, "key", ElementType.Key, 1, 200, 300);
            Host.Step();
            // Three cells hold all three items.
            foreach (var item in new[] { wrongKey, notKey, key }) Collect(item);

            // Each wrong pick is refused: a Key with another id, and an Affect with the door's id.
            // The door stays shut and the item stays chosen.
            foreach (var item in new[] { wrongKey, notKey })
            {
                Host.Click(item.gameObject);
                Host.Click(door.gameObject);
                Assert.Same(item, stage.BaseChooseItem);
            }
            Assert.Equal(0, Wins);

            // Only a Key whose id equals the door's (1 and 1) opens it, and the win counts at
            // once, with no step or wait.
            Host.Click(key.gameObject);
            Host.Click(door.gameObject);
            Assert.Equal(1, Wins);
            Assert.True(door.IsSatisfied());
            Assert.Equal("door_open", Get<Image>(door, "doorImage").sprite.name);
        }

        [Fact]
        public void MultipleTriggerElementRunsTheActionOfAMatchingItemOnly()
        {
            var stage = Layout.Stage(canvas, 3);
            // listed and copy both carry a MultipleTriggerElementItem of group 4, but only listed
            // goes into the machine's elements list.
            var listed = Layout.Item<Element>(stage.transform, "listed", ElementType.Affect, 1, -200, 300, e => e.gameObject.AddComponent<MultipleTriggerElementItem>().group = 4);
            var copy = Layout.Item<Element>(stage.transform, "copy", ElementType.Affect, 1, 0, 300, e => e.gameObject.AddComponent<MultipleTriggerElementItem>().group = 4);
            // wrong has the machine's id, 1, but no group component.
            var wrong = Layout.Item<Element>(stage.transform, "wrong", ElementType.Affect, 1, 200, 300);
            var opened = Hidden("opened", canvas);
            var mt = Layout.Item<EasyMTElement>(stage.transform, "machine", ElementType.Affected, 1, 0, 0, e =>
            {
                Set(e, "elements", new List<Element> { listed });
                Set(e, "openObjects", new List<GameObject> { opened });
            });
            Host.Step();
            // listed is never collected, so a success must come from copy, which only shares its
            // group.
            Collect(copy);
            Collect(wrong);

            // wrong is refused: nothing opens and it is not used up.
            Host.Click(wrong.gameObject);
            Host.Click(mt.gameObject);
            Host.Step();
            Assert.False(opened.activeSelf);
            Assert.True(wrong != null);

            // copy shares listed's group, so the machine opens its openObjects and copy is used
            // up.
            Host.Click(copy.gameObject);
            Host.Click(mt.gameObject);
            Host.Step();
            Assert.True(opened.activeSelf);
            Assert.True(copy == null);
        }

        [Fact]
        public void ActionElementPlaysItsElementAction()
        {
            var stage = Layout.Stage(canvas);
            var shown = Hidden("shown", canvas);
            // The action lives on its own object and is wired into the machine's elementAction;
            // its showItem is the hidden object the test watches.
            var action = Layout.Build<ElementAction_113>(canvas, "action", a => Set(a, "showItem", shown));
            var machine = Layout.Item<ActionElement>(stage.transform, "machine", ElementType.Affected, 3, 200, 300, e => Set(e, "elementAction", action));
            var key = Layout.Item<Element>(stage.transform, "key", ElementType.Affect, 3, -200, 300);
            Host.Step();
            Collect(key);
            Host.Click(key.gameObject);
            // Using the id-3 key on the id-3 machine plays the action, which shows the object and
            // wins the level before any step.
            Host.Click(machine.gameObject);
            Assert.True(shown.activeSelf);
            Assert.Equal(1, Wins);
        }

        /// <summary>
        /// Filled by StageWithPanel's setup and read by the tests afterwards, so a test must call
        /// StageWithPanel before it reads mini.
        /// </summary>
        MiniGamePassword mini;

        StageBase StageWithPanel()
        {
            return Layout.Stage(canvas, 2, s =>
            {
                // The panel has one dial button and one digit that reads 0, checked against answer
                // 1; in these tests a single dial press solves it.
                mini = Host.CreateObject("panel", s.transform, typeof(MiniGamePassword)).GetComponent<MiniGamePassword>();
                var dial = Host.CreateObject("dial", mini.transform, typeof(Button));
                var digit = Host.CreateObject("digit", mini.transform, typeof(Text));
                digit.GetComponent<Text>().text = "0";
                Set(mini, "buttons", new List<Button> { dial.GetComponent<Button>() });
                Set(mini, "numbers", new List<Text> { digit.GetComponent<Text>() });
                Set(mini, "answer", "1");
                Set(mini, "win", true);
                Empty(mini, "rect");
                // The panel starts closed, with game_Rect inactive.
                Get<RectTransform>(mini, "game_Rect").gameObject.SetActive(false);
                Set(s, "_miniGames", new List<MiniGame> { mini });
            });
        }

        [Fact]
        public void MiniGamePanelOpensAndClosesWithItsButtonsAndWinningClosesItAndWinsTheLevel()
        {
            // The returned stage is not needed; the test reaches the panel through mini.
            StageWithPanel();
            var rect = Get<RectTransform>(mini, "game_Rect");
            var group = Get<CanvasGroup>(mini, "myGroup");
            Host.Click(Get<Button>(mini, "openBtn").gameObject);
            // After 0.6 the opening has finished: rect is active, and both scale and alpha are 1.
            Host.Wait(0.6f);
            Assert.True(rect.gameObject.activeSelf);
            Assert.Equal((1f, 1f), (rect.localScale.x, group.alpha));

            // Closing brings both scale and alpha back to 0.
            Host.Click(Get<Button>(mini, "closeBtn").gameObject);
            Host.Wait(0.6f);
            Assert.Equal((0f, 0f), (rect.localScale.x, group.alpha));

            Host.Click(Get<Button>(mini, "openBtn").gameObject);
            Host.Wait(0.6f);
            // With the panel open again, one dial press solves it. The level is won, openBtn is
            // disabled so the panel cannot reopen, and the panel closes to scale 0 and alpha 0.
            Host.Click(mini.transform.Find("dial").gameObject);
            Host.Wait(0.6f);
            Assert.Equal(1, Wins);
            Assert.False(Get<Button>(mini, "openBtn").enabled);
            Assert.Equal((0f, 0f), (rect.localScale.x, group.alpha));
        }

        [Fact]
        public void SucceedCallBackReactsOnlyToItsOwnPanel()
        {
            var opened = Hidden("opened", canvas);
            var otherOpened = Hidden("otherOpened", canvas);
            StageWithPanel();
            // This SucceedCallBack sits on the panel's own object and opens opened. The other one,
            // on a separate object with its own target, must ignore this panel's success.
            Set(mini.gameObject.AddComponent<SucceedCallBack>(), "openTargets", new List<GameObject> { opened });
            var other = Layout.Build<SucceedCallBack>(canvas, "other", c => Set(c, "openTargets", new List<GameObject> { otherOpened }));
            Host.Step();

            // The dial is pressed without opening the panel first, and the check follows at once
            // with no wait.
            Host.Click(mini.transform.Find("dial").gameObject);
            Assert.True(opened.activeSelf);
            Assert.False(otherOpened.activeSelf);
        }
    }
}
