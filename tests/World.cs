// Test helpers: a fresh world per test, built with the example's own scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using MiniGolfHost;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MiniGolf.Tests
{
    public static class World
    {
        static World()
        {
            Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "minigolf-tests-" + Environment.ProcessId + ".txt"));
            Host.Echo = false;
            Scenes.Register();
            foreach (Type t in typeof(CourseController).Assembly.GetTypes())
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral && !f.IsInitOnly && !t.ContainsGenericParameters) statics.Add(new KeyValuePair<FieldInfo, object>(f, Copy(f.GetValue(null))));
        }

        static readonly List<KeyValuePair<FieldInfo, object>> statics = new List<KeyValuePair<FieldInfo, object>>();

        static object Copy(object value)
        {
            if (value is Array) return ((Array)value).Clone();
            if (value is IList || value is IDictionary)
            {
                object copy = Activator.CreateInstance(value.GetType());
                if (value is IList) foreach (object o in (IList)value) ((IList)copy).Add(o);
                else foreach (DictionaryEntry e in (IDictionary)value) ((IDictionary)copy).Add(e.Key, e.Value);
                return copy;
            }
            return value;
        }

        /// <summary>A fresh world with the boot scene loaded and the menu connected.</summary>
        public static MainMenuScreen Menu()
        {
            Fresh();
            Application.LoadLevel(0);
            Until(() => Screen() != null && Screen().conenctingText.text == "Connected");
            return Screen();
        }

        /// <summary>A fresh world, as a new run of the game: no objects, empty PlayerPrefs, the game's statics as they start.</summary>
        public static void Fresh()
        {
            Host.NewWorld();
            foreach (var s in statics) s.Key.SetValue(null, Copy(s.Value));
        }

        /// <summary>
        /// A fresh world in the course scene: a practice hole, or a match against the AI opponent, up to
        /// the local player's first turn.
        /// </summary>
        public static CourseController Course(bool againstAI)
        {
            MainMenuScreen screen = Menu();
            if (againstAI)
            {
                screen.StartNewMp();
                Until(() => MultiplayerManager.instance.aiInGame);
            }
            else screen.StartNewSp();
            Until(() => CourseController.Instance != null && CourseController.Instance.gameStarted);
            MyTurn();
            return CourseController.Instance;
        }

        /// <summary>Runs until the local player may shoot: their turn, the power panel up.</summary>
        public static void MyTurn()
        {
            Until(() => MultiplayerManager.instance.players.GetCurrentPlayer() == CourseController.Instance.localPlayer
                && CourseController.Instance._GamePowerPanel.activeSelf, 30f);
        }

        public static MainMenuScreen Screen()
        {
            GameObject root = GameObject.Find("MainMenu");
            return root == null ? null : root.GetComponent<MainMenuScreen>();
        }

        public static void Until(Func<bool> condition, float seconds = 10f)
        {
            Assert.True(Host.RunUntil(condition, seconds), "the game did not get there in " + seconds + " s");
        }

        public static T Find<T>(string name) where T : Component
        {
            GameObject go = GameObject.Find(name);
            Assert.NotNull(go);
            return go.GetComponent<T>();
        }
    }
}
