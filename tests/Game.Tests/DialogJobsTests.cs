/*
 * Drives the home and game dialogs end to end through the engine host. Each test seeds PlayerPrefs
 * and starts the game, then opens a dialog with a home button or DialogManager.ShowDialog. It
 * clicks, drags or waits frames, then asserts on dialog fields read by name with Get, on saved
 * prefs and on the Android calls that AndroidJavaClass records. The constructor and Dispose drop
 * the GameOptions singleton so each test reads options from its own prefs. The constructor also
 * empties the recorded calls, so each test sees only its own. Prefab sizes are set after StartGame
 * and before the dialog that uses them opens.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Dialogs run from Home or the Game scene: chapters and levels, hints, shop, rate us, pause.</summary>
    public class DialogJobsTests : EngineTest
    {
        /// <summary>
        /// Runs before each test: the first read of GameOptions.Instance then loads from this
        /// test's prefs, and Contains or Where checks on AndroidJavaClass.Received see only calls
        /// made here.
        /// </summary>
        public DialogJobsTests()
        {
            ResetGameOptions();
            AndroidJavaClass.Received.Clear();
        }

        /// <summary>
        /// Drops the singleton again before the base teardown, so options one test changes, such as
        /// the music switched off in the pause test, do not carry into the next.
        /// </summary>
        public override void Dispose()
        {
            ResetGameOptions();
            base.Dispose();
        }

        // GameOptions is read once per run of the app; each test is a fresh run over its own prefs.
        static void ResetGameOptions() =>
            typeof(GameOptions).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);

        /// <summary>The dialog prefab DialogManager loads, to set its fields as the prefab holds them.</summary>
        static T Prefab<T>() where T : DialogBase => (T)Resources.Load<DialogBase>("Dialogs/" + typeof(T).Name);

        /// <summary>
        /// Takes the last instance FindObjectsOfType returns as the open dialog, or null when none
        /// exists; the null is how tests check that a dialog has closed.
        /// </summary>
        static T Open<T>() where T : DialogBase => UnityEngine.Object.FindObjectsOfType<T>().LastOrDefault();

        /// <summary>
        /// Clicks the object of the component held in the named private field, then advances one
        /// frame so the handler has run before the caller asserts; longer transitions still need
        /// Host.Wait.
        /// </summary>
        static void Click(object owner, string field)
        {
            Host.Click(Get<Component>(owner, field).gameObject);
            Host.Step();
        }

        /// <summary>
        /// GetComponentsInChildren skips inactive children by default, so the result only holds
        /// items active at the moment of the call.
        /// </summary>
        static T[] Items<T>(Component dialog, string parent = "content") where T : Component =>
            Get<Transform>(dialog, parent).GetComponentsInChildren<T>();


        /// <summary>
        /// Falls back to 100100100 when the key was never written; buying a chapter for 200 coins
        /// from that start gives 100100100 - 200 = 100099900, as asserted below.
        /// </summary>
        static int SavedCoins => PlayerPrefs.GetInt("user_coins", 100100100);

        /// <summary>
        /// Makes both chapter dialogs' cards 600 wide, so each page is 600: content at x 0 shows
        /// chapter 1, -600 chapter 2, -1200 chapter 3.
        /// </summary>
        void StartWithChapterArt()
        {
            StartGame();
            // The chapter cards are as wide as the prefab lays them out: a swipe pages by them.
            ((RectTransform)Get<ChapterListItem>(Prefab<ChapterListDialog>(), "itemPre").transform).sizeDelta = new Vector2(600, 900);
            ((RectTransform)Get<ChapterListItem>(Prefab<PayChapterDialog>(), "itemPre").transform).sizeDelta = new Vector2(600, 900);
        }

        // ---------- A3 chapter list -> level list -> level ----------

        [Fact]
        public void ChapterListOpensLevelListAndAPlayableLevelEntersTheGame()
        {
            // With three levels passed, levels 0 to 3 are passed, level 4 is next and levels 5 to
            // 11 are locked.
            PlayerPrefs.SetInt("max_passed_level", 3);
            StartWithChapterArt();
            Host.Click(Host.FindPath("Home/levelListButton"));
            Host.Wait(1);
            var chapters = Items<ChapterListItem>(Open<ChapterListDialog>());
            Assert.Equal(10, chapters.Length);
            // isUnLock and the lock overlay agree: chapter 1 is open with no lock shown, chapter 2
            // is locked with its lock shown.
            Assert.Equal(new[] { true, false }, chapters.Take(2).Select(i => i.isUnLock));
            Assert.Equal(new[] { false, true }, chapters.Take(2).Select(i => Get<Image>(i, "lockObject").gameObject.activeSelf));
            var content = Get<RectTransform>(Open<ChapterListDialog>(), "content");
            // A 300 pixel drag, half a card, is enough to snap one page: the content settles at
            // -600, and the reverse drag brings it back to 0.
            Host.Drag(content.gameObject, (Vector2)content.position + new Vector2(-300, 0));    // next page, then back
            Host.Wait(1);
            Assert.Equal(-600f, content.localPosition.x, 1);
            Host.Drag(content.gameObject, (Vector2)content.position + new Vector2(300, 0));
            Host.Wait(1);
            Assert.Equal(0f, content.localPosition.x, 1);

            // Chapter 1 holds levels 0 to 11, so each chapter spans twelve levels and level 0 is
            // the guide level.
            Click(chapters[0], "levelListButton");
            var levels = Items<LevelListItem>(Open<LevelListDialog>());
            Assert.Equal(Enumerable.Range(0, 12), levels.Select(i => i.MyLevel));
            // The heart count is taken first so that entering a level shows as a drop of exactly
            // one.
            int hearts = StrengthController.Instance.GetHeartCount();

            Click(levels[6], "myButton");       // locked: nothing happens
            Host.Wait(1);
            Assert.Equal((hearts, "Home"), (StrengthController.Instance.GetHeartCount(), Host.ActiveScene));

            // Entering costs one heart, loads the Game scene and makes 4 the current level; two
            // waits cover the scene load.
            Click(levels[4], "myButton");       // the next level to play
            Host.Wait(2);
            Assert.Equal((hearts - 1, "Game", 4), (StrengthController.Instance.GetHeartCount(), Host.ActiveScene, GameData.GetCurrentLevel()));
        }

        /// <summary>The slot each of a pager's page dots stands in.</summary>
        static int[] DotSlots(Component pager) =>
            Get<System.Collections.Generic.List<DotAnimItem>>(Get<ChapterListDotAnim>(pager, "chapterListDotAnim"), "dotAnimItemsList").Select(d => d.CurPosIndex).ToArray();

        [Fact]
        public void ChapterListDotsFollowThePageFromTheOpeningChapterAndASwipeDuringTheFadeWaitsForThem()
        {
            PlayerPrefs.SetInt("max_passed_level", 12);     // playing level 13: the list opens at chapter 2
            StartWithChapterArt();
            Host.Click(Host.FindPath("Home/levelListButton"));
            Host.Wait(1);
            var list = Open<ChapterListDialog>();
            var content = Get<RectTransform>(list, "content");
            // Twelve levels to a chapter put level 13 in chapter 2 (levels 12 to 23), so the list
            // opens one page in, at -600.
            Assert.Equal(-600f, content.localPosition.x, 1);
            Host.Drag(content.gameObject, (Vector2)content.position + new Vector2(300, 0));    // back to chapter 1
            Host.Wait(1);
            Assert.Equal(0f, content.localPosition.x, 1);
            // Back on chapter 1, the first dot stands in slot 6 and the other six in slots 0 to 5.
            Assert.Equal(new[] { 6, 0, 1, 2, 3, 4, 5 }, DotSlots(list));

            Click(list, "closeBtn");
            Host.Wait(1);
            Host.Click(Host.FindPath("Home/levelListButton"));
            // A single Step instead of a Wait makes the drag below land while the list is still
            // fading in; the page must still move and the dots end in slots 0 to 6.
            Host.Step();
            list = Open<ChapterListDialog>();
            content = Get<RectTransform>(list, "content");
            Host.Drag(content.gameObject, (Vector2)content.position + new Vector2(-300, 0));   // on to chapter 3 while it fades in
            Host.Wait(1);
            // -1200 is two pages from the start, one past chapter 2 where the list opened again.
            Assert.Equal(-1200f, content.localPosition.x, 1);
            Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6 }, DotSlots(list));
        }

        [Fact]
        public void LevelStatesFollowFreeAndPaidProgress()
        {
            PlayerPrefs.SetInt("max_passed_level", 3);
            // Chapter 9 keeps its own best under max_passed_level9: with 97, levels 96 and 97 are
            // passed and 98 is next, while chapter 1 follows the free key.
            PlayerPrefs.SetInt("max_passed_level9", 97);
            StartGame();
            LevelListItem[] items = null;
            // Opens a chapter's level list, passing the chapter-list dialog type and level 97 to
            // the context, and maps each item: a non-interactable button is Lock, a shown
            // lockImage is Pass, otherwise Deblocking. It keeps the items so the selection can be
            // checked afterwards.
            LevelListItemState[] States(int chapter)
            {
                var dialog = DialogManager.ShowDialog(DialogType.LevelListDialog, new LevelListDialogContext(GameData.GetChapterVoById(chapter), DialogType.ChapterListDialog, 97));
                return (items = Items<LevelListItem>(dialog)).Select(i =>
                    !Get<Button>(i, "myButton").interactable ? LevelListItemState.Lock
                    : Get<Image>(i, "lockImage").gameObject.activeSelf ? LevelListItemState.Pass : LevelListItemState.Deblocking).ToArray();
            }
            var P = LevelListItemState.Pass; var D = LevelListItemState.Deblocking; var L = LevelListItemState.Lock;
            Assert.Equal(new[] { P, P, P, P, D, L, L, L, L, L, L, L }, States(1));
            // items now holds chapter 9's levels only, and of these just 97, the level handed to
            // the context, is selected.
            Assert.Equal(new[] { P, P, D, L, L, L, L, L, L, L, L, L }, States(9));
            Assert.Equal(new[] { 97 }, items.Where(i => i.IsSelected).Select(i => i.MyLevel));      // the level being played
        }

        [Fact]
        public void PlayableLevelWithoutHeartsAsksForHeartsAndGuideLevelNeedsNone()
        {
            PlayerPrefs.SetInt("max_passed_level", 3);
            StartGame();
            // Removing the whole count leaves zero hearts.
            StrengthController.Instance.RemoveHeart(StrengthController.Instance.GetHeartCount());
            var levels = Items<LevelListItem>(DialogManager.ShowDialog(DialogType.LevelListDialog, new LevelListDialogContext(GameData.GetChapterVoById(1))));

            // Level 2 is passed and playable but costs a heart, so with none the heart dialog
            // opens and the scene stays Home.
            Click(levels[2], "myButton");
            Host.Wait(1);
            Assert.True(DialogManager.IsDialogShowing(DialogType.HeartNotEnoughDialog));
            Assert.Equal("Home", Host.ActiveScene);

            Click(levels[0], "myButton");       // the guide level is free
            Host.Wait(2);
            // The guide level loads the Game scene with zero hearts.
            Assert.Equal(("Game", 0), (Host.ActiveScene, GameData.GetCurrentLevel()));
        }

        [Fact]
        public void ChapterUnlockAndTryGotoLevelRules()
        {
            PlayerPrefs.SetInt("max_passed_level", 11);
            StartGame();
            // Chapter 2 is open because its first level, 12, is next to play; chapter 3 needs
            // level 23 passed, and the paid chapter 9 starts locked.
            Assert.Equal(new[] { true, true, false, false, false }, new[] { 1, 2, 3, 9, 11 }.Select(GameData.GetChapterUnlockState));
            // Unlocking chapter 9 leaves chapter 10 locked, so each paid chapter is unlocked on
            // its own.
            Assert.True(GameData.TryUnLockChapter(9));
            Assert.False(GameData.TryUnLockChapter(9));        // already unlocked
            Assert.False(GameData.TryUnLockChapter(11));       // no such chapter
            Assert.True(GameData.GetChapterUnlockState(9));
            Assert.False(GameData.GetChapterUnlockState(10));

            Assert.True(GameData.TryGotoLevel(12));            // one past the best free level
            // Level 13 is two past the best free level of 11.
            Assert.False(GameData.TryGotoLevel(13));
            Assert.False(GameData.TryGotoLevel(97));           // paid chapter: its own best (none yet)
            Assert.Equal(12, GameData.GetCurrentLevel());      // a refused level leaves the current one
            // Level 96, chapter 9's first level, is allowed once that chapter is unlocked, even
            // with nothing passed there.
            Assert.True(GameData.TryGotoLevel(96));
        }

        // ---------- A4 chapters ----------

        [Fact]
        public void LockedPaidChapterIsBoughtWithCoinsAndTheListRefreshes()
        {
            // With no progress saved, index 8 is chapter 9, a locked paid chapter, so its button
            // opens the buy dialog priced at 200 coins.
            StartWithChapterArt();
            Host.Click(Host.FindPath("Home/levelListButton"));
            Host.Wait(1);
            var chapters = Items<ChapterListItem>(Open<ChapterListDialog>());

            Click(chapters[8], "levelListButton");
            var open = Open<OpenChapterDialog>();
            Assert.Equal("Would you like to buy this chapter with the 200 coins?", Get<Text>(open, "payLevelToast").text);
            // Buying takes 200 coins, updates the saved balance and the coin label alike, closes
            // the buy dialog and updates the list item already shown.
            Click(open, "buyButton");
            Host.Wait(1);

            Assert.True(GameData.GetChapterUnlockState(9));
            Assert.True(chapters[8].isUnLock);
            Assert.Equal((100099900, "100099900"), (SavedCoins, Host.FindPath("CoinManager(Clone)/coinText").GetComponent<Text>().text));
            Assert.Null(Open<OpenChapterDialog>());
        }

        [Fact]
        public void LockedFreeChapterTellsWhichLevelToPass()
        {
            StartWithChapterArt();
            // Opened through DialogManager instead of the home button; one Step is enough before
            // reading its items.
            DialogManager.ShowDialog(DialogType.ChapterListDialog, new ChapterListDialogContext());
            Host.Step();
            // Index 2 is chapter 3, whose first level is 24, so the toast names level 23 as the
            // one to pass.
            Click(Items<ChapterListItem>(Open<ChapterListDialog>())[2], "levelListButton");
            var open = Open<OpenChapterDialog>();
            Assert.Equal("You need pass level 23 \nto unlock this level", Get<Text>(open, "normalLevelToast").text);
            // Closing buys nothing: chapter 3 stays locked.
            Click(open, "normalCloseBtn");
            Host.Wait(1);
            Assert.Null(Open<OpenChapterDialog>());
            Assert.False(GameData.GetChapterUnlockState(3));
        }

        [Fact]
        public void PayChapterDialogPagesThePaidChapters()
        {
            StartWithChapterArt();
            // The pay dialog lists only chapters 9 and 10, two pages, so a second left drag leaves
            // the content at -600.
            Host.Click(Host.FindPath("Home/payButton"));
            Host.Wait(1);
            var pay = Open<PayChapterDialog>();
            var content = Get<RectTransform>(pay, "content");
            Assert.Equal(new[] { "Chapter 9", "Chapter 10" }, Items<ChapterListItem>(pay).Select(i => Get<Text>(i, "chapterName").text));

            Host.Drag(content.gameObject, (Vector2)content.position + new Vector2(-300, 0));
            Host.Wait(1);
            Assert.Equal(-600f, content.localPosition.x, 1);
            Host.Drag(content.gameObject, (Vector2)content.position + new Vector2(-300, 0));   // no page after the last
            Host.Wait(1);
            Assert.Equal(-600f, content.localPosition.x, 1);
        }

        [Fact]
        public void PayChapterDotsStayAtTheLastPageWhenOpenedThere()
        {
            // Level 108 is the first of chapter 10 (levels 108 to 119), so the dialog opens on its
            // last page and a further drag is refused.
            PlayerPrefs.SetInt("current_level", 108);       // chapter 10: the second paid chapter
            StartWithChapterArt();
            Host.Click(Host.FindPath("Home/payButton"));
            Host.Wait(1);
            var pay = Open<PayChapterDialog>();
            var content = Get<RectTransform>(pay, "content");
            Assert.Equal(-600f, content.localPosition.x, 1);
            Host.Drag(content.gameObject, (Vector2)content.position + new Vector2(-300, 0));   // no page after the last
            Host.Wait(1);
            Assert.Equal(-600f, content.localPosition.x, 1);
            Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6 }, DotSlots(pay));
        }

        // ---------- A7 hints ----------

        [Fact]
        public void HintIsBoughtWithCoinsThenPagedThrough()
        {
            StartGame();
            ((RectTransform)Get<RawImage>(Get<HintDialogItem>(Prefab<HintDialog>(), "_itemPre"), "painting").transform).sizeDelta = new Vector2(300, 300);
            // Hint pictures are fixed at 300 by 300 on the item prefab above before the dialog
            // opens.
            int coins = SavedCoins;
            // The hint for level 3 starts unowned: the NotOwned cover shows and there is no next
            // step.
            var hint = DialogManager.ShowDialog(DialogType.HintDialog, new HintDialogContext(3));
            Host.Step();
            Assert.True(Get<CanvasGroup>(hint, "NotOwned").gameObject.activeSelf);
            Assert.False(Get<Button>(hint, "nextStepBtn").gameObject.activeSelf);

            // Buying costs 30 coins, appends 3_2 to the stored 0_0 in hint_progress and removes
            // the cover.
            Click(hint, "buyHintBtn");
            Assert.Equal(coins - 30, SavedCoins);
            Assert.Equal("0_0,3_2", PlayerPrefs.GetString("hint_progress"));
            Assert.False(Get<CanvasGroup>(hint, "NotOwned").gameObject.activeSelf);

            var steps = Items<HintDialogItem>(hint, "itemParent");
            Assert.Equal(new Vector2(300, 300), Get<RawImage>(steps[0], "painting").rectTransform.sizeDelta); // the picture fits its frame
            // Next hides step one and shows step two, the next button hides on the last step, and
            // last goes back to step one.
            Click(hint, "nextStepBtn");
            Host.Wait(1);
            Assert.Equal(new[] { false, true }, steps.Select(s => s.gameObject.activeSelf));
            Assert.False(Get<Button>(hint, "nextStepBtn").gameObject.activeSelf);
            Click(hint, "lastStepBtn");
            Host.Wait(1);
            Assert.Equal(new[] { true, false }, steps.Select(s => s.gameObject.activeSelf));

            // Opened again, the hint is owned.
            Click(hint, "closeBtn");
            Host.Wait(1);
            // A new dialog for the same level reads hint_progress and opens already owned.
            Assert.False(Get<CanvasGroup>(DialogManager.ShowDialog(DialogType.HintDialog, new HintDialogContext(3)), "NotOwned").gameObject.activeSelf);
        }

        [Fact]
        public void HintTooDearOpensTheShopAndNoAdMeansNoVideo()
        {
            // Ten coins cannot pay for the hint: buying opens the shop instead, leaves the cover,
            // writes no progress and keeps 10 coins.
            PlayerPrefs.SetInt("user_coins", 10);
            StartGame();
            var hint = DialogManager.ShowDialog(DialogType.HintDialog, new HintDialogContext(5));
            Click(hint, "buyHintBtn");
            Assert.NotNull(Open<ShopDialog>());
            Assert.True(Get<CanvasGroup>(hint, "NotOwned").gameObject.activeSelf);
            Assert.Equal("0_0", PlayerPrefs.GetString("hint_progress", "0_0"));
            Assert.Equal(("10", 10), (Host.FindPath("CoinManager(Clone)/coinText").GetComponent<Text>().text, SavedCoins));

            // No ad ever loads, so the video button stays disabled with its loading mark shown,
            // and calling OnVideoClick directly grants no coins.
            Assert.False(Get<Button>(hint, "videoButton").interactable);
            Assert.True(Get<GameObject>(hint, "videoLoading").activeSelf);
            hint.GetComponent<HintDialog>().OnVideoClick();
            Host.Wait(2);
            Assert.Equal(10, SavedCoins);
        }

        // ---------- A8 shop ----------

        [Fact]
        public void CoinPackUnpaidEndsLoadingWithAToastPaidAddsCoinsAndRecordsIt()
        {
            StartGame();
            Host.Click(Host.FindPath("Home/shopButton_1"));
            Host.Step();
            var rows = Items<IapRow>(Open<ShopDialog>(), "iapItemsParent");
            // The first row sells 300 coins for $1.99.
            Assert.Equal(new[] { "300  Coins", "$1.99" }, new[] { Get<Text>(rows[0], "numCoinsText").text, Get<Text>(rows[0], "priceText").text });
            int coins = SavedCoins;

            // A purchase fails unless PayNextPurchase is set: this one ends with a showToast call,
            // no loading dialog left and no coins added.
            Host.Click(rows[0].gameObject);
            Host.Wait(1);
            Assert.Contains("showToast", AndroidJavaClass.Received);
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<LoadingDialog>());
            Assert.Equal(coins, SavedCoins);

            // With PayNextPurchase set, the second row adds 800 coins, clears the loading dialog
            // and records coin_5 in the stored list of purchased skus.
            AndroidJavaClass.PayNextPurchase = true;
            Host.Click(rows[1].gameObject);
            Host.Wait(4);
            Assert.Equal(coins + 800, SavedCoins);
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<LoadingDialog>());
            Assert.True(IapStrategy.GetIsPurchased());
            Assert.Contains("\"coin_5\"", KVStorage.GetString(IapStrategy.KEY_IAP_PURCHASED_SKU_LIST, ""));
        }

        [Fact]
        public void HeartsAreBoughtWithCoinsOnlyBelowTheMaximum()
        {
            StartGame();
            var con = StrengthController.Instance;
            // The Heart shop type opens the heart view, whose items sit under heartItemParent.
            var shop = DialogManager.ShowDialog(DialogType.ShopDialog, new ShopDialogContext { shopType = ShopType.Heart });
            Assert.True(Get<GameObject>(shop, "heartView").activeSelf);
            var items = Items<HeartItem>(shop, "heartItemParent");
            int coins = SavedCoins;

            Click(items[1], "buyButton");                       // full: nothing bought
            Assert.Equal((con.GetMaxHeartCount(), coins), (con.GetHeartCount(), SavedCoins));

            // Three hearts below the maximum, the second item adds 2 for 40 coins, leaving one
            // short of the maximum.
            con.RemoveHeart(3);
            Click(items[1], "buyButton");                       // 2 hearts for 40 coins
            Assert.Equal((con.GetMaxHeartCount() - 1, coins - 40), (con.GetHeartCount(), SavedCoins));
        }

        [Fact]
        public void ShopVideoRowWaitsForAnAdThatNeverLoads()
        {
            StartGame();
            // Opened through the static ShowDialog; the video row sits among the purchase rows and
            // stays disabled while it waits.
            ShopDialog.ShowDialog();
            var shop = Open<ShopDialog>();
            Assert.False(Get<Button>(shop, "videoButton").interactable);
            Assert.True(Get<GameObject>(shop, "videoLoading").activeSelf);
            Assert.Same(Get<Transform>(shop, "iapItemsParent"), Get<GameObject>(shop, "adItem").transform.parent);
        }

        // ---------- A11 rate us ----------

        RateUsDialog Rate(float value, RateUsDialog dialog = null)
        {
            // Opens a new rate dialog when none is passed, sets the star slider and clicks it so
            // the dialog acts on the value: 1 lights all five stars, 0.5 three.
            dialog ??= (RateUsDialog)DialogManager.ShowDialog(DialogType.RateUsDialog);
            var slider = Get<Slider>(dialog, "starSlider");
            slider.value = value;
            Host.Click(slider.gameObject);
            Host.Step();
            return dialog;
        }

        [Fact]
        public void FirstWinOfLevelTwoAsksForARatingAndFiveStarsLeadToTheStoreRating()
        {
            // With level 1 passed, play enters level 2; winning it raises max_passed_level to 2
            // and shows the next button.
            PlayerPrefs.SetInt("max_passed_level", 1);
            StartGame();
            Host.Click(Host.FindPath("Home/playButton"));
            Host.Wait(3);
            var levelView = Host.FindPath("GameController/levelViewContainer").transform.GetChild(0);
            // Builds a Stage under the level view with Layout and calls Win on it directly.
            Layout.Build<Escape.Core.StageBase>(levelView, "Stage", s => Empty(s, "door")).Win();
            Assert.Equal(2, PlayerPrefs.GetInt("max_passed_level", -1));
            Assert.True(Host.FindPath("GameController/hud/nextButton").activeSelf);

            // The win opened the rate dialog; full stars open the submit dialog, whose submit
            // calls rateUs and closes both dialogs.
            var dialog = Rate(1f, Open<RateUsDialog>());
            Assert.All(Get<GameObject[]>(dialog, "imageStar"), s => Assert.True(s.activeSelf));
            var submit = Open<RateUsSubmitDialog>();
            Assert.NotNull(submit);
            Click(submit, "submitButton");
            Host.Wait(1);
            Assert.Contains("rateUs", AndroidJavaClass.Received);
            Assert.Null(Open<RateUsSubmitDialog>());
            Assert.Null(Open<RateUsDialog>());
        }

        [Fact]
        public void FewerStarsOfferContactUs()
        {
            StartGame();
            // Three stars open no submit dialog; the rate dialog's own submit calls sendFeedback
            // only, never rateUs, and closes it.
            var dialog = Rate(0.5f);
            Assert.Equal(new[] { true, true, true, false, false }, Get<GameObject[]>(dialog, "imageStar").Select(s => s.activeSelf));
            Assert.Null(Open<RateUsSubmitDialog>());
            Assert.True(Get<Button>(dialog, "submitButton").gameObject.activeSelf);
            Click(dialog, "submitButton");
            Host.Wait(1);
            Assert.Equal(new[] { "sendFeedback" }, AndroidJavaClass.Received.Where(m => m == "sendFeedback" || m == "rateUs"));
            Assert.Null(Open<RateUsDialog>());
        }

        [Fact]
        public void EitherSubmitRecordsTheKeyTheRatingWasOpenedWith()
        {
            StartGame();
            // Each pass sets ask_rating true and opens with that key; whichever submit shows, the
            // submit dialog at full stars or else the rate dialog's own, clears it to false.
            foreach (var stars in new[] { 0.5f, 1f })      // contact us, then the store rating
            {
                CPlayerPrefs.SetBool("ask_rating", true);
                var dialog = Rate(stars, (RateUsDialog)DialogManager.ShowDialog(DialogType.RateUsDialog, new RateUsDialogContext("ask_rating")));
                Click((Component)Open<RateUsSubmitDialog>() ?? dialog, "submitButton");
                Host.Wait(1);
                Assert.False(CPlayerPrefs.GetBool("ask_rating", true));
            }
        }

        // ---------- A12 pause ----------

        [Fact]
        public void PauseSwitchesMusicAndSoundAndCloses()
        {
            StartGame();
            Host.Click(Host.FindPath("Home/pauseButton"));
            Host.Step();
            var pause = Open<PauseDialog>();
            // Both switches start on, so one click on each turns it off, writes GameOptions and
            // mutes the background music.
            Assert.True(Get<Toggle>(pause, "musicToggle").isOn && Get<Toggle>(pause, "soundToggle").isOn);

            Click(pause, "musicToggle");
            Click(pause, "soundToggle");
            Assert.False(GameOptions.Instance.IsBgMusicOn);
            Assert.False(GameOptions.Instance.IsBtnSoundOn);
            Assert.True(AudioController.Instance.backgroundMusic.IsMute);

            Click(pause, "closeButton");
            Host.Wait(1);
            Assert.Null(Open<PauseDialog>());
            // No dialog remains showing once the pause dialog has closed.
            Assert.False(DialogManager.IsDialogShowing());

            // A new run reads the switches back.
            ResetGameOptions();
            // Once the singleton is dropped, both switches read back off from prefs, as in a new
            // run.
            Assert.False(GameOptions.Instance.IsBgMusicOn || GameOptions.Instance.IsBtnSoundOn);
            // Clicking music in a pause dialog opened with the game context turns it back on and
            // unmutes the background music.
            Click(DialogManager.ShowDialog(DialogType.PauseDialog, new DialogContext("game")), "musicToggle");
            Assert.True(GameOptions.Instance.IsBgMusicOn);
            Assert.False(AudioController.Instance.backgroundMusic.IsMute);
        }
    }
}
