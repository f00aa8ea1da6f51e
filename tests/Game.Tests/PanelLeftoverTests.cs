/*
 * Each test builds a small scene of elements, slots and mini-games inside a hidden game view, then
 * drives it with clicks and timed waits and asserts on sprites, positions, alphas, volumes and the
 * Wins count. The constructor gives every test a stage with an eight-cell item bar and an empty
 * room. The helpers place collectible items along y 400 and target slots along y 0. Play then
 * hands the chosen mini-games to the stage and wakes the view, so each scene has to be fully wired
 * before Play is called.
 */
using System.Linq;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ET = Escape.Core.ElementType;

namespace Game.Tests;

/// <summary>Plain MiniGames and panel handlers on layouts built as prefabs hold them.</summary>
public class PanelLeftoverTests : EngineTest
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every fact gets its own view, stage and room
    /// from the constructor.
    /// </summary>
    readonly StageBase stage; readonly GameObject view; readonly Transform room;

    public PanelLeftoverTests()
    {
        LevelSetUp();
        // The view stays inactive while the scene is built, so Unity calls no Awake or Start under
        // it until Play activates it.
        view = Make("GameView", GameCanvas().transform); view.SetActive(false);
        stage = Make<StageBase>(view.transform, "Stage");
        // The stage's door is replaced with null, so these tests run without it.
        Replace(stage, "door", null);
        var bar = stage.BaseItemBar; bar.transform.localPosition = new Vector3(0, -550);
        // The bar gets eight 80x80 cells 90 apart: x runs -315, -225, … up to -315 + 90·7 = 315,
        // symmetric about 0, all at bar height -550.
        for (int i = 0; i < 8; i++)
        {
            var cell = Make<Image>(bar.transform, "Cell" + i);
            cell.rectTransform.sizeDelta = new Vector2(80, 80); cell.transform.localPosition = new Vector3(-315 + 90 * i, 0);
            bar.cellPositions.Add(cell.transform); bar.cellImages.Add(cell);
        }
        room = Make("Room", stage.transform).transform;
    }

    /// <summary>
    /// Builds a 100x100 element with an Image, a matching BoxCollider2D and the component T under
    /// the room. Only Affect pieces are collectible, and openObj is replaced with null.
    /// </summary>
    T Piece<T>(string name, int id, ET type, float x, float y) where T : Element
    {
        var go = Make(name, room, typeof(Image), typeof(BoxCollider2D), typeof(T));
        ((RectTransform)go.transform).sizeDelta = go.GetComponent<BoxCollider2D>().size = new Vector2(100, 100);
        go.transform.localPosition = new Vector3(x, y);
        var e = go.GetComponent<T>(); Replace(e, "openObj", null);
        e.id = id; e.elementType = type; e.isCollectible = type == ET.Affect;
        // Affected pieces get an "<name>Opened" child moved to index 0, which is the child Trigger
        // later reads with GetChild(0).
        if (type == ET.Affected) Make(name + "Opened", go.transform).transform.SetAsFirstSibling();
        return e;
    }
    /// <summary>
    /// Items sit at y 400 with x = -250 + 60·id, so ids 1, 2, 4 and 5 land at -190, -130, -10 and
    /// 50. Slots sit at y 0 with x = -300 + 100·id, and the optional effect goes into their affect
    /// field.
    /// </summary>
    Element Item(string name, int id) => Piece<Element>(name, id, ET.Affect, -250 + 60 * id, 400);
    Element Slot(string name, int id, ElectronicEffect fx = null) { var s = Piece<Element>(name, id, ET.Affected, -300 + 100 * id, 0); Replace(s, "affect", fx); return s; }
    static FluorescenceTrigger Trigger(Element slot) => slot.transform.GetChild(0).gameObject.AddComponent<FluorescenceTrigger>();
    T Game<T>(string name) where T : Component => Make<T>(room, name);
    /// <summary>
    /// The listed games become the stage's _miniGames list before the view is activated; one Step
    /// then lets the new components start. Play() with no games passes an empty list.
    /// </summary>
    void Play(params MiniGame[] games) { Set(stage, "_miniGames", games.ToList()); view.SetActive(true); Host.Step(); }
    /// <summary>
    /// Items are clicked 1.7 s apart, one after another.
    /// </summary>
    static void Collect(params Component[] items) { foreach (var i in items) { Click(i); Host.Wait(1.7f); } }
    static void Use(Component item, Component on) { Click(item); Click(on); Host.Step(); }
    static void Click(Component c, int times = 1) { for (int i = 0; i < times; i++) Host.Click(c.gameObject); }
    static void Press(object owner, string button, int times = 1) => Click(Get<Button>(owner, button), times);
    static T Hide<T>(T c) where T : Component { c.gameObject.SetActive(false); return c; }
    static Transform Hide(GameObject g) { g.SetActive(false); return g.transform; }
    static bool On(Component c) => c.gameObject.activeSelf;
    /// <summary>
    /// An item counts as in the bar only when its parent is one of the cell transforms. The null
    /// check comes first, so a destroyed or missing item reads as not in the bar.
    /// </summary>
    bool InBar(Component c) => c != null && stage.BaseItemBar.cellPositions.Contains(c.transform.parent);
    /// <summary>
    /// The sprites carry only a name, so the tests compare sprite names rather than art.
    /// </summary>
    static Sprite Art(string name) => new Sprite { name = name };

    [Fact]
    public void SlotLockOpensOnlyOnItsFullCodeAndTheDialOnTheLastSevenTurns()
    {
        // Four slot buttons cycle through three sprites, and the answer "2101" means slot 0 shows
        // s2, slot 1 shows s1, slot 2 shows s0 and slot 3 shows s1.
        var g30 = Game<MiniGame30_2>("Lock30");
        var slots = Enumerable.Range(0, 4).Select(i => Make("Slot" + i, g30.transform, typeof(Image), typeof(Button)).GetComponent<Button>()).ToList();
        Set(g30, "passwordButtons", slots);
        Set(g30, "passwordImages", slots.Select(s => s.GetComponent<Image>()).ToList());
        Set(g30, "passwordSprite", new[] { "s0", "s1", "s2" }.Select(Art).ToList()); Set(g30, "answer", "2101");
        var pass = Hide(Get<GameObject>(g30, "openPass"));
        var g80 = Game<MiniGame80_2>("Safe80");
        var door = Get<CanvasGroup>(g80, "safeBoxDoorGroup"); door.alpha = 1;
        var dial = Get<RectTransform>(g80, "rotateRect");
        Play(g30, g80);

        // Three clicks wrap one slot from s0 through s1 and s2 back to s0.
        Click(slots[0], 3);                          // three sprites: back to the first
        Assert.Equal("s0", slots[0].GetComponent<Image>().sprite.name);
        // Two more clicks leave slot 0 on s2 and one click puts slot 1 on s1. Slot 2 was never
        // clicked and stays on s0, so slot 3 is the only digit still wrong.
        Click(slots[0], 2); Click(slots[1]);
        Assert.False(On(pass));
        Click(slots[3]);
        Assert.True(On(pass));
        Host.Step();
        // One step after the pass shows, the open button is expected to be destroyed.
        Assert.True(Get<Button>(g30, "openBtn") == null);

        // A single left press turns the dial to z = 45 within 0.3 s.
        Press(g80, "leftBtn"); Host.Wait(0.3f);
        Assert.Equal(45f, dial.localEulerAngles.z, 1);
        // Reading left as 1 and right as 0, the presses so far are 1 followed by 000110, which
        // gives 1000110 and leaves the door shown.
        foreach (var c in "000110") Press(g80, c == '0' ? "rightBtn" : "leftBtn");
        Host.Wait(1f);
        Assert.True(On(door));                       // seven clicks, but the first was wrong
        Press(g80, "leftBtn");                       // the last seven now read 0001101
        Host.Wait(1f); Assert.False(On(door));
        // The dial has had four lefts and four rights by now, so it nets back to 0 mod 360.
        Assert.Equal(0f, Mathf.Repeat(dial.localEulerAngles.z, 360), 1);
        Press(g80, "openBtn"); Press(g80, "rightBtn");   // solved: reopened, the dial no longer turns
        Host.Wait(0.3f);
        Assert.Equal(0f, Mathf.Repeat(dial.localEulerAngles.z, 360), 1);
    }

    [Fact]
    public void TimeViewerShowsTheSlidInPapersTextForEachTimeline()
    {
        // The machine's own paper slot is pointed at this machine, and the machine the slot came
        // with is destroyed.
        var tm = Piece<Level69_TimeMachine>("TimeMachine", 0, ET.Affected, 200, 200);
        var slot = Get<Level69_inputPaper>(tm, "_inputPaper");
        Host.DestroyNow(Get<Level69_TimeMachine>(slot, "timeMachine").gameObject);
        Set(slot, "timeMachine", tm);
        tm.currentPaper = null;
        var viewer = Game<MiniGame69_1>("Viewer69");
        Replace(viewer, "machine", tm);
        var text = Get<Text>(viewer, "message");
        // The machine's nowPre trigger and the paper both carry id 2, which is what lets this
        // paper fit the machine.
        Get<MultipleTriggerElementItem>(tm, "nowPre").id = 2;
        var paper = Item("NowPaper", 0); paper.gameObject.AddComponent<MultipleTriggerElementItem>().id = 2;
        Play(viewer);
        Collect(paper);

        Press(viewer, "openBtn"); Press(viewer, "pastButton");   // no paper inside: nothing to read
        Assert.True(string.IsNullOrEmpty(text.text));
        // Once used, the paper is held by the machine, yet reopening the viewer still shows no
        // text. Text appears only after machineBtn slides the paper in.
        Use(paper, tm);                              // held by the machine, not yet slid in
        Press(viewer, "closeBtn"); Press(viewer, "openBtn");
        Assert.True(string.IsNullOrEmpty(text.text));
        Press(tm, "machineBtn");
        Press(viewer, "closeBtn"); Press(viewer, "openBtn");
        // After machineBtn the reopened viewer shows the present timeline's text. The past and
        // future buttons then switch between the two endings.
        Assert.Equal("____.2.29\n \nWe are all wrong! ! !", text.text);
        Press(viewer, "pastButton");
        Assert.EndsWith("We've traveled through time!", text.text);
        Press(viewer, "futureButton");
        Assert.EndsWith("We are all wrong! ! !", text.text);
    }

    [Fact]
    public void PanelsOpenFromEveryButtonToTheirSpotAndRecheckTheRadioOnOpen()
    {
        // movePos (100, -50) is where game 79's panel is expected to end up once it opens.
        var g79 = Game<MiniGame_079>("Panel79"); Set(g79, "movePos", new Vector2(100, -50));
        var more = Game<MiniGame_MoreButton>("PanelMore");
        // The null in the middle of openButtons is left in on purpose, so the panel must still
        // open from the buttons on either side of it.
        var extra = new[] { Make<Button>(room, "Open2"), null, Make<Button>(room, "Open3") };
        Set(more, "openButtons", extra);
        var g37 = Game<MiniGame_037>("Radio37");
        var radio = Get<Radio>(g37, "radio");
        // The radio gets an answer of 0.1, a single clip, and the same AudioSource as the
        // mini-game, so both are checked through one volume.
        Set(radio, "answer", 0.1f); Set(radio, "showAnswer", "1"); Set(radio, "audios", new[] { new AudioClip() });
        Replace(g37, "audioSource", radio.audioSource);
        // Both panels start closed: scale zero, group alpha zero and rect inactive, so the tests
        // can see opening restore all three.
        foreach (var g in new MiniGame[] { g79, more })
        { var r = Get<RectTransform>(g, "game_Rect"); r.localScale = Vector3.zero; Get<CanvasGroup>(g, "myGroup").alpha = 0; r.gameObject.SetActive(false); }
        Play(g79, more, g37);

        // After 0.6 s the panel is expected at movePos with scale and alpha back at 1.
        Press(g79, "openBtn"); Host.Wait(0.6f);
        var rect = Get<RectTransform>(g79, "game_Rect");
        Assert.Equal(new Vector3(100, -50), rect.localPosition);
        Assert.Equal(1f, rect.localScale.x, 3); Assert.Equal(1f, Get<CanvasGroup>(g79, "myGroup").alpha, 3);

        var moreRect = Get<RectTransform>(more, "game_Rect");
        Click(extra[2]); Host.Wait(0.6f);
        Assert.True(On(moreRect)); Assert.Equal(1f, moreRect.localScale.x, 3);
        Press(more, "closeBtn"); Host.Wait(0.6f);
        Assert.Equal(0f, moreRect.localScale.x, 3);
        Click(extra[0]); Host.Wait(0.6f);
        Assert.Equal(1f, moreRect.localScale.x, 3);

        // Opening before any tuning leaves the volume at 0. After one right press it is 0.8,
        // closing mutes it, and reopening gives 0.8 again because the station is rechecked on
        // open.
        Press(g37, "openBtn");
        Assert.Equal(0f, radio.audioSource.volume);  // off the station
        Press(radio, "rightButton");
        Assert.Equal(0.8f, radio.audioSource.volume, 3);
        Press(g37, "closeBtn");
        Assert.Equal(0f, radio.audioSource.volume);
        Press(g37, "openBtn");
        Assert.Equal(0.8f, radio.audioSource.volume, 3);
    }

    [Fact]
    public void ItemsOnTriggersAndEffectsLowerTheHookShrinkTheSupportLightTheLampAndFreeTheKey()
    {
        // Items 1, 2, 4 and 5 each match the slot with the same id: ScaleSlot, HookSlot,
        // BatterySlot and LampSocket.
        var (support, hook, battery, bulb) = (Item("Weight", 1), Item("Crank", 2), Item("Battery", 4), Item("Bulb", 5));
        var g43 = Game<MiniGame43_2>("Scale43"); var s43 = Slot("ScaleSlot", 1);
        Replace(g43, "trigger", Trigger(s43)); Replace(g43, "stageBase", stage);
        var strut = Get<RectTransform>(g43, "structRect"); strut.sizeDelta = new Vector2(40, 200);
        var g80 = Game<MiniGame80_3>("Hook80"); var s80 = Slot("HookSlot", 2);
        Replace(g80, "trigger", Trigger(s80)); Replace(g80, "stageBase", stage);
        var hookRect = Get<RectTransform>(g80, "hookRect");
        // Box89 is a plain MiniGame, and the callback acts as the battery slot's effect and closes
        // Box89 once the battery is placed.
        var g89 = Game<MiniGame>("Box89"); var cb = Game<MiniGame89_4CallBack>("Box89Done"); var s89 = Slot("BatterySlot", 4, cb);
        Replace(cb, "mini", g89); var key = Hide(Get<GameObject>(cb, "key"));
        var lamp = Game<Level100_Light>("Lamp"); var s100 = Slot("LampSocket", 5, lamp);
        var lampImg = Get<Image>(lamp, "light"); var msg = Get<Image>(lamp, "message"); var glow = Get<Image>(lamp, "mask2");
        lampImg.color = msg.color = new Color(1, 1, 1, 0);
        // The ceiling light is wired to the lamp so that its switch can show or hide the lamp's
        // images.
        var room100 = Game<Level100_electricLight>("CeilingLight"); Replace(room100, "light", lamp);
        var masks = new[] { "mask1", "mask2" }.Select(f => Get<Image>(room100, f)).ToArray();
        // Only Box89 is handed to the stage; the other games work directly from their triggers and
        // effects.
        Play(g89);

        Collect(support, hook, battery, bulb);
        // Within 0.6 s the 200-tall strut shrinks to 24 and the first win is counted.
        Use(support, s43); Host.Wait(0.6f);
        Assert.Equal(24f, strut.sizeDelta.y, 1); Assert.Equal(1, Wins);
        // The hook reaches y -60 by 0.8 s, but its win only arrives after another 0.9 s, which
        // takes Wins to 2.
        Use(hook, s80); Host.Wait(0.8f);
        Assert.Equal(-60f, hookRect.localPosition.y, 1); Assert.Equal(1, Wins);
        Host.Wait(0.9f);
        Assert.Equal(2, Wins);

        Press(g89, "openBtn"); Host.Wait(0.6f);
        var box = Get<RectTransform>(g89, "game_Rect");
        Use(battery, s89); Host.Wait(0.6f);
        // Placing the battery counts the third win, shows the key, disables the callback button
        // and shrinks the box to scale 0.
        Assert.Equal(3, Wins); Assert.True(On(key)); Assert.False(Get<Button>(cb, "btn").enabled);
        Assert.Equal(0f, box.localScale.x, 3);

        // After 0.75 s the particles play, the mask2 glow is clear and the message is opaque. By
        // 0.3 s later the lamp image is past 0.8 alpha.
        Use(bulb, s100); Host.Wait(0.75f);
        Assert.True(Get<ParticleSystem>(lamp, "_particleSystem").isPlaying);
        Assert.Equal(0f, glow.color.a, 2); Assert.Equal(1f, msg.color.a, 2);
        Host.Wait(0.3f);
        Assert.True(lampImg.color.a > 0.8f);        // flickering
        // Switching the ceiling light off enables both masks along with the lamp and message
        // images and sets the closed-light sprite. A second press disables them all.
        Press(room100, "switchButton");              // ceiling light off: masks on, the lamp shows
        Assert.True(masks.All(m => m.enabled) && lampImg.enabled && msg.enabled);
        Assert.True(Get<Image>(room100, "lightClose").enabled && !Get<Image>(room100, "lightOpen").enabled);
        Press(room100, "switchButton");
        Assert.False(masks.Any(m => m.enabled) || lampImg.enabled || msg.enabled);
    }

    [Fact]
    public void PoolPaperReadsTheLampWhenTheLiquidArrivesAndFollowsTheSwitchAfter()
    {
        var paperItem = Item("Paper", 0); var liquid = Item("Liquid", 1);
        // The pool is an Affected piece with id 9. It holds references to both items and to its
        // mini-game panel.
        var pool = Piece<Level98_pool>("Pool", 9, ET.Affected, 200, 0);
        var g98 = Game<MIniGame98_2>("Pool98");
        Replace(pool, "paper", paperItem.gameObject); Replace(pool, "liquidMedicine", liquid.gameObject); Replace(pool, "miniGame", g98);
        // The named sprites let the assertions tell the paper, water and light states apart.
        foreach (var f in new[] { "paper2147", "paper2890", "waterBlue", "lightOpen", "lightClose" }) Set(g98, f, Art(f));
        var paper = Hide(Get<Image>(g98, "paper")); var water = Get<Image>(g98, "water");
        var sw = Game<Level98_Switch>("Switch"); Replace(sw, "pool", g98);
        Play();

        Collect(paperItem, liquid);
        Use(paperItem, pool);
        // Using the paper shows the panel's paper image and destroys the item, so Unity's
        // overloaded == reports it as null.
        Assert.True(On(paper) && paperItem == null);
        // With the light on but no liquid yet, the paper sprite stays null.
        Press(sw, "switchBtn");                      // light on, no liquid yet: paper unchanged
        Assert.Equal("lightOpen", Get<Image>(g98, "light2").sprite.name); Assert.Null(paper.sprite);
        // Once the liquid arrives with the light already on, the water turns blue and the paper
        // shows paper2890. Turning the light off afterwards swaps the paper to paper2147 and flips
        // the switch to y scale -1.
        Use(liquid, pool);
        Assert.Equal("waterBlue", water.sprite.name); Assert.Equal("paper2890", paper.sprite.name);
        Press(sw, "switchBtn");
        Assert.Equal("paper2147", paper.sprite.name);
        Assert.Equal(-1f, Get<RectTransform>(sw, "switchRect").localScale.y);
    }

    [Fact]
    public void SwitchesLadderChainWheelAndSliderMoveTheirParts()
    {
        var g84 = Game<MiniGame84_3>("Ladder84"); Replace(g84, "stageBase", stage);
        // The lever starts hidden at scale zero, so the first press of the switch base must not
        // move the ladder.
        var lever = Hide(Get<RectTransform>(g84, "switchRect")); lever.localScale = Vector3.zero;
        var target = Get<RectTransform>(g84, "ladderTargetPoint"); target.localPosition = new Vector3(200, 300);
        var ladder = Get<RectTransform>(g84, "ladderRect");
        var hole = Game<MiniGame107_WallHole>("WallHole");
        var chain = Get<RectTransform>(hole, "ironChainRect"); var on = Get<GameObject>(hole, "switchOn").transform;
        var wheel = Piece<L29_wheel>("Wheel", 0, ET.Affect, 300, -200); wheel.isCollectible = false;
        var wheelImg = Get<Image>(wheel, "selfImage"); wheelImg.color = new Color(1, 1, 1, 0.3f);
        var shown = Hide(Get<GameObject>(wheel, "showObj"));
        var knob = Make("Knob", room).transform;
        var gears = new[] { Make<Image>(knob, "Gear1"), Make<Image>(knob, "Gear2") };
        var spin = Game<RotateAnim_091>("Spin"); Set(spin, "rotates", gears);
        Play();

        Press(g84, "switchBaseBtn"); Host.Wait(2.5f);     // lever not placed yet
        Assert.Equal(0, Wins);
        lever.gameObject.SetActive(true);
        // With the lever showing, two presses and 2.5 s bring the ladder to the target's world
        // position and count the win.
        Press(g84, "switchBaseBtn", 2); Host.Wait(2.5f);
        Assert.Equal(1, Wins); Assert.Equal(target.position, ladder.position);

        // At rest the chain sits at y 50 with switchOn hidden. One press raises it to 356 within
        // 1.1 s. A second press brings it down, midway at 0.4 s and back at 50 after 1.1 s in all.
        Host.Step(); Assert.Equal(50f, chain.anchoredPosition.y, 1); Assert.False(On(on));
        Press(hole, "switchBtn"); Host.Wait(1.1f);
        Assert.Equal(356f, chain.anchoredPosition.y, 1); Assert.True(On(on));
        Press(hole, "switchBtn"); Host.Wait(0.4f);
        Assert.InRange(chain.anchoredPosition.y, 51f, 355f);
        Host.Wait(0.7f);
        Assert.Equal(50f, chain.anchoredPosition.y, 1); Assert.False(On(on));

        // The wheel is an Affect piece made non-collectible, so clicking it brings its image to
        // full alpha and shows showObj instead of moving it into the bar.
        Click(wheel);
        Assert.Equal(1f, wheelImg.color.a); Assert.True(On(shown)); Assert.False(InBar(wheel));

        var slider = Get<Slider>(spin, "slider");
        // The value is set directly in place of a drag. At 0.5 both gears read 45°, and at 0.95
        // their parent knob is hidden.
        slider.value = 0.5f;                         // as the slider's drag sets it
        Assert.True(gears.All(g => Mathf.Abs(g.transform.localEulerAngles.z - 45f) < 0.1f) && knob.gameObject.activeSelf);
        slider.value = 0.95f;
        Assert.False(knob.gameObject.activeSelf);
    }
}
