/*
 * Builds level layouts in code under an inactive game view, wakes them with Play, then drives
 * taps, drags and waits through the test host and checks what each level piece shows or does. The
 * constructor lays out one stage with an eight-cell item bar and an empty room. Piece, with its
 * Item and Slot shorthands, adds sized, clickable pieces to that room. Collect, Use, Give and
 * DragOnto wrap the host's clicks and drags with the waits the animations need, and On, InBar and
 * Angle read the results. Each test wires its own pieces, calls Play once, and only then acts.
 */
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.Events;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ET = Escape.Core.ElementType;

namespace Game.Tests;

/// <summary>J14 item-combination pieces and J13 bubble rotation on layouts built as their prefabs hold them.</summary>
public class RemainingLevelMechanicsTests : EngineTest
{
    /// <summary>
    /// Created inside the view; its BaseItemBar receives the eight cells, and InBar reads them to
    /// tell whether an item was collected.
    /// </summary>
    readonly StageBase stage;
    readonly GameObject view;
    /// <summary>
    /// Parent of every piece that is given no other parent.
    /// </summary>
    readonly Transform room;

    public RemainingLevelMechanicsTests()
    {
        LevelSetUp();
        view = Make("GameView", GameCanvas().transform);
        // Deactivated at once, so nothing under the view wakes before Play, by which time every
        // reference a test replaces is already set.
        view.SetActive(false);
        stage = Make<StageBase>(view.transform, "Stage");
        Replace(stage, "door", null);
        var bar = stage.BaseItemBar;
        bar.transform.localPosition = new Vector3(0, -550);
        for (int i = 0; i < 8; i++)
        {
            var cell = Make("Cell" + i, bar.transform, typeof(Image)).GetComponent<Image>();
            cell.rectTransform.sizeDelta = new Vector2(80, 80);
            // Cells sit 90 apart from -315 to 315 (cell 7 is at -315 + 630): an 80-wide cell plus
            // a 10 gap each, centred on the bar.
            cell.transform.localPosition = new Vector3(-315 + 90 * i, 0);
            // Transform and image are added at the same index, so cellPositions[i] and
            // cellImages[i] stay paired.
            bar.cellPositions.Add(cell.transform); bar.cellImages.Add(cell);
        }
        room = Make("Room", stage.transform).transform;
    }

    /// <summary>
    /// Gives the image rect and the collider the same 100 by 100 size, so clicks and drops hit the
    /// drawn area. When T is an Element it gets the id and type, and only Affect pieces are
    /// collectible. Each Affected piece gets a child named with Opened, placed first so that Opened
    /// finds it at child index 0.
    /// </summary>
    T Piece<T>(string name, int id, ET type, float x = 0, float y = 0, Transform parent = null) where T : Component
    {
        var go = Make(name, parent ?? room, typeof(Image), typeof(BoxCollider2D), typeof(T));
        ((RectTransform)go.transform).sizeDelta = go.GetComponent<BoxCollider2D>().size = new Vector2(100, 100);
        go.transform.localPosition = new Vector3(x, y);
        if (go.GetComponent<T>() is Element e)
        {
            Replace(e, "openObj", null);
            e.id = id; e.elementType = type; e.isCollectible = type == ET.Affect;
            if (type == ET.Affected) Make(name + "Opened", go.transform).transform.SetAsFirstSibling();
        }
        return go.GetComponent<T>();
    }
    /// <summary>
    /// Items start at (-250, 400) in the room unless placed elsewhere.
    /// </summary>
    Element Item(string name, int id = 0, float x = -250, float y = 400) => Piece<Element>(name, id, ET.Affect, x, y);
    T Slot<T>(string name, int id, float x, float y) where T : Component => Piece<T>(name, id, ET.Affected, x, y);
    /// <summary>
    /// Reads child 0, so it only fits pieces made with ET.Affected, whose Opened child Piece puts
    /// first.
    /// </summary>
    static GameObject Opened(Component target) => target.transform.GetChild(0).gameObject;
    /// <summary>
    /// Waking happens here, because the view has been inactive since the constructor.
    /// </summary>
    void Play() { view.SetActive(true); Host.Step(); }
    /// <summary>
    /// Waits 1.7 seconds after each click, so each pick-up settles before the next click.
    /// </summary>
    static void Collect(params Component[] items) { foreach (var i in items) { Host.Click(i.gameObject); Host.Wait(1.7f); } }
    /// <summary>
    /// Selects the item, taps the target, then steps once so the result is in place before the next
    /// assertion.
    /// </summary>
    static void Use(Component item, Component on) { Host.Click(item.gameObject); Host.Click(on.gameObject); Host.Step(); }
    /// <summary>
    /// Each item is collected and then used before the next one, in the order given.
    /// </summary>
    static void Give(Component on, params Component[] items) { foreach (var i in items) { Collect(i); Use(i, on); } }
    /// <summary>
    /// Drops at the target's world position and then waits 0.6 seconds for the drop to play out.
    /// </summary>
    static void DragOnto(Component item, Component on) { Host.Drag(item.gameObject, on.transform.position); Host.Wait(0.6f); }
    static void Press(Component button) => Host.Click(button.gameObject);
    /// <summary>
    /// Both overloads deactivate and return the same object, so one layout line can hide it and
    /// keep a reference to it.
    /// </summary>
    static T Hide<T>(T c) where T : Component { c.gameObject.SetActive(false); return c; }
    static GameObject Hide(GameObject g) { g.SetActive(false); return g; }
    /// <summary>
    /// Reads activeSelf, the object's own flag, so a piece under an inactive parent can still read
    /// as on.
    /// </summary>
    static bool On(object o) => (o is Component c ? c.gameObject : (GameObject)o).activeSelf;
    /// <summary>
    /// Folds any angle into [-180, 180). For example 350 gives (350 + 540) % 360 - 180 = -10, and
    /// -10 stays -10, so angles near zero compare equal however Unity reports them.
    /// </summary>
    static float Angle(float a) => ((a % 360) + 540) % 360 - 180;
    /// <summary>
    /// The null check comes first because a used item is destroyed. An item counts only while its
    /// parent is one of the bar cells.
    /// </summary>
    bool InBar(Component c) => c != null && stage.BaseItemBar.cellPositions.Contains(c.transform.parent);

    [Fact]
    public void Level104_TapLetsTheGlassTakeBeerIceRevealsTheLensAndAPhotoWithItShowsThePicture()
    {
        var tap = Item("Tap", 7); var glass = Item("Glass", 7); var cube = Item("IceCube", 8);
        // The fat takes the tap and then the glass by drag; the replaced fields tie those items
        // and the glass game to it.
        var fat = Slot<MiniGame104_Fat>("Fat", 7, 250, 300);
        Replace(fat, "tap", tap.gameObject); Replace(fat, "wineGlass", glass.gameObject); Replace(fat, "wineGlassElement", glass);
        var tapOn = Hide(Get<GameObject>(fat, "tapOnFat"));
        // The glass game panel holds the ice slot and the lens. It starts hidden and is expected
        // to appear once the glass is dropped on the fat.
        var panel = Make("GlassGame", room, typeof(CanvasGroup), typeof(MiniGame104_WineGlass));
        var wg = panel.GetComponent<MiniGame104_WineGlass>();
        Replace(fat, "miniGame_wineGlass", wg); Replace(fat, "miniGame_wineGlassGroup", panel.GetComponent<CanvasGroup>());
        var iceSlot = Slot<Element>("IceSlot", 8, 0, 0);
        iceSlot.transform.SetParent(panel.transform, false);
        var lens = Piece<Element>("Lens", 9, ET.Affect, 0, 100, panel.transform);
        var to = Make("GlassSpot", room); to.transform.localPosition = new Vector3(-200, -200);
        // The ice trigger and the camera trigger are FluorescenceTrigger components on each slot's
        // Opened child.
        Replace(wg, "IceTriggerElement", iceSlot); Replace(wg, "iceTrigger", Opened(iceSlot).AddComponent<FluorescenceTrigger>());
        Replace(wg, "lens", lens.gameObject); Replace(wg, "lensElement", lens); Replace(wg, "targetMovePos", to.transform);
        var ice = Hide(Get<Image>(wg, "Ice"));
        Hide(panel);
        var camSlot = Slot<Element>("CameraSlot", 9, -250, 0);
        var cam = Make<MiniGame104_Camera>(room, "Camera");
        Replace(cam, "trigger", Opened(camSlot).AddComponent<FluorescenceTrigger>());
        var mask = Get<GameObject>(cam, "picButtonMask"); var picBtn = Get<Button>(cam, "picBtn"); var photo = Get<Button>(cam, "takePhotoBtn");
        Play();

        Collect(tap, glass, cube);
        DragOnto(glass, fat);                        // no tap yet: the glass does not fit
        Assert.True(InBar(glass) && !On(panel));
        DragOnto(tap, fat);
        // tap == null holds once Unity has destroyed the used item, through Unity's overloaded
        // equality.
        Assert.True(On(tapOn) && tap == null);
        DragOnto(glass, fat);
        Assert.True(On(panel) && glass == null);
        Use(cube, iceSlot);   // still filling: refused
        Assert.True(InBar(cube));
        // This click selects the cube. 2.2 seconds later the panel is expected to sit on
        // GlassSpot.
        Host.Click(cube.gameObject);
        Host.Wait(2.2f);
        Assert.Equal(to.transform.position, panel.transform.position);

        Press(photo); Host.Wait(1f);   // no lens: nothing
        Assert.False(On(mask) || picBtn.enabled);
        Use(cube, iceSlot);
        Host.Wait(1.3f);
        // At 1.3 seconds the ice shows and the lens is visible but not yet enabled. By 2.9 seconds
        // the ice is gone and the lens can be taken.
        Assert.True(On(ice) && On(lens) && !lens.enabled);
        Host.Wait(1.6f);
        Assert.True(!On(ice) && lens.enabled);
        Collect(lens);
        Use(lens, camSlot);
        Press(photo);
        Host.Wait(0.7f);
        // At 0.7 seconds the photo button and the mask are both hidden; 1.2 seconds later the mask
        // is back and the picture button is enabled.
        Assert.False(On(photo) || On(mask));
        Host.Wait(1.2f);
        Assert.True(On(mask) && picBtn.enabled);
        Assert.Equal(-25.2f, Get<RectTransform>(cam, "picButtonRect").localPosition.y, 3);
    }

    [Fact]
    public void AToolStaysAfterOpeningItsLockAMagnifierZoomsAndAHandleWinsWhenItsSliderEndsAtTheMark()
    {
        // As a NotDestroyElement, the tool is expected to go back to its bar cell at local zero
        // after opening its lock, instead of being used up.
        var tool = Piece<NotDestroyElement>("Tool", 4, ET.Affect, -250, 400);
        var lockA = Slot<Element>("LockA", 4, 250, 300); var lockB = Slot<Element>("LockB", 5, 250, 0);
        var mag = Piece<ScaleElement>("Magnifier", 0, ET.Affect, -200, 300);
        // With maxScale 3, tapping the magnifier is expected to grow its showImage from zero to
        // three times its size at the world origin.
        Set(mag, "maxScale", 3f);
        var pic = Get<Image>(mag, "showImage").transform; pic.localScale = Vector3.zero;
        var note = Piece<ScaleElement>("Note", 0, ET.Affect, 0, 300);   // fits its cell at its own size
        Set(note, "maxScale", 1f); ((RectTransform)note.transform).sizeDelta = new Vector2(80, 80);
        var notePic = Get<Image>(note, "showImage").transform; notePic.localScale = Vector3.zero;
        var slider = Piece<Element>("Slider", 0, ET.Affect, -200, -300);
        // Drags are set to horizontal only, bounded by -300 and 300.
        slider.dragType = DragType.Horizontal; slider.dragMinPosition = -300; slider.dragMaxPosition = 300;
        var handle = Piece<Element_079>("Handle", 0, ET.Affect, 0, 0, slider.transform);
        // The handle is a child of the slider and moves its parent, so dragging the handle moves
        // the slider.
        handle.isMoveParent = handle.isDraggable = true; handle.dragType = DragType.Horizontal;
        // Both are made non-collectible, because Piece marked them collectible as Affect pieces.
        slider.isCollectible = handle.isCollectible = false;
        var mark = Make("Mark", room); mark.transform.localPosition = new Vector3(200, -300);
        var shown = Hide(Make("Shown", room));
        Replace(handle, "endTransform", mark.transform); Replace(handle, "endShow", shown.transform);
        Play();

        Collect(tool, mag, note);
        DragOnto(tool, lockB);                       // not its lock: back to the bar
        Assert.True(!On(Opened(lockB)) && InBar(tool));
        DragOnto(tool, lockA);
        Assert.True(On(Opened(lockA)) && InBar(tool) && tool.transform.localPosition == Vector3.zero);

        var at = mag.transform.position;
        DragOnto(mag, lockA);                        // it does not drag
        Assert.Equal(at, mag.transform.position);
        Host.Click(mag.gameObject); Host.Wait(0.6f);
        Assert.Equal((Vector3.one * 3, Vector3.zero), (pic.localScale, pic.position));
        Press(Get<Button>(mag, "closeButton")); Host.Wait(0.6f);   // a full-screen tap closes it
        // Closing is expected to leave no item chosen on the stage.
        Assert.Null(stage.BaseChooseItem);
        Assert.Equal((Vector3.zero, at), (pic.localScale, pic.position));
        Host.Click(note.gameObject); Host.Wait(0.6f);
        Assert.Equal(Vector3.one, notePic.localScale);

        // Dragging by (150, 40) moves the slider from x -200 to -50, while y stays at -300 because
        // only the horizontal part counts.
        Host.Drag(handle.gameObject, handle.transform.position + new Vector3(150, 40));
        Assert.Equal(new Vector3(-50, -300), slider.transform.localPosition);
        Assert.True(Wins == 0 && !On(shown));
        // Ending 20 units right of the mark still wins and shows the Shown object.
        Host.Drag(handle.gameObject, mark.transform.position + new Vector3(20, 0));
        Assert.True(Wins == 1 && On(shown));
    }

    [Fact]
    public void Levels21_22_HoldersShowWhatIsPlacedAndTheFaucetFillsTheKettle()
    {
        // Scales and box are slots with id 0 and the sink has id 11; every item made from the name
        // list below has id 0.
        var scales = Slot<L21_Scales>("Scales", 0, 250, 300);
        var iron = Hide(Get<Image>(scales, "iron")); var point = Hide(Get<Image>(scales, "point"));
        var box = Slot<L22_BoxMission>("Box", 0, 250, 0);
        Replace(box, "stage", null);
        var slots = new[] { "sun", "moon", "water", "flower" }.Select(s => Hide(Get<Image>(box, s))).ToArray();
        var opened = Hide(Get<CanvasGroup>(box, "openBoxGroup"));
        var sink = Slot<Element>("Sink", 11, 0, 0);
        var faucet = Make<L22_Faucet>(room);
        // The full kettle starts hidden and is expected to appear once the kettle meets the sink.
        var full = Hide(Item("FullKettle", 60, 0, 0));
        // The sink hands its effect to the faucet, and the faucet's kettle image is that hidden
        // FullKettle item.
        Set(sink, "affect", faucet); Replace(faucet, "kettle", full.GetComponent<Image>());
        var it = "Pointer IronBall Sun Moon Stone Water Petal".Split(' ').ToDictionary(n => n, n => Item(n));
        var kettle = Item("Kettle", 11);
        Play();

        Give(scales, it["Pointer"]);
        Host.Wait(0.5f);
        Assert.True(On(point) && !On(iron));
        Assert.Equal(0f, Angle(point.transform.eulerAngles.z), 1);   // no weight: back to zero
        Give(scales, it["IronBall"]);
        Host.Wait(0.6f);
        Assert.Equal(0f, iron.transform.localPosition.y, 3);
        // Angle(z + passWord.x / 12 * 360) near zero means z equals minus passWord.x twelfths of a
        // turn. Because Unity's z angle grows anticlockwise, that is a clockwise turn of that many
        // twelfths.
        Assert.Equal(0f, Angle(point.transform.eulerAngles.z + Stage021.passWord.x / 12f * 360), 1);

        // Stone is not one of the box's pieces. After these four it stays in the bar and the box
        // stays shut.
        Give(box, it["Sun"], it["Moon"], it["Stone"], it["Water"]);
        Assert.True(InBar(it["Stone"]) && !On(opened));
        Give(box, it["Petal"]);
        Host.Wait(0.7f);
        Assert.True(slots.All(On) && On(opened) && opened.alpha == 1);

        Give(sink, kettle);
        // The full kettle appears at once, but its image is enabled only 0.4 seconds later.
        Assert.True(On(full) && !full.enabled);
        Host.Wait(0.4f);
        Assert.True(full.enabled);
    }

    [Fact]
    public void ItemsMadeOnTargetsAreCollectedAndATargetTakesOnlyOneCombine()
    {
        // Copper on the pan is expected to bring out the hidden CopperWater item. The ice block
        // and water items are wired up but never given here.
        var pan = Slot<Pan_102>("Pan", 40, 250, 300);
        var copper = Item("Copper", 40);
        Replace(pan, "copperBlock", copper.gameObject); Replace(pan, "iceBlock", Item("IceBlock", 40).gameObject);
        var cWater = Hide(Item("CopperWater", 41, 250, 100));
        Replace(pan, "copperWater", cWater); Replace(pan, "water", Hide(Item("Water", 42, 250, 100)));
        var inner = Slot<Element>("Inner", 0, 0, 0);
        // The chest passes its opening on to Inner, so one key shows both Opened children.
        var chest = Slot<MoreItemElement>("Chest", 44, 0, 300);
        Replace(chest, "elementItem", inner);
        var altar = Slot<ComposeElement>("Altar", 45, -250, 0);
        // The altar is expected to show both More objects, hide Cover and hand out Reward.
        var more = new[] { Hide(Make("More1", room)), Hide(Make("More2", room)) };
        var cover = Make("Cover", room); var reward = Item("Reward", 46, -250, 300);
        Replace(altar, "showItem", null); Replace(altar, "showItems", more); Replace(altar, "closeItem", cover);
        Replace(altar, "clickScaleAnim", null); Replace(altar, "collectItem", reward);
        GameObject done = null;
        // Records the GameObject carried by the success event, so the test can check which piece
        // sent it.
        EventListener onDone = e => done = e.GetValue<GameObject>();
        Reg.EventDispatcher.AddEventListener(AppEventType.MiniGame_Succeed_CallBack, onDone);
        Play();

        Give(pan, copper);
        Host.Wait(1.7f);
        Assert.True(InBar(cWater) && cWater.isCollected);

        Give(chest, Item("Key1", 44));
        Assert.True(On(Opened(chest)) && On(Opened(inner)));
        // Both are hidden by hand so that a second key could be seen to reopen them. The key must
        // not reopen them.
        Opened(chest).SetActive(false); Opened(inner).SetActive(false);
        Give(chest, Item("Key2", 44));
        Assert.False(On(Opened(chest)) || On(Opened(inner)));

        Give(altar, Item("Gem", 45));
        Assert.True(more.All(On) && !On(cover));
        Assert.Same(altar.gameObject, done);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.MiniGame_Succeed_CallBack, onDone);
        // Reward reaches the bar after the 1.7 second pick-up wait.
        Host.Wait(1.7f);
        Assert.True(InBar(reward));
    }

    [Fact]
    public void BubbleRotate_LightRevealsTheDarkBubblesAndRingTurnsThatBringThemHomeWin()
    {
        var game = Make<MiniGame31_BubbleRotate>(room, "Bubbles");
        // The bubble game is registered as the stage's only mini-game.
        Set(stage, "_miniGames", new List<MiniGame> { game });
        // The prefab templates live under a hidden holder, so the templates themselves never show.
        var prefabs = Hide(Make("Prefabs", room)).transform;
        var bubble = Get<MiniGame31_BubbleRotateItem>(game, "bubblePre");
        bubble.transform.SetParent(prefabs, false);
        Replace(bubble, "rectTransform", bubble.transform);
        var point = Get<MiniGame31_BubbleRotatePoint>(game, "pointPre");
        point.transform.SetParent(prefabs, false);
        var lamp = Slot<Element>("LampSlot", 3, 250, 300);   // the light shows the trigger when the torch is used there
        Replace(game, "trigger", Opened(lamp).AddComponent<FluorescenceTrigger>());
        var torch = Item("Torch", 3);
        // The game rect starts at scale zero and is expected to be back at zero after the win.
        var rect = Get<RectTransform>(game, "game_Rect"); rect.localScale = Vector3.zero;
        Play();

        // Opening builds the grid: 19 points, five of them dark with their bubbles hidden.
        Press(Get<Button>(game, "openBtn"));
        Host.Wait(0.6f);
        var points = Get<RectTransform>(game, "bubblesContent").GetComponentsInChildren<MiniGame31_BubbleRotatePoint>();
        Assert.Equal((19, 5, 5), (points.Length, points.Count(p => p.isBlackPoint), points.Count(p => !On(p.bubbleRotateItem))));
        Give(lamp, torch);
        // The torch on the lamp shows every bubble and hides the ray mask.
        Assert.True(points.All(p => On(p.bubbleRotateItem)) && !On(Get<GameObject>(game, "rayMask")));

        // Single throws if no point, or more than one, has that row and column, so a wrongly built
        // grid fails here.
        MiniGame31_BubbleRotatePoint At(int r, int c) => points.Single(p => p.row == r && p.column == c);
        // Waits 0.5 seconds after each press so the ring finishes turning before the next press.
        void Turn(int r, int c) { Press(At(r, c).button); Host.Wait(0.5f); }
        var rim = At(1, 0).bubbleRotateItem;
        Turn(1, 0);   // rim: no ring
        Assert.Same(rim, At(1, 0).bubbleRotateItem);
        var first = At(0, 0).bubbleRotateItem;
        Turn(1, 1);   // clockwise by one
        Assert.Same(first, At(0, 1).bubbleRotateItem);
        Assert.Equal(At(0, 1).Pos, first.transform.position);
        // These five turns leave the board one turn short: Wins is still 0, and Turn(1, 2) then
        // wins.
        foreach (var (r, c) in new[] { (3, 1), (3, 2), (3, 1), (1, 2), (1, 1) }) Turn(r, c);
        Assert.Equal(0, Wins);
        Turn(1, 2);
        // The extra wait lets the win play out before Wins is read.
        Host.Wait(0.5f);
        Assert.Equal(1, Wins);
        Assert.Equal(Vector3.zero, rect.localScale);
    }
}
