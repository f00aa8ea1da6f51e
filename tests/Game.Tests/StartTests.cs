/*
 * Runs full game starts through the engine host and checks what each start leaves behind: saved
 * level progress shown on the home screen, a play click that costs a heart and loads the Game
 * scene, home buttons that open their dialogs, a paid purchase kept across starts, and a saved
 * user group that chooses how level numbers map to level data. Each test calls StartGame before it
 * touches GameData or the scene, and a second StartGame in the same test reads back whatever the
 * first one stored.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>A1 start, A2 home, A15 saved state.</summary>
    public class StartTests : EngineTest
    {

        /// <summary>
        /// Finds the object by its slash-separated scene path and clicks it through the host.
        /// </summary>
        static void Click(string path) => Host.Click(Host.FindPath(path));

        [Fact]
        public void SecondStartReachesHomeWithTheProgressSavedByTheFirst()
        {
            StartGame();
            Assert.Equal("Home", Host.ActiveScene);
            // A fresh start has no passed level, which reads as -1, and sits on level 0.
            Assert.Equal((-1, 0), (GameData.GetMaxPassedLevel(), GameData.GetCurrentLevel()));
            // Passing level 4 is what lets TryGotoLevel(5) succeed; the second start must then
            // restore the pair (4, 5).
            GameData.Win(4, true);
            Assert.True(GameData.TryGotoLevel(5));

            StartGame();

            var home = Host.FindPath("Home").GetComponent<HomeController>();
            Assert.Equal((4, 5), (GameData.GetMaxPassedLevel(), GameData.GetCurrentLevel()));
            // The home controller's own fields must match GameData, so the screen shows the
            // restored values and not only the stored ones.
            Assert.Equal((4, 5), (Get<int>(home, "maxPassLevel"), Get<int>(home, "currentLevel")));
            // The mask is off at rest; the play test expects it to turn on right after a button
            // click.
            Assert.False(Host.FindPath("Home/raycastMask").activeSelf);
        }

        [Fact]
        public void PlaySpendsAHeartAndOpensTheGameScene()
        {
            StartGame();

            Click("Home/playButton");
            Assert.True(Host.FindPath("Home/raycastMask").activeSelf);
            // Three seconds of host time let the scene change finish before the active scene is
            // read.
            Host.Wait(3);

            Assert.Equal("Game", Host.ActiveScene);
            // Nine hearts after one play means a fresh start is expected to hold ten.
            Assert.Equal(9, StrengthController.Instance.GetHeartCount());
        }

        [Fact]
        public void LevelListPauseShopAndPayButtonsOpenTheirDialogs()
        {
            StartGame();

            foreach (var (button, dialog) in new[] {
                ("levelListButton", DialogType.ChapterListDialog), ("pauseButton", DialogType.PauseDialog),
                ("shopButton_1", DialogType.ShopDialog), ("payButton", DialogType.PayChapterDialog) })
            {
                Click("Home/" + button);
                Host.Wait(0.5f);
                // The button name is the assertion message, so a failure names the button whose
                // dialog did not open.
                Assert.True(DialogManager.IsDialogShowing(dialog), button);
                // Instantiated dialogs are found by the enum name plus Unity's "(Clone)" suffix.
                Assert.NotNull(Host.FindPath(dialog + "(Clone)"));
            }
        }

        [Fact]
        public void APaidPurchaseSurvivesARestart()
        {
            StartGame();
            // Tells the stubbed AndroidJavaClass to pay the next purchase, so GotoPayment
            // completes it.
            AndroidJavaClass.PayNextPurchase = true;
            PaymentController.Instance.GotoPayment(PayableUnit.Create("coin_5", 4.99f, 800));

            StartGame();

            Assert.True(IapStrategy.GetIsPurchased());
            // After the second StartGame, "coin_5" must be in the SKU list read from KVStorage.
            Assert.Contains("coin_5", KVStorage.GetString(IapStrategy.KEY_IAP_PURCHASED_SKU_LIST));
        }

        [Fact]
        public void UserGroupPicksTheLevelFile()
        {
            // Progress without a saved group: the old-user group 0, plain Levels, saved as 0.
            CPlayerPrefs.SetInt("max_passed_level", 3);
            StartGame();
            Assert.Equal(4, GameData.GetLevelVoByLevel(4).Level);
            Assert.Equal(0, CPlayerPrefs.GetInt("user_level_group", -1));

            CPlayerPrefs.SetInt("user_level_group", 1);
            StartGame();
            // Group 1 maps level 4 to the level data whose Level value is 1002.
            Assert.Equal(1002, GameData.GetLevelVoByLevel(4).Level);

            CPlayerPrefs.SetInt("user_level_group", 2);
            StartGame();
            // Under group 2 level 4 stays 4 but level 23 maps to 1004, so only some level numbers
            // are remapped.
            Assert.Equal((4, 1004), (GameData.GetLevelVoByLevel(4).Level, GameData.GetLevelVoByLevel(23).Level));
        }
    }
}
