/*
 * Plays J14 item-combination puzzles on a stage laid out the way its prefab holds it. The
 * constructor builds a hidden view with a six-cell item bar and an inactive room. Each test fills
 * the room with pieces, items and effects, wired through Set and Get, and then calls Play. Play
 * wakes the whole room at once and steps the host. Host clicks, drags and waits then play the
 * puzzle out, and the tests check Wins, active flags, parents and positions. Collected items end
 * up under the bar, where Bar and InBar find them by name prefix.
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
    /// <summary>J14 item-combination levels on layouts built as their prefabs hold them.</summary>
    public class ItemCombinationLevelTests : EngineTest
    {
        /// <summary>
        /// Its BaseItemBar receives the six cells built below, and Bar and InBar search under it
        /// for collected items.
        /// </summary>
        readonly StageBase stage;
        /// <summary>
        /// Parent of every piece a test builds. It stays inactive until Play, so a test's
        /// components all wake together, after their fields are wired.
        /// </summary>
        readonly Transform room;

        /// <summary>The stage with a six-cell item bar and an inactive room woken by Play().</summary>
        public ItemCombinationLevelTests()
        {
            LevelSetUp();
            var view = Make("GameView", GameCanvas().transform);
            // The view is kept inactive while the stage and its bar cells are filled in, and is
            // only re-enabled once the room exists. The stage therefore wakes with its cell lists
            // already full.
            view.SetActive(false);
            stage = Make<StageBase>(view.transform, "Stage");
            Empty(stage, "door");
            // The order in cellPositions is the order of the cells. Once a test has used up
            // everything it collected, the next item is expected in cell 0.
            for (int i = 0; i < 6; i++)
            {
                var cell = Make("Cell" + i, stage.BaseItemBar.transform, typeof(Image)).GetComponent<Image>();
                // Each cell is 100 by 100, the same size as the pieces.
                cell.rectTransform.sizeDelta = new Vector2(100, 100);
                stage.BaseItemBar.cellPositions.Add(cell.transform);
                stage.BaseItemBar.cellImages.Add(cell);
            }
            room = Make("Room", stage.transform).transform;
            room.gameObject.SetActive(false);
            view.SetActive(true);
        }

        /// <summary>
        /// Makes a room child with Image, BoxCollider2D, T and any extra components. The rect and
        /// the collider are both set to 100 by 100 so that a click on the piece hits it. For an
        /// Element it sets the id and type, and makes it collectible only when the type is Affect.
        /// So Item gives a collectible piece, while a bare Piece call defaults to an uncollectible
        /// Affected target with id 0.
        /// </summary>
        T Piece<T>(string name, int id = 0, ElementType type = ElementType.Affected, params Type[] more) where T : Component
        {
            var go = Make(name, room, new[] { typeof(Image), typeof(BoxCollider2D), typeof(T) }.Concat(more).ToArray());
            ((RectTransform)go.transform).sizeDelta = go.GetComponent<BoxCollider2D>().size = new Vector2(100, 100);
            var c = go.GetComponent<T>();
            if (c is Element e)
            {
                Empty(e, "openObj");   // unset in the prefab
                e.id = id; e.elementType = type; e.isCollectible = type == ElementType.Affect;
            }
            return c;
        }

        Element Item(string name, int id = 0, params Type[] more) => Piece<Element>(name, id, ElementType.Affect, more);
        /// <summary>
        /// A hidden item handed to a component as its prefab. The spawned copies carry its name
        /// plus "(Clone)", which is why InBar("Sheet") or InBar("CodePre") finds them.
        /// </summary>
        Element Template(string name, int id = 0, params Type[] more) { var e = Item(name, id, more); Hide(e); return e; }
        T Fx<T>() where T : Component => Make<T>(room);
        /// <summary>
        /// The single step after activation lets the woken components run before the test's first
        /// click.
        /// </summary>
        void Play() { room.gameObject.SetActive(true); Host.Step(); }
        /// <summary>
        /// Each item gets a 1.7 s wait, the delay these tests allow for a clicked item to reach the
        /// bar.
        /// </summary>
        static void Collect(params Element[] items) { foreach (var i in items) { Host.Click(i.gameObject); Host.Wait(1.7f); } }
        /// <summary>
        /// Selects the item in the bar, clicks the target, then steps so that the use takes effect
        /// before the next check.
        /// </summary>
        static void Use(Element item, Component on) { Host.Click(item.gameObject); Host.Click(on.gameObject); Host.Step(); }
        /// <summary>
        /// Collects and uses one item at a time, in the order given.
        /// </summary>
        static void Give(Component on, params Element[] items) { foreach (var i in items) { Collect(i); Use(i, on); } }
        static void Press(Component button) => Host.Click(button.gameObject);
        static GameObject Hide(GameObject g) { g.SetActive(false); return g; }
        static GameObject Hide(Component c) => Hide(c.gameObject);
        /// <summary>
        /// Matches by prefix, so clone names ending in "(Clone)" still match. Only active elements
        /// are found, since GetComponentsInChildren skips inactive objects by default.
        /// </summary>
        IEnumerable<Element> Bar(string name) => stage.BaseItemBar.GetComponentsInChildren<Element>().Where(e => e.name.StartsWith(name));
        /// <summary>
        /// Returns null when no item in the bar has that prefix.
        /// </summary>
        Element InBar(string name) => Bar(name).FirstOrDefault();

        [Fact]
        public void Level75_PaperFromThePilePunchedInThePanelIsReadByTheMachineOnlyTheRightHolesWin()
        {
            // The Sheet template has id 1, matching the Loader. The Punched template made below
            // has id 2, matching the Reader, so each paper can only be used on its own machine.
            var pile = Make("Pile", room, typeof(Image), typeof(Level75PileOfPaper)).GetComponent<Level75PileOfPaper>();
            Set(pile, "pileOfPaperPre", Template("Sheet", 1));
            var loader = Piece<Element>("Loader", 1);
            var machine = Fx<Level75Machine>();
            Set(loader, "affect", machine);
            var mini = Get<MiniGame75_1>(machine, "_miniGame");
            // Starting the panel at scale zero lets the rounds read scale one as open and zero as
            // closed.
            var rect = Get<RectTransform>(mini, "game_Rect"); rect.localScale = Vector3.zero;
            // Five lines named gridsLine1 to gridsLine5, each with three holes. holes[l][i] is
            // hole i on line l, counting lines from 0.
            var holes = Enumerable.Range(1, 5).Select(l =>
            {
                var line = Get<Level75PaperLine>(mini, "gridsLine" + l);
                Set(line, "mini", mini);
                var grids = new[] { 0, 1, 2 }.Select(i => Make<Level75PaperToHole>(line.transform)).ToList();
                grids.ForEach(g => Set(g, "line", line));
                Set(line, "grids", grids);
                return grids;
            }).ToList();
            Set(mini, "paperPre", Template("Punched", 2, typeof(Level75Paper)));
            // Each digit of the answer is the hole index for one line. The winning round presses
            // 0, 1, 2, 0, 1, which gives the same sequence.
            var reader = Piece<Level75AfferentMachine>("Reader", 2); reader.answer = "01201";
            Set(reader, "sprites", new[] { new Sprite(), new Sprite(), new Sprite() }.ToList());
            Play();

            // One full pass: take a sheet, load it, punch one hole per line, wait for the panel to
            // close, then feed the punched paper to the reader and wait 6 s for its verdict.
            void Round(int[] at)
            {
                Press(pile); Host.Wait(1.7f);
                Use(InBar("Sheet"), loader);
                Host.Wait(0.6f);
                Assert.Equal(Vector3.one, rect.localScale);   // the sheet opened the punch panel
                // Each line gets its chosen hole and then hole 2. The round with {0,1,2,0,1} wins
                // while the answer is 01201, so the later press cannot replace the first choice;
                // otherwise every line would read 2.
                for (int l = 0; l < 5; l++) { Press(holes[l][at[l]]); Press(holes[l][2]); }   // a line takes one hole
                Host.Wait(1.7f);
                Assert.Equal(Vector3.zero, rect.localScale);
                Use(InBar("Punched"), reader);
                Host.Wait(6f);
            }
            // Four lines match, but the fifth gets hole 1 instead of the answer's 1. That is wrong
            // only because the third line has 0 where the answer has 2, so there is no win.
            Round(new[] { 0, 0, 0, 0, 1 });   // wrong holes
            Assert.Equal(0, Wins);
            Round(new[] { 0, 1, 2, 0, 1 });
            Assert.Equal(1, Wins);

            for (int i = 0; i < 3; i++) { Press(pile); Host.Wait(1.7f); }   // four sheets in all, then none
            // Trace: two sheets were used in the rounds, and two of the three later presses add
            // one each, so the pile gives four. The last press adds nothing.
            Assert.Equal(2, Bar("Sheet").Count());
        }

        [Fact]
        public void Level48_WateredFlowersBearFruitCompoundedIntoASeedThatGrowsFlowerC()
        {
            // One hidden fruit template for each EType, parsed from the key. All of them have id
            // 4, the id of the Compound they are given to.
            var fruits = new[] { "A", "B", "C", "AC", "BC", "ABC" }.ToDictionary(n => n, n =>
            {
                var f = Template("Fruit" + n, 4, typeof(Level48_fruit)).GetComponent<Level48_fruit>();
                f._type = Enum.Parse<Level48_flowerpot.EType>(n);
                return f;
            });
            // The seed has id 5, matching the Pot.
            var seed = Template("SeedC", 5, typeof(Level48_Seed));
            seed.GetComponent<Level48_Seed>()._type = Level48_flowerpot.EType.C;
            var pot = Piece<Level48_flowerpot>("Pot", 5);
            Set(pot, "seedC", seed.gameObject);
            Set(pot, "flowerABC", null);
            // The prefab's own flower Image and fruit child are destroyed and replaced by the
            // piece's Image and the shared fruit template. The stem moves out to the room, so it
            // can be hidden and checked apart from the flower.
            Level48_flower Flower(string n, bool grown)
            {
                var f = Piece<Level48_flower>("Flower" + n);
                Host.DestroyNow(Get<Image>(f, "flower").gameObject); Host.DestroyNow(Get<Level48_fruit>(f, "_fruit").gameObject);
                Set(f, "flower", f.GetComponent<Image>()); Set(f, "_fruit", fruits[n]);
                var stem = Get<Image>(f, "stem");
                stem.transform.SetParent(room);
                if (!grown) { Hide(f); Hide(stem); }
                Set(pot, "flower" + n, f);
                return f;
            }
            // A and B start grown. C starts hidden, along with its stem, until the seed is
            // planted.
            var a = Flower("A", true); var b = Flower("B", true); var c = Flower("C", false);
            var cFx = Fx<Level48_fruitC>();
            Set(cFx, "stemC", Get<Image>(c, "stem").gameObject); Set(cFx, "flowerC", c.gameObject);
            // Fruit C is tied to the Level48_fruitC effect, which holds C's stem and flower. The
            // check after C's fruit is collected shows both hidden.
            Set(fruits["C"].GetComponent<Element>(), "affect", cFx);
            var mixer = Piece<Level48_Compound>("Compound", 4);
            foreach (var f in fruits) Set(mixer, "fruit_" + f.Key, f.Value);
            Set(mixer, "seedC", seed.gameObject);
            var spray = Get<Button>(pot, "waterSpray");
            spray.transform.SetParent(room);
            Play();

            Press(spray); Press(spray);
            Assert.Equal(1, a.transform.childCount);   // one fruit hangs at a time
            Host.Wait(1.1f);
            // A and B each fill one grid, which gives the counts 1, 1, 0.
            Give(mixer, a.GetComponentInChildren<Element>(), b.GetComponentInChildren<Element>());
            var grids = new[] { "grid0", "grid1", "grid2" }.Select(g => Get<Transform>(mixer, g)).ToArray();
            Assert.Equal(new[] { 1, 1, 0 }, grids.Select(g => g.childCount));
            Press(Get<Button>(mixer, "compoundBtn"));
            Host.Step();
            Assert.All(grids, g => Assert.Equal(0, g.childCount));
            // Single also checks that exactly one seed is active in the room. The hidden SeedC
            // template is not counted, because it is inactive.
            var newSeed = room.GetComponentsInChildren<Level48_Seed>().Single().GetComponent<Element>();
            Assert.Equal(Get<Transform>(mixer, "grid_over").position, newSeed.transform.position);

            Give(pot, newSeed);
            Host.Wait(1.2f);
            Assert.True(c.gameObject.activeSelf && c.transform.localScale == Vector3.one);
            Press(spray);
            Host.Wait(1.1f);
            var fruitC = c.GetComponentInChildren<Element>();
            Collect(fruitC);
            // The bar is empty at this point, since both fruits and the seed were used, so fruit C
            // lands in cell 0.
            Assert.Same(stage.BaseItemBar.cellPositions[0], fruitC.transform.parent);
            Assert.False(c.gameObject.activeSelf || Get<Image>(c, "stem").gameObject.activeSelf);

            // Two more waterings give four fruits, but there are only three grids. Three fruits
            // are placed and the fourth is left in the bar.
            for (int i = 0; i < 2; i++) { Press(spray); Host.Wait(1.1f); Give(mixer, a.GetComponentInChildren<Element>(), b.GetComponentInChildren<Element>()); }
            Assert.All(grids, g => Assert.Equal(1, g.childCount));
            Assert.NotNull(InBar("FruitB"));   // no grid left: the fourth fruit stays in the bar
        }

        [Fact]
        public void Level67_MachineSwapsWhatItHoldsTheWallCopiesCodesAndWinsOnItsLastCoin()
        {
            // All things have id 6, the id of the machine and the wall. Type 1 marks a code and
            // type 0 a coin. A template thing is hidden and serves as a prefab.
            Element Thing(string n, bool code, bool t = false)
            {
                var e = t ? Template(n, 6, typeof(Level67Target)) : Item(n, 6, typeof(Level67Target));
                e.GetComponent<Level67Target>().type = (Level67Target.ETargetType)(code ? 1 : 0);
                return e;
            }
            var code = Thing("Code", true);
            var coin = Thing("Coin", false);
            var codePre = Thing("CodePre", true, true);
            var machine = Piece<Level67_Machine>("Machine", 6);
            Set(machine, "codePre", codePre); Set(machine, "coinPre", Thing("CoinPre", false, true));
            var held = Thing("Held", false);
            // The held coin sits inside the machine's grid as its target and is not collectible,
            // so clicking it leaves it there.
            held.isCollectible = false;
            held.transform.SetParent(Get<Transform>(machine, "grid"), false);
            Set(machine, "target", held);
            var wall = Piece<Level67CoinInWall>("Wall", 6);
            var slots = new[] { 0, 1 }.Select(i => Make("Slot" + i, room, typeof(Image)).GetComponent<Image>()).ToList();
            slots.ForEach(i => i.color = Color.black);
            Set(wall, "coins", slots); Set(wall, "code", codePre);
            Play();

            Collect(held);
            Assert.False(held.isCollected);   // held inside until swapped out
            Give(wall, code);
            Host.Wait(1.7f);
            var copy = InBar("CodePre");   // the wall handed out a copy
            Use(copy, machine);
            // copy == null relies on Unity's equality, which treats a destroyed object as null.
            // The used copy is gone, and the held coin has dropped out into the room.
            Assert.True(copy == null && held.transform.parent == room);
            Assert.Equal(Get<Transform>(machine, "outPos").position, held.transform.position);
            // The machine now holds a clone of codePre in place of the coin.
            Assert.Equal("CodePre(Clone)", Get<Element>(machine, "target").name);

            Give(wall, coin);
            // The first coin lights slot 0 only. The second coin, the one released by the machine,
            // lights slot 1 and wins.
            Assert.True(slots[0].color == Color.white && Wins == 0);
            Give(wall, held);
            Assert.Equal(Color.white, slots[1].color);
            Assert.Equal(1, Wins);
        }

        [Fact]
        public void Level69_TimeMachineHoldsOnePaperSlidesItInToShowItsDateAndGivesItBack()
        {
            // Every paper is tagged with group 69. Its id tells past (1), now (2) and future (3)
            // apart.
            MultipleTriggerElementItem Tag(Element e, int id) { var t = e.GetComponent<MultipleTriggerElementItem>(); t.group = 69; t.id = id; return t; }
            Element Paper(string n, int id) { var e = Item(n, 0, typeof(MultipleTriggerElementItem)); Tag(e, id); return e; }
            var (past, now) = (Paper("Past", 1), Paper("Now", 2));
            var tm = Piece<Level69_TimeMachine>("TimeMachine", 0);
            foreach (var (f, id) in new[] { ("pastPre", 1), ("nowPre", 2), ("futurePre", 3) })
                Set(tm, f, Tag(Template(f, 0, typeof(MultipleTriggerElementItem)), id));
            var slot = Get<Level69_inputPaper>(tm, "_inputPaper");
            slot.transform.SetParent(room);
            // The slot's own reference to its time machine is destroyed and pointed at the tm
            // built here instead.
            Host.DestroyNow(Get<Level69_TimeMachine>(slot, "timeMachine").gameObject);
            Set(slot, "timeMachine", tm);
            Host.DestroyNow(tm.currentPaper.gameObject); Host.DestroyNow(slot.currentElement.gameObject);
            tm.currentPaper = slot.currentElement = null;   // hidden fields: empty in the prefab
            var (text, button) = (Get<Text>(slot, "ShowText"), Get<Button>(tm, "machineBtn"));
            Play();

            Press(button);
            Assert.Equal("", text.text);       // no paper: nothing to slide
            Give(tm, past, now);
            Host.Wait(1.7f);
            // Both papers were consumed by the machine, and Unity reports destroyed objects as
            // null.
            Assert.True(past == null && now == null);
            Assert.NotNull(InBar("nowPre"));   // the second paper came back
            Press(button); Host.Wait(0.4f);
            Assert.Equal("2006.3.18", text.text);
            Press(button);
            Assert.Equal("", text.text);

            // Pressing the slot hands the held paper back to the bar as a pastPre copy.
            Press(slot);
            Host.Wait(1.7f);
            Assert.NotNull(InBar("pastPre"));
            Use(InBar("nowPre"), tm);
            Press(button); Host.Wait(0.4f);
            Assert.Equal("____.2.29", text.text);

            Press(slot); Host.Wait(1.7f);   // taken back while inside
            Assert.Equal("", text.text);
            Use(InBar("nowPre"), tm);
            Press(button); Host.Wait(0.4f);
            Assert.Equal("____.2.29", text.text);   // the next paper slides in
            // Debug output is captured in a StringWriter while the paper is taken back mid-slide,
            // so that the log can be checked for a NullReferenceException.
            var log = new System.IO.StringWriter(); Debug.Output = log;
            Press(button); Host.Wait(0.4f);
            Press(button); Press(slot); Host.Wait(0.4f);   // taken back as it slides in
            // Setting the output back to null ends the capture before the log is checked.
            Debug.Output = null;
            Assert.DoesNotContain("NullReferenceException", log.ToString());
        }

        [Fact]
        public void TwoPartTargets_ShowTheirResultOnlyOnceBothPartsAreInAndLevel95WinsOnItsFourthRepair()
        {
            // Four two-part targets. Their items keep the default id 0, which matches the pieces'
            // default id.
            var mech = Piece<Mechanism>("Mech"); var cup = Piece<Cup_103>("Cup"); var lk = Piece<MulTriElement46>("Lock"); var pwd = Piece<PasswordInput_091>("Pwd");
            var parts = new (Component t, string a, string b)[] { (mech, "ironRod", "lemon"), (cup, "glue", "patch"), (lk, "key2", "key1"), (pwd, "block_2", "block_1") };
            // Each part item is also stored in the target's field of the same name, for example
            // ironRod and lemon on the Mechanism.
            var items = parts.Select(p => new[] { p.a, p.b }.Select(f => { var i = Item(f); Set(p.t, f, i.gameObject); return i; }).ToArray()).ToArray();
            // Every child of each target starts hidden, so a visual only shows up if the target
            // turns it on.
            foreach (var p in parts) foreach (Transform ch in p.t.transform) Hide(ch.gameObject);
            Set(pwd, "showBlocks", new[] { Make("B1", room), Make("B2", room) });
            var red = new Sprite(); Set(mech, "lightRed", red);
            var mask = Get<Image>(mech, "btnMask").gameObject;
            var m95 = Piece<Level95Mechanism>("M95");
            var blocks = new[] { 1, 2, 3 }.Select(n => { var b = Item("Block" + n); Set(m95, "block" + n, b.GetComponent<Image>()); return b; }).ToArray();
            var line = Make<Level95Line>(room);
            Set(line, "_check", Get<Level95GameCheck>(m95, "checkWin"));
            Play();
            // The button mask is on after Play. It must stay on while only the first parts are in.
            mask.SetActive(true);
            bool Shown(Component c, string f) => Get<Component>(c, f).gameObject.activeSelf;

            // Only the first part of each target goes in: no result is shown and there is no win.
            for (int i = 0; i < 4; i++) Give(parts[i].t, items[i][0]);
            Host.Wait(0.5f);
            Assert.True(mask.activeSelf && !Shown(cup, "cup") && !Shown(lk, "key") && Wins == 0);
            for (int i = 0; i < 4; i++) Give(parts[i].t, items[i][1]);
            Host.Wait(0.5f);
            Assert.Same(red, Get<Image>(mech, "light2").sprite);
            Assert.True(!mask.activeSelf && Shown(cup, "cup") && Shown(lk, "key") && Wins == 1);

            // Four presses on the line still leave Wins at 1, so the three blocks that follow
            // bring the next win.
            for (int i = 0; i < 4; i++) Press(Get<Button>(line, "line"));   // one line is one repair
            Assert.Equal(1, Wins);
            Give(m95, blocks);
            Assert.True(Shown(m95, "block3_open") && Wins == 2);
        }

        [Fact]
        public void ElementVariants_StepThroughChildrenOpenAndCloseHandOutTheirItemOnce()
        {
            var print = Piece<MoreChildElement>("Print", 10);
            // With minId 10, an item with id 10 must come before one with id 11. The Lamp
            // therefore does nothing until the Dust has been used.
            Set(print, "minId", 10);
            var steps = new[] { Hide(Make("Step0", print.transform)), Hide(Make("Step1", print.transform)) };
            var box = Piece<CloseElement>("Box", 2);
            var (open, lid, shut) = (Hide(Make("Open", room)), Make("Lid", room), Make("Shut", room));
            // The box shows openItems and hides closeItems when opened. It hides its lid only
            // after the 0.5 s waitTime.
            Set(box, "openItems", new[] { open }); Set(box, "closeItem", lid); Set(box, "closeItems", new[] { shut }); Set(box, "waitTime", 0.5f);
            var scale = Piece<CollectElement_103>("Scale", 3);
            Set(scale, "collectElement", Template("Weight", 9));
            var shelf = Make("Shelf", room, typeof(Image), typeof(GetElement)).GetComponent<GetElement>();
            // A pickupCount of 1 lets the shelf hand out a single Cloth, however many times it is
            // pressed.
            Set(shelf, "element", Template("Cloth")); Set(shelf, "parent", room); Set(shelf, "clickActive", true); Set(shelf, "pickupCount", 1);
            var lamp = Item("Lamp", 11);
            Play();

            Give(print, lamp);
            Assert.False(steps[0].activeSelf || steps[1].activeSelf);   // 11 before 10 does nothing
            Give(print, Item("Dust", 10));
            Assert.True(steps[0].activeSelf);   // and shows a toast
            Use(lamp, print);
            // Id 11, used second, moves the print on from the first step to the second and
            // consumes the lamp.
            Assert.True(!steps[0].activeSelf && steps[1].activeSelf && lamp == null);

            Give(box, Item("Key", 2));
            Assert.True(open.activeSelf && !shut.activeSelf && lid.activeSelf);
            Give(scale, Item("Coin", 3));
            // The 1.7 s wait inside Give for the scale covers the box's 0.5 s waitTime, so the lid
            // is already hidden.
            Assert.False(lid.activeSelf);   // after its wait
            Host.Wait(1.7f);
            Assert.NotNull(InBar("Weight"));

            Press(shelf); Host.Wait(1.7f); Press(shelf); Host.Wait(1.7f);
            Assert.Equal(1, Bar("Cloth").Count());
        }

        [Fact]
        public void Effects_RepairedLineLightsThePaintingTheFixedTvShowsPicturesTheCodeWins()
        {
            var wire = Fx<Level57_Line>(); var art = Make<Level57_wallPainting>(room); Set(art, "line", wire);
            var tv = Fx<Level86_Television>(); var pic = new Sprite(); Set(tv, "screen_TV1", pic);
            // Each effect sits behind an Affected element with id 20 + i. The matching Part items
            // use the same ids, so Part0 repairs the line, Part1 the TV and Part2 the password.
            var t = new ElectronicEffect[] { wire, tv, Fx<LevelPassWord>() }.Select((fx, i) => { var e = Piece<Element>("T" + i, 20 + i); Set(e, "affect", fx); return e; }).ToArray();
            Play();
            var (group, screen) = (Get<CanvasGroup>(art, "wallPainting"), Get<Image>(tv, "screen"));
            // The painting starts fully transparent, so alpha 1 shows that the repaired line lit
            // it.
            group.alpha = 0;
            void Watch() { Press(Get<Button>(tv, "selfBtn")); Host.Wait(0.4f); }
            Watch();
            // Before repair, watching the TV does not show the sprite set in screen_TV1.
            Assert.NotSame(pic, screen.sprite);
            for (int i = 0; i < 3; i++) Give(t[i], Item("Part" + i, 20 + i));
            Watch();
            Assert.True(group.alpha == 1f && screen.sprite == pic && Wins == 1);
        }
    }
}
