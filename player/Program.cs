// The start: does Unity's part and no more. It loads the first scene (Splash) from the scene table,
// runs frames, and takes typed commands on stdin (see README.md).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Player
{
    /// <summary>The scenes as their Unity scene files would hold them: root objects and their components;
    /// the fields a scene sets by hand are set here, the rest are blank placeholders.</summary>
    public static void RegisterScenes()
    {
        Host.Scenes["Splash"] = () =>
        {
            var splash = Host.CreateObject("Splash", null, typeof(SplashController));
            Set(splash.GetComponent<SplashController>(), "dontDestroyObjects", new[]
            {
                Prefab(typeof(SceneNavigator)), Prefab(typeof(StrengthController)), Prefab(typeof(AudioController)),
                Prefab(typeof(CoinManager)), Prefab(typeof(PaymentController)), Prefab(typeof(ApplicationStart)),
            });
        };
        Host.Scenes["Home"] = () => Canvas("Home", typeof(HomeController));
        Host.Scenes["Game"] = () => Canvas("GameController", typeof(GameController));
    }

    static GameObject Prefab(Type component) => Resources.Load<GameObject>("Prefabs/" + component.Name);

    /// <summary>What the dialog prefabs hold beyond blank fields: a (placeholder) picture per chapter, coin
    /// pack and heart pack, the chapter pagers' rings of page dots, a coin pack's tap, the five rating stars and
    /// the slider's release into the rating dialog, and the images their flying coins and hearts are made of.</summary>
    static void DialogArt()
    {
        Set(Get(Resources.Load<ChapterListDialog>("Dialogs/ChapterListDialog"), "itemPre"), "itemSprites", Art(10));
        Set(Get(Resources.Load<PayChapterDialog>("Dialogs/PayChapterDialog"), "itemPre"), "itemSprites", Art(10));
        Dots((Component)Get(Resources.Load<ChapterListDialog>("Dialogs/ChapterListDialog"), "chapterListDotAnim"), 7);
        Dots((Component)Get(Resources.Load<PayChapterDialog>("Dialogs/PayChapterDialog"), "chapterListDotAnim"), 7);
        Set(Resources.Load<OpenChapterDialog>("Dialogs/OpenChapterDialog"), "itemSprites", Art(10));
        var shop = Resources.Load<ShopDialog>("Dialogs/ShopDialog");
        Set(Get(shop, "iapRowPrefab"), "coinSprites", Art(4));
        ((Component)Get(shop, "iapRowPrefab")).gameObject.AddComponent<PrefabClick>().method = nameof(IapRow.OnPurchaseButtonPressed);
        Set(Get(shop, "heartPrefab"), "icons", Art(5));
        var rate = Resources.Load<RateUsDialog>("Dialogs/RateUsDialog");
        Set(rate, "imageStar", new[] { 1, 2, 3, 4, 5 }.Select(i => Host.CreateObject("star" + i, rate.transform)).ToArray());
        Set(((Component)Get(rate, "starSlider")).gameObject.AddComponent<ReturnPictureIndex>(), "rateUs", rate);
        ((GameObject)Get(Resources.Load<AddCreditsAction>("Dialogs/AddCreditsAction"), "coinPrefab")).AddComponent<UnityEngine.UI.Image>();
        ((GameObject)Get(Resources.Load<AddHeartAction>("Dialogs/AddHeartAction"), "heartPrefab")).AddComponent<UnityEngine.UI.Image>();
    }

    /// <summary>A ring of page dots, laid out left to right in slot order.</summary>
    static void Dots(Component ring, int count) => Set(ring, "dotAnimItemsList", Enumerable.Range(0, count).Select(i =>
    {
        var dot = Host.CreateObject("dot" + i, ring.transform, typeof(UnityEngine.UI.Image), typeof(DotAnimItem));
        dot.transform.localPosition = new Vector3(40 * (i - count / 2), 0, 0);
        return dot.GetComponent<DotAnimItem>();
    }).ToList());

    static Sprite[] Art(int count)
    {
        var sprites = new Sprite[count];
        for (int i = 0; i < count; i++) sprites[i] = new Sprite();
        return sprites;
    }

    /// <summary>A screen-space overlay canvas root: its rect is the screen.</summary>
    static GameObject Canvas(string name, Type controller)
    {
        var go = Host.CreateObject(name, null, typeof(Canvas), controller);
        var rt = (RectTransform)go.transform;
        rt.sizeDelta = new Vector2(Screen.width, Screen.height);
        rt.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        return go;
    }

    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    static void Set(object target, string field, object value) => target.GetType().GetField(field, Fields).SetValue(target, value);
    static object Get(object target, string field) => target.GetType().GetField(field, Fields).GetValue(target);

    /// <summary>Starts the game as the phone would: a fresh engine over the data folder, the Splash scene, frames.</summary>
    public static void Start(string dataPath)
    {
        Host.Reset(dataPath);
        RegisterScenes();
        DialogArt();
        Host.LoadScene("Splash");
        Host.Wait(2);
    }

    public static int Main(string[] args)
    {
        string data = args.Length > 0 ? args[0] : Path.Combine(Environment.CurrentDirectory, "player-data");
        Start(data);
        Console.WriteLine($"scene {Host.ActiveScene}");
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            try
            {
                switch (words[0])
                {
                    case "click": Host.Click(Find(words[1])); Host.Wait(3); break;
                    case "drag": Host.Drag(Find(words[1]), new Vector2(ParseFloat(words[2]), ParseFloat(words[3]))); Host.Wait(3); break;
                    case "escape": Host.PressKey(KeyCode.Escape); Host.Wait(3); break;
                    case "wait": Host.Wait(ParseFloat(words[1])); break;
                    case "tree": Console.Write(Host.Dump()); break;
                    case "quit": return 0;
                    default: Console.WriteLine("commands: click PATH | drag PATH X Y | escape | wait SECONDS | tree | quit"); continue;
                }
                Console.WriteLine($"ok, scene {Host.ActiveScene}");
            }
            catch (Exception e)
            {
                Console.WriteLine($"error: {e.Message}");
            }
        }
        return 0;
    }

    static float ParseFloat(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>An object by hierarchy path; a part "name#N" is the N-th (from 1) active child of that name.</summary>
    static GameObject Find(string path)
    {
        var parts = path.Trim('/').Split('/');
        int i = Array.FindIndex(parts, p => p.Contains('#'));
        if (i < 0) i = parts.Length;
        var go = Host.FindPath(string.Join("/", parts.Take(i)));
        for (; i < parts.Length && go != null; i++)
        {
            var p = parts[i].Split('#');
            go = p.Length == 1 ? go.transform.Find(p[0])?.gameObject
                : go.transform.Cast<Transform>().Where(t => t.name == p[0] && t.gameObject.activeSelf).ElementAtOrDefault(int.Parse(p[1]) - 1)?.gameObject;
        }
        return go ?? throw new ArgumentException($"no object at {path}");
    }
}

/// <summary>A prefab's click listener set in the editor: a tap calls the named method on its object, and a copy of the
/// prefab calls its own.</summary>
public class PrefabClick : MonoBehaviour, UnityEngine.EventSystems.IPointerClickHandler
{
    public string method;
    public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData) => SendMessage(method);
}
