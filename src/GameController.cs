/*
 * Runs the gameplay scene. Initialize subscribes to the global dispatcher for next-level and win
 * events, refreshes the coin data and builds the current level's view, and Dispose removes those
 * same subscriptions before the base cleanup. Level views come from a prefab cache keyed by level
 * id, then from a cached chapter asset bundle, and failing both from a chapter bundle loaded from
 * streaming assets. Each result is stored in the caches for reuse. A win is forwarded to the HUD,
 * and a next-level event rebuilds the view.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

using Core;
using Core.Events;

public class GameController : SceneBaseController
{
	[SerializeField]
	private RectTransform levelViewContainer;

	[SerializeField]
	private GameHUD hud;

	GameObject levelView;

    int currentLevelOrder;

    LevelVO currentLevelVo;

    public override void Initialize(SceneContext context)
    {
		base.Initialize(context);
        // These handlers sit on a shared static dispatcher, so the removals in Dispose are needed,
        // or they would keep this controller reachable.
        Reg.EventDispatcher.AddEventListener(AppEventType.ENTER_NEXT_LEVEL, EnterNextLevel);
        Reg.EventDispatcher.AddEventListener(AppEventType.GAME_WIN, GameWin);
        GameData.GetUserCoins();
        GameData.UpdateUserCoins();
		EnterLevel();
	}

	public override void Dispose()
	{
        Reg.EventDispatcher.RemoveEventListener(AppEventType.ENTER_NEXT_LEVEL, EnterNextLevel);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.GAME_WIN, GameWin);
		base.Dispose();
	}

	private void EnterLevel()
	{
        // Only one level view exists at a time, so the previous one is destroyed before the next
        // is built.
        if (null != levelView)
        {
            Destroy(levelView.gameObject);
			levelView = null;
		}

        currentLevelOrder = GameData.GetCurrentLevel();
        currentLevelVo = GameData.GetLevelVoByLevel(currentLevelOrder);
        // The view is chosen by the VO's Level value rather than by currentLevelOrder directly.
        levelView = InstantiateView(currentLevelVo.Level);

        // Passing false keeps the prefab's local layout relative to the container instead of
        // preserving its world position.
        levelView.transform.SetParent(levelViewContainer, false);
    }

    GameObject InstantiateLevelView(int levelId, int defaultLevelId = 101)
    {
        // Loads Scenes/Level_{levelId}, with Scenes/Level_{defaultLevelId} (101 unless given)
        // passed as the fallback path.
        return UnityUtil.Instantiate<GameObject>(string.Format("Scenes/Level_{0}", levelId),
                                                    string.Format("Scenes/Level_{0}", defaultLevelId));
    }

    GameObject InstantiateView(int levelId, int defaultLevelId = 101)
    {
        if (GameData.levelDics.ContainsKey(levelId))
            return Instantiate(GameData.levelDics[levelId]);

        // The chapter is the level id with its last digit dropped, e.g. 23 gives 2. Levels 1002
        // and 1003 map to chapter 0, and 1004 maps to chapter 2.
        int chapter = levelId / 10;
        if (levelId == 1002 || levelId == 1003)
            chapter = 0;
        if (levelId == 1004)
            chapter = 2;

        if (GameData.assetBundleDics.ContainsKey(chapter))
        {
            GameObject levelViewAssetbundle = GameData.assetBundleDics[chapter].LoadAsset<GameObject>(string.Format("Level_{0}", levelId));
            GameData.levelDics.Add(levelId, levelViewAssetbundle);
            return Instantiate(GameData.levelDics[levelId]);
        }

        // Level 1 for a player who has not passed level 2 unloads every bundle and loaded asset,
        // and clears the bundle and level caches, before loading.
        if(levelId == 1 && GameData.GetMaxPassedLevel() < 2)
        {
            AssetBundle.UnloadAllAssetBundles(true);
            GameData.assetBundleDics.Clear();
            GameData.levelDics.Clear();
        }

        // Example: chapter 2 reads chapter_2.assetbundle under StreamingAssets/AssetBundles.
        var assetbundle = AssetBundle.LoadFromFile(string.Format("{0}/AssetBundles/chapter_{1}.assetbundle", Application.streamingAssetsPath, chapter));

        GameObject levelViewAB = assetbundle.LoadAsset<GameObject>(string.Format("Level_{0}", levelId));

        // Caching the bundle lets later levels of the same chapter load through the branch above
        // without reopening the file.
        GameData.assetBundleDics[chapter] = assetbundle;

        GameData.levelDics.Add(levelId, levelViewAB);
        return Instantiate(GameData.levelDics[levelId]);
    }

    GameObject UnityInstantiateView(int levelId, int defaultLevelId = 101)
    {
        GameObject levelViewPrefab = Resources.Load<GameObject>(string.Format("Scenes/Level_{0}", levelId));
        // Falls back to the default level's prefab when the requested one is not found in
        // Resources.
        if (null == levelViewPrefab && !string.IsNullOrEmpty(string.Format("Scenes/Level_{0}", defaultLevelId))) 
        {
            levelViewPrefab = Resources.Load<GameObject>(string.Format("Scenes/Level_{0}", defaultLevelId));
        }
        return Instantiate(levelViewPrefab);
    }

    private void EnterNextLevel(AppEvent evt)
    {
        EnterLevel();
    }

    void GameWin(AppEvent evt)
    {
        hud.SetSuccess(true);
    }

    protected override void GoBack()
    {
        SceneNavigator.GoHome(TransitionType.Flash);
    }
}
