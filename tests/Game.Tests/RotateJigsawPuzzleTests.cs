/*
 * Builds each puzzle from components in code under an inactive level root, wakes it with Play,
 * then clicks, drags and waits through the test host and checks angles, positions, wins and
 * events. The constructor records GuideLevel events into guideSteps. It also creates two inactive
 * roots: level for the puzzle and prefabs for templates the puzzles copy. Small helpers make a
 * stage without a door, make numbered components in bulk, repeat clicks and drag around a pivot,
 * and the jigsaw and clock builders wire layouts shared by several tests. Tests wire a whole
 * layout before Play; one opens a panel before it on purpose.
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
    /// <summary>J7 click-step rotation, J8 jigsaws, J9 drag-rotate hands, each on a level layout built in code.</summary>
    public class RotateJigsawPuzzleTests : EngineTest
    {
        /// <summary>
        /// Every int carried by a GuideLevel event, in the order raised; one test checks that no
        /// guide step was sent.
        /// </summary>
        readonly List<int> guideSteps = new List<int>();
        readonly EventListener onGuide;
        readonly Transform level;   // the level prefab, inactive until Play
        readonly Transform prefabs; // prefabs the puzzles instantiate, never shown

        public RotateJigsawPuzzleTests()
        {
            LevelSetUp();
            // Listening starts before any layout exists, so events raised while a puzzle wakes are
            // recorded too.
            onGuide = e => guideSteps.Add(e.GetValue<int>());
            Reg.EventDispatcher.AddEventListener(AppEventType.GuideLevel, onGuide);
            var canvas = GameCanvas().transform;
            var root = new GameObject("Level");
            // Deactivated before parenting, so nothing added under it later wakes until Play.
            root.SetActive(false);
            root.transform.SetParent(canvas, false);
            level = root.transform;
            var holder = new GameObject("Prefabs");
            holder.SetActive(false);
            holder.transform.SetParent(canvas, false);
            prefabs = holder.transform;
        }

        /// <summary>The level's stage, with no door (its placeholder would drag a whole HUD in).</summary>
        T Stage<T>() where T : StageBase
        {
            var s = Make<T>(level, "Stage");
            Replace(s, "door", null);
            return s;
        }

        void Play() { level.gameObject.SetActive(true); Host.Step(); }

        /// <summary>
        /// Names run from name0 to name(n-1), all under parent.
        /// </summary>
        static T[] Many<T>(Transform parent, string name, int n) where T : Component =>
            Enumerable.Range(0, n).Select(i => Make<T>(parent, name + i)).ToArray();

        /// <summary>
        /// Clicks back to back, with no wait between them.
        /// </summary>
        static void Click(Component c, int times = 1) { for (int i = 0; i < times; i++) Host.Click(c.gameObject); }

        /// <summary>Drags a hand from where it stands to an offset from its pivot, in screen units, by finger or mouse.</summary>
        static void DragTo(Component c, float dx, float dy, bool mouse = false)
        {
            var p = c.transform.position;
            Host.Drag(c.gameObject, new Vector2(p.x + dx, p.y + dy), mouse: mouse);
        }

        // ---------- J7 click-step rotation ----------

        RotatePasswordInput_101 Dials101(int[] answers, int[] start, out Button[] dials, out Image water)
        {
            // One dial button per answer. start gives each dial's first step, and maxIndex 4
            // leaves steps 0 to 3.
            var input = Make<RotatePasswordInput_101>(level, "Dials");
            dials = Many<Button>(input.transform, "Dial", answers.Length);
            Set(input, "rotateButtons", dials);
            Set(input, "answers", answers);
            Set(input, "currentAnswers", start);
            Set(input, "maxIndex", 4);
            water = Get<Image>(input, "water");
            return input;
        }

        [Fact]
        public void RotatePasswordInput101DrainsTheWaterWhenEveryDialShowsItsAnswer()
        {
            var input = Dials101(new[] { 1, 2 }, new[] { 0, 0 }, out var dials, out var water);
            Play();

            // Dial 0 goes from 0 to 1 and dial 1 from 0 to 2, matching answers 1 and 2.
            Click(dials[0]);
            Click(dials[1], 2);
            Host.Wait(1);

            // Two steps give 180 degrees, so each click turns a dial by 90.
            Assert.Equal(180f, dials[1].transform.eulerAngles.z, 1);
            Assert.False(water.gameObject.activeSelf);
            Assert.False(Get<Button>(input, "enterButton").interactable);
        }

        [Fact]
        public void RotatePasswordInput101WrapsPastTheLastStepAndStaysShutWhileADialIsWrong()
        {
            Dials101(new[] { 0, 1 }, new[] { 3, 0 }, out var dials, out var water);
            Play();

            // Dial 1 now shows its answer, but dial 0 still shows 3, so the water stays.
            Click(dials[1]);
            Host.Wait(1);
            Assert.True(water.gameObject.activeSelf);

            Click(dials[0]); // 3 -> 0
            Host.Wait(1);
            Assert.False(water.gameObject.activeSelf);
        }

        [Fact]
        public void DialGroupsLightUpOrWinOnceEveryDialSettlesOnItsAnswer()
        {
            Stage<StageBase>();
            // RotateParent_071: dials start at a random step; the light shows when all settle on 0.
            var lock071 = Make<RotateParent_071>(level, "Lock071");
            var dials = Many<RotateButton_071>(lock071.transform, "Dial", 2);
            // Each dial points back at the lock and has four steps.
            foreach (var d in dials) { Replace(d, "parent", lock071); Set(d, "maxAnswer", 4); }
            Set(lock071, "rotateButtons", dials);
            Set(lock071, "elements", new Element[0]);
            var light = Get<Image>(lock071, "light");
            light.gameObject.SetActive(false);
            // HandleParent: handles turn a quarter per click; the panel closes and the stage wins.
            var handles = Make<HandleParent>(level, "Handles");
            var hs = Many<Handle_040>(handles.transform, "Handle", 2);
            // Ids 1 and 3: the first handle gets one click and the second gets three before the
            // win below.
            for (int i = 0; i < 2; i++) { Replace(hs[i], "handleParent", handles); Set(hs[i], "id", 2 * i + 1); }
            Set(handles, "handles", hs);
            Play();

            // 4 - currentAnswer clicks bring a dial from its random step round to step 0; for
            // example, 3 clicks from step 1.
            foreach (var d in dials) Click(Get<Button>(d, "myButton"), 4 - Get<int>(d, "currentAnswer"));
            Click(Get<Button>(hs[0], "myButton"));
            // The second handle has had only two of its three clicks, so the light is on but there
            // is no win yet.
            Click(Get<Button>(hs[1], "myButton"), 2);
            Host.Wait(0.5f);
            Assert.True(light.gameObject.activeSelf);
            Assert.Equal(0, Wins);

            // The third quarter turn makes -270 in all, which Unity reports as 90.
            Click(Get<Button>(hs[1], "myButton"));
            Host.Wait(0.8f);
            Assert.Equal(90f, Get<Image>(hs[1], "rotateImage").transform.eulerAngles.z, 1); // -270
            Assert.Equal(1, Wins);
            // The handles' mini-game is expected to close by shrinking its game rect to zero.
            Assert.Equal(Vector3.zero, Get<RectTransform>(Get<MiniGame>(handles, "miniGame"), "game_Rect").localScale);
        }

        [Fact]
        public void Level55LightsTurnedToTheirTargetsSlideTheWallsApartAndFreeze()
        {
            var stage = Stage<Level55_stageBase>();
            var lights = new[] { Get<RotateTarget>(stage, "light_l"), Get<RotateTarget>(stage, "light_r") };
            for (int i = 0; i < 2; i++)
            {
                // Each light gets its own Button, added on the light itself.
                Replace(lights[i], "btn", lights[i].gameObject.AddComponent<Button>());
                Set(lights[i], "rotate", 90f);
                Set(lights[i], "rotateDelay", 0.2f);
                // Light i targets index i + 1, which the clicks below match: one for the left
                // light, two for the right.
                Set(lights[i], "targetIndex", i + 1);
            }
            Play();

            Click(lights[0]);
            Click(lights[1], 2);
            Host.Wait(1.1f);

            Assert.Equal(-700f, Get<Image>(stage, "wall_L").transform.localPosition.x, 1);
            Assert.Equal(700f, Get<Image>(stage, "wall_R").transform.localPosition.x, 1);
            // The solved light's Button is expected to be destroyed, so that light can no longer
            // be turned.
            Assert.Null(lights[1].GetComponent<Button>());
            Assert.Equal(180f, lights[1].transform.eulerAngles.z, 1);
        }

        [Fact]
        public void MiniGame84PictureTilesSpellingTheDirectionsSlideThePictureAside()
        {
            var stage = Stage<StageBase>();
            var game = Make<MiniGame84_1>(level, "MiniGame84");
            var items = Many<MiniGame84_1_RotateItem>(game.transform, "Tile", 4);
            foreach (var item in items) Replace(item, "selfRect", item.transform);
            Set(game, "roteItemList", items.ToList());
            Set(stage, "_miniGames", new List<MiniGame> { game });
            var picture = Get<RectTransform>(game, "picOnWallRect");
            Play();

            // Clicks of 0, 1, 2 and 2 do not spell the answer, so the picture stays at x 0.
            Click(Get<Button>(items[1], "triggerBtn"));
            Click(Get<Button>(items[2], "triggerBtn"), 2);
            Click(Get<Button>(items[3], "triggerBtn"), 2);
            Host.Wait(3);
            Assert.Equal(0f, picture.localPosition.x);

            Click(Get<Button>(items[2], "triggerBtn")); // "0132"
            Host.Wait(3);
            Assert.Equal(256f, picture.localPosition.x, 1);
            Assert.Equal(0.85f, items[0].transform.localScale.x, 2);
        }

        [Fact]
        public void RotateCircleOnDoorWinsWhenEachRingHasTakenItsClicks()
        {
            Stage<StageBase>();
            var door = Make<RotateCircleOnDoor>(level, "CircleDoor");
            var rings = Many<RotateCircleItem>(door.transform, "Ring", 3);
            foreach (var r in rings) Replace(r, "rotateCircleOnDoor", door);
            Set(door, "RotateCircleItems", rings);
            Play();
            // Opens, closes and reopens the panel, 0.6 seconds apart, to check the backdrop blocks
            // taps again after a reopen.
            foreach (var b in new[] { "triggerBtn", "closeBtn", "triggerBtn" }) { Click(Get<Button>(door, b)); Host.Wait(0.6f); }
            Assert.True(Get<Image>(door, "panel").raycastTarget);   // reopened, the backdrop blocks the scene again

            // Three, two and two clicks, each 0.4 seconds apart, do not solve it yet.
            foreach (var (ring, clicks) in new[] { (rings[0], 3), (rings[1], 2), (rings[2], 2) })
                for (int i = 0; i < clicks; i++) { Click(Get<Button>(ring, "triggerBtn")); Host.Wait(0.4f); }
            Host.Wait(1);
            Assert.Equal(0, Wins);

            Click(Get<Button>(door, "closeBtn"));   // a close still running does not drop the win
            // The third ring's third click, sent after close was pressed, is expected to win.
            Click(Get<Button>(rings[2], "triggerBtn"));
            Host.Wait(1.2f);
            Assert.Equal(1, Wins);
            // After the win the door cannot be opened again and its panel is hidden.
            Assert.False(Get<Button>(door, "triggerBtn").interactable);
            Assert.False(Get<Image>(door, "panel").gameObject.activeSelf);
        }

        [Fact]
        public void WheelsAndCirclesTurnedHomeOpenWhatTheyHold()
        {
            var stage = Stage<StageBase>();
            // Level88_Wheel / RotateMachine: wheels 1 and 2 open the left box, wheel 3 lowers the cover.
            var machine = Make<RotateMachine>(level, "Machine");
            // The wheels sit under the level, not under the machine, and reach the machine through
            // _rotateMachine.
            var wheels = Many<Level88_Wheel>(level, "Wheel", 3);
            for (int i = 0; i < 3; i++)
            {
                Replace(wheels[i], "_rotateMachine", machine);
                Set(wheels[i], "wheelId", i + 1);
                // Every wheel's answer is step 2.
                Set(wheels[i], "answer", 2);
            }
            // MiniGame89_4: two dials turned back to step 0 unlock the element behind them.
            var game89 = Make<MiniGame89_4>(level, "MiniGame89");
            Set(game89, "rotate", 90);
            Set(game89, "index_1", 3);
            Set(game89, "index_2", 2);
            var element = Get<Element>(game89, "_element");
            element.enabled = false;
            // MiniGame87_1: each button turns a set of circles; all upright slides the panel down.
            var game87 = Make<MiniGame87_1>(level, "MiniGame87");
            Set(game87, "initIds", 3010);
            Set(stage, "_miniGames", new List<MiniGame> { game89, game87 });
            Play();

            Click(wheels[0], 2);
            Click(wheels[2], 2);
            // Wheel 2 is left one click short, so box_L has not moved yet, while the cover tied to
            // wheel 3 is already down.
            Click(wheels[1], 1);
            Click(Get<Button>(game89, "btn1"));
            // index_1 3 plus one click and index_2 2 plus two clicks both come to four steps of
            // 90, which is step 0 again.
            Click(Get<Button>(game89, "btn2"), 2);
            Click(Get<Button>(game87, "circle_3"));
            Host.Wait(1);
            Assert.Equal(0f, Get<Image>(machine, "box_L").transform.localPosition.x);
            Assert.Equal(-200f, Get<Image>(machine, "cover").transform.localPosition.y, 1);
            Assert.True(element.enabled);
            Assert.Equal(-300f, Get<Transform>(game87, "rect").localPosition.y, 1);
            Assert.False(Get<Button>(game87, "openBtn").interactable);

            Click(wheels[1]);
            Host.Wait(0.5f);
            // The second click on wheel 2 reaches its answer and slides box_L to -167.
            Assert.Equal(-167f, Get<Image>(machine, "box_L").transform.localPosition.x, 1);
            Assert.Equal(240f, Get<RectTransform>(wheels[1], "rect").eulerAngles.z, 1); // -120
        }

        // ---------- J8 jigsaws ----------

        Jigsaw SlidingJigsaw(out JigsawController controller, out Image finalResult)
        {
            // Templates sit under the hidden prefabs root; the jigsaw copies the block and the
            // mirror copies the reverse item.
            var block = Make<PuzzleBlock>(prefabs, "Block");
            Replace(block, "myTransform", block.transform);
            Replace(block, "jiasaw", null);
            var reverseItem = Make<JigsawReverseItem>(prefabs, "ReverseItem");
            Replace(reverseItem, "selfRect", reverseItem.transform);

            controller = Make<JigsawController>(level, "JigsawPanel");
            var jigsaw = Get<Jigsaw>(controller, "jigsaw");
            ((RectTransform)jigsaw.transform).sizeDelta = new Vector2(400, 400);
            Replace(jigsaw, "myTransform", jigsaw.transform);
            Replace(jigsaw, "puzzleBlockPrefab", block);
            var layout = jigsaw.gameObject.AddComponent<JigsawLayout_1>();
            layout.jigsawX = layout.jigsawY = 4;
            Replace(jigsaw, "jigsawLayout", layout);
            var reverse = Get<JigsawReverse>(controller, "jigsawReverse");
            Replace(reverse, "reverseItem", reverseItem);
            // Sixteen sprites named m0 to m15; the mirror is expected to show sprite row * 4 +
            // column for each piece id.
            Set(reverse, "reverseItemSprites", Enumerable.Range(0, 16).Select(i => new Sprite { name = "m" + i }).ToArray());
            finalResult = Get<Image>(reverse, "finalResult");
            // The final picture starts transparent, so its fade-in can be measured.
            finalResult.color = new Color(1, 1, 1, 0);
            return jigsaw;
        }

        /// <summary>
        /// Single throws unless exactly one block has that row and column.
        /// </summary>
        static PuzzleBlock BlockAt(Jigsaw jigsaw, int row, int col) =>
            jigsaw.GetComponentsInChildren<PuzzleBlock>().Single(b => b.arrayPos == new Vector2(row, col));

        [Fact]
        public void NumJigsawWinsWhenEveryCellToMarkIsMarked()
        {
            Stage<StageBase>();
            var cell = Make<NumPuzzleBlock>(prefabs, "Cell");
            Replace(cell, "myTransform", cell.transform);
            var grid = Make<NumJigsaw>(level, "NumJigsaw");
            Replace(grid, "myTransform", grid.transform);
            Replace(grid, "puzzleBlockPrefab", cell);
            // NumJigsawLayout_1 decides which cells are to be marked; the test reads that back
            // through each cell's id.
            Replace(grid, "layout", grid.gameObject.AddComponent<NumJigsawLayout_1>());
            Play();
            // Cells with id 1 must be marked, and cells with id 0 must not be.
            var toMark = grid.GetComponentsInChildren<NumPuzzleBlock>().Where(b => Get<int>(b, "id") == 1).ToList();
            var wrong = grid.GetComponentsInChildren<NumPuzzleBlock>().First(b => Get<int>(b, "id") == 0);

            // Marks all but the first cell to mark, plus one wrong cell. This gives no win, and
            // the wrong cell shows X.
            foreach (var b in toMark.Skip(1)) Click(Get<Button>(b, "myButton"));
            Click(Get<Button>(wrong, "myButton"));
            Host.Wait(1.5f);
            Assert.Equal(0, Wins);
            Assert.Equal("X", Get<Text>(wrong, "myText").text);

            // Reset is expected to clear the text of every cell used so far.
            Click(Get<Button>(grid, "resetButton"));
            Assert.All(toMark.Append(wrong), b => Assert.Equal("", Get<Text>(b, "myText").text));

            Click(Get<Button>(wrong, "myButton"), 2); // marked and cleared again
            foreach (var b in toMark) Click(Get<Button>(b, "myButton"));
            Host.Wait(1.5f);
            Assert.Equal(1, Wins);
        }

        [Fact]
        public void NumJigsawOfMoreRowsThanColumnsFillsEveryCellWinsAndIsDestroyed()
        {
            Stage<StageBase>();
            var cell = Make<NumPuzzleBlock>(prefabs, "Cell");
            Replace(cell, "myTransform", cell.transform);
            var grid = Make<NumJigsaw>(level, "NumJigsaw");
            Replace(grid, "myTransform", grid.transform);
            Replace(grid, "puzzleBlockPrefab", cell);
            var layout = grid.gameObject.AddComponent<NumJigsawLayout>();
            layout.jigsawPlace = new int[,] { { 1, 0 }, { 0, 1 }, { 1, 1 } }; // three rows of two
            Replace(grid, "layout", layout);
            Play();
            var cells = grid.GetComponentsInChildren<NumPuzzleBlock>();
            Assert.Equal(6, cells.Length);
            Click(Get<Button>(cells[5], "myButton")); Click(Get<Button>(grid, "resetButton")); // the last row is reset too
            Assert.Equal("", Get<Text>(cells[5], "myText").text);
            foreach (var b in cells.Where(b => Get<int>(b, "id") == 1)) Click(Get<Button>(b, "myButton"));
            Host.Wait(1.5f);
            Assert.Equal(1, Wins);
            // The won grid is destroyed and one more step runs, so any error raised while it is
            // torn down fails this test.
            Object.Destroy(grid.gameObject);
            Host.Step();
        }

        [Theory]
        [InlineData(2, 2)]
        [InlineData(3, 2)] // three columns, two rows
        public void RotateJigsawWinsOnceEveryTileIsTurnedUpright(int columns, int rows)
        {
            Stage<StageBase>();
            var tile = Make<RotatePuzzleBlock>(prefabs, "Tile");
            Replace(tile, "myTransform", tile.transform);
            Replace(tile, "jiasaw", null);
            Replace(tile, "normalJigsaw", null);
            var jigsaw = Make<RotateJigsaw>(level, "RotateJigsaw");
            Replace(jigsaw, "myTransform", jigsaw.transform);
            Replace(jigsaw, "puzzleBlockPrefab", tile);
            Replace(jigsaw, "door", null);
            Replace(jigsaw, "gameHud", null);
            // layoutCount is columns by rows, so InlineData (3, 2) makes six tiles.
            Set(jigsaw, "layoutCount", new Vector2(columns, rows));
            Play();
            Click(Get<Button>(jigsaw, "showButton"));
            var tiles = jigsaw.GetComponentsInChildren<RotatePuzzleBlock>();
            Assert.Equal(columns * rows, tiles.Length);

            // A tile at z = 90 gets (4 - 1) % 4 = 3 taps and a tile at 0 gets none; these counts
            // assume each tap adds a quarter turn.
            var taps = tiles.SelectMany(t => Enumerable.Repeat(t, (4 - Mathf.RoundToInt(t.transform.eulerAngles.z / 90f)) % 4)).ToList();
            // If every tile starts upright, four taps on tile 0 make a full turn, so there is
            // still a last tap left to trigger the win.
            if (taps.Count == 0) taps.AddRange(Enumerable.Repeat(tiles[0], 4));
            // All taps but the last, 0.55 seconds apart, must not win.
            foreach (var t in taps.Take(taps.Count - 1)) { Click(t); Host.Wait(0.55f); }
            Host.Wait(1.1f);
            Assert.Equal(0, Wins);

            Click(taps.Last());
            Host.Wait(1.1f);
            Assert.Equal(1, Wins);
            Assert.All(tiles, t => Assert.Equal(0f, t.endRotate.z));
        }

        [Fact]
        public void JigsawSlidesTheTappedTileIntoTheGapSolvesAndShowsTheFinalPictureInTheMirror()
        {
            var jigsaw = SlidingJigsaw(out var controller, out var finalResult);
            Play();
            // Block (3, 2) is the gap. One slide of its neighbour (3, 3) into it solves the board,
            // as the assertions below show.
            var gap = BlockAt(jigsaw, 3, 2);
            var gapPos = gap.transform.position;
            var tile = BlockAt(jigsaw, 3, 3);
            var reverse = Get<JigsawReverse>(controller, "jigsawReverse");
            var sprites = Get<Sprite[]>(reverse, "reverseItemSprites");
            // World positions of the sixteen cells, row by row, taken before anything moves.
            var slots = Enumerable.Range(0, 16).Select(i => BlockAt(jigsaw, i / 4, i % 4).transform.position).ToArray();
            var reverseBtn = Get<Button>(controller, "reverseBtn");
            void AssertMirrored() // each row of the mirror shows the board's row reversed
            {
                var cells = reverse.GetComponentsInChildren<JigsawReverseItem>();
                for (int i = 0; i < 16; i++)
                {
                    // Mirror slot i shows the block in the same row at column 3 - column; for
                    // example, slot 1 shows block (0, 2).
                    var id = BlockAt(jigsaw, i / 4, 3 - i % 4).id;
                    var cell = cells.Single(c => c.transform.position == slots[i]);
                    Assert.Same(sprites[(int)id.x * 4 + (int)id.y], Get<Image>(cell, "showImage").sprite);
                }
            }
            // Pressed once to check the mirror, then pressed again before the move.
            Click(reverseBtn);
            AssertMirrored();
            Click(reverseBtn);

            Click(tile);
            Host.Wait(0.6f);

            Assert.Equal(gapPos, tile.transform.position);
            Assert.Equal(new Vector2(3, 2), tile.arrayPos);
            Assert.True(jigsaw.IsSuccess);

            // Shown again after the solve, the mirror is expected to follow the new board.
            Click(reverseBtn);
            AssertMirrored();
            Host.Wait(1.1f);
            Assert.Equal(1f, finalResult.color.a, 2);
        }

        [Fact]
        public void JigsawPanelOpenedBeforeItStartsIsBuiltOnceGrowsToItsPoseAndBlocksTapsEachTimeItOpens()
        {
            var jigsaw = SlidingJigsaw(out var controller, out _);
            var bg = Get<Image>(controller, "jigsawPanelBg");
            ((RectTransform)bg.transform).sizeDelta = new Vector2(720, 1280);
            var view = Get<RectTransform>(controller, "viewRect");
            // The view's pose is recorded before opening, so the grow-in can be checked against
            // it.
            var pose = view.position;
            // Opened from (100, 100) while the level is still inactive, before any of its
            // components have started.
            controller.OpenJigsawPanel(new Vector3(100, 100));
            Play();
            Host.Wait(0.7f);
            // Sixteen blocks means the board was built once and not again on open.
            Assert.Equal(16, jigsaw.GetComponentsInChildren<PuzzleBlock>().Length);
            Assert.Equal(pose, view.position);
            Assert.Equal(Vector3.one, view.localScale);
            Assert.Same(bg.gameObject, Host.HitAt(new Vector2(10, 10)));

            Click(Get<Button>(controller, "closeBtn"));
            Host.Wait(0.6f);
            controller.OpenJigsawPanel(new Vector3(100, 100));
            Host.Wait(0.7f);
            Assert.Same(bg.gameObject, Host.HitAt(new Vector2(10, 10))); // taps stop at the reopened panel
        }

        [Fact]
        public void MirrorOfFourColumnsAndThreeRowsShowsEachRowReversed()
        {
            var reverseItem = Make<JigsawReverseItem>(prefabs, "ReverseItem");
            Replace(reverseItem, "selfRect", reverseItem.transform);
            var reverse = Make<JigsawReverse>(level, "Mirror");
            Replace(reverse, "reverseItem", reverseItem);
            var sprites = Enumerable.Range(0, 12).Select(i => new Sprite { name = "m" + i }).ToArray();
            Set(reverse, "reverseItemSprites", sprites);
            Play();
            // Slot i sits at (100 * column, -100 * row), four to a row.
            var slots = Enumerable.Range(0, 12).Select(i => new Vector3(100 * (i % 4), -100 * (i / 4))).ToList();
            reverse.InitReverse(new Vector2(4, 3), new Vector2(100, 100), slots);
            // Piece i starts with id (row, column), which is its solved place.
            var board = Enumerable.Range(0, 12).Select(i => new Vector2(i / 4, i % 4)).ToList();
            (board[0], board[11]) = (board[11], board[0]); // two tiles swapped

            reverse.ChangeReverseShow(board);

            var cells = reverse.GetComponentsInChildren<JigsawReverseItem>();
            for (int i = 0; i < 12; i++)
            {
                // Mirror slot i shows the board entry in the same row at the reversed column: slot
                // 0 shows board[3] and slot 11 shows board[8].
                var id = board[i / 4 * 4 + 3 - i % 4];
                // The sprite index is id.x * 4 + id.y, so each swapped piece shows its own sprite
                // in the other's place.
                Assert.Same(sprites[(int)id.x * 4 + (int)id.y], Get<Image>(cells.Single(c => c.transform.position == slots[i]), "showImage").sprite);
            }
        }

        [Fact]
        public void JigsawLeavesATileAwayFromTheGapWhereItIs()
        {
            var jigsaw = SlidingJigsaw(out _, out _);
            Play();
            var tile = BlockAt(jigsaw, 0, 0);
            var pos = tile.transform.position;

            // (0, 0) is not next to the gap, and tapping the gap itself must not move anything
            // either.
            Click(tile);
            Click(BlockAt(jigsaw, 3, 2)); // the gap itself
            Host.Wait(0.6f);

            Assert.Equal(pos, tile.transform.position);
            Assert.False(jigsaw.IsSuccess);
            // None of these taps raised a guide step.
            Assert.Empty(guideSteps);
        }

        // ---------- J9 drag-rotate hands ----------

        Clock_026 Clock(out ClickScaleAnim view, out ClockHand hour, out ClockHand minute)
        {
            var stage = Stage<Stage026>();
            view = Make<ClickScaleAnim>(level, "ClockView");
            var clock = Make<Clock_026>(Get<RectTransform>(view, "viewRect"), "Clock");
            Replace(clock, "stage", stage);
            Replace(clock, "clickedScaleAnim", view);
            hour = Get<ClockHand>(clock, "hourHand");
            minute = Get<ClockHand>(clock, "minuteHand");
            // The hour targets 90 and the minute 180. With Unity's z angle growing anticlockwise,
            // the tests reach 90 by dragging left and 180 by dragging down.
            foreach (var (hand, id) in new[] { (hour, 90), (minute, 180) })
            {
                Replace(hand, "rectTransform", hand.transform);
                Replace(hand, "clock", clock);
                Set(hand, "myId", id);
            }
            return clock;
        }

        [Fact]
        public void ClockWinsWhenBothHandsAreDraggedToTheirHours()
        {
            Clock(out var view, out var hour, out var minute);
            Play();
            // The clock view is opened with its click button before any drag.
            Click(Get<Button>(view, "clickBtn"));
            Host.Wait(0.5f);

            // Left of the pivot sets the hour to 90 and straight below sets the minute to 180. The
            // minute is dragged with the mouse so both inputs are covered.
            DragTo(hour, -100, 0);
            DragTo(minute, 0, -100, mouse: true);
            Host.Wait(0.5f);

            Assert.Equal(90f, hour.transform.eulerAngles.z, 1);
            Assert.Equal(1, Wins);
            // The view rect is expected to hide after the win.
            Assert.False(Get<RectTransform>(view, "viewRect").gameObject.activeSelf);
        }

        [Fact]
        public void ClockDoesNotTakeAHandMirroredAcrossTwelve()
        {
            Clock(out var view, out var hour, out var minute);
            Play();
            Click(Get<Button>(view, "clickBtn"));
            Host.Wait(0.5f);

            DragTo(hour, 100, 0);    // 3 o'clock, not 9
            DragTo(minute, 0, -100);
            Host.Wait(0.5f);
            Assert.Equal(0, Wins);

            // Dragging the hour to the left now wins, and the minute set earlier still counts.
            DragTo(hour, -100, 0);
            Host.Wait(0.5f);
            Assert.Equal(1, Wins);
        }

        [Fact]
        public void DraggedKeysKeepTheirOffsetAndWinWhenBothPointRight()
        {
            Stage<StageBase>();
            var parent = Make<KeyParent_056>(level, "Keys");
            // Each key needs an Image next to its Key_056, so the keys are made from a list of
            // component types rather than with Make<T>.
            var keys = Enumerable.Range(0, 2).Select(i => Make("Key" + i, parent.transform, typeof(Image), typeof(Key_056)).GetComponent<Key_056>()).ToArray();
            for (int i = 0; i < 2; i++)
            {
                Replace(keys[i], "rectTransform", keys[i].transform);
                Replace(keys[i], "keyParent", parent);
                // Key 0 targets 90 and key 1 targets 270.
                Set(keys[i], "myId", 90 + 180 * i);
            }
            Set(parent, "keys", keys);
            Play();

            DragTo(keys[0], -100, 0);
            DragTo(keys[0], -100, 0); // turns on from where it was: 180
            // Right of the pivot gives key 1 its 270, yet key 0 at 180 still holds the win back.
            DragTo(keys[1], 100, 0);
            Host.Wait(0.5f);
            Assert.Equal(180f, keys[0].transform.eulerAngles.z, 1);
            Assert.Equal(0, Wins);

            // Dragged right from 180, key 0 ends at 90, its target, so both keys now point right.
            DragTo(keys[0], 100, 0, mouse: true);
            Host.Wait(0.5f);
            Assert.Equal(90f, keys[0].transform.eulerAngles.z, 1);
            Assert.Equal(1, Wins);
        }

        [Fact]
        public void BirdClockOpensTheDoorWhenItsHandsAreSetEitherSideOfTwelve()
        {
            var clock = Make<Clock_045>(level, "Clock045");
            var bird = Get<ShowBird_045>(clock, "showBird");
            Get<Image>(bird, "openDoor").gameObject.SetActive(false);
            Get<CanvasGroup>(bird, "bird").alpha = 0;
            var hands = new[] { Get<ClockHand_045>(clock, "hourHand"), Get<ClockHand_045>(clock, "minuteHand") };
            foreach (var hand in hands)
            {
                Replace(hand, "rectTransform", hand.transform);
                Replace(hand, "clock", clock);
                // Both hands target 90.
                Set(hand, "myId", 90);
            }
            Play();

            // The hour goes left and the minute straight up. The closed door image is expected to
            // show, but it does not open yet.
            DragTo(hands[0], -100, 0);
            DragTo(hands[1], 0, 100, mouse: true);
            Host.Wait(0.6f);
            Assert.True(Get<Image>(bird, "door").gameObject.activeSelf);

            DragTo(hands[1], 100, 0); // 270 folds to 90
            Host.Wait(0.6f);
            Assert.False(Get<Image>(bird, "door").gameObject.activeSelf);
            // The open door replaces the closed one, and the bird fades fully in.
            Assert.True(Get<Image>(bird, "openDoor").gameObject.activeSelf);
            Assert.Equal(1f, Get<CanvasGroup>(bird, "bird").alpha, 2);
        }
    }
}
