/*
 * Tests ActionElement effects by building each ElementAction on the canvas and then using a
 * matching item on it. Piece builds the action and lets the test set its fields first. UseItemOn
 * makes a fresh target and key that share a new id, collects the key, chooses it in the item bar,
 * uses it on the target, and checks that the key is used up. The tests then wait set times and
 * check positions, angles, alpha and what is shown. Z, Near and InBar are shared helpers: one
 * normalises angles, one checks a value against a tolerance, and one tells whether an item sits in
 * a bar cell.
 */
using System;
using System.Linq;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>ActionElement's ElementAction_* effects, each played by an item used on its ActionElement, and the press effect.</summary>
    public class ElementActionTests : EngineTest
    {
        /// <summary>
        /// Root for every action piece and for the hidden objects the actions show.
        /// </summary>
        readonly Transform canvas;
        /// <summary>
        /// The stage whose item bar receives collected keys and uncovered items.
        /// </summary>
        readonly StageBase stage;
        /// <summary>
        /// Counts UseItemOn calls within one test, so each target and key pair gets its own id: 1,
        /// 2, 3 and so on.
        /// </summary>
        int ids;

        public ElementActionTests()
        {
            LevelSetUp();
            canvas = GameCanvas().transform;
            stage = Layout.Stage(canvas, 4);
        }

        /// <summary>
        /// Passes the setup callback and any extra component types on to Layout.Build, under the
        /// canvas and named after the type.
        /// </summary>
        T Piece<T>(Action<T> setup = null, params Type[] more) where T : Component => Layout.Build(canvas, typeof(T).Name, setup, more);

        /// <summary>A new item collected, chosen and used on an ActionElement that plays action.</summary>
        void UseItemOn(ElementAction action)
        {
            // Pre-increment, so the first pair gets id 1 and no later pair reuses an id.
            int id = ++ids;
            var target = Layout.Item<ActionElement>(stage.transform, "target" + id, ElementType.Affected, id, 200, 300, e => Replace(e, "elementAction", action));
            var key = Layout.Item<Element>(stage.transform, "key" + id, ElementType.Affect, id, -200, 300);
            // One step so the new target and key start up before they are clicked.
            Host.Step();
            // The first click collects the key; the 2 s wait lets it reach the bar before the
            // second click chooses it there.
            Host.Click(key.gameObject);
            Host.Wait(2);
            Host.Click(key.gameObject);
            // Using the chosen key on the target plays the action.
            Host.Click(target.gameObject);
            Host.Step();
            // Unity's == reports a destroyed object as null, so this checks that using the key
            // destroyed it.
            Assert.True(key == null);
        }

        static T Hide<T>(T c) where T : Component { c.gameObject.SetActive(false); return c; }
        static GameObject Hidden(string name, Transform parent) { var g = Make(name, parent); g.SetActive(false); return g; }
        static Image Faded(Image i) { i.color = new Color(1, 1, 1, 0); return Hide(i); }
        /// <summary>
        /// Folds any angle into [-180, 180): for example, eulerAngles.z 270 gives (270 + 540) % 360
        /// - 180 = -90, and 90 gives 90.
        /// </summary>
        static float Z(Component c) => (c.transform.eulerAngles.z % 360 + 540) % 360 - 180;
        /// <summary>
        /// The range is inclusive at both ends, so the default tolerance allows ±1.
        /// </summary>
        static void Near(float expected, float actual, float tolerance = 1f) => Assert.InRange(actual, expected - tolerance, expected + tolerance);
        /// <summary>
        /// True only while the item's parent is one of the bar's cell transforms.
        /// </summary>
        bool InBar(Component c) => stage.BaseItemBar.cellPositions.Contains(c.transform.parent);

        [Fact]
        public void HammerFireCompassAndExtinguisherActionsAnimateWhenTheirItemIsUsed()
        {
            var opened = Hidden("opened", canvas);
            // The hammer starts hidden at (10, 20) and the broken door starts hidden and fully
            // transparent, so the checks below can see what the action changes.
            var hammerAction = Piece<ElementAction_047>(a =>
            {
                Set(a, "openItems", new[] { opened });
                Hide(Get<Image>(a, "hammer")).transform.localPosition = new Vector3(10, 20);
                Hide(Get<CanvasGroup>(a, "brokenDoor")).alpha = 0;
            });
            var (hammer, door, broken) = (Get<Image>(hammerAction, "hammer"), Get<Image>(hammerAction, "door"), Get<CanvasGroup>(hammerAction, "brokenDoor"));
            UseItemOn(hammerAction);
            Assert.True(opened.activeSelf && broken.gameObject.activeSelf && hammer.gameObject.activeSelf);
            Host.Wait(0.3f);
            // 0.3 s in, the hammer has moved right and tilted clockwise; after 2.2 s more it is
            // back at (10, 20), upright and hidden, along with the door, and the broken door is
            // opaque.
            Assert.True(hammer.transform.localPosition.x > 10 && Z(hammer) < 0);
            Host.Wait(2.2f);
            Assert.Equal((10f, 20f, 0f), (hammer.transform.localPosition.x, hammer.transform.localPosition.y, Z(hammer)));
            Assert.False(hammer.gameObject.activeSelf || door.gameObject.activeSelf);
            Assert.Equal(1f, broken.alpha);

            // ElementAction_079: the fire fades in, then the sign
            var fireAction = Piece<ElementAction_079>(a => { Faded(Get<Image>(a, "sign")); Faded(Get<Image>(a, "fire")); });
            var (sign, fire) = (Get<Image>(fireAction, "sign"), Get<Image>(fireAction, "fire"));
            UseItemOn(fireAction);
            Assert.True(sign.gameObject.activeSelf && fire.gameObject.activeSelf);
            // Worked timing: by 0.45 s the fire is opaque while the sign is still fading in; by
            // 0.9 s the sign is opaque too.
            Host.Wait(0.45f);
            Assert.Equal(1f, fire.color.a);
            Assert.True(sign.color.a < 1);
            Host.Wait(0.45f);
            Assert.Equal(1f, sign.color.a);

            // ElementAction_097: the compass hands turn toward the magnet
            Image[] hands = null;
            var compass = Piece<ElementAction_097>(a =>
            {
                // Two hands, at x 0 and x 200, with the magnet placed between them at x 100.
                hands = new[] { 0f, 200f }.Select(x => { var h = Make<Image>(a.transform, "hand"); h.transform.localPosition = new Vector3(x, 0); return h; }).ToArray();
                Set(a, "compassHands", hands);
                Hide(Get<Image>(a, "magnet")).transform.localPosition = new Vector3(100, 0);
            });
            UseItemOn(compass);
            Host.Wait(0.6f);
            Assert.True(Get<Image>(compass, "magnet").gameObject.activeSelf);
            // The magnet lies to the right of hand 0 and to the left of hand 1, so after turning
            // they read -90 and 90.
            Near(-90, Z(hands[0]));
            Near(90, Z(hands[1]));

            // ElementAction_084: the paper can't be pressed until the fire is put out
            var extinguish = Piece<ElementAction_084>();
            var paper = Get<Button>(extinguish, "paperBtn");
            // Counts listener calls, so the test can tell whether the paper button let a press
            // through.
            int pressed = 0;
            paper.onClick.AddListener(() => pressed++);
            Host.Step();
            Host.Click(paper.gameObject);
            // While the fire is burning, a click on the paper does not reach its listener.
            Assert.Equal(0, pressed);
            UseItemOn(extinguish);
            Host.Wait(0.8f);
            Assert.False(Get<Image>(extinguish, "fire").gameObject.activeSelf);
            Host.Click(paper.gameObject);
            Assert.Equal(1, pressed);
        }

        [Fact]
        public void RevealActionsShowHideAndMoveWhatTheirItemOpens()
        {
            // The item shows showItem, hides closeItem and makes the enter button clickable, the
            // reverse of how they start here.
            var show = Piece<ElementAction_096>(a => { Hide(Get<GameObject>(a, "showItem").transform); Get<Button>(a, "enterButton").interactable = false; });
            UseItemOn(show);
            Assert.True(Get<GameObject>(show, "showItem").activeSelf);
            Assert.False(Get<GameObject>(show, "closeItem").activeSelf);
            Assert.True(Get<Button>(show, "enterButton").interactable);

            // ElementAction_101: the open button fades the wrapping paper away; the item shows what was inside
            var inside = Hidden("inside", canvas);
            var parcel = Piece<ElementAction_101>(a => Set(a, "showItems", new[] { inside }));
            var paper = Get<Image>(parcel, "paper");
            // The paper can be opened with the button before any item is used; the item then shows
            // what was inside.
            Host.Click(Get<Button>(parcel, "openButton").gameObject);
            Host.Wait(0.4f);
            Assert.False(paper.gameObject.activeSelf);
            UseItemOn(parcel);
            Assert.True(inside.activeSelf);

            // ElementAction_109: shows its item and drops the mover by 300
            var drop = Piece<ElementAction_109>(a => { Hide(Get<GameObject>(a, "showItem").transform); Get<Transform>(a, "moveTransfrom").localPosition = new Vector3(0, 100); });
            UseItemOn(drop);
            Host.Wait(0.6f);
            Assert.True(Get<GameObject>(drop, "showItem").activeSelf);
            Assert.Equal(-200f, Get<Transform>(drop, "moveTransfrom").localPosition.y);

            // ElementAction_Wood: the broken wood gives way to the whole wood and the slug
            var wood = Piece<ElementAction_Wood>(a => { Hide(Get<Element>(a, "allWood")); Hide(Get<Element>(a, "slug")); });
            UseItemOn(wood);
            Assert.False(Get<Image>(wood, "wood").gameObject.activeSelf);
            Assert.True(Get<Element>(wood, "allWood").gameObject.activeSelf && Get<Element>(wood, "slug").gameObject.activeSelf);

            // ElementAction_Frame: the frame's element and collider go off, the one behind it comes on, smoke plays
            var glass = Layout.Item<Element>(stage.transform, "glass", ElementType.Affected, 90, 0, 0);
            var photo = Layout.Item<Element>(stage.transform, "photo", ElementType.Affect, 91, 0, 0, e => e.enabled = false);
            photo.GetComponent<BoxCollider2D>().enabled = false;
            var frame = Piece<ElementAction_Frame>(a =>
            {
                Hide(Get<GameObject>(a, "showItem").transform);
                Replace(a, "closeElement", glass); Replace(a, "elementCollider", glass.GetComponent<BoxCollider2D>());
                Replace(a, "showElement", photo); Replace(a, "showCollider", photo.GetComponent<BoxCollider2D>());
            });
            UseItemOn(frame);
            Assert.True(Get<GameObject>(frame, "showItem").activeSelf && Get<ParticleSystem>(frame, "smoke").isPlaying);
            Assert.False(glass.enabled || glass.GetComponent<BoxCollider2D>().enabled);
            Assert.True(photo.enabled && photo.GetComponent<BoxCollider2D>().enabled);
        }

        [Fact]
        public void ActionsThatUncoverAnItemPickItUpIntoTheBar()
        {
            // Uncovered items start hidden, low on the stage, with the id that makes them
            // collectable.
            Element Found(string name, int id) => Hide(Layout.Item<Element>(stage.transform, name, ElementType.Affect, id, 0, -200));

            // ElementAction_081: its button puffs vapour; the item uncovers the pipe, which is picked up
            var pipe = Found("pipe", 81);
            // Faded hides the vapour image and SetActive turns it back on, so it is active but
            // fully transparent before the button is pressed.
            var kettle = Piece<ElementAction_081>(a => { Replace(a, "element", pipe); Faded(Get<Image>(a, "vapor")).gameObject.SetActive(true); });
            var vapor = Get<Image>(kettle, "vapor");
            Host.Step();
            Host.Click(Get<Button>(kettle, "myButton").gameObject);
            // At 0.38 s the puff is almost opaque; 0.5 s later it has faded back to 0.
            Host.Wait(0.38f);
            Assert.True(vapor.color.a > 0.95f);
            Host.Wait(0.5f);
            Assert.Equal(0f, vapor.color.a);
            UseItemOn(kettle);
            // The extra 2 s lets the uncovered pipe fly into the bar.
            Host.Wait(2);
            Assert.True(pipe.gameObject.activeSelf && InBar(pipe));

            // ElementAction_083: the cover fades while the coin under it is picked up
            var coin = Found("coin", 83);
            var cover = Piece<ElementAction_083>(a => Replace(a, "element", coin));
            UseItemOn(cover);
            Host.Wait(2);
            Assert.Equal(0f, Get<Image>(cover, "myImage").color.a);
            Assert.True(InBar(coin));

            // ElementAction_105: the plug rises and fades, then the key behind it is picked up
            var key = Found("key", 105);
            // Unlike the other uncovered items, this key starts visible, behind the plug.
            key.gameObject.SetActive(true);
            var socket = Piece<ElementAction_105>(a => { Replace(a, "key", key); Hide(Get<GameObject>(a, "showItem").transform); });
            var plug = Get<Image>(socket, "plug");
            UseItemOn(socket);
            Assert.True(Get<GameObject>(socket, "showItem").activeSelf);
            Assert.False(InBar(key));
            Host.Wait(0.45f);
            // 0.45 s in, the plug has risen to y 50 and faded out, but the key is still not in the
            // bar; it arrives within 2 s more.
            Assert.Equal((50f, 0f), (plug.transform.localPosition.y, plug.color.a));
            Host.Wait(2);
            Assert.True(InBar(key));
        }

        [Fact]
        public void RotatingDialsWinOnlyOnceTheirItemAllowsIt()
        {
            Button[] dials = null;
            MiniGame panel = null;
            var input = Piece<RotatePasswordInput>(r =>
            {
                dials = new[] { 0, 1 }.Select(i => Make("dial" + i, r.transform, typeof(Image), typeof(Button)).GetComponent<Button>()).ToArray();
                Set(r, "rotateButtons", dials);
                // Dial 0 must reach index 1 and dial 1 index 2; indices wrap at maxIndex 4, and
                // each step turns a dial by 90 degrees.
                Set(r, "answers", new[] { 1, 2 });
                Set(r, "currentAnswers", new[] { 0, 0 });
                Set(r, "maxIndex", 4);
                panel = Make<MiniGame>(r.transform, "panel");
                // The panel starts fully visible, so its fade after the win can be seen.
                Get<CanvasGroup>(panel, "myGroup").alpha = 1;
                Replace(r, "miniGame", panel);
            });
            var shown = Hidden("shown", canvas);
            var action = Piece<ElementAction_052>(a => { Replace(a, "passwordInput", input); Set(a, "showItems", new[] { shown }); });

            for (int i = 0; i < 5; i++) Host.Click(dials[0].gameObject);   // 1, 2, 3, back to 0, 1
            Host.Click(dials[1].gameObject);
            Host.Click(dials[1].gameObject);
            Host.Wait(0.4f);
            Near(90, Z(dials[0]));
            // Index 2 is a half turn, and Z can report it as 180 or -180, so only the size of the
            // angle is checked.
            Near(180, Mathf.Abs(Z(dials[1])));
            // The dials are already right, but nothing is won until the item is used.
            Assert.Equal(0, Wins);

            // Using the item on the right dials shows its items and wins once; the panel then
            // fades out, and later dial clicks don't win again.
            UseItemOn(action);
            Assert.True(shown.activeSelf);
            Assert.Equal(1, Wins);
            Host.Wait(0.6f);
            Assert.Equal(0f, Get<CanvasGroup>(panel, "myGroup").alpha);
            Host.Click(dials[0].gameObject);
            Assert.Equal(1, Wins);
        }

        [Fact]
        public void ShelfSlidesAwayOnlyWithTheBookShownTurnedAndAllBooksMoved()
        {
            Transform[] books = null, homes = null, slots = null;
            var shelf = Piece<ElementAction_108>(a =>
            {
                // Four home parents and four slot parents, with one book starting under each home.
                homes = Enumerable.Range(0, 4).Select(i => Make("home" + i, a.transform).transform).ToArray();
                slots = Enumerable.Range(0, 4).Select(i => Make("slot" + i, a.transform).transform).ToArray();
                books = homes.Select(h => Make("book", h).transform).ToArray();
                Set(a, "books", books); Set(a, "booksParent", homes); Set(a, "booksNewParent", slots);
                // The sprites are loaded by name, and the turn button's image is checked by sprite
                // name below.
                Set(a, "rotateSprites", Enumerable.Range(0, 4).Select(i => Resources.Load<Sprite>("Art/turn" + i)).ToArray());
                Hide(Get<Image>(a, "showBook"));
            });
            var (turn, move) = (Get<Button>(shelf, "rotateButton").gameObject, Get<Button>(shelf, "moveBookButton").gameObject);

            for (int i = 0; i < 6; i++) Host.Click(turn);   // 1, 2, 3, 0, 1, 2
            Assert.Equal("turn2", Get<Image>(shelf, "rotateImage").sprite.name);
            // Four move presses put every book under the slot with the same index.
            for (int i = 0; i < 4; i++) Host.Click(move);
            Assert.True(books.Select(b => b.parent).SequenceEqual(slots));
            Host.Click(move);                                // the fifth puts every book back
            Assert.True(books.Select(b => b.parent).SequenceEqual(homes));
            // The books are moved into the slots again, but the shelf stays at x 0 because the
            // book has not been shown.
            for (int i = 0; i < 4; i++) Host.Click(move);
            Host.Wait(0.7f);
            Assert.Equal(0f, shelf.transform.localPosition.x);   // the book is not shown yet

            // Once the item shows the book, with the turn at index 2 and all books moved, the
            // shelf slides to x -600.
            UseItemOn(shelf);
            Host.Wait(0.7f);
            Assert.True(Get<Image>(shelf, "showBook").gameObject.activeSelf);
            Assert.Equal(-600f, shelf.transform.localPosition.x);
        }

        [Fact]
        public void FanTogglesWithItsButtonAndTurnsTheWheelsOnceTheItemIsShown()
        {
            // The button starts and stops the fan blade; the wheels only turn once the item has
            // shown showItem.
            var fan = Piece<ElementAction_Fan>(a => Hide(Get<GameObject>(a, "showItem").transform));
            var (button, blade, wheel) = (Get<Button>(fan, "myButton").gameObject, Get<Image>(fan, "fanBlade"), Get<Image>(fan, "rotate_1"));
            Host.Click(button);
            Host.Wait(0.25f);
            // 0.25 s after starting, the blade has turned about 90 degrees.
            Near(90, Z(blade), 2);
            Host.Click(button);
            // A second press stops the blade, so its angle holds through the next 0.5 s; a third
            // press starts it again.
            float stopped = Z(blade);
            Host.Wait(0.5f);
            Assert.Equal(stopped, Z(blade));
            Host.Click(button);
            Host.Wait(0.1f);
            Assert.NotEqual(stopped, Z(blade));
            // Before the item is used, the fan button leaves the wheel at 0.
            Assert.Equal(0f, Z(wheel));

            UseItemOn(fan);
            Assert.True(Get<GameObject>(fan, "showItem").activeSelf);
            Host.Wait(3.5f);
            // 3.5 s after the item is used, both wheels read about -90.
            Near(-90, Z(wheel), 2);
            Near(-90, Z(Get<Image>(fan, "rotate_2")), 2);
            Host.Click(button);
            // The button now stops the wheels as well, so the wheel angle holds through the next
            // second.
            float wheelStopped = Z(wheel);
            Host.Wait(1);
            Assert.Equal(wheelStopped, Z(wheel));
        }

        [Fact]
        public void PressedButtonsDipAndSpringBack()
        {
            // Play carries the plain press effect on its own button; the lid carries the custom
            // effect, starts at scale 2 and is driven by a separate trigger button.
            var play = Make("Play", canvas, typeof(Image), typeof(Button), typeof(ButtonDownEffect)).transform;
            var trigger = Make<Button>(canvas, "Trigger");
            var lid = Piece<ButtonDownEffect_custom>(c => { c.transform.localScale = new Vector3(2, 2, 2); Replace(c, "triggerBtn", trigger); }, typeof(Image)).transform;
            Host.Step();

            Host.Click(play.gameObject);
            Host.Wait(0.1f);
            // Worked: 0.1 s after a press the button is near 0.9, and by 0.3 s it is back at 1.
            Near(0.9f, play.localScale.x, 0.02f);
            Host.Wait(0.2f);
            Assert.Equal(1f, play.localScale.x);

            Host.Click(trigger.gameObject);
            Host.Wait(0.1f);
            // The lid dips to about 1.8 (0.9 of its scale of 2) while the trigger it listens to
            // keeps scale 1; the lid is back at 2 after 0.3 s.
            Near(1.8f, lid.localScale.x, 0.04f);
            Assert.Equal(1f, trigger.transform.localScale.x);
            Host.Wait(0.2f);
            Assert.Equal(2f, lid.localScale.x);
        }
    }
}
