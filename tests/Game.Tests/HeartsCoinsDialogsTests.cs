/*
 * Exercises hearts recovering over time, coins being saved and counted up on the coin bar, and the
 * dialog manager's show options and self-closing dialogs. Each test seeds saved values in
 * CPlayerPrefs before StartGame, advances simulated time with Host.Wait, and reads the UI by
 * object path. Dialogs that close are tested with Unity's null comparison, which treats a
 * destroyed object as equal to null.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>A9 hearts, A10 coins, A13 the dialog stack.</summary>
    public class HeartsCoinsDialogsTests : EngineTest
    {
        static string TextOf(string path) => Host.FindPath(path).GetComponent<Text>().text;

        /// <summary>
        /// Puts the option before the optional context, the reverse of ShowDialog's argument order.
        /// </summary>
        static DialogBase Show(DialogType type, DialogShowOption option, DialogContext context = null) =>
            DialogManager.ShowDialog(type, context, option);

        // ---------- A9 hearts ----------

        [Fact]
        public void HeartsComeBackForTimeAwayAndWhileRunningAndTheViewCountsDown()
        {
            // Five hearts with the clock started about 46.5 minutes ago: start-up adds three for
            // the time away, and the countdown shows 13 minutes.
            CPlayerPrefs.SetInt("heart_count", 5);
            CPlayerPrefs.SetDateTime("start_recover_time", DateTime.Now - TimeSpan.FromMinutes(47) + TimeSpan.FromSeconds(30));

            StartGame();

            var hearts = StrengthController.Instance;
            Assert.Equal(8, hearts.GetHeartCount());
            Assert.Equal("8", TextOf("Home/strengthView/heartCountText"));
            Assert.Equal(("13", ":"), (TextOf("Home/strengthView/recoverWaitTimeMinute"), TextOf("Home/strengthView/colonText")));

            // A unit passes while the game runs: the next check (once a second) adds a heart.
            hearts.SetStartRecoverTime(DateTime.Now - TimeSpan.FromMinutes(16));
            Host.Wait(1.1f);
            Assert.Equal(9, hearts.GetHeartCount());

            // A second unit brings the count to 10, and from then on the minute countdown text is
            // empty.
            hearts.SetStartRecoverTime(DateTime.Now - TimeSpan.FromMinutes(16));
            Host.Wait(1.1f);
            Assert.Equal("10", TextOf("Home/strengthView/heartCountText"));
            Assert.Equal("", TextOf("Home/strengthView/recoverWaitTimeMinute"));
        }

        [Fact]
        public void SpendingFromFullStartsTheClockAndTheCountStaysWithinItsLimits()
        {
            StartGame();
            var hearts = StrengthController.Instance;
            // The clock is set five minutes back so the next check can show that spending from
            // full restarts it at the current time.
            hearts.SetStartRecoverTime(DateTime.Now - TimeSpan.FromMinutes(5));

            hearts.AddHeart();
            Assert.Equal(10, hearts.GetHeartCount());
            Assert.True(hearts.RemoveHeart());
            Assert.Equal(9, hearts.GetHeartCount());
            Assert.True(DateTime.Now - CPlayerPrefs.GetDateTime("start_recover_time") < TimeSpan.FromSeconds(2));

            // At zero, RemoveHeart reports failure and the count does not go negative.
            hearts.SetHeartCount(0);
            Assert.False(hearts.RemoveHeart());
            Assert.Equal(0, hearts.GetHeartCount());
        }

        [Fact]
        public void HeartNotEnoughDialogBuysAHeartWithCoinsAndEntersTheLevel()
        {
            CPlayerPrefs.SetInt("user_coins", 500);
            StartGame();
            StrengthController.Instance.SetHeartCount(0);
            // Play without hearts (A2) opens the dialog and stays home.
            Host.Click(Host.FindPath("Home/playButton"));
            Host.Wait(3);
            Assert.Equal("Home", Host.ActiveScene);
            Assert.True(DialogManager.IsDialogShowing(DialogType.HeartNotEnoughDialog));

            // Buying spends 20 coins (500 to 480), adds one heart and shows the heart animation.
            // After the wait the level is entered and that heart is spent on it.
            Host.Click(Host.FindPath("HeartNotEnoughDialog(Clone)/buyButton"));
            Assert.Equal(1, StrengthController.Instance.GetHeartCount());
            Assert.Equal("480", TextOf("CoinManager(Clone)/coinText"));
            Assert.True(DialogManager.IsDialogShowing(DialogType.AddHeartAction));
            Host.Wait(3);

            Assert.Equal("Game", Host.ActiveScene);
            Assert.Equal(0, StrengthController.Instance.GetHeartCount());
            Assert.Equal(480, CPlayerPrefs.GetInt("user_coins"));
        }

        // ---------- A10 coins ----------

        [Fact]
        public void AddedCoinsAreSavedAtOnceAndCountUpOnTheCoinBar()
        {
            CPlayerPrefs.SetInt("user_coins", 200);
            StartGame();
            Assert.Equal("200", TextOf("CoinManager(Clone)/coinText"));

            // The total is saved at once, but the bar keeps the old figure for just under a
            // second. After that it shows values in between, and it reaches 250 within about 3.4
            // seconds.
            GameData.AddUserCoins(50);
            Assert.Equal(250, CPlayerPrefs.GetInt("user_coins"));
            Host.Wait(0.9f);
            Assert.Equal("200", TextOf("CoinManager(Clone)/coinText"));
            Host.Wait(1);
            Assert.InRange(int.Parse(TextOf("CoinManager(Clone)/coinText")), 201, 249);
            Host.Wait(1.5f);
            Assert.Equal("250", TextOf("CoinManager(Clone)/coinText"));

            // Spending shows the new total at once.
            GameData.AddUserCoins(-20);
            Assert.Equal(("230", 230), (TextOf("CoinManager(Clone)/coinText"), CPlayerPrefs.GetInt("user_coins")));
        }

        // ---------- A13 dialogs ----------

        [Fact]
        public void ShowOptionsStackReplaceSkipOrToastOverTheCurrentDialog()
        {
            StartGame();
            // STACK keeps both dialogs alive, one above the other.
            var first = Show(DialogType.GameBackDialog, DialogShowOption.STACK, new GameBackDialogContext());
            var second = Show(DialogType.LoadingDialog, DialogShowOption.STACK);
            Assert.True(first != null && second != null);

            // Escape closes the top one only.
            Host.PressKey(KeyCode.Escape);
            Host.Wait(0.5f);
            // Only the top dialog was destroyed, and the one below it is still showing.
            Assert.True(second == null);
            Assert.True(DialogManager.IsDialogShowing(DialogType.GameBackDialog));

            // REPLACE_CURRENT closes the dialog below it as well.
            var replacing = Show(DialogType.LoadingDialog, DialogShowOption.REPLACE_CURRENT);
            Host.Wait(0.5f);
            Assert.True(first == null);
            Assert.False(DialogManager.IsDialogShowing(DialogType.GameBackDialog));

            // Nothing is shown while another dialog is up, so the returned reference is null.
            var skipped = Show(DialogType.GameBackDialog, DialogShowOption.DONT_SHOW_IF_OTHERS_SHOWING, new GameBackDialogContext());
            Host.Wait(0.5f);
            Assert.True(skipped == null);
            Assert.False(DialogManager.IsDialogShowing(DialogType.GameBackDialog));

            // A toast set for 1 second is still up after 1 second and gone after 2. It leaves the
            // replacing dialog in place.
            var toast = Show(DialogType.Toast, DialogShowOption.TOAST, new ToastContext("Hello", 1f));
            Assert.Equal("Hello", Get<Text>(toast, "messageText").text);
            Host.Wait(1);
            Assert.True(DialogManager.IsDialogShowing(DialogType.Toast));
            Host.Wait(1);
            Assert.True(toast == null);
            Assert.False(DialogManager.IsDialogShowing(DialogType.Toast));
            Assert.True(replacing != null);

            // With nothing left above it, escape closes the replacing dialog too.
            Host.PressKey(KeyCode.Escape);
            Host.Wait(0.5f);
            Assert.True(replacing == null);
            Assert.False(DialogManager.IsDialogShowing());
        }

        [Fact]
        public void LoadingDialogDismissesItselfAndStartLoadingKeepsOnePanel()
        {
            StartGame();
            bool dismissed = false;
            // With a 1-second duration, the callback has not run at 0.9 seconds and has run by 1.5
            // seconds, and the dialog is then closed.
            LoadingDialog.ShowDialog(1f, () => dismissed = true);
            Host.Wait(0.9f);
            Assert.False(dismissed);
            Host.Wait(0.6f);
            Assert.True(dismissed);
            Assert.False(DialogManager.IsDialogShowing());

            // While a panel is open, StartLoading returns that same panel. Once EndLoading has
            // destroyed it, the next call makes a new one, which the test closes again.
            var panel = LoadingDialog.StartLoading();
            Assert.Same(panel, LoadingDialog.StartLoading());
            Assert.True(DialogManager.IsDialogShowing(DialogType.LoadingDialog) && !DialogManager.IsDialogShowing(DialogType.ShopDialog));
            LoadingDialog.EndLoading();
            Host.Wait(0.5f);
            Assert.True(panel == null);
            Assert.NotSame(panel, LoadingDialog.StartLoading());
            LoadingDialog.EndLoading(true);
        }

        [Fact]
        public void GameBackDialogCancelClosesAndYesGoesHome()
        {
            StartGame();
            Host.Click(Host.FindPath("Home/playButton"));
            Host.Wait(3);
            Assert.Equal("Game", Host.ActiveScene);

            // Cancel closes only the dialog and stays in the Game scene. Yes returns to Home with
            // no dialog left.
            Show(DialogType.GameBackDialog, DialogShowOption.STACK, new GameBackDialogContext());
            Host.Click(Host.FindPath("GameBackDialog(Clone)/cancelBtn"));
            Host.Wait(0.5f);
            Assert.Null(Host.FindPath("GameBackDialog(Clone)"));
            Assert.Equal("Game", Host.ActiveScene);

            Show(DialogType.GameBackDialog, DialogShowOption.STACK, new GameBackDialogContext());
            Host.Click(Host.FindPath("GameBackDialog(Clone)/yesBtn"));
            Host.Wait(3);
            Assert.Equal("Home", Host.ActiveScene);
            Assert.False(DialogManager.IsDialogShowing());
        }

        [Fact]
        public void AddCreditsAndAddHeartActionsFlyTheirIconsThenClose()
        {
            StartGame();

            // Fifty coins show 20 flying icons and three hearts show 3. Both actions destroy
            // themselves within 5 seconds.
            AddCreditsAction.AddCredits(50, CoinManager.Instance.GetIcon(), Vector3.zero);
            AddHeartAction.AddHearts(3, Vector3.zero);
            var credits = Host.FindPath("AddCreditsAction(Clone)");
            var heartsAction = Host.FindPath("AddHeartAction(Clone)");
            Assert.Equal("+ 50", TextOf("AddCreditsAction(Clone)/coinsText"));
            Assert.Equal("+ 3", TextOf("AddHeartAction(Clone)/heartsText"));
            Assert.Equal(20, credits.transform.Find("defaultParent").childCount);
            Assert.Equal(3, heartsAction.transform.Find("defaultParent").childCount);

            Host.Wait(5);
            Assert.True(credits == null && heartsAction == null);
            Assert.False(DialogManager.IsDialogShowing());
        }
    }
}
