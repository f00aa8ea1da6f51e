/*
 * Builds drag, rotate and cycle puzzles on a hosted canvas and checks their positions, angles and
 * the Wins count. The constructor makes an inactive Level for puzzle objects and an inactive
 * Prefabs holder for templates; nothing under Level wakes until Play activates it and steps the
 * host once. Stage creates the stage without a door and hands it the mini-games. R replaces
 * several private references in one call from name and value pairs. Piece makes an Image-backed UI
 * object at an anchored position. Drags go through Host.Drag, by touch unless mouse is asked for.
 */
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.Events;
using Escape.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
namespace Game.Tests;
/// <summary>
/// Pos reads the world position. Shown reads activeSelf, so a shown child of a hidden parent still
/// counts as shown.
/// </summary>
static class PosExt
{
    public static Vector3 Pos(this Component c) => c.transform.position;
    public static bool Shown(this Component c) => c.gameObject.activeSelf;
}
public class MoreJigsawRotationTests : EngineTest
{
    readonly Transform level, prefabs;
    public MoreJigsawRotationTests()
    {
        LevelSetUp();
        var canvas = GameCanvas().transform; level = Make("Level", canvas).transform;
        // Templates live under Prefabs, which stays inactive so the templates themselves never
        // wake.
        level.gameObject.SetActive(false); prefabs = Make("Prefabs", canvas).transform;
        prefabs.gameObject.SetActive(false);
    }
    T Stage<T>(params MiniGame[] games) where T : StageBase
    {
        // The door reference is cleared and the mini-games become the stage's list; with no
        // arguments the list is empty.
        var s = Make<T>(level, "Stage"); Replace(s, "door", null); Set(s, "_miniGames", games.ToList());
        return s;
    }
    /// <summary>
    /// Arguments come in name and value pairs, for example ("myTransform", t, "canvas", null). An
    /// odd count runs past the array, and a value that is not a UnityEngine.Object or null fails
    /// the cast.
    /// </summary>
    static void R(object t, params object[] p) { for (int i = 0; i < p.Length; i += 2) Replace(t, (string)p[i], (Object)p[i + 1]); }
    void Play() { level.gameObject.SetActive(true); Host.Step(); }
    /// <summary>
    /// The Image comes first, then any extra types, then T, so T is added last and can find the
    /// others on the same object.
    /// </summary>
    static T Piece<T>(Transform parent, string name, float x, float y, params System.Type[] more) where T : Component
    { var go = Make(name, parent, new[] { typeof(Image) }.Concat(more).Append(typeof(T)).ToArray()); ((RectTransform)go.transform).anchoredPosition = new Vector2(x, y); return go.GetComponent<T>(); }
    static RectTransform Rect(Transform parent, string name, float x, float y, float w = 100, float h = 100)
    { var rt = (RectTransform)Make(name, parent).transform; rt.anchoredPosition = new Vector2(x, y); rt.sizeDelta = new Vector2(w, h); return rt; }
    static RectTransform Panel(MiniGame game) => Get<RectTransform>(game, "game_Rect");
    static void Click(Component c, int times = 1) { for (int i = 0; i < times; i++) Host.Click(c.gameObject); }
    static void Press(object owner, string button, int times = 1) => Click(Get<Button>(owner, button), times);
    /// <summary>
    /// The target is an offset from the piece's current world position, not an absolute point.
    /// </summary>
    static void DragTo(Component c, float dx, float dy, bool mouse = false) => Host.Drag(c.gameObject, (Vector2)c.Pos() + new Vector2(dx, dy), mouse: mouse);
    static void DragOnto(Component c, Component onto, bool mouse = false) => Host.Drag(c.gameObject, onto.Pos(), mouse: mouse);
    /// <summary>
    /// Maps the local z angle into [-180, 180): 300° becomes Repeat(480, 360) - 180 = -60.
    /// </summary>
    static float Z(Component c) => Mathf.Repeat(c.transform.localEulerAngles.z + 180, 360) - 180;

    [Fact]
    public void LightJigsawWinsWhenNailRingsTilesAndBeamAreSet()
    {
        var game = Make<MiniGame_051>(level, "RingPanel"); Stage<StageBase>(game);
        var tile = Make<RotatePuzzleBlock>(prefabs, "Tile");
        // The tile template has its jigsaw links cleared; the grid sets its own copies from it.
        R(tile, "myTransform", tile.transform, "jiasaw", null, "normalJigsaw", null);
        var grid = Make<RotateNormalJigsaw>(level, "Grid");
        ((RectTransform)grid.transform).sizeDelta = new Vector2(400, 400);
        R(grid, "myTransform", grid.transform, "puzzleBlockPrefab", tile);
        Set(grid, "layoutCount", new Vector2(4, 4)); var success = Get<Image>(grid, "successImage");
        success.gameObject.SetActive(false);
        var rings = Make<CircleLightJigsaw>(Panel(game), "Rings"); R(rings, "normalJigsaw", grid, "minigame", game);
        Replace(game, "jigsaw", rings);
        // Each ring turns to 40°, the value the drag checks below expect.
        Set(rings, "rotate", 40); var showLight = Get<Image>(rings, "showLight");
        var slot = Rect(rings.transform, "Slot", 0, 0); var items = new CircleJigsawItem[2];
        for (int i = 0; i < 2; i++)
        {
            // The rings start at (250, -200) and (250, -350), away from the slot at the centre.
            items[i] = Piece<CircleJigsawItem>(rings.transform, "Ring" + i, 250, -200 - 150 * i);
            R(items[i], "rectTransform", items[i].transform, "endRect", slot, "circleJigsaw", rings, "canvas", null);
        }
        Set(rings, "items", items); var nail = Piece<Nail>(rings.transform, "Nail", -300, 300);
        // The nail's start and end marks are 200 apart on the same row; the nail begins on its
        // start mark.
        R(nail, "rectTransform", nail.transform, "canvas", null, "startRectTransform", Rect(rings.transform, "NailStart", -300, 300), "endRectTransform", Rect(rings.transform, "NailEnd", -100, 300));
        Set(nail, "circleJigsawItems", items);
        Random.InitState(0); // tiles (0,0) and (1,3) start at 180 and 90
        Play(); var ringStart = items[0].Pos();
        DragOnto(items[0], slot); // held by the nail
        // Dropping a ring on the slot moves nothing while the nail is in. Dragging the nail 170 to
        // the right by mouse frees the rings.
        Assert.Equal(ringStart, items[0].Pos()); DragTo(nail, 170, 0, mouse: true); Host.Wait(0.4f);
        foreach (var ring in items)
        {
            DragOnto(ring, slot, mouse: ring == items[1]);   // the second by mouse
            // After a ring lands on the slot, a diagonal drag of (-70, 70) turns it to 40°.
            DragTo(ring, -70, 70, mouse: ring == items[1]);
            Host.Wait(0.3f); Assert.Equal(40f, ring.transform.eulerAngles.z, 2);
        }
        // Six presses of the rotate button, before the panel is opened.
        Press(grid, "rotateButton", 6);
        Press(game, "openBtn"); Host.Wait(1); Assert.Equal(0, Wins); Assert.False(showLight.Shown()); // opening the panel rechecks the light
        var blocks = Get<RotatePuzzleBlock[,]>(grid, "currentPuzzleBlocks");
        // Quarter count q is rounded from each tile's angle. A free tile gets q % 2 taps and any
        // other (4 - q) % 4: for example q = 3 gives one tap either way, and q = 2 gives none for
        // a free tile and two otherwise.
        var taps = new[] { (0, 0), (0, 1), (0, 2), (1, 2), (1, 3) }.Select(c => blocks[c.Item1, c.Item2]).SelectMany(b =>
        {
            int q = Mathf.RoundToInt(b.transform.eulerAngles.z / 90f) % 4;
            return Enumerable.Repeat(b, b.isFree ? q % 2 : (4 - q) % 4);
        }).ToList();
        // Every tap but the last, 0.55 s apart, so the success image can be seen to appear only
        // with the final tap.
        foreach (var t in taps.Take(taps.Count - 1)) { Click(t); Host.Wait(0.55f); }
        Assert.False(success.Shown()); Click(taps.Last()); Host.Wait(0.6f);
        // The two tiles seeded at 180 and 90 both end at 180.
        Assert.True(success.Shown()); Assert.Equal(180f, blocks[0, 0].endRotate.z, 1);
        Assert.Equal(180f, blocks[1, 3].endRotate.z, 1);
        Press(grid, "rotateButton");
        // One more rotate press, then closing and reopening the panel rechecks the light. It now
        // shows and counts the win.
        Press(game, "closeBtn"); Host.Wait(0.6f); Press(game, "openBtn"); Host.Wait(1.2f); Assert.True(showLight.Shown()); Assert.Equal(1, Wins);
    }

    [Fact]
    public void LightJigsawOfFourColumnsAndTwoRowsHasEveryTileAndIsSolved()
    {
        var tile = Make<RotatePuzzleBlock>(prefabs, "Tile");
        R(tile, "myTransform", tile.transform, "jiasaw", null, "normalJigsaw", null);
        var grid = Make<RotateNormalJigsaw>(level, "Grid");
        ((RectTransform)grid.transform).sizeDelta = new Vector2(400, 200);
        R(grid, "myTransform", grid.transform, "puzzleBlockPrefab", tile);
        Set(grid, "layoutCount", new Vector2(4, 2)); var success = Get<Image>(grid, "successImage");
        success.gameObject.SetActive(false);
        // A 4 by 2 layout creates one tile per cell, eight in all.
        Play(); Assert.Equal(8, grid.GetComponentsInChildren<RotatePuzzleBlock>().Length);
        var blocks = Get<RotatePuzzleBlock[,]>(grid, "currentPuzzleBlocks");
        // Index [1, 3] exists only if the first index is the row, of two, and the second the
        // column, of four. (150, -50) is the centre of a 100 px cell in that row and column when
        // the grid's centre is the origin.
        Assert.Equal(new Vector2(150, -50), ((RectTransform)blocks[1, 3].transform).anchoredPosition);
        var taps = new[] { (0, 0), (0, 1), (0, 2), (1, 2), (1, 3) }.Select(c => blocks[c.Item1, c.Item2]).SelectMany(b =>
        {
            int q = Mathf.RoundToInt(b.transform.eulerAngles.z / 90f) % 4;
            return Enumerable.Repeat(b, b.isFree ? q % 2 : (4 - q) % 4);
        }).Prepend(blocks[1, 0]);
        foreach (var t in taps) { Click(t); Host.Wait(0.55f); }
        Assert.True(success.Shown());
    }

    [Fact]
    public void DraggedPiecesSnapToQuartersAndWinOnTheirIds()
    {
        var game = Make<MiniGame>(level, "Panel74"); Stage<StageBase>(game);
        var parent = Make<JigsawRotateParent_074>(Panel(game), "Pieces"); R(parent, "miniGame", game, "door", null);
        var pieces = new JigsawRotate_074[2];
        for (int i = 0; i < 2; i++)
        {
            pieces[i] = Piece<JigsawRotate_074>(parent.transform, "Piece" + i, 0, 0);
            R(pieces[i], "rectTransform", pieces[i].transform, "parent", parent, "canvas", null);
            // Ids 1 and 2 with maxId 4: a piece wins when its quarter turns match its id.
            Set(pieces[i], "myId", i + 1); Set(pieces[i], "maxId", 4);
        }
        Set(parent, "items", pieces); Play();
        DragTo(pieces[0], -100, 10);
        DragTo(pieces[1], -100, 0);
        // A leftward drag turns piece 0 to 90°, one quarter for id 1. Piece 1 is also dragged, but
        // there is no win yet.
        Host.Wait(0.6f); Assert.Equal(90f, pieces[0].transform.eulerAngles.z, 1); Assert.Equal(0, Wins);
        DragTo(pieces[1], -100, 0, mouse: true);
        // The second drag on piece 1, by mouse, brings it to 180°, two quarters for id 2, and the
        // puzzle wins.
        Host.Wait(0.6f); Assert.Equal(180f, pieces[1].transform.eulerAngles.z, 1); Assert.Equal(1, Wins);
    }

    [Fact]
    public void WheelBuffersTilesLastInFirstOutAndWins()
    {
        var game = Make<MiniGame44_2>(level, "Wheel"); Stage<StageBase>(game);
        var sprites = Enumerable.Range(0, 4).Select(i => new Sprite { name = "s" + i }).ToList();
        var items = Enumerable.Range(0, 4).Select(i => Make<MiniGame44_2Item>(Get<RectTransform>(game, "rect"), "Slot" + i)).ToList();
        // Slots 2 and 3 start on their answers s2 and s3, so only slots 0 and 1 need to trade
        // through the buffers.
        int[] start = { 1, 0, 2, 3 };
        for (int i = 0; i < 4; i++) items[i].target.sprite = sprites[start[i]];
        Set(game, "items", items); Set(game, "answers", sprites);
        foreach (var g in new[] { "grid1", "grid2" })
            Get<MiniGame44_2.Grid>(game, g).rect = Rect(Panel(game), g, g == "grid1" ? -100 : 100, -300);
        Play();
        // Each press of the turn button gets 0.35 s to finish its animation.
        void Turn(int n = 1) { for (int i = 0; i < n; i++) { Press(game, "turnBtn"); Host.Wait(0.35f); } }
        void Tap(int i) { Press(items[i], "btn"); Host.Wait(0.35f); }
        Tap(0);
        Tap(1);
        Assert.Equal(sprites[0], items[1].target.sprite); Turn();
        Tap(1);
        Turn(3);
        // One turn plus three more is four in all, and the wheel is back at 0°.
        Assert.Equal(0f, Z(Get<RectTransform>(game, "rect")), 1);
        Tap(0);
        Assert.Equal(sprites[0], items[0].target.sprite); Assert.Equal(0, Wins); Turn(); Tap(1); Host.Wait(0.5f);
        // Slot 1 now holds s1 and every slot matches its answer, so the win follows.
        Assert.Equal(sprites[1], items[1].target.sprite); Assert.Equal(1, Wins);
    }

    [Fact]
    public void GearsWrapAfterATurnSlidersStepClampAndReset()
    {
        var gears38 = Make<MiniGame38_2>(level, "Gears38"); var gears54 = Make<MiniGame54_4>(level, "Gears54");
        var strips = Make<MiniGame107_2>(level, "Strips");
        Get<RectTransform>(strips, "grid").sizeDelta = new Vector2(100, 100);
        Stage<StageBase>(gears38, gears54, strips); var slider = Make<MiniGame54_3item>(level, "Slider");
        Get<RectTransform>(slider, "rect").sizeDelta = new Vector2(300, 100); Play();
        foreach (var g in new MiniGame[] { gears38, gears54 })
        {
            Press(g, "wheel1", 3); Host.Wait(0.3f);
            // Three presses on wheel 1 leave wheels 1 and 3 at -60° and wheel 2 at 72°, read as
            // signed angles.
            Assert.Equal(new[] { -60f, 72f, -60f }, new[] { "wheel1", "wheel2", "wheel3" }.Select(w => Mathf.Round(Z(Get<Component>(g, w)))));
            Press(g, "wheel1", 15); Host.Wait(0.3f); Assert.Equal(12f, Z(Get<Image>(g, "wheel2")), 1);
        }
        Press(slider, "btn", 2); Host.Wait(0.4f);
        // Two presses move the slider to x = 200, and a third returns it to 0.
        Assert.Equal(200f, Get<RectTransform>(slider, "rect").localPosition.x, 1); Press(slider, "btn");
        Host.Wait(0.4f); Assert.Equal(0f, Get<RectTransform>(slider, "rect").localPosition.x, 1);
        float X(int n) => Get<RectTransform>(strips, "grids" + n).anchoredPosition.x; Press(strips, "leftButton1", 8);
        Press(strips, "rightButton2"); Press(strips, "leftButton3", 2); Host.Wait(0.5f);
        // Two left presses give -200, so one step is 100. Eight would give -800 but strip 1 stops
        // at -600, and a right press from 0 leaves strip 2 at 0.
        Assert.Equal(new[] { -600f, 0f, -200f }, new[] { 1, 2, 3 }.Select(n => Mathf.Round(X(n))));
        Press(strips, "resetButton");
        // Reset returns all three strips to x = 0.
        Host.Wait(0.5f); Assert.Equal(new[] { 0f, 0f, 0f }, new[] { 1, 2, 3 }.Select(n => Mathf.Round(X(n))));
    }

    [Fact]
    public void FrogRowTradesSidesAndResets()
    {
        var game = Make<MiniGame38_3>(level, "Frogs");
        var cells = Enumerable.Range(0, 7).Select(i => Piece<Button>(Panel(game), "Cell" + i, 100 * i, 0)).ToList();
        Set(game, "gridBtn", cells); Set(game, "gridImages", cells.Select(c => c.GetComponent<Image>()).ToList());
        var sprites = new[] { "right", "gap", "left" }.Select(n => new Sprite { name = n }).ToList();
        Set(game, "sprites", sprites); var cabinet = Get<GameObject>(game, "cabinetOpen"); cabinet.SetActive(false);
        Stage<StageBase>(game); Play();
        // Row reads each cell by the first letter of its sprite name: r, g or l.
        string Row() => string.Concat(cells.Select(c => c.GetComponent<Image>().sprite.name[0])); Click(cells[2]);
        Click(cells[3]); // a left piece may not step back
        Click(cells[6]);
        // Cell 2's piece steps into the gap at 3; neither the step back nor the click on cell 6
        // moves anything. Reset restores "lllgrrr".
        Assert.Equal("llglrrr", Row()); Click(Get<Button>(game, "resetBtn")); Assert.Equal("lllgrrr", Row());
        // Fifteen legal moves swap the two sides completely.
        foreach (var i in new[] { 2, 4, 5, 3, 1, 0, 2, 4, 6, 5, 3, 1, 2, 4, 3 }) Click(cells[i]);
        Host.Wait(0.5f); Assert.Equal("rrrglll", Row()); Assert.True(cabinet.activeSelf);
        // Solving opens the cabinet and destroys the open button.
        Assert.True(Get<Button>(game, "openBtn") == null);
    }

    [Fact]
    public void Level11LinesWrapUnlessBarredAndWin()
    {
        var stage = Stage<Stage011>(); var cells = new level_11.Grid[5, 5];
        for (int y = 0; y < 5; y++)
        {
            for (int x = 0; x < 5; x++)
            {
                // Cell [x, y] sits at (100x + 50, 100y + 50) in 100 px squares. Row y's list holds
                // its cells from x = 0 to 4.
                cells[x, y] = Piece<level_11.Grid>(stage.transform, $"Cell{x}{y}", 100 * x + 50, 100 * y + 50);
                cells[x, y].target.rectTransform.sizeDelta = new Vector2(100, 100);
            }
            Set(stage, "grids_" + y, Enumerable.Range(0, 5).Select(x => cells[x, y]).ToList());
        }
        cells[1, 3].EGuideState = EGuideState.Red; cells[2, 0].EGuideState = EGuideState.Yellow;
        cells[3, 3].EGuideState = EGuideState.Blue; cells[3, 1].EGuideState = EGuideState.WoodHor;
        var red = cells[1, 3].target; Play();
        Press(stage, "btn_down_1");
        Press(stage, "btn_up_2");
        Press(stage, "btn_down_3");
        Press(stage, "btn_left_1");
        Press(stage, "btn_left_1");  // the bar may not wrap round
        Assert.Equal(EGuideState.WoodHor, cells[4, 1].EGuideState);
        // Up on column 2 moves yellow from row 0 and wraps it to row 4; the wood bar ends at x = 4
        // in row 1.
        Assert.Equal(EGuideState.Yellow, cells[2, 4].EGuideState); Host.Wait(0.5f); Assert.Equal(0, Wins);
        // Down on column 1 has moved red's image to cell (1, 4)'s position.
        Assert.Equal(cells[1, 4].Pos(), red.Pos()); Press(stage, "btn_down_3");
        Press(stage, "btn_left_2");  // a row move as the win is shown: the winning row stays
        Host.Wait(0.5f); Assert.Equal(1, Wins);
        Assert.False(Get<Button>(stage, "MiniGameButton").Shown());
    }

    [Fact]
    public void TowerMovesTopBoxesOntoBiggerOnesAndWins()
    {
        Stage<StageBase>(); var tower = Make<BoxParent>(level, "Tower"); Replace(tower, "gameHud", null);
        var columns = new[] { 1, 2, 3 }.Select(n => Get<RectTransform>(tower, "boxListRect_" + n)).ToArray();
        // Column centres sit at x = -300, 0 and 300, each 250 by 400.
        for (int n = 0; n < 3; n++) { columns[n].anchoredPosition = new Vector2(300 * n - 300, 0); columns[n].sizeDelta = new Vector2(250, 400); }
        var boxes = new Box[2];
        for (int id = 0; id < 2; id++)
        {
            // Box 0 is the small top box, 100 wide at y = 60; box 1 is the big bottom box, 160
            // wide at y = 0.
            boxes[id] = Piece<Box>(tower.transform, "Box" + id, -300, 60 - 60 * id);
            ((RectTransform)boxes[id].transform).sizeDelta = new Vector2(100 + 60 * id, 60); boxes[id].id = id;
            R(boxes[id], "rectTransform", boxes[id].transform, "boxParent", tower);
        }
        Set(tower, "boxList_1", new List<Box> { boxes[1], boxes[0] }); var red = Get<Image>(tower, "redLightImg");
        Play();
        // Each move drags a box to a column's x at screen height 640, raised by y, and gives it
        // 0.1 s to land.
        void Move(int id, int column, float y = 0) { Host.Drag(boxes[id].gameObject, new Vector2(columns[column].position.x, 640 + y)); Host.Wait(0.1f); }
        var bottom = boxes[1].Pos();
        Move(1, 2);              // under box 0: stays
        Assert.Equal(bottom, boxes[1].Pos()); Move(0, 1);
        Move(1, 1, 100);         // not onto a smaller box: back where it was
        Assert.Equal(bottom, boxes[1].Pos()); Move(1, 2); Move(0, 2, 200);
        // The small box stands in column 3 on top of the big one, but no win counts yet.
        Assert.Equal(columns[2].position.x, boxes[0].Pos().x, 1);
 Assert.Equal(0, Wins);
        Move(0, 1); Move(0, 2, 200);   // off and back on as the light plays: the tower is done
        // The win arrives after the 3.2 s wait, with the red light fully opaque.
        Host.Wait(3.2f); Assert.Equal(1, Wins); Assert.Equal(1f, red.color.a, 2);
    }

    [Fact]
    public void OnATallerScreenBoxesDraggedByMouseIntoEmptyColumnsKeepOneFloor()
    {
        // Changed for this test only; the finally block puts the height back to 1280 even when an
        // assert fails.
        Screen.height = 1440;
        try
        {
            Stage<StageBase>(); var tower = Make<BoxParent>(level, "Tower"); Replace(tower, "gameHud", null);
            var columns = new[] { 1, 2, 3 }.Select(n => Get<RectTransform>(tower, "boxListRect_" + n)).ToArray();
            for (int n = 0; n < 3; n++) { columns[n].anchoredPosition = new Vector2(300 * n - 300, 0); columns[n].sizeDelta = new Vector2(250, 400); }
            var boxes = new Box[2];
            for (int id = 0; id < 2; id++)
            {
                boxes[id] = Piece<Box>(tower.transform, "Box" + id, -300, 60 - 60 * id);
                ((RectTransform)boxes[id].transform).sizeDelta = new Vector2(100 + 60 * id, 40 + 40 * id); boxes[id].id = id;
                R(boxes[id], "rectTransform", boxes[id].transform, "boxParent", tower);
            }
            Set(tower, "boxList_1", new List<Box> { boxes[1], boxes[0] });
            Play();
            void Move(int id, int column) { Host.Drag(boxes[id].gameObject, new Vector2(columns[column].position.x, 640), mouse: true); Host.Wait(0.1f); }
            // The big box's starting height is the floor that a box in an empty column must keep.
            var floor = boxes[1].Pos().y;
            Move(0, 1); Move(1, 2);
            Move(1, 0);   // onto the empty first column, level with the small box's floor
            Assert.Equal(floor, boxes[1].Pos().y, 3);
        }
        finally { Screen.height = 1280; }
    }

    [Fact]
    public void BooksAndCirclesSwapOnTheSlotDroppedOn()
    {
        Stage<StageBase>();
        var shelf = Make<ChangeBookParent>(level, "Shelf");
        var slots = new[] { -100, 100 }.Select(x => Rect(shelf.transform, "Slot" + x, x, 0, 100, 300).gameObject).ToArray();
        var books = new ChangeBook[2];
        for (int id = 0; id < 2; id++)
        {
            // Book id sits in slot 1 - id, so each book starts in the other's place.
            books[id] = Piece<ChangeBook>(slots[1 - id].transform, "Book" + id, 0, 20, typeof(Canvas));
            books[id].id = id; R(books[id], "rectTransform", books[id].transform, "boxParent", shelf);
        }
        Set(shelf, "bookParents", slots); Set(shelf, "changeBooks", books);
        var box = Make<Button>(level, "BoxButton"); box.interactable = false; Set(shelf, "boxButtons", new[] { box });
        var ring = Make("Ring", level);
        var homes = new[] { -200, 200 }.Select(x => Rect(ring.transform, "Home" + x, x, -400)).ToArray();
        var circles = new Circle_071[2];
        for (int i = 0; i < 2; i++)
        {
            circles[i] = Piece<Circle_071>(homes[1 - i], "Circle" + i, 0, 0);
            R(circles[i], "rectTransform", circles[i].transform, "canvas", null);
        }
        foreach (var c in circles) { Set(c, "parents", homes); Set(c, "circles", circles.Select(x => (RectTransform)x.transform).ToArray()); }
        Play(); var from = books[0].Pos();
        DragTo(books[0], 300, 0);
        // A drag that ends off every slot puts the book back. Dropping it on slot 0 moves it
        // there, slides the door to x = -350 and enables the box button.
        Assert.Equal(from, books[0].Pos()); DragOnto(books[0], slots[0].transform, mouse: true); Host.Wait(0.6f);
        Assert.Same(slots[0].transform, books[0].transform.parent);
        Assert.Equal(-350f, Get<Image>(shelf, "door").transform.localPosition.x, 1); Assert.True(box.interactable);
        DragTo(circles[0], 0, 200);
        // Circle i starts in home 1 - i. A drag that lands on no home returns circle 0 to home 1,
        // with no win.
        Host.Wait(0.3f); Assert.Equal(homes[1].position, circles[0].Pos()); Assert.Equal(0, Wins);
        DragOnto(circles[0], homes[0], mouse: true); Host.Wait(0.3f);
        // Dropped on home 0, circle 0 trades places with circle 1, which goes to home 1, and the
        // puzzle wins.
        Assert.Equal(homes[1].position, circles[1].Pos()); Assert.Equal(1, Wins);
    }

    [Fact]
    public void ACircleDroppedOnAnEmptySlotTakesIt()
    {
        Stage<StageBase>();
        var ring = Make("Ring", level); var tray = Rect(ring.transform, "Tray", 0, 0);
        var homes = new[] { -200, 200 }.Select(x => Rect(ring.transform, "Home" + x, x, -400)).ToArray();
        var circles = new[] { tray, homes[1] }.Select((p, i) => Piece<Circle_071>(p, "Circle" + i, 0, 0)).ToArray();
        foreach (var c in circles)
        {
            R(c, "rectTransform", c.transform, "canvas", null); Set(c, "parents", homes);
            Set(c, "circles", circles.Select(x => (RectTransform)x.transform).ToArray());
        }
        Play(); DragOnto(circles[0], homes[0]); Host.Wait(0.3f);
        // With home 0 empty, the dropped circle is simply reparented there and the puzzle wins.
        Assert.Same(homes[0].transform, circles[0].transform.parent); Assert.Equal(1, Wins);
    }

    [Fact]
    public void RadioWrapsTunesAndShowsTheCodeWithMusicOff()
    {
        var radio = Make<Radio>(level, "Radio"); Set(radio, "answer", 99.9f); Set(radio, "showAnswer", "12");
        Set(radio, "audios", new[] { new AudioClip(), new AudioClip() });
        Set(radio, "musicSprites", new[] { new Sprite { name = "on" }, new Sprite { name = "off" } });
        var music = Get<Button>(radio, "musicButton"); var musicImage = music.gameObject.AddComponent<Image>();
        var hold = Piece<PointClicked_037>(level, "HoldRight", 0, 0); Replace(hold, "radio", radio);
        Set(hold, "type", Type_37.Right); Play(); string Shown() => Get<Text>(radio, "frequencyRangText").text;
        // Each left press lowers the frequency by 0.1: "100.0", then "99.9", the answer.
        var answer = Get<Text>(radio, "answerText"); Press(radio, "leftButton"); Assert.Equal("100.0", Shown());
        // At the answer the radio plays at volume 0.8.
        Press(radio, "leftButton"); Assert.Equal("99.9", Shown()); Assert.Equal(0.8f, radio.audioSource.volume, 3);
        Assert.Equal("", answer.text); Click(music); Assert.Equal("off", musicImage.sprite.name);
        // Turning the music off shows the code "12" and mutes the radio.
        Assert.Equal("12", answer.text); Assert.Equal(0f, radio.audioSource.volume);
        Host.Drag(hold.gameObject, hold.Pos(), 30);
        // The hold on the right button takes the frequency round to a value starting "2.", so the
        // answer code clears.
        Assert.StartsWith("2.", Shown()); Assert.Equal("", answer.text);
    }
}
