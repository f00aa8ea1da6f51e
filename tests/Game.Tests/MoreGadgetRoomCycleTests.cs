/*
 * Drives gameplay components through the hosted engine and checks what they show: a fader, flasher
 * and rotator, two stage rooms, a microwave and stave panel, and several code and cycle puzzles.
 * Level builds a stage inside a hidden holder under the game canvas. Nothing there wakes until
 * Play activates that holder and steps the host once, so each test wires private fields before any
 * component runs. Items are collectible elements that a click and a 1.7 s wait move into the
 * stage's three-cell bar. Give then chooses such an item and uses it on a slot of the same id.
 * Wins is checked as a running total within each test.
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
    /// <summary>J15 gadgets, J16 room panels, J4 cycles, J5 sequences, J6 toggles not covered elsewhere.</summary>
    public class MoreGadgetRoomCycleTests : EngineTest
    {
        /// <summary>
        /// xUnit builds a new instance for every fact, so LevelSetUp runs again before each test.
        /// </summary>
        public MoreGadgetRoomCycleTests() => LevelSetUp();

        /// <summary>A level prefab under the "GameController" canvas, asleep until Play(): stage (no door), 3-cell item bar.</summary>
        static Transform Level<T>(out T stage) where T : StageBase
        {
            // The holder is hidden, not the stage, so Play can wake the whole level by activating
            // level.parent.
            var holder = Hidden(Make("Level", GameCanvas().transform));
            stage = Make<T>(holder.transform, "Stage");
            Empty(stage, "door");
            var bar = stage.BaseItemBar;
            // The same ordered list feeds both cellPositions and cellImages, so index i names one
            // cell in both; Cell(s, i) reads it back through cellPositions.
            var cells = Enumerable.Range(0, 3).Select(i => Add<Image>(bar.transform, "Cell" + i)).ToList();
            foreach (var c in cells) c.rectTransform.sizeDelta = new Vector2(100, 100);
            Set(bar, "cellPositions", cells.Select(c => c.transform).ToList());
            Set(bar, "cellImages", cells);
            return stage.transform;
        }

        static Transform Level() => Level<StageBase>(out _);
        /// <summary>
        /// Activating the holder wakes the stage and everything under it. The single step lets
        /// their enable-time code run before the first click.
        /// </summary>
        static void Play(Transform level) { level.parent.gameObject.SetActive(true); Host.Step(); }

        static T Panel<T>(Transform level) where T : MiniGame
        {
            var mini = Make<T>(level);
            // Adding the panel to the stage's private _miniGames list registers it with the stage;
            // Make alone only parents it under the level.
            Get<List<MiniGame>>(level.GetComponent<StageBase>(), "_miniGames").Add(mini);
            return mini;
        }

        static Element Item(Transform parent, string name)
        {
            var e = Add<Element>(parent, name);
            // Clicking a collectible element is what sends it to the item bar in Give and the
            // tests.
            e.isCollectible = true;
            Empty(e, "openObj"); // a prefab leaves openObj unset
            return e;
        }

        /// <summary>The trigger as a level holds it: the hidden first child of an Affected element of this id.</summary>
        static Element TriggerSlot(Transform parent, Component trigger, int id)
        {
            var slot = Add<Element>(parent, trigger.name + "Slot");
            Empty(slot, "openObj");
            slot.elementType = ElementType.Affected; slot.id = id;
            Hidden(trigger.gameObject).transform.SetParent(slot.transform, false);
            // SetParent places the trigger last among the slot's children. Moving it first matches
            // the summary's first child whichever children the slot already has.
            trigger.transform.SetAsFirstSibling();
            return slot;
        }

        /// <summary>The item of the slot's id collected into the bar, chosen and used on the slot.</summary>
        static void Give(Element slot, Transform parent)
        {
            var item = Item(parent, "ItemFor" + slot.name);
            item.id = slot.id;
            // One step so the freshly made item is live before it is clicked.
            Host.Step();
            // The first click collects it; the tests wait 1.7 s each time before checking that an
            // item has reached a bar cell.
            Click(item); Wait(1.7f);
            // The second click selects the item in the bar and the click on the slot uses it; the
            // ids match because of the line above.
            Click(item); Click(slot); Host.Step();
        }

        static T Add<T>(Transform parent, string name) where T : Component => Make(name, parent, typeof(T)).GetComponent<T>();
        /// <summary>
        /// Each button gets its own GameObject with an Image and a Button, named name plus its
        /// index, for example btn0 to btn3.
        /// </summary>
        static Button[] Btns(Transform parent, int n, string name = "btn") =>
            Enumerable.Range(0, n).Select(i => Make(name + i, parent, typeof(Image), typeof(Button)).GetComponent<Button>()).ToArray();
        static Image[] Imgs(Button[] b) => b.Select(x => x.GetComponent<Image>()).ToArray();
        static Sprite[] Sprites(int n) => Enumerable.Range(0, n).Select(i => new Sprite { name = "s" + i }).ToArray();
        static void Click(Component c, int times = 1) { for (int i = 0; i < times; i++) Host.Click(c.gameObject); }
        static void Press(Button[] buttons, params int[] order) { foreach (var i in order) Click(buttons[i]); }
        /// <summary>
        /// Accepts a field holding either a GameObject or a Component. A field holding any other
        /// type fails the cast, and a null field fails on .gameObject.
        /// </summary>
        static GameObject Obj(object owner, string field) { var v = Get<object>(owner, field); return v as GameObject ?? ((Component)v).gameObject; }
        static Transform Cell(StageBase s, int i) => s.BaseItemBar.cellPositions[i];
        /// <summary>
        /// Signed shortest turn in [-180, 180], so a wrap past 360 does not break the asserts: from
        /// 350 to 10 gives IEEERemainder(-340, 360) = 20.
        /// </summary>
        static float Turn(float from, float to) => (float)System.Math.IEEERemainder(to - from, 360);
        static void Wait(float s) => Host.Wait(s);
        static GameObject Hidden(GameObject g) { g.SetActive(false); return g; }

        [Fact]
        public void FaderSwapsItsListsAfterItsDelayForItsMaxClicksFlasherLoopsRotatorTurnsOnRealTime()
        {
            // Parented to nothing and hidden until all three parts are wired, so the fader's
            // initOnAwake setup sees both lists.
            var holder = Hidden(Make("Holder", null));
            var fader = Add<ImageFader>(holder.transform, "Fader");
            var (a, b) = (Add<Image>(fader.transform, "A"), Add<Image>(fader.transform, "B"));
            Set(fader, "fadeInImgList", new List<Image> { a }); Set(fader, "fadeOutImgList", new List<Image> { b });
            // maxTriggerTimes 2 lets only two clicks count, and the 0.5 s delay applies to the
            // even click.
            fader.initOnAwake = true; fader.maxTriggerTimes = 2; fader.delayTime_unOddTrigger = 0.5f;
            var light = Get<Image>(Add<FlashedAnim>(holder.transform, "Flash"), "light");
            var fan = Add<RotateAnimation>(holder.transform, "F").transform;
            holder.SetActive(true);
            // Right after waking, the fade-out image is transparent.
            Assert.Equal(0f, b.color.a);

            var btn = Get<Button>(fader, "triggerBtn");
            Click(btn, 2); Wait(0.4f); Assert.True(a.color.a == 1 && b.color.a == 0); // the first click keeps the set-up, the even one waits its 0.5 s
            Wait(0.6f); Assert.True(a.color.a == 0 && b.color.a == 1);
            Click(btn); Wait(0.4f); Assert.True(a.color.a == 0 && b.color.a == 1);   // past its two clicks
            // at 2.6 s the flasher is in its long 0.7 s glow, at 3.6 s dark; the loop starts over at 10.7 s
            Wait(1.2f); Assert.Equal(1f, light.color.a, 3);
            Wait(1f); Assert.Equal(0f, light.color.a, 3);
            // 3.6 + 7.25 = 10.85 s, just past the restart at 10.7 s, so the light is full again.
            Wait(7.25f); Assert.Equal(1f, light.color.a, 3);

            float z = fan.eulerAngles.z;
            // With the game clock stopped, only a real-time rotator can still move, so a nonzero
            // turn proves it ignores timeScale.
            Time.timeScale = 0; // real time: turns while the game is paused
            // One real second turns it by -75°, measured as a signed turn from the start angle.
            Wait(1f); Assert.Equal(-75f, Turn(z, fan.eulerAngles.z), 0);
            fan.GetComponent<RotateAnimation>().StopAnim();
            z = fan.eulerAngles.z;
            // After StopAnim a further second leaves the angle exactly where it was.
            Wait(1f); Assert.Equal(z, fan.eulerAngles.z);
        }

        [Fact]
        public void StageBase_102_IceBoxOpensOnceAndTheFirewoodHandsOverTheFireSourceOnce()
        {
            var level = Level(out StageBase_102 stage);
            var fire = Get<Element>(stage, "fireSource");
            // The fire source must be collectible, because the firewood button hands it to the bar
            // like any item.
            fire.isCollectible = true;
            Hidden(fire.gameObject);
            // The box starts shut: the open image is hidden and the closed one shows.
            var (open, closed) = (Hidden(Obj(stage, "openImage")), Obj(stage, "closeImage"));
            Play(level);

            var ice = Get<Button>(stage, "iceBoxButton");
            Click(ice);
            Assert.True(open.activeSelf && !closed.activeSelf);
            Hidden(open); Click(ice); // the box button is off now
            Assert.False(open.activeSelf);

            var wood = Get<Button>(stage, "firewoodButton");
            // The first firewood click puts the fire source in the first bar cell after the usual
            // 1.7 s.
            Click(wood); Wait(1.7f); Assert.Equal(Cell(stage, 0), fire.transform.parent);
            var spare = Item(level, "Spare");
            // The field now points at a fresh item. A second hand-over would move it into the bar,
            // so its staying under the level shows the firewood gives only once.
            Set(stage, "fireSource", spare);
            Click(wood); Wait(1.7f); Assert.Equal(level, spare.transform.parent);
        }

        [Fact]
        public void Stage022_SunAfterWateringGrowsThePetalPictureTiltsThenDropsBoxOpensItsPanel()
        {
            var level = Level(out Stage022 stage);
            var flower = Get<L22_Flower>(stage, "flower");
            // The flower is set as Affected so the kettle can be used on it.
            flower.elementType = ElementType.Affected;
            var petal = Hidden(Obj(flower, "petal"));
            var water = Hidden(Obj(flower, "water"));
            Hidden(Obj(flower, "kettle"));
            var kettle = Item(level, "Kettle");
            var box = Get<L22_Box>(stage, "box");
            // The box gets this stage as its stage field and starts hidden; the first picture
            // click must show it.
            Replace(box, "stage", stage); Hidden(box.gameObject);
            // A known moon sprite lets the first light click be checked by identity.
            var moon = new Sprite(); Set(stage, "light_moon", moon);
            // Scale zero is the closed panel that the box button later opens.
            var panel = Get<RectTransform>(stage, "game1_Rect"); panel.localScale = Vector3.zero;
            Play(level);
            var (lightBtn, sun, pic) = (Get<Button>(stage, "lightBtn"), Obj(stage, "element_sun"), Get<Button>(stage, "picBtn").transform);

            Click(lightBtn);
            Assert.True(Get<Image>(stage, "lightImage").sprite == moon && !sun.activeSelf);
            // The second light click brings the sun back. Since nothing has been watered yet, no
            // petal appears.
            Click(lightBtn); // sun before watering: no petal
            Assert.True(sun.activeSelf && !petal.activeSelf);

            Click(kettle); Wait(1.7f);
            Click(kettle); Click(flower); Wait(2.5f);
            // The used kettle is destroyed, so it compares equal to null under Unity's equality.
            // Meanwhile the flower's water object has gone to the first bar cell.
            Assert.True(kettle == null && water.transform.parent == Cell(stage, 0));
            // Two clicks go to moon and back to sun; with the flower now watered, the petal grows
            // to full scale within 0.6 s.
            Click(lightBtn, 2); Wait(0.6f);
            Assert.True(petal.activeSelf && petal.transform.localScale == Vector3.one);

            // The first picture click reveals the box, then tilts the picture by -20° over 0.8 s.
            Click(pic); Assert.True(box.gameObject.activeSelf);
            Wait(0.8f);
            Assert.Equal(-20f, Turn(0, pic.eulerAngles.z), 1);
            Click(pic); Wait(0.8f);
            // The second click drops the picture to y = -200.
            Assert.Equal(-200f, pic.localPosition.y, 2);
            Click(pic); Wait(0.2f); // dropped: no longer reacts
            Assert.Equal(-200f, pic.localPosition.y, 2);

            // The box button opens the stage's panel to full scale with its canvas group opaque.
            // The close button shrinks it back to zero.
            Click(Get<Button>(box, "boxBtn")); Wait(0.6f);
            Assert.True(panel.localScale == Vector3.one && Get<CanvasGroup>(stage, "myGroup").alpha == 1);
            Click(Get<Button>(stage, "game1_CloseBtn")); Wait(0.6f);
            Assert.Equal(Vector3.zero, panel.localScale);
        }

        [Fact]
        public void MicrowaveBakesOnlyWithTheDoorShutAndHandsOverTheKeyStaveNotesShowDarkRoomToasts()
        {
            var level = Level(out StageBase stage);
            var mw = Add<MicrowaveShowView>(level, "Microwave");
            foreach (var part in new[] { "bufferFull", "bread" })
                Hidden(Obj(mw, part + "Trigger")).AddComponent<Image>(); // shown when the item is put in
            // Each of these starts hidden so the test can watch the microwave reveal them in turn.
            foreach (var f in new[] { "microwaveWorkLight", "bufferDisappear", "breadBarbecue", "microwaveDoorOpenBtn", "itemCollectBtn", "element_key", "element_toast" })
                Hidden(Obj(mw, f));
            var key = Get<Element>(mw, "element_key"); key.isCollectible = true;
            // The jar trigger sits in an Affected slot of id 1, and the microwave's trigger parent
            // field is pointed at that slot.
            var jarSlot = TriggerSlot(mw.transform, Get<FluorescenceTrigger>(mw, "bufferFullTrigger"), 1);
            Replace(mw, "bufferFullTriggerParent", jarSlot.gameObject);
            var stave = Add<StaveViewController>(level, "Stave");
            var wallNotes = Hidden(Obj(stave, "StaveWithNote_OnWall"));
            // The stave's trigger sits in its own slot of id 2 under the level, so Give can reach
            // it with an item of that id.
            var noteSlot = TriggerSlot(level, Get<FluorescenceTrigger>(stave, "fluorescenceTrigger"), 2);
            var mask = Btns(Add<RoomProgress>(level, "Room").transform, 1, "mask");
            // The room gets exactly one mask button; clicking it is what produces the dark-room
            // message.
            Set(mask[0].GetComponentInParent<RoomProgress>(), "maskButtons", mask);
            Play(level);
            var (doorOpen, doorShut, launch) = (Get<Button>(mw, "microwaveDoorOpenBtn"), Get<Button>(mw, "microwaveDoorCloseBtn"), Get<Button>(mw, "launchBtn"));
            var (light, collect, baked) = (Obj(mw, "microwaveWorkLight"), Obj(mw, "itemCollectBtn"), Get<Image>(mw, "bufferDisappear"));

            // After the close button, the open button shows and the close button hides.
            Click(doorShut);
            Assert.True(doorOpen.gameObject.activeSelf && !doorShut.gameObject.activeSelf);
            Click(launch);
            Assert.False(light.activeSelf); // no start with the door open
            // Giving the jar while the door is in that state hides the bread trigger parent.
            Give(jarSlot, level);   // the jar put in
            Assert.False(Obj(mw, "breadTriggerParent").activeSelf);
            // After the open button, launch does start the microwave: its light shows and it
            // reports working.
            Click(doorOpen);
            Click(launch);
            Assert.True(light.activeSelf && mw.isMicrowaveWorking);
            Click(doorShut); // locked while it runs
            Assert.False(mw.isMicrowaveDoorOpen);
            // After 3 s the collect button shows, the full buffer has gone and the baked image is
            // opaque. Half a second later the light is off and work has stopped.
            Wait(3f);
            Assert.True(collect.activeSelf && !Obj(mw, "bufferFull").activeSelf);
            Assert.Equal(1f, baked.color.a, 3);
            Wait(0.5f);
            Assert.False(light.activeSelf || mw.isMicrowaveWorking);

            // The collect button hands over the key, which reaches the first bar cell after 1.7 s.
            // The baked image hides and the bread trigger parent shows again.
            Host.Click(collect); Wait(1.7f);
            Assert.Equal(Cell(stage, 0), key.transform.parent);
            Assert.True(!baked.gameObject.activeSelf && Obj(mw, "breadTriggerParent").activeSelf);

            var notes = Get<CanvasGroup>(stave, "noteCanvasGroup");
            // The stave's notes start fully transparent.
            Assert.Equal(0f, notes.alpha);
            // Using the note item on the stave's slot shows the wall notes and fades the notes in
            // within 0.8 s.
            Give(noteSlot, level); Wait(0.8f);
            Assert.True(wallNotes.activeSelf && notes.alpha == 1);

            Click(mask[0]); Host.Step();
            // The message is checked by text in the host's dump, spelled exactly as the code shows
            // it.
            Assert.Contains("Plase Open Light!", Host.Dump());

            foreach (var p in new Component[] { mw, stave })
            {
                // Each panel is opened, closed and reopened with 0.6 s for every animation, then
                // its backdrop must catch raycasts again.
                Click(Get<Button>(p, "triggerBtn")); Wait(0.6f);
                Click(Get<Button>(p, "closeBtn")); Wait(0.6f);
                Click(Get<Button>(p, "triggerBtn")); Wait(0.6f);
                Assert.True(Get<Image>(p, "panel").raycastTarget);   // the reopened backdrop catches taps
            }
        }

        [Fact]
        public void GlassAndPictureCyclesWrapAndWinImageCycleWinsSnakeHeadsDropTheOpener()
        {
            var level = Level();
            var c101 = Add<ColorPasswordInput_101>(level, "Glass");
            var glass = Btns(c101.transform, 3, "glass");
            var (colours, lens) = (Sprites(3), Sprites(2));
            Set(c101, "spriteButtons", glass); Set(c101, "glassImages", Imgs(glass)); Set(c101, "sprites", colours); Set(c101, "glassSprites", lens);
            // Three glass buttons with three colours each, and answers 2, 0, 1 for buttons 0, 1
            // and 2.
            Set(c101, "answers", new[] { 2, 0, 1 }); Set(c101, "currentAnswers", new int[3]); Set(c101, "maxIndex", 3);
            var eye = Obj(c101, "openButton").AddComponent<Image>();
            var p81 = Add<PasswordInput_081>(level, "Pictures");
            var pics = Btns(p81.transform, 3, "pic");
            Set(p81, "spriteButtons", pics); Set(p81, "pics", Imgs(pics)); Set(p81, "sprites_1", Sprites(3));
            Set(p81, "answers", new[] { 1, 2, 0 }); Set(p81, "currentAnswers", new int[3]);
            var m42 = Panel<MiniGame42_2>(level);
            var lists = Enumerable.Range(0, 4).Select(i => Sprites(2).ToList()).ToArray();
            for (int i = 0; i < 4; i++) Set(m42, "btn" + i + "Sprites", lists[i]);
            Set(m42, "answerSprites", new List<Sprite> { lists[0][1], lists[1][0], lists[2][1], lists[3][0] });
            var snake = Panel<MiniGame72_snake>(level);
            var heads = Enumerable.Range(0, 2).Select(i => Add<ClickChangePic>(snake.transform, "head" + i)).ToList();
            var faces = Sprites(3);
            // Head i's answer is faces[1 - i]: head 0 wants s1 and head 1 wants s0.
            for (int i = 0; i < 2; i++) { Set(heads[i], "sprites", faces.ToList()); Set(heads[i], "answer", faces[1 - i]); }
            Set(snake, "items", heads);
            Play(level);

            var hint = Obj(c101, "leftShow");
            // The eye hides the hint and shows the second lens sprite; a second click brings the
            // hint back.
            Click(eye);
            Assert.True(!hint.activeSelf && eye.sprite == lens[1]);
            Click(eye); Assert.True(hint.activeSelf);
            Press(glass, 1, 1, 1); // 1, 2, back to 0
            Assert.Same(colours[0], glass[1].GetComponent<Image>().sprite);
            // After two presses button 0 is at 2 and button 1 at 0, but button 2 is still 0, not
            // 1, so there is no win yet. One press on button 2 completes 2, 0, 1.
            Press(glass, 0, 0); Wait(0.5f); Assert.Equal(0, Wins);
            Press(glass, 2); Wait(0.5f); Assert.Equal(1, Wins);

            var enter = Obj(p81, "miniGameEnter");
            // Picture 2 goes round its three sprites back to 0, and pictures 0 and 1 reach 1 each;
            // answers 1, 2, 0 need one more press on picture 1.
            Press(pics, 2, 2, 2, 0, 1); // 3 buttons: 1, 2, 0
            Assert.True(enter.activeSelf);
            Press(pics, 1); Wait(0.5f);
            // Solving hides the entry object and counts a second win.
            Assert.True(!enter.activeSelf && Wins == 2);

            Click(Get<Button>(m42, "btn_0"), 2);
            Click(Get<Button>(m42, "btn_1"), 3); // wraps back to its first
            // The four buttons' answers alternate indexes 1, 0, 1, 0; the win comes only with the
            // fourth button's click.
            Click(Get<Button>(m42, "btn_2"), 2); Assert.Equal(2, Wins);
            Click(Get<Button>(m42, "btn_3")); Assert.Equal(3, Wins);

            Click(heads[0]); // s0: not its answer
            Click(heads[1]); // s0: its answer, but head0 is wrong
            Host.Step();
            // While any head is wrong the snake keeps its open button; once both match, the button
            // is destroyed and compares equal to null.
            Assert.False(Get<Button>(snake, "openBtn") == null);
            Click(heads[0]); Host.Step();
            Assert.True(Get<Button>(snake, "openBtn") == null);
        }

        /// <summary>
        /// Builds a panel with n plain buttons stored in the named list field and the given answer
        /// string.
        /// </summary>
        static (T mini, Button[] keys) Keys<T>(Transform level, int n, string list, string answer) where T : MiniGame
        {
            var mini = Panel<T>(level);
            var keys = Btns(mini.transform, n);
            Set(mini, list, keys.ToList()); Set(mini, "answer", answer);
            return (mini, keys);
        }

        [Fact]
        public void SlidingWindowLocksLightTheLampsResetOnReopenAndMoveAsideOrWin()
        {
            var level = Level();
            var (m68, b68) = Keys<MiniGame68_3>(level, 4, "buttons", "312");
            var yellow = new Sprite(); Set(m68, "lightYellow", yellow);
            var (m70, b70) = Keys<MiniGame70_2>(level, 9, "passwordBtn", "759");
            var boxOpen = Hidden(Obj(m70, "boxOpen"));
            var (marimba, b57) = Keys<MiniGame57_1>(level, 5, "buttons", "024");
            var (tune, t57) = Keys<MiniGame57_1>(level, 5, "buttons", "024");
            Empty(tune, "closeItem");
            Play(level);

            // These presses do not end in 3, 1, 2, and light 1 stays unlit.
            Press(b68, 0, 3, 1, 3); Host.Step();
            Assert.NotSame(yellow, Get<Image>(m68, "light1").sprite);
            // The presses now end in 3, 1, 2, matching "312": both lights go yellow and the open
            // button is destroyed.
            Press(b68, 1, 2); Host.Step();
            Assert.True(Get<Image>(m68, "light1").sprite == yellow && Get<Image>(m68, "light2").sprite == yellow && Get<Button>(m68, "openBtn") == null);

            var (open70, show) = (Get<Button>(m70, "openBtn"), Get<Text>(m70, "show"));
            Click(open70);
            // Button index i enters digit i + 1, so buttons 6 and 4 show "75".
            Press(b70, 6, 4); Assert.Equal("75", show.text);
            Click(open70); Assert.Equal("", show.text); // reopening starts the input over
            Press(b70, 8); Assert.False(boxOpen.activeSelf);
            // Ending with 6, 4, 8 enters "759", which opens the box and destroys the open button.
            Press(b70, 6, 4, 8); Host.Step();
            Assert.True(show.text == "759" && boxOpen.activeSelf && Get<Button>(m70, "openBtn") == null);

            // The marimba's answer "024" is played; it hides its close item and slides its open
            // button to x = 600 without a win.
            Press(b57, 0, 2, 4); Wait(0.7f);
            Assert.False(Obj(marimba, "closeItem").activeSelf);
            Assert.Equal(600f, Obj(marimba, "openBtn").transform.localPosition.x, 2);
            Assert.Equal(0, Wins);
            // The second panel has no close item, and here the same answer, ending a longer run,
            // counts as a win.
            Press(t57, 4, 0, 2, 0, 2, 4); Assert.Equal(1, Wins);
        }

        [Fact]
        public void Password_108_ExactlyTheAnswerFramesLitSlideTheDoorAndTheLockNoLongerOpens()
        {
            var level = Level();
            var mini = Panel<MiniGame>(level);
            var (rect, openBtn) = (Get<RectTransform>(mini, "game_Rect"), Get<Button>(mini, "openBtn"));
            var pw = Add<Password_108>(level, "Password");
            var keys = Btns(pw.transform, 4);
            var frames = keys.Select(k => Hidden(Make("frame", k.transform, typeof(Image))).GetComponent<Image>()).ToArray();
            // Keys 1 and 3 are the answer; each key has a hidden frame child.
            Set(pw, "buttons", keys); Set(pw, "buttonFrames", frames); Set(pw, "answers", new[] { 1, 3 });
            Set(pw, "miniGame", mini); Set(pw, "movePos", new Vector2(0, 300)); Set(pw, "openButton", openBtn);
            var door = Obj(pw, "door").transform;
            Play(level);

            Click(openBtn); Wait(0.6f); Assert.Equal(Vector3.one, rect.localScale);
            Press(keys, 1, 0, 3); Wait(0.6f);
            // Keys 0, 1 and 3 are lit, one more than the answer, so the door stays at y = 0.
            Assert.True(frames[0].gameObject.activeSelf && door.localPosition.y == 0); // one frame too many
            // A further press on key 0 leaves exactly frames 1 and 3. The door then slides by
            // movePos to y = 300 and the panel shrinks shut.
            Press(keys, 0); Wait(0.6f);
            Assert.True(Mathf.Approximately(300f, door.localPosition.y) && rect.localScale == Vector3.zero);
            Click(openBtn); // solved: the lock no longer opens
            Wait(0.6f);
            Assert.Equal(Vector3.zero, rect.localScale);
        }
    }
}
