/*
 * Checks level-specific pieces on a game view that starts hidden; Play turns the view on only
 * after every field is set. The constructor builds an eight-cell item bar and a Room under the
 * stage. Piece, Item, Slot and Effect place elements in the room, and Effect also records each
 * target in creation order. Collect, Use and Give act like a player: click an item to collect it,
 * then click the item and its target to use it, then step. Assertions read active flags, sprites,
 * colors and bar membership through On and InBar.
 */
using System.Collections.Generic;
using System.Linq;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ET = Escape.Core.ElementType;

namespace Game.Tests;

public class LevelLeftoverTests : EngineTest
{
    readonly StageBase stage;
    readonly GameObject view;
    readonly Transform room;

    public LevelLeftoverTests()
    {
        LevelSetUp();
        var canvas = GameCanvas().transform;
        // The view starts inactive, so everything created under it stays asleep until Play.
        view = Hide(Make("GameView", canvas));
        stage = Make<StageBase>(view.transform, "Stage");
        Empty(stage, "door");
        var bar = stage.BaseItemBar;
        bar.transform.localPosition = new Vector3(0, -550);
        // Eight 80x80 cells sit 90 apart from -315, so cell 7 lands at -315 + 630 = 315 and the
        // bar is centred on the stage.
        for (int i = 0; i < 8; i++)
        {
            var cell = Make<Image>(bar.transform, "Cell" + i);
            cell.rectTransform.sizeDelta = new Vector2(80, 80); cell.transform.localPosition = new Vector3(-315 + 90 * i, 0);
            bar.cellPositions.Add(cell.transform); bar.cellImages.Add(cell);
        }
        // Every piece is made under Room, a child of the stage.
        room = Make("Room", stage.transform).transform;
    }

    /// <summary>An element with a 100x100 image and collider; an Affected one gets a first child a match shows.</summary>
    T Piece<T>(string name, int id, ET type, float x = 0, float y = 0) where T : Component
    {
        // T is added last, after the image and collider.
        var go = Make(name, room, typeof(Image), typeof(BoxCollider2D), typeof(T));
        ((RectTransform)go.transform).sizeDelta = go.GetComponent<BoxCollider2D>().size = new Vector2(100, 100);
        go.transform.localPosition = new Vector3(x, y);
        // Only when T is an Element are id and type set; other types get just the image, collider,
        // size and position.
        if (go.GetComponent<T>() is Element e)
        {
            Empty(e, "openObj");
            // Only Affect pieces are collectible here; Layout.Item also marks Keys.
            e.id = id; e.elementType = type; e.isCollectible = type == ET.Affect;
            if (type == ET.Affected) Make(name + "Opened", go.transform).transform.SetAsFirstSibling();
        }
        return go.GetComponent<T>();
    }
    /// <summary>
    /// Every Item starts at the same point, (-250, 400); the tests click them by object, not by
    /// position.
    /// </summary>
    Element Item(string name, int id = 0) => Piece<Element>(name, id, ET.Affect, -250, 400);
    T Slot<T>(string name, int id, float x = 250, float y = 300) where T : Component => Piece<T>(name, id, ET.Affected, x, y);
    /// <summary>A target that fires its effect when an item of its id is used on it.</summary>
    T Effect<T>(int id) where T : ElectronicEffect
    {
        // targets grows in call order, so when Effect is called for ids 1, 2, 3 and so on,
        // targets[id - 1] is the slot for that id.
        var fx = Make<T>(room); var on = Slot<Element>("On" + id, id); Set(on, "affect", fx); targets.Add(on); return fx;
    }
    readonly List<Element> targets = new List<Element>();
    /// <summary>
    /// Turning on the view wakes every piece at once, and one step lets them start.
    /// </summary>
    void Play() { view.SetActive(true); Host.Step(); }
    /// <summary>
    /// A wait of 1.7 per item lets each one settle in the bar before the next click.
    /// </summary>
    static void Collect(params Component[] items) { foreach (var i in items) { Host.Click(i.gameObject); Host.Wait(1.7f); } }
    static void Use(Component item, Component on) { Host.Click(item.gameObject); Host.Click(on.gameObject); Host.Step(); }
    /// <summary>
    /// Each item is collected, then chosen and used on the target, before the next item is handled.
    /// </summary>
    static void Give(Component on, params Component[] items) { foreach (var i in items) { Collect(i); Use(i, on); } }
    static void Press(Component button) => Host.Click(button.gameObject);
    static T Hide<T>(T c) where T : Component { c.gameObject.SetActive(false); return c; }
    static GameObject Hide(GameObject g) { g.SetActive(false); return g; }
    /// <summary>
    /// Accepts a GameObject or a component and reports that object's own active flag.
    /// </summary>
    static bool On(object o) => (o as GameObject ?? ((Component)o).gameObject).activeSelf;
    /// <summary>
    /// Unity's null check makes this false for a destroyed or missing item; it is true only when
    /// the item's parent is one of the bar cells.
    /// </summary>
    bool InBar(Component c) => c != null && stage.BaseItemBar.cellPositions.Contains(c.transform.parent);
    /// <summary>
    /// Takes name and value pairs: R(t, "a", x, "b", y) replaces field a with x and field b with y;
    /// a null value casts to Object and is passed on as null.
    /// </summary>
    static void R(object t, params object[] p) { for (int i = 0; i < p.Length; i += 2) Replace(t, (string)p[i], (Object)p[i + 1]); }
    static Sprite Art(string n) => Resources.Load<Sprite>("Art/" + n);

    [Fact]
    public void CopierPartsOpenPerItemAndShowThePaper()
    {
        // Copier is an Affected slot with id 20, and all three parts share that id.
        var copier = Slot<Level94_Copier>("Copier", 20, 0, 300);
        var parts = Enumerable.Range(1, 3).Select(i => Item("Part" + i, 20)).ToArray();
        for (int i = 0; i < 3; i++) Set(copier, "item_" + (i + 1), parts[i].gameObject);
        // The three open images and the paper start hidden, so the test can see them turn on.
        var opened = parts.Select((_, i) => Hide(Get<GameObject>(copier, "openItem_" + (i + 1)))).ToArray();
        var paper = Hide(Get<GameObject>(copier, "paper"));
        Play();

        // Giving only the middle part shows its own open image and the paper, leaves the other two
        // hidden and uses up the part.
        Give(copier, parts[1]);
        Assert.True(On(opened[1]) && On(paper) && !On(opened[0]) && !On(opened[2]) && parts[1] == null);
        // The other two parts, given in reverse order, open their own images.
        Give(copier, parts[2], parts[0]);
        Assert.True(opened.All(On));
    }

    [Fact]
    public void ItemsUsedOnTargetsFireTheirSceneEffects()
    {
        // Effect creates targets 1 to 7 in this order. Most of the state each effect changes is
        // first set to the opposite value, so the change can be seen.
        var candle = Effect<CandleAffected>(1); var cloth = Get<BoxCollider2D>(candle, "clothCollider"); cloth.enabled = false;
        var copier = Effect<Level94_CopierOpen>(2);
        var res = new[] { "resistance1", "resistance2" }.Select(n => Hide(Get<GameObject>(copier, n))).ToArray();
        var mini = Get<MiniGame94_2>(copier, "mini");
        var papers = new[] { "paper1", "paper2", "paper3" }.Select(p => Get<Image>(mini, p)).ToArray();
        foreach (var p in papers) p.enabled = false;
        var black2 = Get<Image>(copier, "black2"); black2.color = Color.black;
        var pass = Effect<Level88Password>(3); var lights = new List<Image> { Make<Image>(room), Make<Image>(room) };
        Set(pass, "lights", lights); Set(pass, "light_green", Art("green"));
        var card = Hide(Get<Image>(pass, "card")); card.color = new Color(1, 1, 1, 0);
        var pwBtn = Get<Button>(pass, "passwordBtn"); pwBtn.enabled = false;
        var cover = Effect<Level90_cover>(4);
        var c1 = Get<Image>(cover, "cover_1"); var c2 = Get<Image>(cover, "cover_2"); c2.color = new Color(1, 1, 1, 0);
        var cabinet = Effect<Level57_GlassCabinet>(5); Set(cabinet, "cabinetBad", Art("bad"));
        var bad2 = Hide(Get<GameObject>(cabinet, "cabinetBad2")); var shard = Hide(Get<Image>(cabinet, "GlassFragment"));
        var glass = Effect<Level48_Glass>(6);
        Set(glass, "paste", Art("paste")); Set(glass, "brushPaste", Art("brushPaste"));
        var brush = Get<Element>(glass, "brush"); brush.enabled = false; var pane = Get<Image>(glass, "glass");
        var monitor = Effect<Level75Monitor>(7);
        Set(monitor, "sprites", Enumerable.Range(0, 10).Select(i => Art("d" + i)).ToList());
        // Answer 31 picks sprites d3 and then d1 from the ten digit sprites d0 to d9.
        Get<Level75AfferentMachine>(monitor, "_afferentMachine").answer = "31";
        var disc = Hide(Get<Image>(monitor, "compactDisc")); var screen = Get<Button>(monitor, "screen"); screen.enabled = false;
        Play();

        // Each key's id equals its target's, so key id goes to targets[id - 1] and opens only that
        // target.
        for (int id = 1; id <= 7; id++) Give(targets[id - 1], Item("Key" + id, id));
        // The extra 0.7 lets the timed effects finish before the checks.
        Host.Wait(0.7f);
        Assert.True(cloth.enabled && On(Get<GameObject>(candle, "candle_new")) && !On(Get<GameObject>(candle, "candle")));
        Assert.True(res.All(On) && papers.All(p => p.enabled) && Get<Image>(mini, "floor").color == Color.white);
        Assert.True(!On(Get<GameObject>(copier, "black1")) && black2.color == Color.white);
        Assert.True(pwBtn.enabled && On(card) && lights.All(l => l.sprite == Art("green")));
        Assert.True(!On(c1) && !On(Get<BoxCollider2D>(cover, "collider")) && c2.color.a == 0);
        // The cabinet switches to the bad sprite and shows its crack and shard; its own element
        // and collider are switched off.
        Assert.True(Get<Image>(cabinet, "cabinet").sprite == Art("bad") && On(bad2) && On(shard));
        Assert.False(Get<Element>(cabinet, "element").enabled || Get<BoxCollider2D>(cabinet, "_collider2D").enabled);
        // Unity's == treats the glass's destroyed collider as null; the pane also stops taking
        // raycasts and shows the paste.
        Assert.True(brush.enabled && Get<BoxCollider2D>(glass, "collider") == null && !pane.raycastTarget && pane.sprite == Art("paste"));
        Assert.Same(Art("brushPaste"), Get<Image>(glass, "brushImage").sprite);
        // The disc shows at y 190 and the screen becomes pressable.
        Assert.True(On(disc) && screen.enabled && disc.transform.localPosition.y == 190);
        Assert.Equal((-250f, 0f), (card.transform.localPosition.y, card.color.a));   // slid down in its parent, faded out
        var shown = Get<Image>(monitor, "showImage");
        // The first press starts playback at d3, the first digit of 31; the second digit, d1,
        // follows within the next second.
        Press(screen); Host.Wait(0.2f);
        Assert.Same(Art("d3"), shown.sprite);
        Press(screen);                               // playing: the tap does not restart it
        Host.Wait(1f);
        Assert.Same(Art("d1"), shown.sprite);
        // Once playback has ended, a press starts it again from d3.
        Host.Wait(1f); Press(screen); Host.Wait(0.2f);
        Assert.Same(Art("d3"), shown.sprite);
    }

    [Fact]
    public void ButtonsAndActionsHandTheirElementsToTheBarAndFramesShowTheirParts()
    {
        // The disc item is hidden until its button hands it over.
        var discBtn = Make<Level75CompactDisc>(room, "DiscSlot"); var disc = Hide(Item("Disc"));
        Replace(discBtn, "CompactDisc", disc);
        var collect = Make<CollectElement>(room);
        var key = Hide(Item("HiddenKey")); Replace(collect, "element", key);
        var cabinet = Slot<ActionElement>("Cabinet", 9, 0, 0);
        var glassAction = cabinet.gameObject.AddComponent<CollectGlass>();
        var shard = Hide(Item("Shard")); Set(glassAction, "element", shard); Set(cabinet, "elementAction", glassAction);
        var snake = Piece<Level72_SnakeCover>("SnakeCover", 0, ET.Affect, 0, -200);
        var snakeBtn = Get<Button>(snake, "btn"); snakeBtn.enabled = false;
        var paper = Piece<Level94_paper>("Paper", 0, ET.Affect, 200, -200);
        var frame = Slot<L21_BirdFrame>("BirdFrame", 50, 0, 300);
        var birdBtn = Hide(Get<Button>(frame, "BirdMissionBtn"));
        var fridge = Make<MiniGame104_Refrigerator>(room, "Fridge");
        var open = Get<GameObject>(fridge, "doorOpen");
        Play();

        // Pressing selfBtn moves the hidden disc into the bar, marks it collected and hides the
        // button's own object.
        Press(Get<Button>(discBtn, "selfBtn")); Host.Wait(1.7f);
        Assert.True(InBar(disc) && !On(discBtn) && disc.isCollected);
        Press(Get<Button>(collect, "myButton")); Host.Wait(1.7f);
        Assert.True(InBar(key) && !On(Get<Button>(collect, "myButton")));
        // A Hammer with the cabinet's id, 9, plays CollectGlass, which puts the shard in the bar
        // and sets the cabinet's x and y scale to 0 (Vector3.forward is (0, 0, 1)).
        Give(cabinet, Item("Hammer", 9)); Host.Wait(1.7f);
        Assert.True(InBar(shard) && cabinet.transform.localScale == Vector3.forward);
        // The snake cover's button is enabled once the cover is collected.
        Collect(snake);
        Assert.True(snakeBtn.enabled && InBar(snake));
        Collect(paper);
        Assert.True(InBar(paper));
        Host.Click(paper.gameObject);                // a collected paper is chosen
        Assert.Same(paper, stage.BaseChooseItem);

        // Pressing the frame shows the bird mission button; the fridge door is still closed at
        // this point.
        Press(frame);
        Assert.True(On(birdBtn) && !On(open));
        // openDoorBtn shows doorOpen and hides doorClose; closeDoorBtn hides doorOpen again.
        Press(Get<Button>(fridge, "openDoorBtn"));
        Assert.True(On(open) && !On(Get<GameObject>(fridge, "doorClose")));
        Press(Get<Button>(fridge, "closeDoorBtn"));
        Assert.False(On(open));
    }

    [Fact]
    public void CircleJigsawWinsOnlyWhenEveryRingMatchesTheFirst()
    {
        // The panel is a plain MiniGame listed in the stage's _miniGames, and the jigsaw is wired
        // to it as its minigame.
        var game = Make<MiniGame>(room, "RingPanel");
        Set(stage, "_miniGames", new List<MiniGame> { game });
        var rings = Make<CircleJigsaw>(Get<RectTransform>(game, "game_Rect"), "Rings"); Replace(rings, "minigame", game);
        // Slot is the one end point that every ring is dragged onto.
        var slot = (RectTransform)Make("Slot", rings.transform).transform;
        var items = new CircleJigsawItem[2];
        for (int i = 0; i < 2; i++)
        {
            // The rings are stacked at x 250, at y -200 and -350.
            items[i] = Make("Ring" + i, rings.transform, typeof(Image), typeof(CircleJigsawItem)).GetComponent<CircleJigsawItem>();
            ((RectTransform)items[i].transform).anchoredPosition = new Vector2(250, -200 - 150 * i);
            // Each ring's references point to itself, the slot and the jigsaw, and its canvas is
            // set to null.
            R(items[i], "rectTransform", items[i].transform, "endRect", slot, "circleJigsaw", rings, "canvas", null);
            Set(items[i], "isMove", true);
        }
        Set(rings, "items", items);
        Play();

        // A turn first drops the ring on the slot and then drags it by (-70, 70), which leaves it
        // rotated 40 degrees about z.
        void Turn(CircleJigsawItem r)
        {
            Host.Drag(r.gameObject, slot.position); Host.Wait(0.1f);
            Host.Drag(r.gameObject, r.transform.position + new Vector3(-70, 70)); Host.Wait(0.6f);
        }
        Turn(items[0]);
        Assert.Equal(40f, items[0].transform.eulerAngles.z, 2);
        Assert.Equal(0, Wins);                       // the second ring is still at 0
        Turn(items[1]);
        // With both rings turned to 40 degrees, the level is won.
        Assert.Equal(1, Wins);
    }
}
