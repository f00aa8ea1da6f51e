/*
 * Plays item, gadget and room puzzles for J14 to J16 on layouts built in code. Level makes the
 * canvas, a hidden view, a stage of the requested type with a bar of cellCount cells and an
 * inactive room. It runs an optional setup on the stage and then shows the view. Tests place
 * pieces and items at fixed positions, activate the room, step the host once, and drive it with
 * clicks, drags and waits, checking Wins, parents, active flags and positions. TriggerSlot and
 * Give together model a hidden trigger that appears when its item is used on its slot. A few
 * gadget tests make their component with no level at all.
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
    /// <summary>J14 item-combination levels, J15 scene gadgets, J16 levels 1002-1004.</summary>
    public class ItemGadgetRoomPuzzleTests : EngineTest
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test starts from its own
        /// LevelSetUp.
        /// </summary>
        public ItemGadgetRoomPuzzleTests() => LevelSetUp();

        /// <summary>The level framework as a level prefab sits in it: the "GameController" canvas, a
        /// "GameView" and the stage with an item bar; the room is built inactive under the stage
        /// and woken as one piece by Open().</summary>
        (StageBase stage, Transform room) Level<TStage>(int cellCount = 3, Action<TStage> setup = null) where TStage : StageBase
        {
            var canvas = GameCanvas();
            var view = Make("GameView", canvas.transform);
            // The view is inactive while the stage, bar and room are built, so nothing under it
            // wakes half-wired.
            view.SetActive(false);
            var stage = Make<TStage>(view.transform, "Stage");
            // the level's win comes from its own puzzle here, not from a door
            Empty(stage, "door");
            var bar = stage.BaseItemBar;
            var cells = new List<Transform>();
            var images = new List<Image>();
            for (int i = 0; i < cellCount; i++)
            {
                var cell = Make("Cell" + i, bar.transform, typeof(Image));
                ((RectTransform)cell.transform).sizeDelta = new Vector2(100, 100);
                cells.Add(cell.transform);
                images.Add(cell.GetComponent<Image>());
            }
            // The lists are replaced as a whole. Cell i of cellPositions pairs with image i of
            // cellImages.
            Set(bar, "cellPositions", cells);
            Set(bar, "cellImages", images);
            var room = Make("Room", stage.transform);
            room.SetActive(false);
            // setup runs before the view is shown, so anything it makes or sets on the stage is in
            // place when the stage wakes.
            setup?.Invoke(stage);
            view.SetActive(true);
            return (stage, room.transform);
        }

        /// <summary>
        /// Positions the piece in world space at the given point. Drag tests depend on this: a drop
        /// at a piece's position hits it, because the collider has the same 100 by 100 size as the
        /// rect.
        /// </summary>
        static T Piece<T>(Transform parent, string name, Vector2 at, params Type[] more) where T : Component
        {
            var types = new List<Type> { typeof(Image), typeof(BoxCollider2D), typeof(T) };
            types.AddRange(more);
            var go = Make(name, parent, types.ToArray());
            var rt = (RectTransform)go.transform;
            rt.sizeDelta = new Vector2(100, 100);
            rt.position = at;
            go.GetComponent<BoxCollider2D>().size = rt.sizeDelta;
            var piece = go.GetComponent<T>();
            if (piece is Element e)
            {
                // a prefab leaves openObj unset: no placeholder child
                Empty(e, "openObj");
            }
            return piece;
        }

        static void Collect(Element item)
        {
            // A click on a collectible item, followed by the 1.7 s these tests allow for it to
            // reach the bar.
            Host.Click(item.gameObject);
            Host.Wait(1.7f);
        }

        [Fact]
        public void CollectedItemUsedOnAnElementTriggerWinTargetWinsTheLevel()
        {
            var (_, room) = Level<StageBase>();
            var key = Piece<Element>(room, "Key", new Vector2(100, 300));
            // Key and box share id 1. That lets the key be used on the box, whose
            // ElementTriggerWin effect gives the win.
            key.id = 1; key.isCollectible = true;
            var box = Piece<Element>(room, "Box", new Vector2(500, 600));
            box.id = 1; box.elementType = ElementType.Affected;
            Set(box, "affect", Make<ElementTriggerWin>(room));
            room.gameObject.SetActive(true);
            Host.Step();

            Collect(key);
            Host.Click(key.gameObject);
            Host.Click(box.gameObject);
            Host.Step();
            Assert.Equal(1, Wins);
        }

        [Fact]
        public void CollectButtonTakesTheHiddenItemIntoTheBarOnce()
        {
            var (stage, room) = Level<StageBase>();
            var drawer = Make("Drawer", room, typeof(Image), typeof(Button), typeof(CollectElementButton));
            var gadget = drawer.GetComponent<CollectElementButton>();
            var knife = Piece<Element>(room, "Knife", new Vector2(200, 400));
            knife.isCollectible = true;
            // The knife starts shrunk and inactive. The checks after the tap show it active and
            // parented to cell 0.
            knife.transform.localScale = Vector3.zero;
            knife.gameObject.SetActive(false);
            var closed = Make("DrawerClosed", room);
            Set(gadget, "myButton", drawer.GetComponent<Button>());
            Set(gadget, "element", knife);
            Set(gadget, "closeItems", new[] { closed });
            room.gameObject.SetActive(true);
            Host.Step();

            Host.Click(drawer);
            Host.Wait(1.7f);
            // Taking the knife also hides the closed drawer listed in closeItems.
            Assert.False(closed.activeSelf);
            Assert.True(knife.gameObject.activeSelf);
            Assert.Equal(stage.BaseItemBar.cellPositions[0], knife.transform.parent);

            // a second tap finds no listener: nothing more is taken
            var second = Piece<Element>(room, "Spare", new Vector2(200, 400));
            second.isCollectible = true;
            Set(gadget, "element", second);
            Host.Click(drawer);
            Host.Wait(1.7f);
            // The spare stays in the room, so the button handed out only the first element.
            Assert.Equal(room, second.transform.parent);
        }

        [Fact]
        public void BrushOnTheWallFiresTheFluorescenceAndTheLampThenTogglesTheGlow()
        {
            var (stage, room) = Level<StageBase>();
            var brush = Piece<Element>(room, "Brush", new Vector2(100, 300));
            brush.id = 7; brush.isCollectible = true;
            var wall = Piece<Element>(room, "Wall", new Vector2(400, 800));
            wall.id = 7; wall.elementType = ElementType.Affected;
            // The trigger is a child of the wall with the brush's id, 7. It starts hidden, and the
            // check after using the brush shows it hidden again.
            var trigger = Make<FluorescenceTrigger>(wall.transform, "Glow");
            var lamp = Make("Lamp", room, typeof(DropLightController_1002));
            var ctl = lamp.GetComponent<DropLightController_1002>();
            var lampButton = Make("LampSwitch", lamp.transform, typeof(Image), typeof(Button));
            Set(ctl, "LightActiveTrigger", lampButton.GetComponent<Button>());
            Set(ctl, "fluorescenceTrigger", trigger);
            room.gameObject.SetActive(true);
            Host.Step();
            Assert.False(trigger.gameObject.activeSelf);
            Assert.False(ctl.DropFluorescence.gameObject.activeSelf);

            // the lamp switch does nothing before the brush is used
            Host.Click(lampButton);
            Assert.True(ctl.DropLightOff.gameObject.activeSelf);

            Collect(brush);
            Host.Click(brush.gameObject);
            Host.Click(wall.gameObject);
            // After 2.5 s the brush has turned the lamp on, and the fluorescence layer and clock
            // have both faded fully in.
            Host.Wait(2.5f);
            Assert.True(ctl.isUsedBrush);
            Assert.True(ctl.DropLightOn.gameObject.activeSelf);
            Assert.True(ctl.DropFluorescence.gameObject.activeSelf);
            Assert.Equal(1f, ctl.DropFluorescence.alpha, 3);
            Assert.Equal(1f, Get<Image>(ctl, "fluorescenceClock").color.a, 3);
            Assert.False(trigger.gameObject.activeSelf);

            Host.Click(lampButton);
            // Once the brush has been used, the switch turns the light off and hides the
            // fluorescence.
            Assert.True(ctl.DropLightOff.gameObject.activeSelf);
            Assert.False(ctl.DropFluorescence.gameObject.activeSelf);
        }
    

        static Element Item(Transform room, string name, int id, Vector2 at)
        {
            var e = Piece<Element>(room, name, at);
            e.id = id; e.isCollectible = true;
            return e;
        }

        static void Use(Element item, Component on)
        {
            Host.Click(item.gameObject);
            Host.Click(on.gameObject);
            Host.Step();
        }

        /// <summary>The trigger as a level holds it: the hidden first child of an Affected element of this id.</summary>
        static Element TriggerSlot(Transform room, FluorescenceTrigger trigger, int id)
        {
            // The slot sits at the same world position, (400, 800), as the Affected pieces in the
            // other tests.
            var slot = Piece<Element>(room, trigger.name + "Slot", new Vector2(400, 800));
            slot.id = id; slot.elementType = ElementType.Affected;
            // SetParent with false keeps the trigger's local layout. SetAsFirstSibling makes it
            // the slot's first child, while it is kept hidden until the item is used.
            trigger.gameObject.SetActive(false);
            trigger.transform.SetParent(slot.transform, false);
            trigger.transform.SetAsFirstSibling();
            return slot;
        }

        /// <summary>The item of the slot's id collected into the bar, chosen and used on the slot.</summary>
        static void Give(Element slot)
        {
            // The item has the same id as the slot, so the use matches. It is made in the slot's
            // parent, which is the room.
            var item = Item(slot.transform.parent, "ItemFor" + slot.name, slot.id, new Vector2(100, 300));
            // Stepping wakes the new item before it is clicked.
            Host.Step();
            Collect(item);
            Use(item, slot);
        }

        [Fact]
        public void ChainedLockTakesNitrogenHammerKeyInThatOrderAndWinsOnce()
        {
            var (stage, room) = Level<StageBase>();
            var nitrogen = Item(room, "Nitrogen", 1, new Vector2(100, 200));
            var hammer = Item(room, "Hammer", 2, new Vector2(200, 200));
            var key = Item(room, "Key", 3, new Vector2(300, 200));
            // The lock keeps id 1, shared only with the nitrogen. Key (3) and hammer (2), tried
            // first, leave the id unchanged and give no win.
            var lockEl = Piece<Level70_lock>(room, "Lock", new Vector2(400, 800));
            lockEl.id = 1; lockEl.elementType = ElementType.Affected;
            Set(lockEl, "key", key.gameObject);
            Set(lockEl, "liquidNitrogen", nitrogen.gameObject);
            Set(lockEl, "hammer", hammer.gameObject);
            // A sprite made only to be compared by reference once the nitrogen is used.
            var frozen = Sprite.Create(null, default, default);
            Set(lockEl, "chainsFrozen", frozen);
            room.gameObject.SetActive(true);
            Host.Step();
            foreach (var item in new[] { nitrogen, hammer, key }) Collect(item);

            Use(key, lockEl);
            Use(hammer, lockEl);
            Assert.Equal(0, Wins);
            Assert.Equal(1, lockEl.id);

            Use(nitrogen, lockEl);
            // Nitrogen swaps the chains image to the frozen sprite. After that, hammer and then
            // key give the single win.
            Assert.Same(frozen, Get<Image>(lockEl, "chains").sprite);
            Use(hammer, lockEl);
            Use(key, lockEl);
            Assert.Equal(1, Wins);
        }

        [Fact]
        public void ItemDraggedOntoItsTargetSlidesItAsideDroppedElsewhereGoesBackToTheBar()
        {
            var (stage, room) = Level<StageBase>();
            var crowbar = Item(room, "Crowbar", 4, new Vector2(100, 200));
            var slab = Piece<MoveElement>(room, "Slab", new Vector2(400, 800));
            slab.id = 4; slab.elementType = ElementType.Affected;
            // A correct drop moves the cover under moveTransform by (150, 0) from its starting
            // local position at zero.
            Set(slab, "movePos", new Vector2(150, 0));
            var cover = Get<Transform>(slab, "moveTransform");
            room.gameObject.SetActive(true);
            Host.Step();
            Collect(crowbar);
            var cell = crowbar.transform.parent;

            // A drop at (600, 300) misses the slab at (400, 800). After 0.6 s the crowbar is back
            // in its own cell and the cover has not moved.
            Host.Drag(crowbar.gameObject, new Vector2(600, 300));
            Host.Wait(0.6f);
            Assert.Equal(cell, crowbar.transform.parent);
            Assert.Equal(Vector3.zero, cover.localPosition);

            // A drop on the slab's own position consumes the crowbar and slides the cover.
            Host.Drag(crowbar.gameObject, new Vector2(400, 800));
            Host.Wait(0.6f);
            Assert.True(crowbar == null);
            Assert.Equal(new Vector3(150, 0, 0), cover.localPosition);
        }

        [Fact]
        public void CardSwipedWithoutPowerComesBackPowerThenOpensTheDoorsAndWins()
        {
            var (stage, room) = Level<StageBase>();
            var card = Item(room, "Card", 5, new Vector2(100, 200));
            var reader = Piece<Element>(room, "Reader", new Vector2(400, 800));
            reader.id = 5; reader.elementType = ElementType.Affected;
            var door = Make<Level1_gameController>(room, "DoorLock");
            Set(reader, "affect", door);
            // The returned card is kept hidden until a swipe without power hands it back.
            var returned = Get<ElectronicElement>(door, "returnCard");
            returned.gameObject.SetActive(false);
            room.gameObject.SetActive(true);
            Host.Step();
            Collect(card);

            Use(card, reader);
            Host.Wait(2f);
            Assert.Equal(0, Wins);
            // With no power the reader gives the card back: an ElectronicElement marked collected
            // lands in cell 0, and there is no win.
            var back = stage.BaseItemBar.cellPositions[0].GetComponentInChildren<ElectronicElement>();
            Assert.NotNull(back);
            Assert.True(back.isCollected);

            // Powering the door controller after the swipe opens the doors. After 1 s there is one
            // win and the left door has moved to x = -150.
            door.Electrify();
            Host.Wait(1f);
            Assert.Equal(1, Wins);
            Assert.Equal(-150f, Get<Image>(door, "doorLeft").rectTransform.localPosition.x, 2);
        }
    

        [Fact]
        public void ButtonGadgetsLampTogglesCookieAndWindowSlideOnlyOnce()
        {
            // These gadgets are made with no level and no room and are woken together by one step.
            var lamp = Make<OpenLamp>();
            var shown = Make("Glow", null); shown.SetActive(false);
            var hidden = Make("Shade", null);
            Set(lamp, "showItems", new[] { shown });
            Set(lamp, "closeItems", new[] { hidden });
            var mask = Get<Image>(lamp, "mask").gameObject;
            mask.SetActive(false);
            var cooky = Make<Cooky>();
            var window = Make<Window_091>();
            Host.Step();

            var lampButton = Get<Button>(lamp, "lampButton").gameObject;
            Host.Click(lampButton);
            // The first press shows the glow and the mask and hides the shade. The second press
            // reverses all three.
            Assert.True(shown.activeSelf && mask.activeSelf && !hidden.activeSelf);
            Host.Click(lampButton);
            Assert.True(!shown.activeSelf && !mask.activeSelf && hidden.activeSelf);

            // Cookie, bar and window are each pressed twice, 0.6 s per round. The checks below pin
            // where they end up after the second round.
            for (int i = 0; i < 2; i++)
            {
                Host.Click(Get<Button>(cooky, "myButton").gameObject);
                Host.Click(Get<Button>(window, "barButton").gameObject);
                Host.Click(Get<Button>(window, "windowButton").gameObject);
                Host.Wait(0.6f);
            }
            Assert.Equal(200f, Get<Image>(cooky, "cooky").transform.localPosition.x, 2);
            Assert.Equal(-200f, Get<Image>(cooky, "cookyBag").transform.localPosition.x, 2);
            Assert.Equal(-750f, Get<Image>(window, "bar").transform.localPosition.y, 2);
            Assert.Equal(135f, Get<Image>(window, "window").transform.localPosition.x, 2);
        }

        [Fact]
        public void ClickRotateWrapsAroundAfterAFullTurnClickMoveGoesAndComesBack()
        {
            var dial = Make("Dial", null, typeof(Image), typeof(ClickRotate));
            var rotate = dial.GetComponent<ClickRotate>();
            // Each click turns the needle by 90 degrees, taking 0.1 s.
            Set(rotate, "rotate", 90f);
            Set(rotate, "delay", 0.1f);
            var needle = Get<GameObject>(rotate, "target").transform;
            var drawer = Make("Drawer", null, typeof(Image), typeof(ClickMove));
            drawer.GetComponent<ClickMove>().targetPos = new Vector3(0, -120, 0);
            Set(drawer.GetComponent<ClickMove>(), "delay", 0.1f);
            Host.Step();

            Host.Click(dial); Host.Wait(0.2f);
            Assert.Equal(90f, needle.eulerAngles.z, 1);
            for (int i = 0; i < 3; i++) { Host.Click(dial); Host.Wait(0.2f); }
            // Trace: 90 + 3 × 90 = 360. IEEERemainder maps a z angle of 0 or 360, or one close to
            // either, to about 0, so a full turn passes however the angle wraps.
            Assert.Equal(0, Math.IEEERemainder(needle.eulerAngles.z, 360), 1);

            var rt = (RectTransform)drawer.transform;
            Host.Click(drawer); Host.Wait(0.2f);
            // The first click moves the drawer to targetPos. The second brings it back to its
            // start at zero.
            Assert.Equal(new Vector2(0, -120), rt.anchoredPosition);
            Host.Click(drawer); Host.Wait(0.2f);
            Assert.Equal(Vector2.zero, rt.anchoredPosition);
        }

        [Fact]
        public void PaperPanelOpensFromItsButtonAndClosesIntoIt()
        {
            var holder = Make("Holder", GameCanvas().transform);
            // The holder is inactive while the view and button are positioned, so the paper wakes
            // with them in place.
            holder.SetActive(false);
            var paper = Make<ShowPaper>(holder.transform);
            var view = Get<RectTransform>(paper, "viewRect");
            view.position = new Vector3(360, 640);
            var panel = Get<Image>(paper, "panel").gameObject;
            var button = Get<Button>(paper, "triggerBtn");
            button.transform.position = new Vector3(100, 100);
            Get<FluorescenceTrigger>(paper, "trigger").gameObject.SetActive(false);   // shown only when used
            holder.SetActive(true);
            Assert.False(panel.activeSelf);

            Host.Click(button.gameObject);
            Host.Wait(0.6f);
            Assert.True(panel.activeSelf);
            Assert.Equal(1f, Get<CanvasGroup>(paper, "viewCanvasGroup").alpha, 3);
            Assert.Equal(Vector3.one, view.localScale);

            Host.Click(Get<Button>(paper, "closeBtn").gameObject);
            Host.Wait(0.6f);
            Assert.False(panel.activeSelf);
            // On closing, the view shrinks back to the button's position and the backdrop panel
            // hides.
            Assert.Equal(button.transform.position, view.position);

            Host.Click(button.gameObject);   // reopened, the backdrop blocks the scene again
            Host.Wait(0.6f);
            Assert.True(panel.activeSelf && panel.GetComponent<Image>().raycastTarget);
        }

        [Fact]
        public void ShieldPanelBlocksTheSceneAgainWhenReopened()
        {
            var shield = Make<CrabstickShield>(GameCanvas().transform);
            var panel = Get<Image>(shield, "panel");
            var open = Get<Button>(shield, "triggerBtn").gameObject;
            // One open-and-close cycle first, so that the reopening below is a second opening.
            Host.Click(open);
            Host.Wait(0.6f);
            Host.Click(Get<Button>(shield, "closeBtn").gameObject);
            Host.Wait(0.6f);
            Assert.False(panel.gameObject.activeSelf);

            Host.Click(open);
            Host.Wait(0.6f);
            Assert.True(panel.gameObject.activeSelf && panel.raycastTarget);
        }

        [Fact]
        public void StagesOpenTheCabinetOnceAndHideTheKeyInTheGrass()
        {
            var (stage, _) = Level<StageBase031>();
            var cabinet = Get<Button>(stage, "cabinetBtn");
            var drawer = Get<GameObject>(stage, "drawerOpenObj");
            drawer.SetActive(false);
            Host.Click(cabinet.gameObject);
            Assert.True(drawer.activeSelf);
            Assert.False(Get<GameObject>(stage, "maskObj").activeSelf);
            // The drawer is hidden again by the test, and a second cabinet press leaves it hidden:
            // the cabinet opens only once.
            drawer.SetActive(false);
            Host.Click(cabinet.gameObject);
            Assert.False(drawer.activeSelf);

            // Resets the host with Data and makes the StrengthController and AudioController
            // object before the second level is built.
            Host.Reset(Data);
            Make("Singletons", null, typeof(StrengthController), typeof(AudioController));
            var open = Sprite.Create(null, default, default);
            // grassOpen is set in setup, before Stage_036 wakes, and it becomes the grass image
            // once the grass is tapped.
            var (grassStage, _) = Level<Stage_036>(setup: s => Set(s, "grassOpen", open));
            var keyParent = Get<GameObject>(grassStage, "keyParent");
            Host.Click(Get<Button>(grassStage, "grass").gameObject);
            // The key is not shown at the tap. It appears only after the 1.1 s wait.
            Assert.False(keyParent.activeSelf);
            Host.Wait(1.1f);
            Assert.True(keyParent.activeSelf);
            Assert.Same(open, Get<Image>(grassStage, "grassImage").sprite);
        }
    

        [Fact]
        public void PalmPrintTriggerTurnsTheLockGreenAndWinsABarePressOnlyFlashesRed()
        {
            PalmPrintLock_L1004 palm = null;
            MiniGmae1003_PhotoShow photo = null;
            // The lock and the photo are made in setup, so they exist before the stage wakes. The
            // lock's own stage1004 object is destroyed and its field pointed at this stage.
            var (stage, room) = Level<stage1004>(setup: s =>
            {
                palm = Make<PalmPrintLock_L1004>(s.transform);
                Host.DestroyNow(Get<stage1004>(palm, "stage1004").gameObject);
                Set(palm, "stage1004", s);
                Set(palm, "greenHandSprite", Sprite.Create(null, default, default));
                Set(palm, "redHandSprite", Sprite.Create(null, default, default));
                photo = Make<MiniGmae1003_PhotoShow>(s.transform);
            });
            var trigger = Get<FluorescenceTrigger>(palm, "trigger");
            // Slot id 1 hides the lock's trigger and slot id 2 the photo's. Give makes the
            // matching item for each.
            var plate = TriggerSlot(room, trigger, 1);   // the tape is used on the plate
            var photoSlot = TriggerSlot(room, Get<FluorescenceTrigger>(photo, "trigger"), 2);
            room.gameObject.SetActive(true);
            Host.Step();
            var hand = Get<Image>(palm, "handColorImage");
            Assert.False(trigger.gameObject.activeSelf);

            Host.Click(Get<Button>(palm, "palmPrintBtn").gameObject);
            // A bare press flashes red, fades the hand to alpha 0 within 3 s, and does not win.
            Assert.Same(Get<Sprite>(palm, "redHandSprite"), hand.sprite);
            Host.Wait(3f);
            Assert.Equal(0, Wins);
            Assert.Equal(0f, hand.color.a, 3);

            Give(plate);
            Host.Wait(3f);
            // With the plate's trigger revealed, the palm turns the hand green and wins once.
            Assert.Same(Get<Sprite>(palm, "greenHandSprite"), hand.sprite);
            Assert.Equal(1, Wins);

            var number = Get<Text>(photo, "showNumText");
            Assert.Equal(0f, number.color.a, 3);
            Give(photoSlot);
            Host.Wait(0.8f);
            // Revealing the photo's trigger fades the number text in from alpha 0 to 1 within 0.8
            // s.
            Assert.Equal(1f, number.color.a, 3);
        }

        [Fact]
        public void GameViewLetsIntoTheBasementAndSideRoomOnlyOnceTheirTriggersFired()
        {
            var (_, room) = Level<StageBase>();
            var view = Make<GameView>(room);
            var basement = Get<RoomProgress>(view, "basement");
            var left = Get<RoomProgress>(view, "leftRoom");
            var main = Get<GameObject>(view, "main");
            var mask = Make("Mask", basement.transform, typeof(Image), typeof(Button));
            Set(basement, "maskButtons", new[] { mask.GetComponent<Button>() });
            basement.gameObject.SetActive(false);
            left.gameObject.SetActive(false);
            var hole = Get<HoleOnGround_L1004>(view, "holeOnGround");
            var curtain = Get<CurtainSwitch_L1004>(view, "curtainSwitch");
            var door = Get<Door_Right_L1004>(view, "doorLeft");
            var box = Get<ElectricBox_L1004>(view, "electricBox");
            // each trigger is shown when its item is used on its slot
            var slots = new[] { hole, curtain, door, (Component)box }.Select((c, i) => TriggerSlot(room, Get<FluorescenceTrigger>(c, "trigger"), i + 1)).ToArray();
            // A second hole marked as having its ladder taken. Waking it moves its wood board from
            // (40, 150) to (40, 19).
            var restored = Make<HoleOnGround_L1004>(room);   // saved with the ladder taken
            restored.isGetLadder = true;
            var board = Get<RectTransform>(restored, "woodBoardRect");
            board.anchoredPosition = new Vector2(40, 150);
            room.gameObject.SetActive(true);
            Host.Step();
            Assert.Equal(new Vector2(40, 19), board.anchoredPosition);
            // Each press is followed by a 0.6 s wait.
            void Press(string button) { Host.Click(Get<Button>(view, button).gameObject); Host.Wait(0.6f); }

            Give(slots[0]);   // the ladder
            Press("enterBasement");
            Press("enterLeftRoom");
            // The ladder alone opens neither room: main stays shown and both side rooms stay
            // hidden.
            Assert.True(main.activeSelf && !basement.gameObject.activeSelf && !left.gameObject.activeSelf);

            Give(slots[1]);   // the curtain
            Give(slots[3]);   // the resistance wire
            // Only 0.1 s into the move, before the rest of the wait.
            Host.Click(Get<Button>(view, "enterBasement").gameObject); Host.Wait(0.1f);
            Assert.True(Get<Image>(view, "mask").raycastTarget);   // the fade keeps taps off the doors
            Host.Wait(0.5f);
            Assert.True(!main.activeSelf && basement.gameObject.activeSelf);
            // Entering the basement also hides its mask button and, after the fade, the view's
            // mask.
            Assert.False(mask.activeSelf);
            Assert.False(Get<Image>(view, "mask").gameObject.activeSelf);

            Press("basementEnterMain");
            Assert.True(main.activeSelf && !basement.gameObject.activeSelf);
            Give(slots[2]);   // the key
            // With the key's trigger revealed through slots[2], the left room opens from main.
            Press("enterLeftRoom");
            Assert.True(!main.activeSelf && left.gameObject.activeSelf);
        }
    }
}
