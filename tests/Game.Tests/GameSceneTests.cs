/*
 * Drives the game through the Host, from Home into the Game scene, and checks the level HUD,
 * escape closing stacked dialogs, saving a win and moving to the next level. It also checks
 * GameData's progress rules for free and paid chapters and the guide level's step sequence. Most
 * tests begin with PlayFromHome, which clicks play and waits out the scene load. Stage and guide
 * objects are then built with Layout onto the level view that the load created.
 */
using System.Linq;
using Core;
using Core.Events;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class GameSceneTests : EngineTest
    {
        /// <summary>
        /// Looks only at root objects, which is where the tested dialogs are found while showing.
        /// </summary>
        static bool Showing<T>() where T : Component => Host.Roots.Any(r => r.GetComponent<T>() != null);
        static GameObject Hud(string child) => Host.FindPath("GameController/hud/" + child);
        static string LevelText() => Hud("levelText").GetComponent<Text>().text;

        /// <summary>Home's play button, as the player starts a level.</summary>
        void PlayFromHome()
        {
            StartGame();
            Host.Click(Host.FindPath("Home/playButton"));
            // Three seconds of simulated time cover the scene switch before the scene name is
            // checked.
            Host.Wait(3);
            Assert.Equal("Game", Host.ActiveScene);
        }

        [Fact]
        public void GameSceneLoadsTheLevelViewAndItsButtonsOpenDialogsAndEscapeGoesBack()
        {
            PlayFromHome();
            // The loaded level prefab is the first child of levelViewContainer. A new player's
            // first play opens level 0, titled as the guide level.
            Assert.Equal("Level_0(Clone)", Host.FindPath("GameController/levelViewContainer").transform.GetChild(0).name);
            Assert.Equal("Guide Level", LevelText());

            Host.Click(Hud("hintButton"));
            Assert.True(Showing<HintDialog>());
            Host.Click(Hud("pasueButton"));
            Assert.True(Showing<PauseDialog>());
            Host.Click(Hud("shopButton"));
            Assert.True(Showing<ShopDialog>());
            // Each escape closes only the top dialog, so shop, pause and hint close in reverse of
            // opening. A fourth escape, with no dialog left, leaves for Home.
            Host.PressKey(KeyCode.Escape); Host.Wait(1);
            Assert.False(Showing<ShopDialog>());
            Host.PressKey(KeyCode.Escape); Host.Wait(1);
            Assert.False(Showing<PauseDialog>());
            Host.PressKey(KeyCode.Escape); Host.Wait(1);
            Assert.False(Showing<HintDialog>());
            Assert.Equal("Game", Host.ActiveScene);

            Host.PressKey(KeyCode.Escape); Host.Wait(3);
            Assert.Equal("Home", Host.ActiveScene);
        }

        [Fact]
        public void BackButtonGoesHome()
        {
            PlayFromHome();
            Host.Click(Hud("backButton")); Host.Wait(3);
            Assert.Equal("Home", Host.ActiveScene);
        }

        [Fact]
        public void WinSavesProgressAndNextOpensTheNextLevel()
        {
            PlayFromHome();
            var levelView = Host.FindPath("GameController/levelViewContainer").transform.GetChild(0);
            // The stage's door placeholder is emptied, and the next button stays hidden until the
            // level is won.
            var stage = Layout.Build<StageBase>(levelView, "Stage", s => Empty(s, "door"));
            Assert.False(Hud("nextButton").activeSelf);

            // Winning level 0 saves 0 as the highest passed level and reveals next. The heart
            // count is read here so the step into the next level can be seen to cost exactly one
            // heart.
            stage.Win();
            Assert.Equal(0, PlayerPrefs.GetInt("max_passed_level", -1));
            Assert.True(Hud("nextButton").activeSelf);
            int hearts = StrengthController.Instance.GetHeartCount();

            Host.Click(Hud("nextButton"));
            Host.Wait(5);
            Assert.Equal("Game", Host.ActiveScene);
            Assert.Equal("Level 1", LevelText());
            Assert.Equal("Level_1(Clone)", Host.FindPath("GameController/levelViewContainer").transform.GetChild(0).name);
            Assert.Equal(hearts - 1, StrengthController.Instance.GetHeartCount());
            Assert.Equal(1, PlayerPrefs.GetInt("current_level", -1));
        }

        [Fact]
        public void WinSavesFreeChaptersInMaxPassedLevelAndPaidChaptersPerChapter()
        {
            StartGame();
            // max_passed_level keeps the highest free level, so winning 3 after 5 leaves 5.
            GameData.Win(5, true);
            GameData.Win(3, true);
            Assert.Equal(5, PlayerPrefs.GetInt("max_passed_level", -1));

            // Level 100 is saved under its own chapter key and leaves the free maximum at 5.
            GameData.Win(100, true);
            Assert.Equal(100, PlayerPrefs.GetInt("max_passed_level9", -1));
            Assert.Equal(5, GameData.GetMaxPassedLevel());
        }

        [Fact]
        public void GotoNextOpensTheChapterListForALockedChapterAndAsksForHeartsWithoutThem()
        {
            StartGame();
            int ran = 0;
            // From 95 with true, the chapter list opens and the current level stays 0. From 5 with
            // false, current_level is saved as 6, the heart dialog shows and the callback is not
            // run. From 6 with true, the callback runs once and the current level becomes 7.
            GameData.GotoNext(95, true, () => ran++);
            Assert.True(Showing<ChapterListDialog>());
            Assert.Equal(0, GameData.GetCurrentLevel());

            GameData.GotoNext(5, false, () => ran++);
            Assert.True(Showing<HeartNotEnoughDialog>());
            Assert.Equal(6, PlayerPrefs.GetInt("current_level", -1));
            Assert.Equal(0, ran);

            GameData.GotoNext(6, true, () => ran++);
            Assert.Equal((1, 7), (ran, GameData.GetCurrentLevel()));
        }

        /// <summary>
        /// Set by GuideLayout and read by the guide test; each test instance builds its own.
        /// </summary>
        GuideLevel guide;
        Element trash, doorknob;

        /// <summary>Level 0 as its prefab holds it: the stage, the trash to slide away, the doorknob to pick up,
        /// and the guide pointing at them.</summary>
        void GuideLayout()
        {
            PlayFromHome();
            var view = Host.FindPath("GameController/levelViewContainer").transform.GetChild(0);
            var stage = Layout.Stage(view);
            // The trash slides only horizontally, between -300 and 300. The doorknob's Step is set
            // to 2 so picking it up reports that step.
            trash = Layout.Item<Element>(stage.transform, "trash", ElementType.Flag, 0, 200, 0, e =>
            {
                e.isDraggable = true;
                e.dragType = DragType.Horizontal;
                (e.dragMinPosition, e.dragMaxPosition) = (-300, 300);
            });
            doorknob = Layout.Item<GuideLevelElement>(stage.transform, "doorknob", ElementType.Key, 1, -200, 300, e => Set(e, "Step", 2));
            guide = Layout.Build<GuideLevel>(view, "guide", g =>
            {
                Set(g, "trash", trash.transform);
                Set(g, "doorknob", doorknob.transform);
            });
        }

        /// <summary>
        /// Reads the guide's CurrentStep field through reflection.
        /// </summary>
        int Step() => Get<int>(guide, "CurrentStep");

        [Fact]
        public void GuideStepsOutOfOrderReplayTheLowestOpenStepStepTenShowsAToastAndTheRightCodeStepEleven()
        {
            GuideLayout();
            Host.Wait(1.1f);
            void Send(int step, float wait = 1.1f) { Reg.EventDispatcher.DispatchEvent(AppEventType.GuideLevel, step); Host.Wait(wait); }

            // A step sent ahead of its turn does not advance the guide, which stays on step 1.
            Send(9);
            Assert.Equal(1, Step());
            Send(2);
            Send(3, 2.1f);
            foreach (var step in new[] { 4, 5, 6, 7, 8 }) Send(step);
            Send(9);
            // Step 10 puts a toast at the root, and it is checked right after this shorter wait.
            Send(10, 1.05f);
            Assert.Contains(Host.Roots, r => r.GetComponent<Toast>() != null);

            // The right code typed on the lock's previewer, with level 0 still the current level.
            var view = guide.transform.parent;
            // A previewer built straight under the level view stands in for the lock. Typing the
            // code while level 0 is current moves the guide to step 11.
            var cell = Make<PreviewLetterCell>(view, "Cell");
            Replace(cell, "myRectTransform", cell.transform);
            var preview = Make<WordPreviewer>(view, "Preview");
            Replace(preview, "letterCellPrefab", cell);
            preview.Init("2364");
            foreach (var ch in "2364") preview.InputAnswer(ch.ToString());
            Assert.Equal(11, Step());
        }
    }
}
