/*
 * Boot scene. Start disables multi-touch and initializes the platform API. Startup then clones
 * persistent prefabs that survive scene loads, sets up rewarded ads, and runs GameData.Init before
 * navigating home.
 */
using static Core.Reg;
using UnityEngine;
using UnityEngine.UI;

public class SplashController : SceneBaseController
{
    [SerializeField]
    private GameObject[] dontDestroyObjects;

    private void Start()
    {
        Input.multiTouchEnabled = false;
        PlatformAPI.Initialize();
        PlatformAPI.HidePlatformSplash();
        Startup();
    }

    private void Startup()
    {
        if (dontDestroyObjects != null)
        {
            foreach (var o in dontDestroyObjects)
            {
                // Instantiate:克隆预制模板上 - >场景
                DontDestroyOnLoad(Instantiate(o));
            }
        }
        AppRewardAd.setup(AndroidAdBridge.Instance);
        // 初始化 data
        GameData.Init();
        SceneNavigator.GoHome(TransitionType.Flash);
    }

    /// <summary>
    /// Empty, so back input is ignored during boot.
    /// </summary>
    protected override void GoBack()
    {
    }
}
