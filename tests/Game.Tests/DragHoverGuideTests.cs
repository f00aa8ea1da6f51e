/*
 * Tests that drag-swap picture boards react to pointer drags over their slots, and that the guide
 * level (level 0) steps forward as its items, jigsaw and password lock are used. The constructor
 * builds an inactive "Level" root for each test's objects and an inactive "Prefabs" root for
 * templates, and records every GuideLevel event value in guideSteps. Each test wires its
 * components under the level root, then calls Play, which activates them together and steps the
 * host once before any drag or click. Slots, At and Stage share the board layout: slots sit 150
 * apart at y 300, and a StageBase with no door holds the given mini games.
 */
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
    /// <summary>Drag-and-swap boards driven by real drags (the pointer enters the slots it passes over), and
    /// the guide level (level 0) moved on by its own parts: its items, its jigsaw and its password lock.</summary>
    public class DragHoverGuideTests : EngineTest
    {
        /// <summary>
        /// Filled in dispatch order by onGuide; the guide test compares its distinct values with
        /// the expected step sequence 2 to 11.
        /// </summary>
        readonly List<int> guideSteps = new List<int>();
        /// <summary>
        /// Held in a field so the same delegate that was registered on the dispatcher stays
        /// reachable for the life of the test.
        /// </summary>
        readonly EventListener onGuide;
        /// <summary>
        /// level stays inactive until Play, so components added under it don't wake before the test
        /// finishes wiring their fields; prefabs stays inactive for good, so templates placed there
        /// never run.
        /// </summary>
        readonly Transform level, prefabs;

        public DragHoverGuideTests()
        {
            // Runs first so the game state and level data exist before the GuideLevel listener and
            // canvas objects are set up.
            LevelSetUp();
            onGuide = e => guideSteps.Add(e.GetValue<int>());
            Reg.EventDispatcher.AddEventListener(AppEventType.GuideLevel, onGuide);
            var canvas = GameCanvas().transform;
            level = Make("Level", canvas).transform;
            level.gameObject.SetActive(false);
            prefabs = Make("Prefabs", canvas).transform;
            prefabs.gameObject.SetActive(false);
        }

        /// <summary>
        /// Activating the level wakes everything built under it at once; the single host step lets
        /// start-up code run before the test drags or clicks.
        /// </summary>
        void Play() { level.gameObject.SetActive(true); Host.Step(); }

        /// <summary>Slots in a row (each an Image the pointer can be over), 150 apart, high on the board.</summary>
        static List<T> Slots<T>(Transform parent, int n) where T : Component => Enumerable.Range(0, n).Select(i =>
        {
            // The Image gives each slot a raycast target, so a drag that passes over the slot is
            // seen by it; for n = 3 the slots land at x -150, 0 and 150.
            var go = Make("Slot" + i, parent, typeof(Image), typeof(T));
            ((RectTransform)go.transform).anchoredPosition = new Vector2(-150 + 150 * i, 300);
            return go.GetComponent<T>();
        }).ToList();

        /// <summary>
        /// Returns the world position, so slots and pictures under different parents can be
        /// compared directly.
        /// </summary>
        static Vector2 At(Component c) => c.transform.position;

        /// <summary>
        /// Gives the mini games a stage to belong to; the stage's door is cleared so only the given
        /// games take part.
        /// </summary>
        StageBase Stage(params MiniGame[] games)
        {
            var s = Make<StageBase>(level, "Stage");
            Replace(s, "door", null);
            Set(s, "_miniGames", games.ToList());
            return s;
        }

        /// <summary>
        /// The answer table {1, 0, 2} makes slots 0 and 1 each hold the other's picture while slot
        /// 2 is already right, so swapping 0 and 1 is the one move that solves the board.
        /// </summary>
        [Fact]
        public void DragBoardSwapsThePicturesOfTheSlotsTheDragPassesFromAndToAndItsCallWins()
        {
            var board = Make<MiniGame_Drag>(level, "DragBoard");
            var tiles = Slots<MiniGame_DragItem>(Get<RectTransform>(board, "game_Rect"), 3);
            var pics = tiles.Select(t => t.target).ToList();
            foreach (var p in pics) p.raycastTarget = false; // the picture that follows the pointer lets it through
            // Worked: tile 0 expects pics[1], tile 1 expects pics[0], tile 2 expects pics[2].
            for (int i = 0; i < 3; i++) Replace(tiles[i], "answer", pics[new[] { 1, 0, 2 }[i]]);
            var call = Make<MiniGame88_dragCall>(level, "Call88");
            Replace(call, "mini", board);
            Set(board, "call", call);
            Replace(board, "chooseItem", null);
            Replace(board, "enterArea", null);
            Set(board, "items", tiles.ToList());
            Stage(board);
            var key = Get<GameObject>(call, "key");
            key.SetActive(false);
            Play();

            Host.Drag(tiles[0].gameObject, new Vector2(50, 50)); // dropped over no slot: the picture goes home
            // 0.7 s lets the picture's return or swap animation finish before positions are
            // compared.
            Host.Wait(0.7f);
            Assert.Same(pics[0], tiles[0].target);
            Assert.Same(tiles[0].transform, pics[0].transform.parent);
            Assert.Equal(At(tiles[0]), At(pics[0]));

            // A drag that ends over its own slot swaps nothing, so the board is still unsolved and
            // the key stays hidden.
            Host.Drag(tiles[2].gameObject, At(tiles[2]) + new Vector2(30, 0)); // stays over its own slot
            Host.Wait(0.7f);
            Assert.Same(pics[2], tiles[2].target);
            Assert.False(key.activeSelf);

            // The only drag that solves the board: the call then shows its key, and its door is
            // checked at x -175 to one decimal place while Wins stays 0.
            Host.Drag(tiles[0].gameObject, At(tiles[1]));
            Host.Wait(0.7f);
            Assert.Same(pics[1], tiles[0].target);
            Assert.Same(pics[0], tiles[1].target);
            Assert.Equal(At(tiles[1]), At(pics[0]));
            Assert.True(key.activeSelf);
            Assert.Equal(-175f, Get<Image>(call, "door").transform.localPosition.x, 1);
            Assert.Equal(0, Wins);
        }

        /// <summary>
        /// Each slot wants the other's picture and a 90-degree turn per click, so winning needs
        /// both the swap and the picture upright.
        /// </summary>
        [Fact]
        public void DragBoardWithoutACallWinsTheStageOnceTheDraggedPicturesAreRightAndTurned()
        {
            var board = Make<MiniGame_Drag>(level, "DragBoard");
            var tiles = Slots<MiniGame_DragItem>(Get<RectTransform>(board, "game_Rect"), 2);
            var pics = tiles.Select(t => t.target).ToList();
            foreach (var p in pics) p.raycastTarget = false;
            // Worked: tile 0 expects pics[1], tile 1 expects pics[0], and every click turns a
            // picture by 90 degrees.
            for (int i = 0; i < 2; i++) { Replace(tiles[i], "answer", pics[1 - i]); Set(tiles[i], "rotate", 90f); }
            Set(tiles[0], "rotateIndex", 3); // the picture turned a quarter short travels with it
            Replace(board, "call", null);
            Replace(board, "chooseItem", null);
            Replace(board, "enterArea", null);
            Set(board, "items", tiles.ToList());
            Stage(board);
            Play();

            // After the swap the pictures are right, but pics[0] brought its turn index 3 into
            // tile 1, so the stage is not yet won.
            Host.Drag(tiles[1].gameObject, At(tiles[0]));
            Host.Wait(0.7f);
            Assert.Same(pics[1], tiles[0].target);
            Assert.Equal(3, tiles[1].RotateIndex);
            Assert.Equal(0, Wins);

            // One click on tile 1 adds the last quarter turn (3 + 1 = 4, a full turn), and the
            // stage is won once.
            Host.Click(tiles[1].gameObject);
            Host.Wait(0.7f);
            Assert.Equal(1, Wins);
        }

        /// <summary>
        /// A picture dragged into an empty slot moves with its turn; the emptied slot then ignores
        /// drags, clicks and the open button.
        /// </summary>
        [Fact]
        public void DragBoardMovesAPictureAndItsTurnIntoAnEmptySlotWhichThenHasNothingToPickUpOrTurn()
        {
            var board = Make<MiniGame_Drag>(level, "DragBoard");
            var tiles = Slots<MiniGame_DragItem>(Get<RectTransform>(board, "game_Rect"), 2);
            var pic = tiles[0].target; pic.raycastTarget = false;
            // With no target, tile 1 has nothing of its own to move when the picture from tile 0
            // arrives.
            Replace(tiles[1], "target", null); // the empty slot
            foreach (var t in tiles) { Set(t, "rotate", 90f); Replace(t, "answer", null); }
            Replace(tiles[1], "answer", pic);
            // Worked: index 1 plus the three clicks further down makes four quarter turns, upright
            // again.
            Set(tiles[0], "rotateIndex", 1); // the picture turned a quarter travels with it
            Replace(board, "call", null); Replace(board, "chooseItem", null); Replace(board, "enterArea", null);
            Set(board, "items", tiles.ToList());
            Stage(board);
            Play();

            Host.Drag(tiles[0].gameObject, At(tiles[1]));
            Host.Wait(0.7f);
            Assert.Same(pic, tiles[1].target); Assert.Null(tiles[0].target);
            Assert.Same(tiles[1].transform, pic.transform.parent); Assert.Equal(At(tiles[1]), At(pic));
            // The dragged slot itself is back under game_Rect; only its picture was moved.
            Assert.Same(Get<RectTransform>(board, "game_Rect"), tiles[0].transform.parent);
            Host.Drag(tiles[0].gameObject, At(tiles[1])); // the empty slot
            Host.Click(tiles[0].gameObject);
            // None of the three actions on the empty slot chooses an item, as the null chooseItem
            // shows.
            Host.Click(Get<Button>(board, "openBtn").gameObject);
            Assert.Null(board.chooseItem);
            Assert.Equal(0, Wins);
            // Each click turns the moved picture by 90 degrees; the 0.4 s waits let each turn
            // finish before the next.
            for (int i = 0; i < 3; i++) { Host.Click(tiles[1].gameObject); Host.Wait(0.4f); }
            Assert.Equal(1, Wins);
        }

        /// <summary>
        /// A drag swaps only the slot it starts on and the slot it ends on, even when it crosses
        /// another slot on the way.
        /// </summary>
        [Fact]
        public void PictureSwapsTheSlotsADragJoinsAndGivesTheKey()
        {
            var game = Make<MiniGame46_3>(level, "Picture");
            var stage = Stage(game);
            // A one-cell item bar, so the key has a cell to land in once it is given.
            var cell = Make<Image>(stage.BaseItemBar.transform, "Cell");
            stage.BaseItemBar.cellPositions = new List<Transform> { cell.transform };
            stage.BaseItemBar.cellImages = new List<Image> { cell };
            var key = Make("Key", level, typeof(Image), typeof(Element)).GetComponent<Element>();
            key.gameObject.SetActive(false);
            Replace(game, "key", key);
            Replace(game, "chooseItem", null);
            Replace(game, "enterArea", null);
            var slots = Slots<MiniGame46_3Item>(Get<RectTransform>(game, "game_Rect"), 3);
            var pics = slots.Select(s => s.target).ToList();
            foreach (var p in pics) p.raycastTarget = false;
            // Worked: slot 0 wants pics[1], slot 1 wants pics[2], slot 2 wants pics[0]; two swaps
            // are needed.
            for (int i = 0; i < 3; i++) Replace(slots[i], "answer", pics[(i + 1) % 3]);
            Set(game, "items", slots);
            Play();

            Host.Drag(slots[0].gameObject, At(slots[2]) + new Vector2(0, 20), 8); // passes over slot 1 on the way to 2
            Host.Wait(0.7f);
            // After the first swap only slot 2 is right (pics[0]); slot 1 kept pics[1] though the
            // drag passed over it.
            Assert.Same(pics[2], slots[0].target);
            Assert.Same(pics[0], slots[2].target);
            Assert.Same(pics[1], slots[1].target);
            Assert.Equal(At(slots[2]), At(pics[0]));
            Assert.False(key.gameObject.activeSelf);

            // Swapping slots 1 and 0 puts pics[2] and pics[1] where they belong, so the board is
            // solved and the key is shown.
            Host.Drag(slots[1].gameObject, At(slots[0]));
            Host.Wait(1.2f);
            Assert.True(key.gameObject.activeSelf);
            // The shown key ends up in the bar's single cell.
            Assert.Same(stage.BaseItemBar.cellPositions[0], key.transform.parent);
        }

        // ---------- A14 the guide level ----------

        [Fact]
        public void GuideLevelMovesOnFromItsItemsJigsawAndPasswordToTheLevelPassed()
        {
            Assert.True(GameData.TryGotoLevel(0)); // entered from the level list, which saves level 0 as current
            // The stage answer "2364" is the code the test types into the lock near the end.
            var stage = Layout.Build<PassWordStageBase>(level, "Stage", s =>
            {
                Empty(s, "door");
                Set(s, "answer", "2364");
                var bar = s.BaseItemBar;
                // The item bar sits low on the stage with three cells at x -150, 0 and 150.
                bar.transform.localPosition = new Vector3(0, -500);
                for (int i = 0; i < 3; i++)
                {
                    var c = Make("cell" + i, bar.transform, typeof(Image));
                    c.transform.localPosition = new Vector3(-150 + 150 * i, 0);
                    bar.cellPositions.Add(c.transform);
                    bar.cellImages.Add(c.GetComponent<Image>());
                }
            });
            // Slide builds flag items that can only be dragged sideways, between -300 and 300.
            Element Slide(string name, float x, float y) => Layout.Item<Element>(stage.transform, name, ElementType.Flag, 0, x, y, e =>
            {
                e.isDraggable = true;
                e.dragType = DragType.Horizontal;
                (e.dragMinPosition, e.dragMaxPosition) = (-300, 300);
            });
            var trash = Slide("trash", 200, 0);
            var cupboard = Slide("cupboard", 0, -250);
            // The doorknob (key id 1, step 2) and the knob hole (id 1, step 3) share an id so the
            // knob can be used on the hole; the hole is a child of the cupboard, so it moves with
            // it.
            var doorknob = Layout.Item<GuideLevelElement>(stage.transform, "doorknob", ElementType.Key, 1, -200, 300, e => Set(e, "Step", 2));
            var knobHole = Layout.Item<GuideLevelElement>(cupboard.transform, "knobHole", ElementType.Affected, 1, 0, 0, e => Set(e, "Step", 3));

            // the jigsaw panel the painting opens: a 4x4 slide puzzle one move from solved, and its mirror view
            var block = Make<PuzzleBlock>(prefabs, "Block");
            // The prefab's myTransform is set by hand to its own RectTransform, since it never
            // wakes inside the inactive prefab root.
            block.myTransform = (RectTransform)block.transform;
            var view = Make<JigsawController>(level, "JigsawView");
            view.gameObject.SetActive(false);
            var jigsaw = Get<Jigsaw>(view, "jigsaw");
            ((RectTransform)jigsaw.transform).sizeDelta = new Vector2(400, 400);
            var layout = Make<JigsawLayout_1>(jigsaw.transform, "Layout");
            // A 4 by 4 grid, so the mirror view gets one sprite entry for each of the 16 blocks.
            layout.jigsawX = layout.jigsawY = 4;
            Replace(jigsaw, "myTransform", jigsaw.transform);
            Replace(jigsaw, "puzzleBlockPrefab", block);
            Replace(jigsaw, "jigsawLayout", layout);
            var reverse = Get<JigsawReverse>(view, "jigsawReverse");
            Set(reverse, "reverseItemSprites", new Sprite[16]);
            // The painting (key id 2, step 5) opens the hidden jigsaw view when clicked.
            var painting = Layout.Item<GuideLevelElement>(stage.transform, "painting", ElementType.Key, 2, -300, -100, e =>
            {
                Set(e, "Step", 5);
                Set(e, "openObj", view.gameObject);
            });

            // the password lock, as PasswordLevel in DragDrawWordArcadeTests builds it
            var room = Make("Room", level).transform;
            var password = PasswordInput<GuideLevelPassword>(stage, room, "Password", prefabs, "2346");

            var guide = Layout.Build<GuideLevel>(level, "guide", g =>
            {
                Replace(g, "trash", trash.transform);
                Replace(g, "doorknob", doorknob.transform);
                Replace(g, "cupboard", cupboard.transform);
                Replace(g, "painting", painting.transform);
                Replace(g, "passWord", password.transform);
            });
            // Step reads the guide's current step; Hand reads where its pointing hand is.
            int Step() => Get<int>(guide, "CurrentStep");
            Vector3 Hand() => Get<Transform>(guide, "hand").position;
            Play();
            // After 1.1 s the guide is at step 1, and level 0 is already saved as the highest
            // passed level.
            Host.Wait(1.1f);
            Assert.Equal(1, Step());
            Assert.Equal(0, PlayerPrefs.GetInt("max_passed_level", -1)); // the guide level counts as played

            // Dragging the trash 300 to the left (200 to -100) moves the guide to step 2.
            Host.Drag(trash.gameObject, trash.transform.position + new Vector3(-300, 0));
            Host.Wait(1.1f);
            Assert.Equal(2, Step());
            // The first click collects the doorknob; the longer wait lets it fly into the bar
            // before step 3 is checked.
            Host.Click(doorknob.gameObject);
            Host.Wait(2.1f);
            Assert.Equal(3, Step());
            Host.Click(doorknob.gameObject); // chosen in the bar
            Host.Click(knobHole.gameObject); // and used on the cupboard
            Host.Wait(1.1f);
            Assert.Equal(4, Step());
            // Moving the cupboard 300 to the left (0 to -300) brings step 5, with the hand on the
            // painting.
            Host.Drag(cupboard.gameObject, cupboard.transform.position + new Vector3(-300, 0));
            Host.Wait(1.1f);
            Assert.Equal(5, Step());
            Assert.Equal(painting.transform.position, Hand());
            Host.Click(painting.gameObject);
            Host.Wait(1.1f);
            Assert.Equal(6, Step());
            Assert.True(view.gameObject.activeInHierarchy);

            var blocks = Get<PuzzleBlock[,]>(jigsaw, "currentPuzzleBlocks");
            // The bottom-right block is the one beside the gap.
            Host.Click(blocks[3, 3].gameObject); // slides into the gap: solved
            Host.Wait(1.1f);
            Assert.True(jigsaw.IsSuccess);
            Assert.Equal(7, Step());
            Host.Click(Get<Button>(view, "reverseBtn").gameObject);
            Host.Wait(1.1f);
            Assert.True(reverse.gameObject.activeSelf);
            Assert.Equal(8, Step());
            // Closing the jigsaw view brings step 9 and moves the hand to the password lock.
            Host.Click(Get<Button>(view, "closeBtn").gameObject);
            Host.Wait(1.1f);
            Assert.Equal(9, Step());
            Assert.Equal(password.transform.position, Hand());

            Host.Click(Get<Button>(password, "inputButton").gameObject);
            Host.Wait(1.1f);
            Assert.Equal(10, Step());
            // The lock is cloned under room when the input button is pressed, and its keypad's
            // letter boxes are searched by the letter each one shows.
            var keys = room.Find("Lock(Clone)/Keys").GetComponent<OperatingZone>().letterBoxes;
            // Presses 2, 3, 6, 4 in that order, matching the stage answer.
            foreach (var ch in "2364")
                Host.Click(Get<Button>(keys.First(b => b.GetLetter() == ch.ToString()), "myButton").gameObject);
            Host.Wait(1.1f);
            Assert.Equal(11, Step());
            // At the last step the hand rests on the guide's arrow, and the stage has been won
            // once.
            Assert.Equal(Get<Transform>(guide, "arrow").position, Hand());
            Assert.Equal(1, Wins);
            Assert.Equal("2,3,4,5,6,7,8,9,10,11", string.Join(",", guideSteps.Distinct())); // using the knob reports 4 from the click and the combine
        }
    }
}
