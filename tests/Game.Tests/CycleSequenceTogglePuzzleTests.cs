/*
 * Builds puzzle panels in code and drives them as a player would: sprites cycled to an answer,
 * presses in a set order, and sets of toggles. Level makes a canvas holding an inactive holder
 * with a stage under it. The test then adds panels, puts MiniGame ones into the stage through
 * Panel, and fills their fields by name with Set, all before Play activates the holder.
 * Host.Click, Host.Step and Host.Wait then push clicks and time through the game, and the asserts
 * read sprites, active flags, positions and the Wins count. Within one test Wins accumulates, so
 * each assert on it counts every panel solved so far in that level.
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
    /// <summary>J4 sprite cycles, J5 sequences, J6 toggle sets: panels built as their prefabs hold them.</summary>
    public class CycleSequenceTogglePuzzleTests : EngineTest
    {
        /// <summary>
        /// xUnit makes a new instance for each fact, so LevelSetUp runs before every test.
        /// </summary>
        public CycleSequenceTogglePuzzleTests() => LevelSetUp();

        /// <summary>The level prefab under the "GameController" canvas, not yet woken: its stage (fields filled,
        /// no door) is the returned root; Play() wakes it with what the test put under it.</summary>
        static Transform Level<T>(out T stage) where T : StageBase
        {
            var canvas = Make("GameController", null, typeof(Canvas));
            var rt = (RectTransform)canvas.transform;
            rt.sizeDelta = new Vector2(720, 1280);
            rt.position = new Vector3(360, 640);
            var holder = new GameObject("Levels");
            holder.transform.SetParent(canvas.transform, false);
            // The holder is shut before the stage is made, so under Unity's rules the stage wakes
            // only at Play, after the test has set its fields.
            holder.SetActive(false);
            stage = Make<T>(holder.transform, "Level");
            Empty(stage, "door");   // the door is the items-and-doors job's
            return stage.transform;
        }

        /// <summary>
        /// For tests that need no particular stage type: the stage is discarded, and Panel finds it
        /// again with GetComponent&lt;StageBase&gt;.
        /// </summary>
        static Transform Level() => Level<StageBase>(out _);

        /// <summary>
        /// Activates the level's parent, the holder, so it must be given the transform that Level
        /// returned.
        /// </summary>
        static void Play(Transform level) => level.parent.gameObject.SetActive(true);

        static T Panel<T>(Transform level) where T : MiniGame
        {
            var mini = Make<T>(level);
            // Unlike Add, this also appends the panel to the stage's private _miniGames list, so
            // the stage holds it before Play.
            Get<List<MiniGame>>(level.GetComponent<StageBase>(), "_miniGames").Add(mini);
            return mini;
        }

        static T Add<T>(Transform parent, string name) where T : Component => Make(name, parent, typeof(T)).GetComponent<T>();
        static T[] Many<T>(Transform parent, int n, string name) where T : Component => Enumerable.Range(0, n).Select(i => Add<T>(parent, name + i)).ToArray();
        /// <summary>
        /// Image and Button share one object, so GetComponent&lt;Image&gt;() on a button gives the
        /// picture that the puzzles change.
        /// </summary>
        static Button Btn(Transform parent, string name) => Make(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
        static Button[] Btns(Transform parent, int n, string name = "btn") => Enumerable.Range(0, n).Select(i => Btn(parent, name + i)).ToArray();
        static Image Img(Transform parent, string name) => Add<Image>(parent, name);
        static Image[] Imgs(Transform parent, int n, string name = "img") => Enumerable.Range(0, n).Select(i => Img(parent, name + i)).ToArray();
        /// <summary>
        /// Distinct Sprite objects named s0, s1 and so on, so that Assert.Same tells them apart by
        /// reference.
        /// </summary>
        static Sprite[] Sprites(int n) => Enumerable.Range(0, n).Select(i => new Sprite { name = "s" + i }).ToArray();

        /// <summary>
        /// Each repeat is a separate Host.Click on the component's object; a times value of 0
        /// clicks nothing.
        /// </summary>
        static void Click(Component c, int times = 1) { for (int i = 0; i < times; i++) Host.Click(c.gameObject); }
        /// <summary>
        /// Indices pick buttons in the order given: Press(keys, 0, 3, 1, 2) clicks keys[0],
        /// keys[3], keys[1] and keys[2].
        /// </summary>
        static void Press(Button[] buttons, params int[] order) { foreach (var i in order) Click(buttons[i]); }

        // ---------------- J4 sprite cycles ----------------

        [Fact]
        public void SpritePasswordInput099_CyclingEachSlotToItsAnswerShowsTheItemAndHidesTheEntry()
        {
            var level = Level();
            var input = Add<SpritePasswordInput_099>(level, "Password");
            var buttons = Btns(input.transform, 3);
            var images = buttons.Select(b => b.GetComponent<Image>()).ToArray();
            Set(input, "spriteButtons", buttons);
            Set(input, "spriteImages", images);
            var sprites = Sprites(3);
            Set(input, "sprites", sprites);
            Set(input, "answers", new[] { 2, 0, 1 });
            // Every slot starts on index 0, and with maxIndex 3 a slot shows indices 0, 1 and 2
            // before wrapping.
            Set(input, "currentAnswers", new[] { 0, 0, 0 });
            Set(input, "maxIndex", 3);
            var showItem = Get<Image>(input, "showItem");
            // Fully transparent at first, so the alpha of 1 asserted after the win shows that the
            // item was faded in.
            showItem.color = new Color(1, 1, 1, 0);
            var enter = Get<CanvasGroup>(input, "enterButton");
            Play(level);
            Host.Step();

            // Slot 0 goes from 0 to 1 to 2, its answer; slot 1 already holds 0; slot 2 goes from 0
            // to 1. With all three matching {2, 0, 1}, the half-second wait lets the item fade in
            // and the entry close.
            Click(buttons[0], 2);
            Click(buttons[2]);
            Host.Wait(0.5f);

            Assert.Same(sprites[2], images[0].sprite);
            Assert.Same(sprites[1], images[2].sprite);
            Assert.Equal(1f, showItem.color.a, 3);
            Assert.False(enter.gameObject.activeSelf);
        }

        [Fact]
        public void SpritePasswordInput099_AWrongSlotShowsNothingAndASlotWrapsAfterMaxIndex()
        {
            var level = Level();
            var input = Add<SpritePasswordInput_099>(level, "Password");
            var buttons = Btns(input.transform, 2);
            Set(input, "spriteButtons", buttons);
            Set(input, "spriteImages", buttons.Select(b => b.GetComponent<Image>()).ToArray());
            Set(input, "sprites", Sprites(3));
            // Both slots must reach 1; slot 0 is first pushed past it to 2, so the second pass has
            // to wrap.
            Set(input, "answers", new[] { 1, 1 });
            Set(input, "currentAnswers", new[] { 0, 0 });
            Set(input, "maxIndex", 3);
            var enter = Get<CanvasGroup>(input, "enterButton");
            Play(level);

            Click(buttons[0], 2);   // 2
            Click(buttons[1]);      // 1
            Host.Wait(0.5f);
            // Slot 0 on 2 against an answer of 1 keeps the entry open, even though slot 1 is
            // right.
            Assert.True(enter.gameObject.activeSelf);

            Click(buttons[0], 2);   // 2 -> 0 -> 1
            Host.Wait(0.5f);
            Assert.False(enter.gameObject.activeSelf);
        }
            [Fact]
        public void SpriteCycles_PicturePanelsStepPanelsClickPicturesTogglesAndWoodLinesEachReachTheirResult()
        {
            var level = Level();
            // MiniGame53_4: each button cycles its picture through choosePic; all equal to answers wins.
            var m53 = Panel<MiniGame53_4>(level);
            var p53 = Btns(m53.transform, 3).ToList();
            var s53 = Sprites(3);
            Set(m53, "passwords", p53);
            Set(m53, "pics", p53.Select(b => b.GetComponent<Image>()).ToList());
            Set(m53, "choosePic", s53.ToList());
            Set(m53, "answers", new List<Sprite> { s53[2], s53[0], s53[1] });
            // MiniGame41_2: three paintings, each confirmed with its three pictures.
            var m41 = Panel<MiniGame41_2>(level);
            var b41 = new[] { Get<Button>(m41, "btn_0"), Get<Button>(m41, "btn_1"), Get<Button>(m41, "btn_2") };
            Sprite[] a = Sprites(2), b = Sprites(2), c = Sprites(2);
            Set(m41, "btn0Sprites", a.ToList()); Set(m41, "btn1Sprites", b.ToList()); Set(m41, "btn2Sprites", c.ToList());
            var tips = Sprites(3);
            // Each painting uses one tip sprite for both tips1 and tips2 and lists its three
            // answers in button order: painting 0 wants a0, b0, c0; painting 1 wants a1, b0, c1;
            // painting 2 wants a0, b1, c1.
            MiniGame41_2.Painting Paint(int t, params Sprite[] ans) => new MiniGame41_2.Painting { tips1 = tips[t], tips2 = tips[t], answers = ans.ToList() };
            Set(m41, "paintings", new List<MiniGame41_2.Painting> { Paint(0, a[0], b[0], c[0]), Paint(1, a[1], b[0], c[1]), Paint(2, a[0], b[1], c[1]) });
            // MiniGamePassword2: click pictures (ClickChangePic) until each shows its answer.
            var mp2 = Panel<MiniGamePassword2>(level);
            var picSprites = Sprites(2);
            var pics = Enumerable.Range(0, 2).Select(i => Make("pic" + i, mp2.transform, typeof(Image), typeof(ClickChangePic)).GetComponent<ClickChangePic>()).ToList();
            foreach (var pic in pics)
            {
                Set(pic, "image", pic.GetComponent<Image>());
                Set(pic, "sprites", picSprites.ToList());
                // Both pictures share the two sprites and the same answer, the second sprite.
                Set(pic, "answer", picSprites[1]);
            }
            var shown = Imgs(level, 2, "shown").ToList();
            Set(mp2, "items", pics); Set(mp2, "openImages", shown); Set(mp2, "win", true);
            // MiniGame68_2: toggle items, each showing its answer sprite.
            var m68 = Panel<MiniGame68_2>(level);
            var toggles = Many<MiniGame68_2Item>(m68.transform, 2, "toggle").ToList();
            var openHide = Sprites(2);
            for (int i = 0; i < 2; i++)
            {
                Set(toggles[i], "_miniGame", m68);
                Set(toggles[i], "openSprite", openHide[0]); Set(toggles[i], "hideSprite", openHide[1]);
                // Toggle 0 wants the hide sprite and toggle 1 the open sprite.
                Set(toggles[i], "answer", openHide[1 - i]);
            }
            Set(m68, "items", toggles);
            // MiniGame100_2: three wood lines clicked round four positions.
            var m100 = Panel<MiniGame100_2>(level);
            var lines = new[] { "line1", "line2", "line3" }.Select(n => Get<Level100_WoodLine>(m100, n)).ToArray();
            // The line answers are 1, 2 and 0 for line1, line2 and line3.
            for (int i = 0; i < 3; i++) { Set(lines[i], "answer", i == 2 ? 0 : i + 1); Set(lines[i], "mini", m100); }
            var monster = Get<GameObject>(m100, "monster");
            // Hidden first, so a later activeSelf of true shows that the solved lines turned it
            // on.
            monster.SetActive(false);
            // Password_Box: the top row's icons cycled to equal the bottom row's open the box.
            var pbox = Add<Password_Box>(level, "Box");
            Button[] row1 = Btns(pbox.transform, 2, "top"), row2 = Btns(pbox.transform, 2, "bottom");
            Set(pbox, "boxButtons_1", row1); Set(pbox, "boxButtons_2", row2);
            Set(pbox, "icons_1", row1.Select(x => x.GetComponent<Image>()).ToArray()); Set(pbox, "icons_2", row2.Select(x => x.GetComponent<Image>()).ToArray());
            // The top row starts at {2, 0} and the bottom at {1, 2}; with three icon sprites, two
            // clicks on each top button take the top row to {1, 2}.
            Set(pbox, "iconSprites", Sprites(3)); Set(pbox, "currentAnswer_1", new[] { 2, 0 }); Set(pbox, "currentAnswer_2", new[] { 1, 2 });
            var boxOpen = new Sprite();
            Set(pbox, "boxOpen", boxOpen);
            var collection = Get<GameObject>(pbox, "collection");
            collection.SetActive(false);
            Play(level);
            // One frame runs with all six panels awake before any of them is played.
            Host.Step();

            // Three, one and two clicks are expected to land on s2, s0 and s1, which counts the
            // first click as showing choosePic[0]; this is the level's first win.
            Click(p53[0], 3); Click(p53[1]); Click(p53[2], 2);
            Assert.Equal(1, Wins);

            var confirm = Get<Button>(m41, "confirm");
            // One click on each button is expected to give a0, b0 and c0, painting 0's answers, so
            // confirm moves the tips on to tips[1].
            Click(b41[0]); Click(b41[1]); Click(b41[2]); Click(confirm);
            Assert.Same(tips[1], Get<Image>(m41, "tips_1").sprite);
            Click(confirm);                                   // wrong pictures: stays on painting 1
            Assert.Same(tips[1], Get<Image>(m41, "tips_1").sprite);
            // Second clicks on buttons 0 and 2 give a1, b0, c1 for painting 1. Button 0 then wraps
            // to a0 and button 1 goes to b1, matching painting 2, the last one, which wins the
            // panel.
            Click(b41[0]); Click(b41[2]); Click(confirm);
            Click(b41[0]); Click(b41[1]); Click(confirm);
            Assert.Equal(2, Wins);

            // Two clicks on each picture are expected to reach the answer sprite, counting the
            // first click as showing the first sprite, as with the panels above.
            Click(pics[0], 2); Click(pics[1], 2);
            Assert.Equal(3, Wins);
            // After the win, the preview image for the second picture is expected to hold that
            // picture's answer sprite.
            Assert.Same(picSprites[1], shown[1].sprite);

            var open68 = Get<Button>(m68, "openBtn").gameObject;
            Click(Get<Button>(toggles[0], "selfBtn"));
            Click(Get<Button>(toggles[1], "selfBtn"), 2);
            // One frame gives the opener's Destroy time to take effect; the == null test uses
            // UnityEngine.Object's equality, which counts a destroyed object as null.
            Host.Step();
            Assert.True(open68 == null);

            // Line1 steps once and line2 twice to reach their answers; line3 makes a full round of
            // four positions and ends back on 0, its answer.
            Click(lines[0]); Click(lines[1], 2); Click(lines[2], 4);
            // The monster shows at once, while the lines need the half-second wait to finish
            // sliding before their positions are read.
            Assert.True(monster.activeSelf);
            Host.Wait(0.5f);
            Assert.Equal(-55f, Get<RectTransform>(lines[0], "rect").localPosition.x, 2);
            Assert.Equal(-165f, Get<RectTransform>(lines[2], "rect").localPosition.x, 2);

            Click(row1[0], 2); Click(row1[1], 2);      // 2 wraps to 0 then 1; 0 -> 1 -> 2
            Assert.Same(boxOpen, Get<Image>(pbox, "box").sprite);
            Assert.True(collection.activeSelf);
        }

        [Fact]
        public void MiniGamePassword2_WithoutPreviewImagesStillClosesOnTheWin()
        {
            var level = Level();
            var mp2 = Panel<MiniGamePassword2>(level);
            var sprites = Sprites(2);
            var pic = Make("pic", mp2.transform, typeof(Image), typeof(ClickChangePic)).GetComponent<ClickChangePic>();
            Set(pic, "image", pic.GetComponent<Image>()); Set(pic, "sprites", sprites.ToList()); Set(pic, "answer", sprites[1]);
            Set(mp2, "items", new List<ClickChangePic> { pic });
            // In this test, game_Rect's scale is the panel's open state: one while open and zero
            // once closed.
            var rect = Get<RectTransform>(mp2, "game_Rect");
            Play(level);
            Host.Step();

            // Opening scales the panel over time, hence the 0.6 second wait before localScale is
            // read.
            Click(Get<Button>(mp2, "openBtn"));
            Host.Wait(0.6f);
            Assert.Equal(Vector3.one, rect.localScale);
            // Two clicks reach sprites[1], the answer, and with this single picture solved the
            // panel shrinks to zero scale.
            Click(pic, 2);
            Host.Wait(0.6f);
            Assert.Equal(Vector3.zero, rect.localScale);
        }

        // ---------------- J5 sequences ----------------

        static (MiniGame46_2 mini, Button[] keys, GameObject open) Lock46(Transform level)
        {
            var mini = Panel<MiniGame46_2>(level);
            var keys = Btns(mini.transform, 4);
            Set(mini, "buttons", keys.ToList());
            // Each key's index is its digit, so keys[3], keys[1] and keys[2] spell the answer
            // "312".
            Set(mini, "answer", "312");
            var open = Get<GameObject>(mini, "OpenObj");
            open.SetActive(false);
            return (mini, keys, open);
        }

        [Fact]
        public void MiniGame46_2_TheLastPressesSpellingTheAnswerOpenTheObjectAndDropTheOpener()
        {
            var level = Level();
            var (mini, keys, open) = Lock46(level);
            Play(level);
            // The panel is opened first, and the wait lets it finish before the keys are pressed.
            Click(Get<Button>(mini, "openBtn"));
            Host.Wait(0.5f);

            // The digits pressed are 0, 3, 1, 2. Only the last three match, which shows that a
            // leading wrong digit does not spoil the code.
            Press(keys, 0, 3, 1, 2);
            // A frame passes so that the opener's destruction is complete before the == null
            // check.
            Host.Step();

            Assert.True(open.activeSelf);
            Assert.True(Get<Button>(mini, "openBtn") == null);
        }

        [Fact]
        public void MiniGame46_2_TheDigitsInAnotherOrderDoNotOpen()
        {
            var level = Level();
            var (_, keys, open) = Lock46(level);
            Play(level);

            // The digits 2, 1, 3, 2, 1 contain 1, 2 and 3 but never 3, 1, 2 in a row.
            Press(keys, 2, 1, 3, 2, 1);
            Assert.False(open.activeSelf);
        }

        // ---------------- J6 toggle sets ----------------

        static (NineCellPasswordInput input, Button[] cells, Sprite[] states, CanvasGroup enter) NineCells(Transform level)
        {
            var input = Add<NineCellPasswordInput>(level, "NineCell");
            var cells = Btns(input.transform, 9, "cell");
            var states = Sprites(2);
            Set(input, "cells", cells);
            Set(input, "stateSprites", states);
            // The answer is the set of cells 0, 4 and 8. The asserts read states[0] as a shut cell
            // and states[1] as an open one.
            Set(input, "answer", new[] { 0, 4, 8 });
            return (input, cells, states, Get<CanvasGroup>(input, "enterGroup"));
        }

        [Fact]
        public void NineCellPasswordInput_OpeningExactlyTheAnswerCellsFadesTheEntryAway()
        {
            var level = Level();
            var (_, cells, states, enter) = NineCells(level);
            Play(level);

            Press(cells, 0, 4, 8);
            Host.Wait(0.5f);

            Assert.Same(states[1], cells[4].GetComponent<Image>().sprite);
            Assert.False(enter.gameObject.activeSelf);
        }

        [Fact]
        public void NineCellPasswordInput_AnExtraOpenCellBlocksUntilItIsToggledShut()
        {
            var level = Level();
            var (_, cells, states, enter) = NineCells(level);
            Play(level);

            // Cell 1 is open as well as the answer's three cells, so the entry stays.
            Press(cells, 0, 1, 4, 8);
            Host.Wait(0.5f);
            Assert.True(enter.gameObject.activeSelf);

            // A second press on cell 1 shuts it again, leaving exactly cells 0, 4 and 8 open.
            Press(cells, 1);
            Host.Wait(0.5f);
            Assert.Same(states[0], cells[1].GetComponent<Image>().sprite);
            Assert.False(enter.gameObject.activeSelf);
        }

        [Fact]
        public void Sequences_CyclicRunsPrefixLocksDevicesForksReplaysColourOrderAndStageGames()
        {
            var level = Level();
            // MiniGame88_1: a run through the answer from any digit, wrapping round; a wrong step turns the lights red.
            var m88 = Panel<MiniGame88_1>(level);
            var b88 = Btns(m88.transform, 8);
            var l88 = Imgs(m88.transform, 8, "light").ToList();
            var redGreen = Sprites(2);
            Set(m88, "buttons", b88.ToList()); Set(m88, "lights", l88);
            Set(m88, "light_red", redGreen[0]); Set(m88, "light_green", redGreen[1]);
            // MiniGame107_Table: "2431" in order; a wrong press starts over.
            var table = Add<MiniGame107_Table>(level, "Table");
            var tb = new[] { "button1", "button2", "button3", "button4" }.Select(n => Get<Button>(table, n)).ToArray();
            var bookcase = Get<RectTransform>(table, "bookcaseRect");
            // Level90_Device: the sequence fills the water pipe, which frees the bottle element.
            var device = Add<Level90_Device>(level, "Device");
            var eq = Btns(device.transform, 3);
            Set(device, "equipmentButtons", eq.ToList()); Set(device, "answer", "210");
            var pipe = Get<Level90_WaterPipe>(device, "_waterPipe");
            var bottle = Get<Element>(pipe, "_element");
            // Disabled first, so a later enabled flag of true shows that the filled pipe freed the
            // bottle.
            bottle.enabled = false;
            // Level87: two buckles free the fork board, then the instruments' notes must play the answer.
            var fork = Add<Level87_TuningFork>(level, "Fork");
            Set(fork, "answer", "201");
            var buckles = Many<Level87_buckle>(level, 2, "buckle");
            foreach (var bk in buckles) Set(bk, "_fork", fork);
            var notes = Many<Level87_MusicInstruments>(level, 3, "note");
            for (int i = 0; i < 3; i++) { Set(notes[i], "id", i); Set(notes[i], "_fork", fork); }
            // MiniGame80_1: the last four keys matching a tune replay the melody behind a mask.
            var m80 = Panel<MiniGame80_1>(level);
            var keys = Many<MiniGame80_1_Key>(m80.transform, 7, "key").ToList();
            Set(m80, "marimbaKeysList", keys);
            var mask = Get<Image>(m80, "mask");
            // Off at first, so reading true after the tune shows that the replay switched it on.
            mask.raycastTarget = false;
            // ColorPasswordInput: coloured buttons pressed in clickItemOrder show the collectable.
            var colour = Add<ColorPasswordInput>(level, "Colour");
            var items = Many<ColorPasswordItem>(colour.transform, 7, "colour");
            Set(colour, "colorPasswordItems", items);
            var collect = Get<GameObject>(colour, "collectItm");
            collect.SetActive(false);
            Play(level);
            Host.Step();

            Click(Get<Button>(m88, "openBtn"));
            // Pressing 0 then 1 is a wrong step: in the winning run below, 0 is followed by 2.
            Press(b88, 0, 1);
            Assert.Same(redGreen[0], l88[0].sprite);
            // Eight presses, a full run of the answer starting at 4, win the panel, the level's
            // first win.
            Press(b88, 4, 5, 7, 6, 0, 2, 1, 3);
            Assert.Equal(1, Wins);

            // Buttons 1, 3, 0 are digits 2, 4, 1, wrong at the third press, so the table starts
            // over; then 1, 3, 2, 0 give 2, 4, 3, 1 in order.
            Press(tb, 1, 3, 0, 1, 3, 2, 0);
            Host.Wait(0.5f);
            // After the half-second wait, the solved table is expected to have slid the bookcase
            // to this x.
            Assert.Equal(-503f, bookcase.anchoredPosition.x, 2);

            // Buttons 2, 1, 0 match the answer "210" by index.
            Press(eq, 2, 1, 0);
            Host.Wait(1.2f);
            Assert.True(bottle.enabled);
            Assert.False(Get<Image>(pipe, "bottle_Empty").gameObject.activeSelf);

            void Note(int i) => Click(Get<Button>(notes[i], "selfBtn"));
            Note(2); Note(0); Note(1);                           // board still shut: not heard
            Assert.Equal(1, Wins);
            // Both buckles are clicked, and the 0.4 second wait lets the board hide before any
            // notes are played.
            Click(buckles[0]); Click(buckles[1]);
            Host.Wait(0.4f);
            Assert.False(Get<Image>(fork, "board").gameObject.activeSelf);
            // The first note 1 is extra; the last three, 2, 0, 1, spell the answer "201" and give
            // the second win.
            Note(1); Note(2); Note(0); Note(1);
            Assert.Equal(2, Wins);

            Click(Get<Button>(keys[6], "triggerBtn"));
            // Key 6 is pressed first as a stray; the four presses after it, 0, 6, 4, 2, are
            // expected to match the tune.
            foreach (var k in new[] { 0, 6, 4, 2 }) Click(Get<Button>(keys[k], "triggerBtn"));
            // The mask catches raycasts while the melody replays, and after seven seconds it lets
            // them through again.
            Assert.True(mask.raycastTarget);
            Host.Wait(7f);
            Assert.False(mask.raycastTarget);

            // The panel is opened and given 0.6 seconds before the items are pressed in the order
            // 0, 1, 3, 2, 5, 4, 6.
            Click(Get<Button>(colour, "triggerBtn"));
            Host.Wait(0.6f);
            foreach (var i in new[] { 0, 1, 3, 2, 5, 4, 6 }) Click(Get<Button>(items[i], "triggerBtn"));
            // The reward appears after a delay, hence the 1.2 second wait.
            Host.Wait(1.2f);
            Assert.True(collect.activeSelf);
        }

        [Fact]
        public void ColorPasswordInput_ReopenedBlocksTheSceneAndACloseDuringTheWinStillShowsTheReward()
        {
            var level = Level();
            var colour = Add<ColorPasswordInput>(level, "Colour");
            var items = Many<ColorPasswordItem>(colour.transform, 7, "colour");
            Set(colour, "colorPasswordItems", items);
            var collect = Get<GameObject>(colour, "collectItm");
            collect.SetActive(false);
            var (open, close, panel) = (Get<Button>(colour, "triggerBtn"), Get<Button>(colour, "closeBtn"), Get<Image>(colour, "panel"));
            Play(level);
            Host.Step();

            // Open, close and open again, each given 0.6 seconds to finish before the next click.
            foreach (var b in new[] { open, close, open }) { Click(b); Host.Wait(0.6f); }
            Assert.True(panel.gameObject.activeSelf && panel.raycastTarget);   // reopened, the backdrop blocks the scene again
            foreach (var i in new[] { 0, 1, 3, 2, 5, 4, 6 }) Click(Get<Button>(items[i], "triggerBtn"));
            Host.Wait(0.4f);   // the panel is closing
            // Close arrives while the winning panel is still closing, and the reward must show
            // anyway.
            Click(close);
            Host.Wait(1f);
            Assert.True(collect.activeSelf);
        }

        [Fact]
        public void Stage012_BlackAndWhiteCountsThrowTheImagesAndTheDirectionOrderOpensTheTaiChiDoor()
        {
            var level = Level(out Stage012 stage);
            var images = Imgs(level, 3, "show");
            foreach (var im in images) im.gameObject.SetActive(false);
            Set(stage, "showImages", images);
            var dirs = Btns(level, 8, "dir");
            Set(stage, "game4_btn", dirs.ToList());
            Set(stage, "game4_btn_lightList", dirs.Select(d => d.GetComponent<Image>()).ToList());
            var open4 = Get<Button>(stage, "game4_OpenBtn");
            Play(level);

            Click(open4);
            Press(dirs, 0, 6, 3);                                // a wrong direction starts over
            // The full order 0, 6, 7, 2, 5, 1, 3, 4 is pressed from a fresh start; in the run
            // above, 3 came where 7 belongs.
            Press(dirs, 0, 6, 7, 2, 5, 1, 3, 4);
            Host.Wait(0.5f);
            // The solved game4 opener is expected to have moved to y 220 and to be disabled.
            Assert.Equal(220f, open4.transform.localPosition.y, 2);
            Assert.False(open4.enabled);

            var open3 = Get<Button>(stage, "game3_OpenBtn");
            Click(open3);
            // Five white clicks and six black clicks are the counts expected to show all three
            // images and hide the game3 opener.
            Click(Get<Button>(stage, "white_btn"), 5);
            Click(Get<Button>(stage, "black_btn"), 6);
            Host.Wait(0.5f);
            Assert.All(images, im => Assert.True(im.gameObject.activeSelf));
            Assert.False(open3.gameObject.activeSelf);
        }

        [Fact]
        public void Stage021_PickingExactlyTheAnswerButtonsSolvesGame2AndTheDialPasswordWins()
        {
            var level = Level(out Stage021 stage);
            var picks = Btns(level, 25, "pick");
            Set(stage, "game2_btns", picks.ToList());
            var dials = new[] { "x", "y", "z" }.Select(a => (btn: Get<Button>(stage, "button_" + a), text: Get<Text>(stage, "text_" + a))).ToArray();
            // Each dial's text starts at "0" before the clicks that set it.
            foreach (var d in dials) d.text.text = "0";
            var open2 = Get<Button>(stage, "game2_OpenBtn");
            Play(level);

            Click(open2);
            // The six picks include 3, so the set is not yet exact and the opener stays.
            Press(picks, 1, 9, 13, 3, 16, 22);
            Assert.True(open2.gameObject.activeSelf);
            // A second pick of 3 takes it back out, leaving 1, 9, 13, 16 and 22, exactly the
            // answer.
            Press(picks, 3);
            Assert.False(open2.gameObject.activeSelf);

            // Four, nine and five clicks on the x, y and z dials are the password expected to win
            // the stage.
            Click(dials[0].btn, 4); Click(dials[1].btn, 9); Click(dials[2].btn, 5);
            Assert.Equal(1, Wins);
        }

        [Fact]
        public void RingParent_EachResetClearsTheStackItFadedAway()
        {
            var level = Level();
            var rings = Add<AllRingParent>(level, "Rings");
            var stack = Add<RingParent>(rings.transform, "stack");
            // The stack is given id 5, while nine rings are stacked below, so it is built past its
            // id before the tenth tap.
            Set(stack, "allRingParent", rings); Set(stack, "id", 5);
            Set(rings, "ringParents", new[] { stack });
            Play(level);
            Host.Step();

            // A second round checks that clearing works again after the first reset, not just
            // once.
            for (int round = 0; round < 2; round++)
            {
                Click(Get<Button>(stack, "addButton"), 10);   // nine rings, then the tenth tap clears them
                Host.Wait(1f);
                Assert.Empty(Get<List<Image>>(stack, "rings"));
            }
        }

        [Fact]
        public void ToggleSets_DoorPanelKeysDrawersWithMaskColourBoxesAndRingStacksEachWin()
        {
            var level = Level();
            // PasswordDoor_105 with no door: exactly the answer buttons on wins the stage.
            var door = Add<PasswordDoor_105>(level, "Door105");
            var db = Btns(door.transform, 4);
            Set(door, "buttons", db); Set(door, "buttonBgs", db.Select(b => b.GetComponent<Image>()).ToArray());
            // The answer buttons are 1 and 3; with door set to null, only the stage win is left to
            // check.
            Set(door, "sprites", Sprites(2)); Set(door, "answers", new[] { 1, 3 }); Set(door, "door", null);
            // MiniGame84_2: nine keys pressed into the 010110001 pattern slide the safe door up.
            var m84 = Panel<MiniGame84_2>(level);
            var keys = Many<MiniGame84_2_Key>(m84.transform, 9, "key").ToList();
            Set(m84, "keyList", keys);
            var safe = Get<RectTransform>(m84, "safeBoxDoorRect");
            // DrawerParents + ElementAction_076: the answer drawers open and the mask taken.
            var drawers = Add<DrawerParents>(level, "Drawers");
            var dr = Btns(drawers.transform, 4, "drawer");
            Set(drawers, "drawers", dr); Set(drawers, "drawerOpens", Imgs(drawers.transform, 4, "open")); Set(drawers, "answers", new[] { 1, 2 });
            var maskAction = Get<ElementAction_076>(drawers, "elementAction");
            Set(maskAction, "drawerParents", drawers);
            // The hook's elementAction is replaced by the drawers' ElementAction_076, so an item
            // used on the hook acts on DrawerParents; the hook and the hand are both made with 76.
            var maskHook = Layout.Item<ActionElement>(level, "MaskHook", ElementType.Affected, 76, 200, 300, e => Replace(e, "elementAction", maskAction));
            var hand = Layout.Item<Element>(level, "Hand", ElementType.Affect, 76, -200, 300);
            var bar = level.GetComponent<StageBase>().BaseItemBar;
            var cell = Img(bar.transform, "cell");
            // One cell in the stage's item bar gives the hand a place to land when it is
            // collected.
            bar.cellPositions.Add(cell.transform); bar.cellImages.Add(cell);
            // ColorBoxParent: each box clicked round its sprites to its own id.
            var boxes = Add<ColorBoxParent>(level, "Boxes");
            var bx = Many<ColorBox>(boxes.transform, 2, "box");
            for (int i = 0; i < 2; i++) { Set(bx[i], "boxParent", boxes); Set(bx[i], "sprites", Sprites(3)); Set(bx[i], "myId", i == 0 ? 1 : 0); }
            Set(boxes, "colorBoxs", bx);
            // AllRingParent: each stack built to its ring count.
            var rings = Add<AllRingParent>(level, "Rings");
            var stacks = Many<RingParent>(rings.transform, 2, "stack");
            for (int i = 0; i < 2; i++) { Set(stacks[i], "allRingParent", rings); Set(stacks[i], "id", i + 1); }
            Set(rings, "ringParents", stacks);
            // DrawerOpen: the open and close buttons swap and show the drawer between them.
            var drawerOpen = Add<DrawerOpen>(level, "DrawerOpen");
            var (openD, closeD, drawer) = (Get<Button>(drawerOpen, "openButton"), Get<Button>(drawerOpen, "closeButton"), Get<Image>(drawerOpen, "drawer").gameObject);
            Play(level);
            Host.Step();
            Click(hand);   // collected into the bar
            // Two seconds for the hand's move into the bar before any puzzle is played.
            Host.Wait(2);

            // Button 0 is on besides 1 and 3, so there is no win yet; pressing 0 again turns it
            // off.
            Press(db, 0, 1, 3);
            Assert.Equal(0, Wins);
            Press(db, 0);
            Assert.Equal(1, Wins);

            // Keys 1, 3, 4 and 8 are the positions of the 1s in 010110001, counted from 0.
            foreach (var k in new[] { 1, 3, 4, 8 }) Click(Get<Button>(keys[k], "triggerBtn"));
            Host.Wait(1.6f);
            // After 1.6 seconds the safe door is expected at this height.
            Assert.Equal(552.5f, safe.localPosition.y, 2);

            // Drawers 1, 2 and 0 are opened, one more than the answer.
            Press(dr, 1, 2, 0);
            Click(hand); Click(maskHook);   // the item used on the mask's ActionElement
            Host.Step();
            // Still 1: with drawer 0 open, the drawers are not exact, even though the mask has
            // been used.
            Assert.Equal(1, Wins);
            // Shutting drawer 0 leaves exactly drawers 1 and 2 open, which, with the mask already
            // used, gives the second win.
            Press(dr, 0);
            Assert.Equal(2, Wins);

            Click(Get<Button>(bx[1], "myButton"), 4);      // 0, 1, 2, back to 0
            // Box 0 wants id 1 and two clicks reach it; box 1 wants 0 and comes round to it on its
            // fourth click.
            Click(Get<Button>(bx[0], "myButton"), 2);
            Host.Wait(0.5f);
            Assert.Equal(3, Wins);

            // One ring on the stack with id 1 and two on the stack with id 2 match their ids and
            // give the fourth win.
            Click(Get<Button>(stacks[0], "addButton"));
            Click(Get<Button>(stacks[1], "addButton"), 2);
            Host.Wait(1.1f);
            Assert.Equal(4, Wins);
            Click(openD);
            Assert.True(drawer.activeSelf && closeD.gameObject.activeSelf && !openD.gameObject.activeSelf);
            Click(closeD);
            Assert.True(!drawer.activeSelf && openD.gameObject.activeSelf);

            // Counts the objects named ring(Clone) directly under the second stack, which are the
            // two rings that its two clicks added.
            Assert.Equal(2, Get<List<Image>>(stacks[1], "rings").Count(r => r.transform.parent == stacks[1].transform && r.name == "ring(Clone)"));
        }
    }
}
