/*
 * Builds each wheel or code-lock puzzle by hand under an inactive Level object on the game canvas,
 * wires the component's fields by name through Set, then activates the level and drives it with
 * host clicks and timed waits. The constructor prepares the shared stage, Play switches the level
 * on, and small helpers create the child buttons, texts, item-bar cells and code-lock items that
 * each puzzle expects. Every field is set before Play, because Unity runs no component callbacks
 * on an inactive object. Results are read from Wins, object activity, texts and positions, after
 * enough Host.Wait for the animations.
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
    /// <summary>J1 digit wheels, J2 click-change panels, J3 letter wheels, each on a level layout built in code.</summary>
    public class WheelPuzzleTests : EngineTest
    {
        /// <summary>
        /// Every puzzle is made under this transform, so the whole layout turns on at once in Play.
        /// </summary>
        readonly Transform level;   // the level prefab, inactive until Play
        /// <summary>
        /// Tests that use mini-games replace its _miniGames list with their own panels.
        /// </summary>
        readonly StageBase stage;

        public WheelPuzzleTests()
        {
            // The base level setup runs before anything is placed under GameCanvas.
            LevelSetUp();
            var root = new GameObject("Level");
            // The level is turned off before any component is added, so Unity does not run Awake
            // or OnEnable on half-wired puzzles.
            root.SetActive(false);
            // worldPositionStays false keeps the local transform as it is instead of preserving
            // the world position.
            root.transform.SetParent(GameCanvas().transform, false);
            level = root.transform;
            stage = Make<StageBase>(level, "Stage");
            Empty(stage, "door");   // these levels end without the exit door
        }

        /// <summary>
        /// Host.Step advances one frame after activation, so Start-time setup has run before the
        /// first click.
        /// </summary>
        void Play() { level.gameObject.SetActive(true); Host.Step(); }

        /// <summary>
        /// Children are named name0, name1 and so on; for example, Many&lt;Button&gt;(t, "Dial", 2)
        /// makes Dial0 and Dial1.
        /// </summary>
        static T[] Many<T>(Transform parent, string name, int n) where T : Component =>
            Enumerable.Range(0, n).Select(i => Make<T>(parent, name + i)).ToArray();

        static Text[] Texts(Transform parent, string name, params string[] values)
        {
            // One Text per value, in order, so values[i] lands on texts[i].
            var texts = Many<Text>(parent, name, values.Length);
            for (int i = 0; i < values.Length; i++) texts[i].text = values[i];
            return texts;
        }

        /// <summary>
        /// Clicks are sent back to back with no Host.Wait, so a count such as 13 walks a dial
        /// through every value.
        /// </summary>
        static void Click(Component c, int times = 1) { for (int i = 0; i < times; i++) Host.Click(c.gameObject); }

        /// <summary>Digit buttons with their "0" texts under the owner, set on its fields as arrays or lists.</summary>
        static Button[] Dials(Component owner, string buttons, string texts, int n, bool lists = false)
        {
            // Buttons and digit texts are separate children with matching indices, so dial i pairs
            // with text i.
            var b = Many<Button>(owner.transform, "Dial", n);
            var t = Texts(owner.transform, "Digit", Enumerable.Repeat("0", n).ToArray());
            // The shape must match the field's declared type: the password panel and the text-dial
            // panels take lists, and the door locks take arrays.
            Set(owner, buttons, lists ? (object)b.ToList() : b);
            // With a null texts name, only the buttons are wired.
            if (texts != null) Set(owner, texts, lists ? (object)t.ToList() : t);
            return b;
        }

        /// <summary>Two empty cells in the stage's item bar, as the level prefab holds them.</summary>
        Image[] BarCells()
        {
            // The bar comes from the stage's itemBar field, and its cell lists are replaced so
            // collected items have cells to land in.
            var bar = Get<ItemBar>(stage, "itemBar");
            var cells = Many<Image>(bar.transform, "Cell", 2);
            // Positions and images come from the same two cells, so tests can expect a collected
            // item to be parented to cells[0].
            bar.cellPositions = cells.Select(c => c.transform).ToList();
            bar.cellImages = cells.ToList();
            return cells;
        }

        /// <summary>A click-change code lock with one dial per answer digit (dial i must show answer[i]).</summary>
        T ClickLock<T>(string name, params int[] answer) where T : Component
        {
            var codeLock = Make<T>(level, name);
            // The is-check also matches any subclass of ClickChangePassword.
            if (codeLock is ClickChangePassword) Empty(codeLock, "door");
            // Items are made in answer order, and itemIdList holds 0..n-1, so item i is checked
            // against answer[i].
            Set(codeLock, "changePasswordItems", Many<ClickChangePasswordItem>(codeLock.transform, "Item", answer.Length));
            Set(codeLock, "itemIdList", Enumerable.Range(0, answer.Length).ToList());
            // For example, answer 1, 0, 2 gives itemIdList [0, 1, 2] and answerNumList [1, 0, 2].
            Set(codeLock, "answerNumList", answer.ToList());
            return codeLock;
        }

        /// <summary>
        /// Each item's own click button and its displayed value.
        /// </summary>
        static Button ItemButton(Component item) => Get<Button>(item, "triggerBtn");
        static string ItemText(Component item) => Get<Text>(item, "showText").text;

        MiniGamePassword PasswordPanel(string answer, out Button[] dials)
        {
            var game = Make<MiniGamePassword>(level, "Password");
            // This panel takes its dials and digit texts as lists.
            dials = Dials(game, "buttons", "numbers", answer.Length, true);
            Set(game, "answer", answer);
            // With win set to true, the tests expect Wins to rise once the code is entered.
            Set(game, "win", true);
            // Replaces the stage's mini-game list with this panel alone.
            Set(stage, "_miniGames", new List<MiniGame> { game });
            return game;
        }

        // ---------- J1 digit wheels ----------

        [Fact]
        public void MiniGamePasswordDialsWrapAfterNineAndAWrongCodeDoesNotWin()
        {
            // Answer "11" on two dials that both start at 0.
            var game = PasswordPanel("11", out var dials);
            var mini = Texts(game.transform, "Mini", "0");
            Set(game, "miniText", mini.ToList());
            Play();

            // Ten clicks take dial 0 through 1..9 and back to 0, so digits wrap modulo 10, and the
            // mini text follows the main digit.
            Click(dials[0], 10);
            Assert.Equal("0", Get<List<Text>>(game, "numbers")[0].text);
            Assert.Equal("0", mini[0].text);
            // The code now reads 01, which does not match 11, so there is no win.
            Click(dials[1]);
            Assert.Equal(0, Wins);
            // One more click makes 11, which wins.
            Click(dials[0]);
            Assert.Equal(1, Wins);
        }

        [Fact]
        public void TextDialPanelsShowTheirObjectOrSlideTheirDoorOnTheCode()
        {
            var box = Make<MiniGame53_3>(level, "Box");
            var boxDials = Dials(box, "passwords", "messages", 2, true);
            Set(box, "answer", "31");
            // The box's openObj starts hidden and must appear once 31 is entered.
            var opened = Get<GameObject>(box, "openObj");
            opened.SetActive(false);
            var safe = Make<MiniGame89_2>(level, "Safe");
            var safeDials = Dials(safe, "passwordButtons", "texts", 2, true);
            Set(safe, "answer", "02");
            Set(stage, "_miniGames", new List<MiniGame> { box, safe });
            Play();

            Click(boxDials[0], 13);   // round to 3
            Click(boxDials[1]);
            // The safe's answer is 02: dial 0 stays at 0 and two clicks set dial 1 to 2.
            Click(safeDials[1], 2);
            // Half a second covers the safe door's slide.
            Host.Wait(0.5f);

            Assert.True(opened.activeSelf);
            Assert.True(Get<Button>(box, "openBtn") == null);   // the solved box can't be opened again
            // On its code, the safe door ends at x 280 and its open button is disabled.
            Assert.Equal(280f, Get<GameObject>(safe, "door").transform.localPosition.x, 3);
            Assert.False(Get<Button>(safe, "openBtn").enabled);
        }

        [Fact]
        public void NumPasswordInputWrapsAtItsMaximumAndShowsItsItemInsteadOfWinning()
        {
            var input = Make<NumPasswordInput>(level, "Input");
            var dials = Dials(input, "numButtons", "numTexts", 2);
            Set(input, "answers", new[] { 1, 0 });
            Set(input, "currentAnswers", new[] { 0, 0 });
            // With maxAnswer 2, each dial cycles 0, 1, 2 and back to 0 instead of going up to 9.
            Set(input, "maxAnswer", 2);
            var item = Get<CanvasGroup>(input, "showItem");
            item.alpha = 0;
            item.gameObject.SetActive(false);
            Play();

            Click(dials[1], 3);   // 1, 2, back to 0
            // Dial 1 matches 0, but dial 0 is still 0 against answer 1, so nothing shows yet.
            Assert.False(item.gameObject.activeSelf);
            Click(dials[0]);
            // On the code the item fades in to alpha 1 and the mask hides, while Wins stays 0:
            // this lock reveals an item and does not end the level.
            Host.Wait(0.5f);

            Assert.True(item.gameObject.activeSelf);
            Assert.Equal(1f, item.alpha);
            Assert.False(Get<CanvasGroup>(input, "mask").gameObject.activeSelf);
            Assert.Equal(0, Wins);
        }

        [Fact]
        public void DigitDoorLocksSlideTheirDoorOnceTheCodeAndTheKeyAreIn()
        {
            var plain = Make<NumPasswordDoor>(level, "PlainLock");
            var plainDials = Dials(plain, "passwordButtons", "passwordTexts", 2);
            var actionLock = Make<ElementAction_112>(level, "ActionLock");
            var actionDials = Dials(actionLock, "passwordButtons", "passwordTexts", 2);
            var multiLock = Make<NumPassword_112>(level, "MultiLock");
            var multiDials = Dials(multiLock, "passwordButtons", "passwordTexts", 2);
            // All three locks share code 12 and a door slide to y 300.
            foreach (Component c in new Component[] { plain, actionLock, multiLock })
            {
                Set(c, "answers", new[] { 1, 2 });
                Set(c, "currentAnswers", new[] { 0, 0 });
                Set(c, "movePos", new Vector2(0, 300));
            }
            // the keyhole the key is used on: an ActionElement playing ElementAction_112, and the MultipleTriggerElement itself
            var keyhole = Make<ActionElement>(level, "Keyhole");
            // Affected marks the keyhole as the target a key is used on, and its id 7 equals
            // key1's id.
            keyhole.elementType = ElementType.Affected;
            keyhole.id = 7;
            Set(keyhole, "elementAction", actionLock);
            // The multi lock is its own key target and names its key, key2, through a field
            // instead of an id.
            multiLock.elementType = ElementType.Affected;
            var key1 = Make<Element>(level, "Key1");
            key1.id = 7;
            var key2 = Make<Element>(level, "Key2");
            Set(multiLock, "key", key2.gameObject);
            // Both keys are collected into the bar, so the bar needs its cells.
            BarCells();
            foreach (var k in new[] { key1, key2 }) k.isCollectible = true;
            Play();
            Image Door(Component c) => Get<Image>(c, "door");
            // Two seconds per key let each key settle into its bar cell before the next click.
            foreach (var k in new[] { key1, key2 }) { Click(k); Host.Wait(2f); }   // into the item bar

            // Code 12 on each lock: one click on dial 0 and two on dial 1.
            Click(plainDials[0]); Click(plainDials[1], 2);
            Click(actionDials[0]); Click(actionDials[1], 2);
            Click(key2); Click(multiLock);   // choose the key in the bar and use it on the lock
            Host.Wait(0.6f);
            Assert.Equal(300f, Door(plain).transform.localPosition.y, 3);
            Assert.Equal(0f, Door(actionLock).transform.localPosition.y, 3);   // code without key
            Assert.Equal(0f, Door(multiLock).transform.localPosition.y, 3);    // key without code

            // Key1 on the keyhole supplies the action lock's missing key, and 12 on the multi lock
            // completes it, so the two locks are finished in opposite orders.
            Click(key1); Click(keyhole);
            Click(multiDials[0]); Click(multiDials[1], 2);
            Host.Wait(0.6f);
            Assert.Equal(300f, Door(actionLock).transform.localPosition.y, 3);
            Assert.Equal(300f, Door(multiLock).transform.localPosition.y, 3);
            // Unity's overloaded == reports destroyed objects as null, so this checks that both
            // keys were destroyed.
            Assert.True(key1 == null && key2 == null);   // the keys are used up
        }

        [Fact]
        public void PowerMetersAndHandlesHideOrLiftTheirOpenerOnTheRightSetting()
        {
            var power = Make<PowerPassword_112>(level, "Power");
            var counts = Many<Button>(power.transform, "Count", 2);
            Set(power, "countButtons", counts);
            var bars = Many<Image>(power.transform, "Bar", 6);
            Set(power, "powers_1", bars);
            Set(power, "powers_2", Many<Image>(power.transform, "BarB", 6));
            // The meters need 3 and 1; with six bars, each count button steps through seven
            // values, 0..6.
            Set(power, "answer", new[] { 3, 1 });
            Set(power, "currentAnswer", new[] { 0, 0 });
            var handle = Make<HandlePassword_052>(level, "Handles");
            var handleButtons = Many<Button>(handle.transform, "HandleButton", 2);
            Set(handle, "handleButtons", handleButtons);
            var handles = Many<Image>(handle.transform, "Handle", 2);
            Set(handle, "handles", handles);
            Set(handle, "answer", "21");
            Set(handle, "currentAnswer", new[] { 0, 0 });
            Play();

            Click(counts[0], 10);   // 0..6 and round again to 3
            // Value 3 lights the first three of the six bars.
            Assert.Equal(new[] { true, true, true, false, false, false }, bars.Select(b => b.gameObject.activeSelf));
            Assert.True(Get<Image>(power, "openButton").gameObject.activeSelf);
            // Meter 2 reaching 1 completes 3-1, and the opener hides.
            Click(counts[1]);
            Assert.False(Get<Image>(power, "openButton").gameObject.activeSelf);

            Click(handleButtons[0], 6);   // 0..3 and round again to 2
            // At setting 2 the handle is expected at 288 above its base of -215.5.
            Assert.Equal(-215.5f + 288f, handles[0].rectTransform.localPosition.y, 3);
            var opener = Get<Button>(handle, "openButton");
            // Handle 2 at 1 completes 21: the opener stops being interactable at once, and after a
            // second it has risen to y 150.
            Click(handleButtons[1]);
            Assert.False(opener.interactable);
            Host.Wait(1f);
            Assert.Equal(150f, opener.transform.localPosition.y, 3);
        }

        [Fact]
        public void ClockCodeTakesItsDigitsInOrderAndAWrongDigitClearsIt()
        {
            var clock = Make<ClockPasswordInput_073>(level, "Clock");
            Set(clock, "lights", Many<Image>(clock.transform, "Light", 4));
            Set(clock, "answer", "31");
            // With maxIndex 4 the hand has four positions, 0..3, and each rotate click moves it
            // one step.
            Set(clock, "maxIndex", 4);
            Play();
            var rotate = Get<Button>(clock, "rotateButton");
            var ok = Get<Button>(clock, "okButton");

            Click(rotate, 3); Click(ok);          // 3: right
            // From 3, one more step wraps past maxIndex 4 to 0.
            Click(rotate); Click(ok);             // 0: wrong, input cleared
            Click(rotate); Click(ok);             // 1: first digit is 3, wrong again
            Assert.Equal(0, Wins);
            Click(rotate, 2); Click(ok);          // 3
            // The hand turns over time, so the test waits before reading its angle.
            Host.Wait(0.4f);
            // Position 3 is -270 degrees, which eulerAngles reports as 90.
            Assert.Equal(90f, Get<Image>(clock, "clockHand").transform.eulerAngles.z, 1);   // three steps of -90
            Click(rotate, 2); Click(ok);          // 1
            Assert.Equal(1, Wins);
        }

        [Fact]
        public void TwelveHourClockChecksBothDigitsOfTenAndElevenAndDimsTheLightItBlinked()
        {
            var clock = Make<ClockPasswordInput_073>(level, "Clock");
            var lights = Many<Image>(clock.transform, "Light", 12);
            // The lights start transparent, so a blink shows only as a change of alpha.
            foreach (var l in lights) l.color = new Color(1, 1, 1, 0);
            Set(clock, "lights", lights);
            Set(clock, "answer", "21");
            Set(clock, "maxIndex", 12);
            Play();
            var rotate = Get<Button>(clock, "rotateButton");
            var ok = Get<Button>(clock, "okButton");

            Click(rotate, 2); Click(ok);          // 2: right, its light blinks
            Click(rotate);                        // the hand moves on while it blinks
            Host.Wait(1f);
            // The light that blinked for the correct 2 ends dimmed to alpha 0, even though the
            // hand moved on during the blink.
            Assert.Equal(0f, lights[2].color.a);
            // At 11 both digits are checked, so after the 2 the entry no longer matches 21 and is
            // cleared.
            Click(rotate, 8); Click(ok);          // 11: wrong, input cleared
            // The hand is at 3 + 8 = 11, and three more steps with 12 positions wrap it through 0
            // and 1 to 2.
            Click(rotate, 3); Click(ok);          // 2
            // Eleven steps from 2 land on 1, since 13 mod 12 is 1.
            Click(rotate, 11); Click(ok);         // 1
            Assert.Equal(1, Wins);
        }

        [Fact]
        public void CalendarShowsTheNewSheetOnTheRightDateAndNextWins()
        {
            var calendar = Make<Calendar_077>(level, "Calendar");
            // The answer reads as week index 2 (Wed), month 11 (Dec) and the day digits 0 and 5.
            Set(calendar, "answer", "21105");
            var sheet = Get<Image>(calendar, "newCalendar");
            sheet.gameObject.SetActive(false);
            Play();

            Click(Get<Button>(calendar, "weekButton"), 9);    // Mon..Sun, round to Wed
            Click(Get<Button>(calendar, "monthButton"), 11);
            Click(Get<Button>(calendar, "dayButton_1"), 10);  // round to 0
            // The sheet stays hidden until the last day digit is right.
            Assert.False(sheet.gameObject.activeSelf);
            Click(Get<Button>(calendar, "dayButton_2"), 5);
            Assert.Equal("Wed", Get<Text>(calendar, "weekText").text);
            Assert.Equal("Dec", Get<Text>(calendar, "monthText").text);
            Assert.True(sheet.gameObject.activeSelf);

            // Next wins only after a delay: Wins is still 0 right after the click and 1 after 0.45
            // s.
            Click(Get<Button>(calendar, "nextButton"));
            Assert.Equal(0, Wins);
            Host.Wait(0.45f);
            Assert.Equal(1, Wins);
        }

        [Fact]
        public void BirdcageCodeFreesTheBirdAndTheCageGivesItsItem()
        {
            var cells = BarCells();
            var cage = Make<EscapeHotfix.Birdcage>(level, "Birdcage");
            Set(cage, "showTexts", Texts(cage.transform, "Show", "0", "0", "0", "0"));
            var bird = Get<Button>(cage, "birdButton");
            bird.gameObject.SetActive(false);
            var feather = Get<Element>(cage, "collectElement");
            feather.isCollectible = true;
            Play();

            string[] digits = { "oneButton", "twoButton", "threeButton", "fourButton" };
            int[] code = { 2, 1, 7, 5 };
            // Each of the first three dials starts at 0 and gets as many clicks as its digit.
            for (int i = 0; i < 3; i++) Click(Get<Button>(cage, digits[i]), code[i]);
            Click(Get<Button>(cage, digits[3]), 15);   // round to 5
            Assert.Equal("5", Get<Text[]>(cage, "showTexts")[3].text);
            // The correct code hides the number lock and shows the bird.
            Assert.False(Get<Image>(cage, "numberLock").gameObject.activeSelf);
            Assert.True(bird.gameObject.activeSelf);

            // Collecting moves the feather into the first bar cell within two seconds.
            Click(Get<Button>(cage, "collectButton"));
            Host.Wait(2f);
            Assert.True(feather.isCollected);
            Assert.Equal(cells[0].transform, feather.transform.parent);

            var (open, close) = (Get<Button>(cage, "openButton"), Get<Button>(cage, "closeButton"));
            Click(open); Host.Wait(0.6f);
            Click(close); Host.Wait(0.2f);
            Click(open); Host.Wait(0.6f);   // opened again while it closed
            // Reopening while the cage closes must leave the close button available.
            Assert.True(close.gameObject.activeSelf);
        }

        // ---------- J2 click-change panels ----------

        [Fact]
        public void ClickChangePasswordOpensAndWinsOnceClosedWhenEveryDialMatches()
        {
            // Three dials with the answer 1, 0, 2.
            var codeLock = ClickLock<ClickChangePassword>("CodeLock", 1, 0, 2);
            var items = Get<ClickChangePasswordItem[]>(codeLock, "changePasswordItems");
            Play();
            var panel = Get<Image>(codeLock, "panel");
            Assert.False(panel.gameObject.activeSelf);

            // Open, close and reopen, to check that a closed panel can be shown again.
            Click(Get<Button>(codeLock, "triggerBtn"));
            Host.Wait(0.5f);
            Click(Get<Button>(codeLock, "closeBtn"));
            Host.Wait(0.6f);
            Assert.False(panel.gameObject.activeSelf);
            Click(Get<Button>(codeLock, "triggerBtn"));   // reopened, the backdrop blocks the scene again
            Host.Wait(0.5f);
            Assert.True(panel.gameObject.activeSelf && panel.raycastTarget);
            // After reopening, the view is back at full scale.
            Assert.Equal(Vector3.one, Get<RectTransform>(codeLock, "viewRect").localScale);
            // Dial 0 goes to 1 and dial 2 to 2; dial 1 already shows 0, so the code 102 is
            // complete.
            Click(ItemButton(items[0]));
            Click(ItemButton(items[2]), 2);
            Assert.Equal("2", ItemText(items[2]));
            Assert.Equal(0, Wins);   // the panel closes first
            // Within 0.8 s the panel finishes closing, the win is counted and the items are
            // hidden.
            Host.Wait(0.8f);

            Assert.Equal(1, Wins);
            Assert.False(panel.gameObject.activeSelf);
            Assert.False(items[0].gameObject.activeSelf);
        }

        [Fact]
        public void ClickChangeDialsWrapAfterNineAndFreezeOnceSolved()
        {
            var codeLock = ClickLock<ClickChangePassword>("CodeLock", 0, 1);
            var items = Get<ClickChangePasswordItem[]>(codeLock, "changePasswordItems");
            Play();

            Click(ItemButton(items[0]));
            Click(ItemButton(items[1]));
            // Dial 0 goes to 1 and then eight more clicks to 9; dial 1 already shows its answer,
            // 1.
            Click(ItemButton(items[0]), 8);
            Host.Wait(1f);
            Assert.Equal("9", ItemText(items[0]));
            Assert.Equal(0, Wins);
            Click(Get<Button>(codeLock, "closeBtn"));   // a close still running does not drop the win
            Click(ItemButton(items[0]));   // round to 0: solved
            // Clicked after the solve, dial 1 still reads 1, so solved dials no longer change.
            Click(ItemButton(items[1]));
            Host.Wait(1f);
            Assert.Equal("0", ItemText(items[0]));
            Assert.Equal("1", ItemText(items[1]));
            Assert.Equal(1, Wins);
        }

        [Fact]
        public void BoxCodeLocksUnlockTheirTargetAndOpenTheBigBoxWithItsTube()
        {
            var cells = BarCells();
            var small = ClickLock<ClickChangePassword_1002>("SmallBox", 1, 2);
            var target = Get<Element>(small, "targetElement");
            target.enabled = false;
            // When solved, the small box's mask is expected to slide to y -200 and its target
            // element to become enabled.
            Set(small, "movePos", new Vector3(0, -200, 0));
            var big = ClickLock<EscapeHotfix.ClickChangePasswordBigBox_1002>("BigBox", 3);
            var open = Get<Image>(big, "bigBoxOpenImg");
            open.gameObject.SetActive(false);
            // The open image starts hidden and transparent, so both its activation and its fade to
            // alpha 1 are checked.
            open.color = new Color(1, 1, 1, 0);
            var tube = Get<Element>(big, "tubeFull");
            tube.isCollectible = true;
            tube.gameObject.SetActive(false);
            Play();
            var smallItems = Get<ClickChangePasswordItem[]>(small, "changePasswordItems");
            var smallPanel = Get<Image>(small, "panel");
            // The small box is opened, closed and reopened, with time for each animation.
            foreach (var b in new[] { "triggerBtn", "closeBtn", "triggerBtn" }) { Click(Get<Button>(small, b)); Host.Wait(0.6f); }
            Assert.True(smallPanel.gameObject.activeSelf && smallPanel.raycastTarget);   // reopened, it blocks the scene again

            Click(ItemButton(smallItems[0]));
            Click(Get<Button>(small, "closeBtn"));   // a close still running does not drop the win
            Click(ItemButton(smallItems[1]), 2);
            // Three clicks set the big box's single dial to 3.
            Click(ItemButton(Get<ClickChangePasswordItem[]>(big, "changePasswordItems")[0]), 3);
            // 1.5 s covers both panels closing and the reveal animations.
            Host.Wait(1.5f);

            Assert.True(target.enabled);
            Assert.Equal(-200f, Get<Image>(small, "moveMask").transform.localPosition.y, 3);
            Assert.False(Get<Button>(small, "triggerBtn").gameObject.activeSelf);
            // A solved big box no longer takes taps on its trigger.
            Assert.False(Get<Button>(big, "triggerBtn").interactable);
            Assert.True(open.gameObject.activeSelf);
            Assert.Equal(1f, open.color.a);

            // Tapping the half tube collects the full tube into the first bar cell.
            Click(Get<Button>(big, "tubeHalfBtn"));
            Host.Wait(2f);
            Assert.True(tube.isCollected);
            Assert.Equal(cells[0].transform, tube.transform.parent);
        }

        [Fact]
        public void BigBoxBackdropCatchesTapsWhenReopenedAndTheBoxOpensWhenSolvedWhileClosing()
        {
            var big = ClickLock<EscapeHotfix.ClickChangePasswordBigBox_1002>("BigBox", 3);
            var open = Get<Image>(big, "bigBoxOpenImg");
            open.gameObject.SetActive(false);
            Play();
            var (trigger, close, panel) = (Get<Button>(big, "triggerBtn"), Get<Button>(big, "closeBtn"), Get<Image>(big, "panel"));

            Click(trigger); Host.Wait(0.6f);
            Click(close); Host.Wait(0.6f);
            Click(trigger); Host.Wait(0.6f);
            Assert.True(panel.raycastTarget);
            // Closing starts, and before it finishes the dial reaches 3; the box must still open
            // and end with its panel hidden.
            Click(close);
            Click(ItemButton(Get<ClickChangePasswordItem[]>(big, "changePasswordItems")[0]), 3);   // solved as it closes
            Host.Wait(1.5f);
            Assert.True(open.gameObject.activeSelf && !trigger.interactable && !panel.gameObject.activeSelf);
        }

        [Fact]
        public void ChangeShowValueOnDoorWinsOnItsCode()
        {
            var doorLock = Make<ChangeShowValueOnDoor>(level, "DoorValues");
            var items = Many<ChangeShowValueOnDoorItem>(doorLock.transform, "Value", 6);
            Set(doorLock, "valueOnDoorItems", items);
            Empty(doorLock, "door");
            Play();

            int[] code = { 1, 2, 1, 1, 6, 4 };
            // Sets the dials, last to first, to 1 2 1 1 6 4, which is not the answer.
            for (int i = 5; i >= 0; i--) Click(ItemButton(items[i]), code[i]);
            Host.Wait(1f);
            Assert.Equal(0, Wins);
            // 4 + 9 = 13 wraps to 3 on values 0..9, giving 121163, which wins.
            Click(ItemButton(items[5]), 9);   // 4 round to 3
            Host.Wait(1f);
            Assert.Equal(1, Wins);
            // After the win the value items are hidden.
            Assert.False(items[0].gameObject.activeSelf);
        }

        [Fact]
        public void PicToPasswordCyclesSymbolsLightsRightSlotsPowersUpAndOpensTheDoor()
        {
            // Three named symbols; a slot steps through them in this order.
            var sprites = Enumerable.Range(0, 3).Select(i => new Sprite { name = "Symbol" + i }).ToArray();
            var pic = Make<PicToPassword>(level, "SymbolLock");
            Set(pic, "passwordSprites", sprites);
            var slots = Many<PassWordBtnItems>(pic.transform, "Slot", 2);
            for (int i = 0; i < 2; i++)
            {
                Get<Image>(slots[i], "showImage").sprite = sprites[0];
                // Slot 0 needs symbol 2 and slot 1 needs symbol 1, and both start at symbol 0.
                Set(slots[i], "answerSprite", sprites[2 - i]);
            }
            Set(pic, "PasswordBtnItems", slots);
            var lights = Many<Image>(pic.transform, "Light", 2);
            foreach (var l in lights) l.color = new Color(1, 1, 1, 0);
            Set(pic, "lights", lights);
            var door = Get<Door>(pic, "door");
            var opened = new Sprite { name = "Opened" };
            Set(door, "openedSprite", opened);
            foreach (var f in new[] { "lightBg", "light", "gameChildRect", "gameHud" }) Empty(door, f);
            var power = Get<Level1_gameController>(pic, "controller");
            Empty(power, "gameHud");
            Empty(pic, "gameHud");
            var yellow = new Sprite { name = "Yellow" };
            Set(power, "light_yellow", yellow);
            Play();

            Click(Get<Button>(pic, "openBtn"));
            Host.Wait(0.5f);
            Click(Get<Button>(pic, "closeBtn"));
            Host.Wait(0.6f);
            Click(Get<Button>(pic, "openBtn"));   // reopened, the backdrop blocks the scene again
            Host.Wait(0.5f);
            Assert.True(Get<Image>(pic, "panelBg").raycastTarget);
            Click(ItemButton(slots[0]), 4);   // 1, 2, round to 0, 1
            // The shown text follows the symbol index: after four clicks with three symbols, slot
            // 0 is at index 1.
            Assert.Equal("1", Get<Text>(slots[0], "showText").text);
            // One more click puts slot 0 on symbol 2, and only its light turns fully on.
            Click(ItemButton(slots[0]));
            Host.Wait(0.4f);
            Assert.Equal(new[] { 1f, 0f }, lights.Select(l => l.color.a));
            Click(ItemButton(slots[1]));
            // Slot 1 reaching symbol 1 completes the code, and the power controller's signal turns
            // yellow at once.
            Assert.Same(yellow, Get<Image>(power, "signalLight").sprite);
            Host.Wait(0.7f);
            Click(Get<Button>(pic, "closeBtn"));   // pressed while the panel closes after the win
            Host.Wait(1f);

            // After the panel closes, the door shows its opened sprite.
            Assert.Same(opened, Get<Image>(door, "doorImage").sprite);
            Assert.False(Get<Image>(pic, "panelBg").gameObject.activeSelf);
        }

        // ---------- J3 letter wheels ----------

        [Fact]
        public void MiniGamePasswordWordWinsWhenTheLettersSpellTheAnswer()
        {
            var game = Make<MiniGamePassword_Word>(level, "Word");
            var wheels = Many<Button>(game.transform, "Wheel", 2);
            Set(game, "buttons", wheels.ToList());
            Set(game, "letters", Texts(game.transform, "Letter", "A", "A").ToList());
            // Each wheel click moves its letter one place on from A.
            Set(game, "answer", "CB");
            Set(game, "win", true);
            Set(game, "moveTargetPos", new Vector3(0, 400, 0));
            Set(stage, "_miniGames", new List<MiniGame> { game });
            Play();

            Click(Get<Button>(game, "openBtn"));
            // The first wheel goes from A to C while the second still reads A.
            Click(wheels[0], 2);
            Assert.Equal(0, Wins);
            Click(wheels[1]);
            Assert.Equal(1, Wins);
            // Winning disables the open button, and within a second the panel rect has slid to y
            // 400.
            Assert.False(Get<Button>(game, "openBtn").enabled);
            Host.Wait(1f);
            Assert.Equal(400f, Get<RectTransform>(game, "rect").localPosition.y, 3);
        }

        [Fact]
        public void LetterWheelsWrapFromZToAAndOnlyASuccessLockWins()
        {
            var word = Make<MiniGamePassword_Word>(level, "Word");
            var wheels = Many<Button>(word.transform, "Wheel", 2);
            Set(word, "buttons", wheels.ToList());
            var letters = Texts(word.transform, "Letter", "Y", "A");
            Set(word, "letters", letters.ToList());
            Set(word, "answer", "AB");
            Set(word, "win", true);
            Set(stage, "_miniGames", new List<MiniGame> { word });
            // These locks take their answers as letter indices, 1 and 2, which are B and C
            // counting from A.
            PasswordInput_078 Lock078(string name, bool success)
            {
                var l = Make<PasswordInput_078>(level, name);
                Set(l, "buttons", Many<Button>(l.transform, "Wheel", 2));
                Set(l, "texts", Texts(l.transform, "Letter", "A", "A"));
                Set(l, "answers", new[] { 1, 2 });
                Set(l, "isSuccess", success);
                return l;
            }
            var quiet = Lock078("Quiet", false);
            var winning = Lock078("Winning", true);
            Play();

            Click(wheels[0], 2);
            Assert.Equal("A", letters[0].text);
            Click(wheels[1]);
            Assert.Equal(1, Wins);

            foreach (var l in new[] { quiet, winning })
            {
                var b = Get<Button[]>(l, "buttons");
                // 27 clicks on 26 letters end one place past A.
                Click(b[0], 27);   // round to B
                Click(b[1], 2);
                Assert.Equal("B", Get<Text[]>(l, "texts")[0].text);
                // Both locks hide their lock image once solved, but only the one with isSuccess
                // raises Wins, from 1 to 2.
                Assert.False(Get<Image>(l, "lockImage").gameObject.activeSelf);
                Host.Wait(0.5f);
            }
            Assert.Equal(2, Wins);
        }
    }
}
