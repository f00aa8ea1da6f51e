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
        protected static void Set(object target, string field, object value) => Field(target.GetType(), field).SetValue(target, value);

        protected static T Get<T>(object target, string field) => (T)Field(target.GetType(), field).GetValue(target);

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

        /// <summary>The game started as the player starts it, up to the Home scene.</summary>
        protected void StartGame() => global::Player.Start(Data);
    }
}
