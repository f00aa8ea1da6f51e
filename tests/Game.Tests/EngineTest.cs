using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Each test gets a fresh engine over its own data folder.</summary>
    public abstract class EngineTest : IDisposable
    {
        protected readonly string Data = Path.Combine(Path.GetTempPath(), "escape-tests", Guid.NewGuid().ToString("N"));

        /// <summary>Level wins (GAME_WIN) counted since LevelSetUp or CountWins.</summary>
        protected int Wins;

        protected EngineTest() => Restart();

        /// <summary>A new run of the program: a fresh engine, and the game's static state as a new process has it.</summary>
        void Restart()
        {
            Host.Reset(Data);
            Core.Reg.EventDispatcher.RemoveAllEventListeners();
            DialogManager.Clear();
        }

        public virtual void Dispose()
        {
            Restart();
            try { Directory.Delete(Data, true); } catch (IOException) { }
        }

        /// <summary>An object as a prefab would hold it (fields filled by blank placeholders), woken.</summary>
        protected static GameObject Make(string name, Transform parent, params Type[] components) => Host.CreateObject(name, parent, components);

        protected static T Make<T>(Transform parent = null, string name = null) where T : Component =>
            Host.CreateObject(name ?? typeof(T).Name, parent, typeof(T)).GetComponent<T>();

        static FieldInfo Field(Type t, string name)
        {
            for (; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            throw new MissingFieldException(name);
        }

        /// <summary>Sets a field as the prefab or scene would.</summary>
        protected internal static void Set(object target, string field, object value) => Field(target.GetType(), field).SetValue(target, value);

        protected static T Get<T>(object target, string field) => (T)Field(target.GetType(), field).GetValue(target);

        /// <summary>Points a field at another object of the layout (or at nothing), dropping the blank placeholder it held.</summary>
        protected static void Replace(object target, string field, object value)
        {
            var old = Get<object>(target, field);
            var placeholder = old as GameObject ?? (old as Component)?.gameObject;
            if (placeholder != null && placeholder.transform.parent == ((Component)target).transform) Host.DestroyNow(placeholder);
            Set(target, field, value);
        }

        /// <summary>Fields the prefab leaves empty: their placeholders go.</summary>
        protected internal static void Empty(Component c, params string[] fields)
        {
            foreach (var name in fields) Replace(c, name, null);
        }

        /// <summary>What a level needs from the Splash scene, its singletons and the game data, and a count of wins.</summary>
        protected void LevelSetUp()
        {
            Make("Singletons", null, typeof(StrengthController), typeof(AudioController));
            GameData.Init();
            CountWins();
        }

        /// <summary>Counts each GAME_WIN in Wins.</summary>
        protected void CountWins() => Core.Reg.EventDispatcher.AddEventListener(Core.Events.AppEventType.GAME_WIN, e => Wins++);

        /// <summary>The "GameController" root level code looks up: a screen-sized overlay canvas at the screen centre.</summary>
        protected static GameObject GameCanvas(params Type[] components)
        {
            var types = new Type[components.Length + 1];
            types[0] = typeof(Canvas); components.CopyTo(types, 1);
            var go = Host.CreateObject("GameController", null, types);
            var rt = (RectTransform)go.transform;
            rt.sizeDelta = new Vector2(Screen.width, Screen.height);
            rt.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            return go;
        }

        /// <summary>A password level's input under room, set on its stage, with the word lock it opens as the prefab holds it
        /// (kept with its letter cell and key templates under templates): the previewer the keys type into, and a key for each of letters.</summary>
        protected static T PasswordInput<T>(Escape.Core.StageBase stage, Transform room, string name, Transform templates, string letters) where T : PassWordInput
        {
            var cell = Make<PreviewLetterCell>(templates, "Cell");
            Replace(cell, "myRectTransform", cell.transform);
            var box = Make<LetterBox>(templates, "Box");
            Replace(box, "myRectTransform", box.transform);
            var lockPanel = Make("Lock", templates, typeof(UnityEngine.UI.Image), typeof(InputDevicePanel));
            var preview = Make<WordPreviewer>(lockPanel.transform, "Preview");
            Replace(preview, "myRectTransform", preview.transform);
            Replace(preview, "letterCellPrefab", cell);
            Replace(preview, "inputDevicePanel", lockPanel.GetComponent<InputDevicePanel>());
            Replace(lockPanel.GetComponent<InputDevicePanel>(), "wordPreviewer", preview);
            var zone = Make<OperatingZone>(lockPanel.transform, "Keys");
            Replace(zone, "letterBoxPrefab", box);
            Set(zone, "showLetters", letters);
            Replace(zone, "wordPreviewer", preview);
            var input = Make<T>(room, name);
            Replace(input, "passwordLock", lockPanel);
            Replace(input, "passwordLockParent", room);
            Replace(stage, "passWordInput", input);
            return input;
        }

        /// <summary>The game started as the player starts it, up to the Home scene.</summary>
        protected void StartGame() => global::Player.Start(Data);
    }
}
