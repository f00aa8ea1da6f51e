/*
 * Each test builds a small level in code under an inactive root on the game canvas. It wires the
 * puzzle's fields to the objects it creates, then turns the level on through Play. It then drives
 * the level with simulated clicks, drags and timed waits on Host, and checks visible state or the
 * Wins count. Tests that read or fill the stage field call Stage<T> first, because that call
 * creates the stage and stores it. Builders such as NewCup, Crank, Clubs, Scale, Drawing,
 * PasswordLevel, Claw and Race return only the pieces a test acts on. Templates go under a
 * separate inactive holder.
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
    /// <summary>J10 dragged objects, J11 drawing, J12 word input, J13 arcade panels, each on a level layout built in code.</summary>
    public class DragDrawWordArcadeTests : EngineTest
    {
        readonly Transform level;   // the level prefab, inactive until Play
        readonly Transform prefabs; // templates the level's fields point at, never woken
        StageBase stage;

        /// <summary>
        /// Runs before every test, so each test starts from a fresh level root and a fresh template
        /// holder.
        /// </summary>
        public DragDrawWordArcadeTests()
        {
            LevelSetUp();
            var root = new GameObject("Level");
            // The root is switched off before anything is added under it, so the components a test
            // attaches stay inactive while their fields are wired. Play switches it on.
            root.SetActive(false);
            // Passing false keeps the root's local layout instead of its world position, so the
            // anchored positions set through At are measured inside the canvas.
            root.transform.SetParent(GameCanvas().transform, false);
            level = root.transform;
            var holder = new GameObject("Prefabs");
            // The holder stays inactive and is not placed under the canvas, so a template made
            // here is only referenced and is never woken.
            holder.SetActive(false);
            prefabs = holder.transform;
        }

        /// <summary>
        /// Creates a stage of type T under the level and stores it in the stage field. Tests that
        /// set the stage's _miniGames need that field, so they must call this first.
        /// </summary>
        T Stage<T>() where T : StageBase
        {
            var s = Make<T>(level, "Stage");
            Empty(s, "door");   // the win comes from the puzzle here, not a door
            stage = s;
            return s;
        }

        /// <summary>
        /// Switches the level root on, then advances Host by one step so the newly active
        /// components get their first update before the test acts.
        /// </summary>
        void Play() { level.gameObject.SetActive(true); Host.Step(); }

        /// <summary>
        /// Sets the anchored position inside the parent and returns the same component, so a call
        /// can wrap creation inline. The cast throws InvalidCastException if the transform is not a
        /// RectTransform.
        /// </summary>
        static T At<T>(T c, float x, float y) where T : Component { ((RectTransform)c.transform).anchoredPosition = new Vector2(x, y); return c; }
        /// <summary>
        /// Delegates to the component overload through the object's transform, so objects made with
        /// Make can be placed the same way.
        /// </summary>
        static GameObject At(GameObject g, float x, float y) { At(g.transform, x, y); return g; }

        /// <summary>
        /// Clicks the component's object the given number of times, with no wait between clicks.
        /// </summary>
        static void Click(Component c, int times = 1) { for (int i = 0; i < times; i++) Host.Click(c.gameObject); }
        /// <summary>
        /// Drops the object at the target's world position shifted by dx on x, then waits 0.5 s so
        /// any snap-back or pour that follows the drop can finish before the test asserts.
        /// </summary>
        static void DragTo(Component c, Component target, float dx = 0) { Host.Drag(c.gameObject, target.transform.position + new Vector3(dx, 0)); Host.Wait(0.5f); }

        // ---------- J10 dragged objects ----------

        Cup NewCup<T>(Transform room, string name, int max, float x, CupParent parent, Fishbowl bowl, Transform pipe, Transform channel) where T : Cup
        {
            // Creates the cup in the room at x with y 0. Every cup shares the same pipe, channel
            // and CupParent, and only the capacity and the fishbowl link differ.
            var cup = At(Make<T>(room, name), x, 0);
            Set(cup, "rectTransform", cup.transform);
            Set(cup, "maxCount", max);
            Replace(cup, "fishbowl", bowl);
            Replace(cup, "cupParent", parent);
            Replace(cup, "waterPipe", pipe);
            Replace(cup, "waterChannel", channel);
            return cup;
        }

        /// <summary>
        /// Traces a pour with a 5-litre and a 3-litre cup. After filling, the 5-litre cup reads 5.
        /// Pouring it into the 3-litre cup leaves 2 and 3. The 2 litres alone do not show the key.
        /// Pouring the 3-litre cup into the bowl as well shows the key and the fish water. Emptying
        /// at the channel by mouse sets the count to 0.
        /// </summary>
        [Fact]
        public void CupsFilledAtThePipeAndPouredIntoEachOtherGiveTheFishThreeLitresAndTheKey()
        {
            Stage<StageBase>();
            var room = Make("Room", level).transform;
            var pipe = Make("Spout", At(Make("Pipe", room, typeof(Image)), 0, 400).transform).transform;
            var channel = Make("Drain", At(Make("Channel", room, typeof(Image)), 0, -400).transform).transform;
            var cups = Make<CupParent>(room);
            // The bowl is itself a cup of capacity 3. It gets null for its own fishbowl, so it
            // cannot pour onward.
            var bowl = (Fishbowl)NewCup<Fishbowl>(room, "Fishbowl", 3, 250, cups, null, pipe, channel);
            var key = Get<Image>(bowl, "key").gameObject;
            // The key starts hidden, so the later assertions measure only what the pours switch
            // on.
            key.SetActive(false);
            var five = NewCup<Cup>(room, "Cup5", 5, -250, cups, bowl, pipe, channel);
            var three = NewCup<Cup>(room, "Cup3", 3, -100, cups, bowl, pipe, channel);
            // Only the two pouring cups are listed in the parent; the bowl is left out of that
            // list.
            Set(cups, "cups", new[] { five, three });
            Play();

            DragTo(five, pipe);
            Assert.Equal("5", Get<Text>(five, "showText").text);
            // After the drop the cup is back at its starting anchored position (-250, 0), so
            // dragging to the pipe fills it without moving it.
            Assert.Equal(new Vector2(-250, 0), ((RectTransform)five.transform).anchoredPosition);
            DragTo(five, three, 0.5f);   // next to it: a cup right on the drop point is the one dragged
            Assert.Equal("2", Get<Text>(five, "showText").text);
            Assert.Equal("3", Get<Text>(three, "showText").text);
            DragTo(five, bowl);   // two litres: the fish wants three
            Assert.False(key.activeSelf);
            DragTo(three, bowl);

            Assert.True(key.activeSelf);
            Assert.True(Get<Image>(bowl, "fishWater").gameObject.activeSelf);
            // The last drag goes through the mouse path instead of a finger drag, so both input
            // paths get exercised.
            Host.Drag(three.gameObject, channel.position, mouse: true);   // emptied by mouse
            Host.Wait(0.5f);
            Assert.Equal("0", Get<Text>(three, "showText").text);
        }

        (HandShank, GameObject) Crank(string answer)
        {
            // Builds a crank with three trigger colliders around its centre: Left at (-150, 0),
            // Right at (150, 0) and End at (0, 150). The handle's grip sits 150 from the handle's
            // origin, so turning the handle swings the grip into one of these triggers.
            Stage<StageBase>();
            var crank = Make("Crank", level).transform;
            // the handle turns about the crank's centre; its grip (the collider) sits 150 below it
            var handle = Make<HandShank>(crank, "Handle");
            Replace(handle, "rectTransform", handle.transform);
            // The expected two-turn code, for example "10", is stored in the handle's myId.
            Set(handle, "myId", answer);
            var grip = handle.gameObject.AddComponent<BoxCollider2D>();
            grip.size = new Vector2(20, 100);
            grip.offset = new Vector2(0, -150);
            // The grip starts disabled, so it touches no trigger while the level is being built.
            grip.enabled = false;
            // The Rigidbody2D lets the grip's collider report trigger contacts with the static
            // triggers.
            handle.gameObject.AddComponent<Rigidbody2D>();
            foreach (var (name, x, y) in new[] { ("Left", -150, 0), ("Right", 150, 0), ("End", 0, 150) })
                At(Make(name, crank, typeof(BoxCollider2D)), x, y).GetComponent<BoxCollider2D>().isTrigger = true;
            Play();
            // Returns the handle and the object behind its lib image. The tests treat that image
            // being hidden as the lid being open.
            return (handle, Get<Image>(handle, "lib").gameObject);
        }

        /// <summary>Turns the handle to point left (L), right (R) or up to the end stop (E), by finger or mouse.</summary>
        static void Turn(HandShank handle, string moves, bool mouse = false)
        {
            // Each letter becomes one drag of 200 from the handle's current position: L goes to
            // (-200, 0), R to (200, 0), and any other letter goes straight up to (0, 200).
            foreach (var m in moves)
                Host.Drag(handle.gameObject, handle.transform.position + (m == 'L' ? new Vector3(-200, 0) : m == 'R' ? new Vector3(200, 0) : new Vector3(0, 200)), mouse: mouse);
        }

        [Fact]
        public void TurningTheCrankLeftRightThenRightLeftIntoTheEndStopOpensTheLid()
        {
            // The answer is "10". Per the comments below, a left-then-right turn into the end stop
            // reads 1, a right-then-left turn reads 0, and an end stop with no side change reads
            // nothing.
            var (handle, lid) = Crank("10");

            Turn(handle, "LRE");   // left then right into the end stop: 1
            Turn(handle, "LRE");
            Turn(handle, "LE");    // no side change before the end stop: nothing
            Host.Wait(0.5f);
            // At this point the last two readings are 1 and 1, which is not "10", so the lid image
            // still shows.
            Assert.True(lid.activeSelf);
            Turn(handle, "RLE", mouse: true);   // right then left, by mouse: 0, and the last two turns read 10

            Host.Wait(0.5f);
            // The final turn adds a 0, so the last two readings become 1 and 0 and match "10",
            // which hides the lid image.
            Assert.False(lid.activeSelf);
        }

        (LightMove, ClubAndShadow[]) Clubs()
        {
            // Builds three clubs under one parent and a vertical light that starts and rests at
            // (0, 200). The light and the parent each reference the other and the same club array.
            Stage<StageBase>();
            var room = Make("Room", level).transform;
            var parent = Make<ClubAndShadowParent>(room, "Clubs");
            var clubs = Enumerable.Range(0, 3).Select(i => Make<ClubAndShadow>(parent.transform, "Club" + i)).ToArray();
            foreach (var c in clubs) Replace(c, "myParent", parent);
            var light = Make("Light", room, typeof(Image), typeof(LightMove)).GetComponent<LightMove>();
            Replace(light, "rectTransform", light.transform);
            Set(light, "type", NailMoveType.Vertical);
            At(light.transform, 0, 200);
            // The start marker is placed where the light sits, so the light's resting position and
            // its start point are the same (0, 200).
            At(Get<RectTransform>(light, "startRectTransform"), 0, 200);
            Set(light, "clubAndShadows", clubs);
            Replace(light, "clubAndShadowParent", parent);
            Set(parent, "clubAndShadows", clubs);
            Replace(parent, "lightMove", light);
            Play();
            return (light, clubs);
        }

        /// <summary>
        /// Each click on a club's button raises its height by one. The rounds below show the height
        /// wrapping after 3: a club at 3 pressed once reads 0.
        /// </summary>
        static void Press(ClubAndShadow club, int times) => Click(Get<Button>(club, "myButton"), times);

        [Fact]
        public void WithTheLightPulledDownThreeRoundsOfClubHeightsWin()
        {
            var (light, clubs) = Clubs();

            // A drag of 180 down from (0, 200) settles the light at exactly (0, 0), as the next
            // assertion checks, and not at the dropped point (0, 20).
            Host.Drag(light.gameObject, light.transform.position + new Vector3(0, -180));
            Host.Wait(0.4f);
            Assert.Equal(Vector2.zero, ((RectTransform)light.transform).anchoredPosition);
            Press(clubs[1], 2); Press(clubs[2], 3);   // 0 2 3
            // Heights are cumulative from the previous round: 0+1=1, 2+1=3, and 3+1 wraps to 0.
            Press(clubs[0], 1); Press(clubs[1], 1); Press(clubs[2], 1);   // 1 3 0
            // Again cumulative: 1+1=2, 3+1 wraps to 0, and 0+2=2. This is the third matching
            // round, which produces the single win.
            Press(clubs[0], 1); Press(clubs[1], 1); Press(clubs[2], 2);   // 2 0 2
            Host.Wait(0.5f);

            Assert.Equal(1, Wins);
        }

        [Fact]
        public void ASolvedRoundLightsEveryLampForASecondThenLeavesOneLit()
        {
            var (light, clubs) = Clubs();
            // The lamps are plain images next to the light and start fully transparent, so each
            // later alpha change comes from the solved round.
            var lamps = Enumerable.Range(0, 3).Select(i => Make<Image>(light.transform.parent, "Lamp" + i)).ToArray();
            foreach (var lamp in lamps) lamp.color = new Color(1, 1, 1, 0);
            Set(Get<ClubAndShadowParent>(light, "clubAndShadowParent"), "lights", lamps);

            Host.Drag(light.gameObject, light.transform.position + new Vector3(0, -180));
            Host.Wait(0.4f);
            Press(clubs[1], 2); Press(clubs[2], 3);   // the first round
            Host.Wait(1f);
            // One second after the first round, every lamp is lit at alpha 1 (within two decimal
            // places).
            Assert.All(lamps, l => Assert.Equal(1f, l.color.a, 2));
            Host.Wait(1f);
            // One second later only the first lamp stays lit, one lamp for the one round solved so
            // far.
            Assert.Equal(new[] { 1f, 0f, 0f }, lamps.Select(l => l.color.a));
        }

        [Fact]
        public void ALightLeftUpCountsNoClubs()
        {
            var (light, clubs) = Clubs();

            // A drag of only 40 ends nearer the start than the bottom, so the light returns to (0,
            // 200) instead of settling at (0, 0).
            Host.Drag(light.gameObject, light.transform.position + new Vector3(0, -40));   // nearer the start: back up
            Host.Wait(0.4f);
            // With the light left up, these presses set the clubs to 0 2 3 but add nothing to
            // correctCount.
            Press(clubs[1], 2); Press(clubs[2], 3);

            var parent = Get<ClubAndShadowParent>(light, "clubAndShadowParent");
            Assert.Equal(new Vector2(0, 200), ((RectTransform)light.transform).anchoredPosition);
            Assert.Equal(0, Get<int>(parent, "correctCount"));
            // The tap lowers the light, and the clubs already set to 0 2 3 then count as the first
            // round, so correctCount goes from 0 to 1.
            Click(light);   // a tap brings it down and the clubs set as the first code count
            Assert.Equal(1, Get<int>(parent, "correctCount"));
        }

        (MiniGame43_1, List<MiniGame43_1_Weight>) Scale()
        {
            // Builds the scale game from a weight template under the inactive holder, then places
            // its four areas: waiting below at y -400, left and right pans at x ±250, and the pick
            // area above at y 400.
            Stage<StageBase>();
            var game = Make<MiniGame43_1>(level, "Scale");
            // The game is registered as the stage's only mini game, so its result is what counts
            // toward Wins.
            Set(stage, "_miniGames", new List<MiniGame> { game });
            var weight = Make<MiniGame43_1_Weight>(prefabs, "Weight");
            Replace(game, "weightPre", weight);
            At(Get<RectTransform>(game, "waitingAreaContent"), 0, -400);
            At(Get<RectTransform>(game, "leftFrayContent"), -250, 0);
            At(Get<RectTransform>(game, "rightFrayContent"), 250, 0);
            At(Get<RectTransform>(game, "checkLightestWeightRect"), 0, 400);
            Play();
            Click(Get<Button>(game, "openBtn"));
            // Opens the panel and waits 0.6 s before returning the game's allWeightsList.
            Host.Wait(0.6f);
            return (game, game.allWeightsList);
        }

        /// <summary>
        /// Resolves the named area on the game and drops the weight on it through the general
        /// DragTo, which includes its 0.5 s wait.
        /// </summary>
        static void DragTo(MiniGame43_1_Weight w, MiniGame43_1 game, string area) => DragTo(w, Get<RectTransform>(game, area));

        [Fact]
        public void WeighingTwiceThenDroppingTheLightWeightInThePickAreaGivesTheItem()
        {
            var (game, weights) = Scale();
            // Single throws unless exactly one weight has value 9, so the test depends on one
            // light weight. The other weights are checked with value 10.
            var light = weights.Single(w => w.weightValue == 9);
            var heavy = weights.First(w => w != light);

            DragTo(light, game, "leftFrayContent");
            // The heavy weight is moved by mouse and waited on by hand, so both drag paths place a
            // weight on a pan.
            Host.Drag(heavy.gameObject, Get<RectTransform>(game, "rightFrayContent").position, mouse: true);
            Host.Wait(0.5f);
            Assert.Same(Get<RectTransform>(game, "leftFrayContent"), light.transform.parent);
            Assert.Same(Get<RectTransform>(game, "rightFrayContent"), heavy.transform.parent);
            Click(Get<Button>(game, "checkBalanceButton"));
            Host.Wait(0.6f);
            // An angle of 354 degrees is -6 degrees about z, meaning the bar leans toward the
            // heavier right pan. It is checked to one decimal place.
            Assert.Equal(354, Get<RectTransform>(game, "balanceBar").eulerAngles.z, 1);   // tipped to the heavy right
            // A second weighing is required before the pick area takes a weight, so the light
            // weight is dropped only after this one.
            Click(Get<Button>(game, "checkBalanceButton"));
            Host.Wait(0.6f);
            DragTo(light, game, "checkLightestWeightRect");

            // An accepted pick hides the light weight and shows the game's weightElement.
            Assert.False(light.gameObject.activeSelf);
            Assert.True(Get<Element>(game, "weightElement").gameObject.activeSelf);
        }

        [Fact]
        public void ThePickAreaTakesNoWeightBeforeTwoWeighingsAndAHeavyPickResets()
        {
            var (game, weights) = Scale();
            var heavy = weights.First(w => w.weightValue == 10);
            var waiting = Get<RectTransform>(game, "waitingAreaContent");

            // Before any weighing, a drop on the pick area is refused and the weight goes back to
            // the waiting area.
            DragTo(heavy, game, "checkLightestWeightRect");
            Assert.Same(waiting, heavy.transform.parent);
            DragTo(heavy, game, "leftFrayContent");
            // Two clicks with no wait count as the two weighings, so the next drop on the pick
            // area is judged and not refused.
            Click(Get<Button>(game, "checkBalanceButton"), 2);
            DragTo(heavy, game, "checkLightestWeightRect");

            Assert.False(Get<Element>(game, "weightElement").gameObject.activeSelf);
            Assert.Same(waiting, heavy.transform.parent);
            // After the heavy pick is rejected, the weight is back in the waiting area, no element
            // is shown, and lastTryTimesText reads "2".
            Assert.Equal("2", Get<Text>(game, "lastTryTimesText").text);
        }

        [Fact]
        public void DraggingAPointUntilNoLinesCrossWinsTheUntanglePanel()
        {
            // Points P0 (-100, -100) and P1 (100, 100) form line A-B, and P2 (-100, 100) and P3
            // (100, -100) form line C-D. The two lines cross at the origin.
            Stage<StageBase>();
            var game = Make<MiniGame29_3>(level, "Untangle");
            game.maxArea = 1000;
            Set(stage, "_miniGames", new List<MiniGame> { game });
            var center = Make("Center", game.transform).transform;
            // A-B and C-D cross in an X
            var pts = new[] { (-100, -100), (100, 100), (-100, 100), (100, -100) }.Select((p, i) =>
            {
                var pt = At(Make<MiniGame29_point>(game.transform, "P" + i), p.Item1, p.Item2);
                // Each point takes its own RectTransform plus the shared centre and a link back to
                // the game, before the lines are built from them.
                pt.rect = (RectTransform)pt.transform;
                Replace(pt, "center", center);
                Replace(pt, "_miniGame293", game);
                return pt;
            }).ToArray();
            var lines = new[] { (0, 1), (2, 3) }.Select(l =>
            {
                var line = Make<MiniGame29_line>(game.transform, "Line");
                Replace(line, "point1", pts[l.Item1]);
                Replace(line, "point2", pts[l.Item2]);
                return line;
            }).ToList();
            Set(game, "points", pts.ToList());
            Set(game, "lines", lines);
            Play();
            Click(Get<Button>(game, "openBtn"));
            Host.Wait(0.6f);

            // P1 moves to (150, 150). The segment from (-100, -100) to (150, 150) still passes
            // through the origin, where C-D crosses it, so there is no win.
            Host.Drag(pts[1].gameObject, pts[1].transform.position + new Vector3(50, 50));   // still crossed
            Assert.Equal(0, Wins);
            // The target is P0's world position offset by (-100, -100). The asserted result puts
            // P1 at (-200, -200), so segment P0-P1 runs from (-100, -100) to (-200, -200). C-D
            // meets the line y = x only at the origin, which lies outside that segment, so nothing
            // crosses.
            Host.Drag(pts[1].gameObject, pts[0].transform.position + new Vector3(-100, -100));

            Assert.Equal(new Vector2(-200, -200), pts[1].ancPos);
            Assert.Equal(1, Wins);
        }

        [Fact]
        public void AnAreaBoundItemStopsAtTheAreasEdgeAndTheSnakeCoverFollowsTheFingerTillReopened()
        {
            Stage<StageBase>();
            var item = Make<InteractiveElement>(level, "Item");
            // The item is its own drag target. Its area is centred at (0, 0) and sized 400 by 400
            // below, so the area's edges lie at ±200.
            Replace(item, "dragItem", item.transform);
            ((RectTransform)At(Get<RectTransform>(item, "area"), 0, 0)).sizeDelta = new Vector2(400, 400);
            var snake = Make<MiniGame72_SnakeCover>(level, "Snake");
            Set(stage, "_miniGames", new List<MiniGame> { snake });
            var cover = Get<Image>(snake, "cover").transform;
            Play();

            // A drag of (100, 50) stays inside the area, so the item lands exactly at (100, 50).
            Host.Drag(item.gameObject, item.transform.position + new Vector3(100, 50));
            Assert.Equal(new Vector2(100, 50), ((RectTransform)item.transform).anchoredPosition);
            Host.Drag(item.gameObject, item.transform.position + new Vector3(400, 0));   // out past the right edge at 200
            // The drop would land at x 500. The item ends no further right than the edge at 200
            // and no further left than where it started, 100.
            Assert.InRange(((RectTransform)item.transform).anchoredPosition.x, 100, 200);
            Host.Drag(snake.gameObject, new Vector2(100, 900));
            // The snake cover's world position matches the drag point (100, 900) after the drag.
            Assert.Equal(new Vector3(100, 900), cover.position);
            Click(Get<Button>(snake, "openBtn"));
            // Opening the snake game returns the cover to its local origin.
            Assert.Equal(Vector3.zero, cover.localPosition);
        }

        // ---------- J11 drawing ----------

        (DrawController, Point[], Line[]) Drawing()
        {
            Stage<StageBase>();
            var draw = Make<DrawController>(level, "Draw");
            // three points in a column joined by two vertical lines: P0 - P1 - P2
            var points = Enumerable.Range(0, 3).Select(i => At(Make("P" + i, draw.transform, typeof(Image), typeof(Point)), 0, -200 + 200 * i).GetComponent<Point>()).ToArray();
            var lines = Enumerable.Range(0, 2).Select(i => At(Make("L" + i, draw.transform, typeof(Image), typeof(Line)), 0, -100 + 200 * i).GetComponent<Line>()).ToArray();
            foreach (var l in lines) ((RectTransform)l.transform).sizeDelta = new Vector2(10, 200);
            draw.allPoints = points.ToList();
            draw.allLines = lines.ToList();
            Play();
            // The game is opened directly and not by a button, then given 0.6 s before the test
            // clicks.
            draw.OpenGame();
            Host.Wait(0.6f);
            return (draw, points, lines);
        }

        [Fact]
        public void DrawingEveryLineInOneStrokeClosesThePanelAndWins()
        {
            var (draw, points, lines) = Drawing();

            foreach (var p in points) Click(p);

            Assert.All(lines, l => Assert.True(l.isDraw));
            Assert.Equal(0, Wins);   // the win comes once the panel has closed
            Host.Wait(0.6f);
            Assert.Equal(1, Wins);
            Assert.False(draw.MaskGameObject.activeSelf);
        }

        [Fact]
        public void AStrokeEndingWithLinesLeftUndrawnStartsTheDrawingOver()
        {
            var (_, points, lines) = Drawing();

            Click(points[1]);
            Click(points[0]);   // dead end: P1 - P2 is still undrawn
            Host.Wait(1f);

            Assert.False(lines[0].isDraw);
            Click(points[2]);
            Click(points[1]);
            Click(points[0]);
            Host.Wait(0.6f);
            Assert.Equal(1, Wins);
        }

        [Fact]
        public void JoiningTheDotsInOrderShowsTheAnswerPictureAfterAWrongPairIsResetAway()
        {
            // Four dots sit at x 100, 200, 300 and 400 with ids 1 to 4, and winLinesCount is 3.
            // Per the test's comments, the picture is the chain 1-2, 2-3, 3-4.
            var board = Make<DrawLine_078>(level, "Dots");
            Set(board, "winLinesCount", 3);
            var dots = Enumerable.Range(1, 4).Select(i =>
            {
                var d = At(Make<DrawLineButton>(board.transform, "Dot" + i), 100 * i, 0);
                Set(d, "myId", i);
                Replace(d, "drawLine", board);
                return d;
            }).ToArray();
            Set(board, "drawLineButtons", dots);
            var dotsGroup = Get<CanvasGroup>(board, "canvasGroup").gameObject;
            Play();
            // Each id is a one-based dot number, and consecutive clicks form a pair, so Join(1, 2,
            // 2, 3) draws 1-2 and then 2-3.
            void Join(params int[] ids) { foreach (var i in ids) Click(Get<Button>(dots[i - 1], "myButton")); }

            Join(1, 3, 1, 2, 2, 3, 3, 4);   // 1-3 is no line of the picture: lost until reset
            Host.Wait(0.5f);
            // The picture's three lines are all drawn, but the wrong 1-3 line also exists, so the
            // dots group stays shown.
            Assert.True(dotsGroup.activeSelf);
            Assert.Equal(4, dots[0].transform.childCount);   // button, line template, the drawn 1-3 and 1-2
            Click(Get<Button>(board, "resetButton"));
            // One step after the reset the two drawn lines on dot 1 are gone, and only its two
            // original children remain.
            Host.Step();
            Assert.Equal(2, dots[0].transform.childCount);
            Join(1, 2, 2, 3, 3, 4);
            Host.Wait(0.5f);

            // With only the three picture lines drawn, the dots group hides.
            Assert.False(dotsGroup.activeSelf);
        }

        // ---------- J12 word input ----------

        (PassWordInput, Transform) PasswordLevel(string answer)
        {
            // Sets the stage's answer, adds a password input whose keys are the letters A, B and
            // C, and opens the lock, waiting 0.7 s for it to appear.
            var s = Stage<PassWordStageBase>();
            Set(s, "answer", answer);
            var room = Make("Room", level).transform;
            var input = PasswordInput<PassWordInput>(s, room, "Input", prefabs, "ABC");
            Play();
            Click(Get<Button>(input, "inputButton"));
            Host.Wait(0.7f);
            return (input, room);
        }

        static void Type(Transform room, string word)
        {
            // The lock is found as "Lock(Clone)" under the room. Its Keys object holds the letter
            // boxes, and each character is typed by clicking the first box showing it. First
            // throws if no box has that letter.
            var boxes = room.Find("Lock(Clone)/Keys").GetComponent<OperatingZone>().letterBoxes;
            foreach (var ch in word)
                Click(Get<Button>(boxes.First(b => b.GetLetter() == ch.ToString()), "myButton"));
        }

        [Fact]
        public void TypingTheStagesAnswerOnThePasswordLockClosesItAndWins()
        {
            var (input, room) = PasswordLevel("CAB");
            GameObject solved = null;
            EventListener onSolved = e => solved = e.GetValue<GameObject>();
            // The listener records which object reported a solved mini game. The try/finally
            // removes it even when an assertion fails, so it does not stay on the dispatcher.
            Reg.EventDispatcher.AddEventListener(AppEventType.MiniGame_Succeed_CallBack, onSolved);
            try
            {
                // The preview has one cell per letter of the three-letter answer "CAB".
                Assert.Equal(3, room.Find("Lock(Clone)/Preview").childCount);
                Type(room, "CAB");
                Assert.Same(input.gameObject, solved);
                Host.Wait(1f);
            }
            finally { Reg.EventDispatcher.RemoveEventListener(AppEventType.MiniGame_Succeed_CallBack, onSolved); }

            Assert.Equal(1, Wins);
            // After the wait, the win is counted and the lock instance has been removed from the
            // room.
            Assert.Null(room.Find("Lock(Clone)"));
        }

        [Fact]
        public void NineKeysAndTheClearKeyLeaveTheClearKeyCentredInTheLastRow()
        {
            var s = Stage<PassWordStageBase>();
            Set(s, "answer", "CAB");
            var room = Make("Room", level).transform;
            var input = PasswordInput<PassWordInput>(s, room, "Input", prefabs, "ABCDEFGHI");
            Play();
            Click(Get<Button>(input, "inputButton"));
            Host.Wait(0.7f);
            var boxes = room.Find("Lock(Clone)/Keys").GetComponent<OperatingZone>().letterBoxes;
            // Index 9 is the tenth box, the one after the nine letter keys A to I.
            Assert.Equal("C", boxes[9].GetLetter());
            // Nine keys fill three rows of three, so the extra box sits alone in a fourth row at
            // the same x as box 1, the middle column.
            Assert.Equal(boxes[1].myRectTransform.anchoredPosition.x, boxes[9].myRectTransform.anchoredPosition.x, 2); // under the middle key
        }

        [Fact]
        public void ALetterTappedAfterTheRightWordBeforeTheLockClosesIsNotTyped()
        {
            var (_, room) = PasswordLevel("CAB");

            // The fourth letter A comes after the correct "CAB" while the lock is still closing.
            // The test expects exactly one win, with the word not spoiled by the extra letter.
            Type(room, "CABA");
            Host.Wait(1f);

            Assert.Equal(1, Wins);
        }

        [Fact]
        public void AWrongWordIsWipedAfterAPauseAndDoesNotWin()
        {
            var (_, room) = PasswordLevel("CAB");

            // "ABC" uses the right letters in the wrong order. After 0.5 s it does not win, and
            // every preview cell has been reset to a single space.
            Type(room, "ABC");
            Host.Wait(0.5f);

            Assert.Equal(0, Wins);
            Assert.All(room.Find("Lock(Clone)/Preview").GetComponentsInChildren<PreviewLetterCell>(),
                c => Assert.Equal(" ", Get<Text>(c, "letterText").text));
            Type(room, "CAB");
            Host.Wait(1f);
            Assert.Equal(1, Wins);
        }

        [Fact]
        public void ThreeSolvedPicturePasswordsWinTheLevel()
        {
            Stage<StageBase>();
            // Each of the three password games has one dial button and one number text, which
            // starts at "0" with the answer "1", so one click on the dial should solve that game.
            var view = Make<Level72_View>(level, "View");
            var games = new List<MiniGame>();
            var pics = Enumerable.Range(0, 3).Select(i =>
            {
                var game = Make<MiniGamePassword>(level, "Password" + i);
                Set(game, "buttons", new List<Button> { Make<Button>(game.transform, "Dial") });
                Set(game, "numbers", new List<Text> { Make<Text>(game.transform, "Num") });
                Get<List<Text>>(game, "numbers")[0].text = "0";
                Set(game, "answer", "1");
                games.Add(game);
                var pic = Make<Level_72Pic>(level, "Pic" + i);
                // Each picture is tied to its own password game and to the shared view. Its
                // highlight starts hidden, so a shown highlight comes from the game being solved.
                Replace(pic, "_passWordInput", game);
                Replace(pic, "view", view);
                Get<Image>(pic, "highlight").gameObject.SetActive(false);
                return pic;
            }).ToArray();
            Set(stage, "_miniGames", games);
            Play();

            Click(Get<List<Button>>(games[0], "buttons")[0]);
            Click(Get<List<Button>>(games[1], "buttons")[0]);
            // After the first two games are solved, picture 1 is highlighted and picture 2 is not,
            // and no win has been counted yet.
            Assert.True(Get<Image>(pics[1], "highlight").gameObject.activeSelf);
            Assert.False(Get<Image>(pics[2], "highlight").gameObject.activeSelf);
            Assert.Equal(0, Wins);
            Click(Get<List<Button>>(games[2], "buttons")[0]);
            // Solving the third game gives the level's one win.
            Assert.Equal(1, Wins);
        }

        // ---------- J13 arcade ----------

        (MiniGame35_1, MiniGame35_Platform[], MiniGame35_Gift) Claw()
        {
            Stage<StageBase>();
            // moveRight is a static field, so a value left by an earlier test would carry over.
            // Setting it to true gives every claw test the same starting direction, which the
            // lever test then changes to false.
            MiniGame35_2.moveRight = true;
            var game = Make<MiniGame35_1>(level, "Claw");
            var lever = Make<MiniGame35_2>(level, "Lever");
            Set(stage, "_miniGames", new List<MiniGame> { game, lever });
            // two columns, three rows, listed row by row; the red gift starts at (0,0) and belongs at (1,0)
            var platforms = Enumerable.Range(0, 6).Select(i => At(Make<MiniGame35_Platform>(game.transform, "Pos" + i), -100 + 200 * (i % 2), -200 - 100 * (i / 2))).ToArray();
            // Every platform starts with no gift, and only Pos0 gets one, two lines down.
            foreach (var p in platforms) { p.rect = (RectTransform)p.transform; p.Gift = null; }
            platforms[1].giftType = MiniGame35_1.EGiftType.Red;
            var gift = Make<MiniGame35_Gift>(platforms[0].transform, "RedGift");
            gift.rect = (RectTransform)gift.transform;
            gift.GiftType = MiniGame35_1.EGiftType.Red;
            platforms[0].Gift = gift;
            // The claw starts holding nothing, so the first grasp has to pick up the red gift from
            // Pos0.
            Get<Manipulator>(game, "_manipulator").gift = null;
            Set(game, "poses", platforms.ToList());
            Play();
            Click(Get<Button>(game, "openBtn"));
            Host.Wait(0.5f);
            return (game, platforms, gift);
        }

        [Fact]
        public void TheClawCarriesTheGiftToItsPlatformAndWins()
        {
            var (game, platforms, gift) = Claw();

            Click(Get<Button>(game, "graspButton"));
            Host.Wait(2f);
            // After a grasp and a 2 s wait, the gift has been moved under the manipulator's
            // transform.
            Assert.Same(Get<Manipulator>(game, "_manipulator").transform, gift.transform.parent);
            // One knob press moves the claw over column 1, so putting down lands the gift on Pos1,
            // the red platform.
            Click(Get<Button>(game, "knobButton_x"));
            Click(Get<Button>(game, "putDownButton"));
            Host.Wait(2f);

            Assert.Same(gift, platforms[1].Gift);
            Assert.Equal(1, Wins);
        }

        [Fact]
        public void AMoveStartedWhileTheClawIsDownLowersItAtItsSpeedAgain()
        {
            var (game, _, _) = Claw();
            var line = Get<Image>(game, "clawLine").rectTransform;

            Click(Get<Button>(game, "graspButton"));
            // The claw line is 200 long when the claw is down at the gift.
            Host.Wait(0.8f);                            // down at the gift: 200 long
            Click(Get<Button>(game, "graspButton"));    // up by 100 in 1/3 s, then down again as fast
            Host.Wait(0.45f);

            // Going up 100 takes 1/3 s, so the speed is 300 per second. The remaining 0.45 - 0.333
            // ≈ 0.117 s spent going down again adds about 35, so the line ends near 135, inside
            // 120 to 150.
            Assert.InRange(line.sizeDelta.y, 120, 150);
        }

        [Fact]
        public void TheClawOnlyGoesBackAfterTheLeverTurnsIt()
        {
            var (game, platforms, gift) = Claw();
            var knob = Get<Button>(game, "knobButton_x");
            Click(knob);
            // The claw carries the gift to column 1, and the gift stays on the claw.
            Click(Get<Button>(game, "graspButton"));   // to column 1: the way is right
            Host.Wait(2f);
            Click(knob, 3);                             // knob back on column 0

            Click(Get<Button>(game, "graspButton"));
            Host.Wait(0.1f);
            Click(Get<Button>(game, "graspButton"));    // again as the light blinks
            Host.Wait(2f);
            // With moveRight still true, neither grasp moves the claw left, so the gift stays on
            // Pos0 and the right light shows at full alpha.
            Assert.Same(gift, platforms[0].Gift);       // refused: the claw may not go left
            Assert.Equal(1f, Get<Image>(game, "lightRight").color.a, 2);
            // The lever is found by name under the level. Turning it clears the static moveRight
            // flag, after which the next grasp removes the gift from Pos0.
            Click(Get<Button>(level.Find("Lever").GetComponent<MiniGame35_2>(), "turnButton"));
            Host.Wait(0.5f);
            Click(Get<Button>(game, "graspButton"));
            Host.Wait(2f);
            Assert.Null(platforms[0].Gift);
            Assert.False(MiniGame35_2.moveRight);
        }

        (MiniGame30_3, Image, MiniGame30_Hinder) Race(float hinderY)
        {
            // The car starts at x -250 and the flag sits at x 250, in a lane 600 by 100. A rock is
            // placed at x 0 and the given height: y 300 is outside the lane, y 0 is inside it.
            Stage<StageBase>();
            var game = Make<MiniGame30_3>(level, "Race");
            Set(stage, "_miniGames", new List<MiniGame> { game });
            var car = At(Get<Image>(game, "car"), -250, 0);
            var body = car.gameObject.AddComponent<BoxCollider2D>();
            // The car's collider is a trigger, while the flag and the rock get plain box
            // colliders, so their contacts with the car reach the game's handlers.
            body.isTrigger = true;
            ((RectTransform)Get<RectTransform>(game, "carArea")).sizeDelta = new Vector2(600, 100);
            At(Get<RectTransform>(game, "maskArea"), 0, 400);
            var flag = At(Get<MiniGame30_Flag>(game, "flag"), 250, 0);
            Replace(flag, "_miniGame303", game);
            Replace(flag, "car", car.gameObject);
            flag.gameObject.AddComponent<BoxCollider2D>();
            var hinder = At(Make<MiniGame30_Hinder>(game.transform, "Rock"), 0, hinderY);
            Replace(hinder, "_miniGame303", game);
            Replace(hinder, "car", car.gameObject);
            hinder.gameObject.AddComponent<BoxCollider2D>();
            Set(game, "hinders", new List<MiniGame30_Hinder> { hinder });
            Play();
            Click(Get<Button>(game, "openBtn"));
            Host.Wait(0.6f);
            return (game, car, hinder);
        }

        /// <summary>A tap on the screen at a point of the level.</summary>
        void Tap(float x, float y) { Host.Click(At(Make("Tap", level), x, y)); Host.Step(); }

        [Fact]
        public void TheCarDrivesToTheTappedPointAndWinsAtTheFlag()
        {
            var (game, car, _) = Race(300);

            // Tapping the flag's own point (250, 0) sends the car there. With the rock out of the
            // lane, the car reaches the flag, the game wins and closes.
            Tap(250, 0);
            Host.Wait(0.6f);

            Assert.Equal(1, Wins);
            Assert.False(game.Open);
        }

        [Fact]
        public void ARockInTheLaneSendsTheCarBack()
        {
            var (game, car, _) = Race(0);

            Tap(250, 0);
            Host.Wait(0.6f);

            Assert.Equal(0, Wins);
            // With the rock in the car's path at x 0, the car returns to x -250 and the game stays
            // open with no win.
            Assert.Equal(-250, ((RectTransform)car.transform).anchoredPosition.x, 1);
            Assert.True(game.Open);
        }

        [Fact]
        public void TappingTheRingsOthersPointAtWinsAndAWrongTapBringsAllBackAndClearsTheOldTarget()
        {
            Stage<StageBase>();
            var parent = Make<RingParent_039>(level, "Rings");
            // Three rings are placed at x -200, 0 and 200. Target() reads the ring at the parent's
            // index in ringList. Per the test's comments, that is the ring the others point at.
            var rings = Enumerable.Range(0, 3).Select(i => At(Make<Ring_039>(parent.transform, "Ring" + i), -200 + 200 * i, 0)).ToArray();
            foreach (var r in rings) { Replace(r, "myRectTransform", r.transform); Replace(r, "ringParent", parent); }
            Set(parent, "rings", rings);
            Play();
            Ring_039 Target() => Get<List<Ring_039>>(parent, "ringList")[Get<int>(parent, "index")];   // the ring all others point at
            void Tap(Ring_039 r) => Click(Get<Button>(r, "myButton"));

            var faded = Target();
            Tap(faded);
            Host.Wait(1.1f);
            var old = Target();
            // This picks the one ring that is neither the first target nor the current one, so the
            // tap is a wrong tap.
            Tap(rings.First(r => r != faded && r != old));                          // a wrong tap restarts
            Host.Wait(0.3f);
            // A wrong tap brings every ring back shown and fully opaque.
            Assert.All(rings, r => Assert.True(Get<Image>(r, "ring").gameObject.activeSelf && Get<Image>(r, "ring").color.a == 1));
            while (Target() == old) Tap(rings.First(r => r != old));                // restarts until another ring is the target
            Tap(old);                                                               // the old target no longer counts
            // The old target's tap removes nothing: all three rings are still in ringList and
            // there is no win.
            Assert.Equal(3, Get<List<Ring_039>>(parent, "ringList").Count);
            Assert.Equal(0, Wins);
            // Three taps on whatever ring is the current target each time give the single win.
            for (int i = 0; i < 3; i++) Tap(Target());

            Assert.Equal(1, Wins);
        }

        [Fact]
        public void AWrongTapWhileARingFadesBringsItBackToStay()
        {
            Stage<StageBase>();
            var parent = Make<RingParent_039>(level, "Rings");
            var rings = Enumerable.Range(0, 3).Select(i => At(Make<Ring_039>(parent.transform, "Ring" + i), -200 + 200 * i, 0)).ToArray();
            foreach (var r in rings) { Replace(r, "myRectTransform", r.transform); Replace(r, "ringParent", parent); }
            Set(parent, "rings", rings);
            Play();
            Ring_039 Target() => Get<List<Ring_039>>(parent, "ringList")[Get<int>(parent, "index")];
            // The test taps the target and waits only 0.3 s, less than the 1.1 s used above, so
            // the ring is still fading when the wrong tap lands.
            var faded = Target();
            Click(Get<Button>(faded, "myButton"));
            Host.Wait(0.3f);
            Click(Get<Button>(rings.First(r => r != faded && r != Target()), "myButton")); // a wrong tap restarts
            Host.Wait(1.1f);
            // Once the fade time has passed, every ring is still shown and fully opaque, so the
            // faded ring came back and stayed.
            Assert.All(rings, r => Assert.True(Get<Image>(r, "ring").gameObject.activeSelf && Get<Image>(r, "ring").color.a == 1));
        }

        [Fact]
        public void ArrowsTappedInTheirOrderOpenTheDoorAndAStrayTapStartsOver()
        {
            // Eight arrows with selfIndex 1 to 8, each linked to the parent, are tapped by number
            // through their buttons.
            var parent = Make<ArrowParent>(level, "Arrows");
            var arrows = Enumerable.Range(1, 8).Select(i =>
            {
                var a = Make<Arrow>(parent.transform, "Arrow" + i);
                Set(a, "selfIndex", i);
                Replace(a, "arrowParent", parent);
                return a;
            }).ToList();
            Set(parent, "arrows", arrows);
            var door = Get<Image>(parent, "door").gameObject;
            Play();
            void Tap(int i) => Click(Get<Button>(arrows[i - 1], "myButton"));

            Tap(2); Tap(3); Tap(5);   // 4 was next
            // Arrow 5 is tapped while 4 is next, and the parent's selection index goes back to 1.
            Assert.Equal(1, parent.GetSelectIndex());
            // Arrows 2 to 7 in order leave the door image shown.
            for (int i = 2; i <= 7; i++) Tap(i);
            Assert.True(door.activeSelf);
            Tap(8);

            // The eighth arrow completes the order and hides the door image.
            Assert.False(door.activeSelf);
        }

        [Fact]
        public void TheGuardLightIsOffForItsWaitThenOnForItsDurationOverAndOver()
        {
            // The guard is given a 1 s wait and a 0.5 s duration, so its light and collider stay
            // off for 1 s and on for 0.5 s, repeating.
            var enemy = Make<Enemy_027>(level, "Guard");
            Set(enemy, "waitTime", 1f);
            Set(enemy, "duration", 0.5f);
            var light = Get<Image>(enemy, "light").gameObject;
            var box = Get<BoxCollider2D>(enemy, "myCollider");
            Play();
            Host.Step();
            // One step after the level starts, both the light and the collider are off.
            Assert.False(light.activeSelf || box.enabled);
            Host.Wait(1f);
            Assert.True(light.activeSelf && box.enabled);
            Host.Wait(0.5f);
            Assert.False(light.activeSelf || box.enabled);
            // The second cycle starts 1 s after the previous on-phase ended, which shows the
            // pattern repeats.
            Host.Wait(1f);
            Assert.True(light.activeSelf && box.enabled);
        }

        [Fact]
        public void BubblesSuckedInTheFishesOrderGiveTheGreyBubbleAndAWrongOneSpillsThem()
        {
            Stage<StageBase>();
            var game = Make<MiniGame31_GetBubble>(level, "Bubbles");
            Set(stage, "_miniGames", new List<MiniGame> { game });
            var bubbles = Enumerable.Range(0, 3).Select(i =>
            {
                // Three bubbles at (-200, 300), (0, 300) and (200, 300) each use their own
                // RectTransform. curTargetBubble names the bubble to suck next.
                var b = At(Make<MiniGame31_GetBubbleItem>(game.transform, "Bubble" + i), -200 + 200 * i, 300);
                Replace(b, "selfRectTransform", b.transform);
                return b;
            }).ToList();
            Set(game, "bubblesList", bubbles.ToList());
            var grey = Get<Element>(game, "grayBubbleElement").gameObject;
            Play();
            Click(Get<Button>(game, "openBtn"));
            Host.Wait(0.6f);
            MiniGame31_GetBubbleItem Target() => Get<MiniGame31_GetBubbleItem>(game, "curTargetBubble");
            // Each suck clicks the bubble's button and waits 0.5 s for it to move.
            void Suck(MiniGame31_GetBubbleItem b) { Click(b.selfButton); Host.Wait(0.5f); }

            var first = Target();
            Suck(first);
            // A correct suck moves the bubble away from its original position.
            Assert.NotEqual(first.OrigPos, first.transform.position);
            // The bubble picked here is neither the first bubble nor the current target, so it is
            // a wrong one. It spills the sucked bubbles back, and the first bubble returns to
            // OrigPos.
            Suck(bubbles.First(b => b != first && b != Target()));
            Assert.Equal(first.OrigPos, first.transform.position);
            Assert.False(grey.activeSelf);
            // Sucking the current target three times in a row, then waiting 0.5 s, shows the grey
            // bubble and hides all three bubbles.
            for (int i = 0; i < 3; i++) Suck(Target());
            Host.Wait(0.5f);

            Assert.True(grey.activeSelf);
            Assert.All(bubbles, b => Assert.False(b.gameObject.activeSelf));
        }
    }
}
