using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The tests' host: does the engine's part as example/ does, on a fresh engine with PlayerPrefs in a
/// temporary folder. Objects a scene would hold are built by the tests (or from a prefab under
/// tests/Resources, copied beside the test build).
/// </summary>
public static class Harness
{
    public static readonly List<string> Log = new List<string>();

    static Harness()
    {
        EngineHost.WriteLogToConsole = false;
        EngineHost.LogMessage += (type, message) => Log.Add(type + ": " + message);
    }

    /// <summary>
    /// A fresh engine and profile folder, and the game's static state as at process start (the game
    /// keeps managers, singletons, lists and events in statics that outlive the engine's objects).
    /// </summary>
    public static void Reset()
    {
        EngineHost.Reset();
        EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "platformer-tests", Guid.NewGuid().ToString("N"));
        Log.Clear();
        foreach (Type type in typeof(GameManager).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition))
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (field.IsLiteral || field.IsInitOnly)
                {
                    continue;
                }
                if (typeof(Delegate).IsAssignableFrom(field.FieldType) || typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType))
                {
                    field.SetValue(null, null);
                }
                else if (field.GetValue(null) is System.Collections.IList list && !list.IsFixedSize)
                {
                    list.Clear();
                }
                else if (field.GetValue(null) is System.Collections.IDictionary dictionary)
                {
                    dictionary.Clear();
                }
            }
        }
        SetStatic(typeof(GameManager), "firstInit", false);
    }

    /// <summary>Resets, then starts the game as the boot scene does: IntroController and the achievements list.</summary>
    public static void Boot()
    {
        Reset();
        new GameObject("Intro").AddComponent<IntroController>();
        AchievementDisplayController display = new GameObject("AchievementDisplay").AddComponent<AchievementDisplayController>();
        display.ContentTransform = new GameObject("Content", typeof(RectTransform)).GetComponent<RectTransform>();
        display.ContentTransform.SetParent(display.transform, false);
        EngineHost.RunFrame();
    }

    /// <summary>Instantiates a prefab from Resources and returns its component of type T.</summary>
    public static T Instantiate<T>(string path) where T : Component
    {
        return UnityEngine.Object.Instantiate(Resources.Load<GameObject>(path)).GetComponent<T>();
    }

    /// <summary>Nothing went wrong: no error was logged and no exception escaped a message or coroutine.</summary>
    public static void AssertNoFaults()
    {
        Xunit.Assert.DoesNotContain(Log, line => line.StartsWith("Exception") || line.StartsWith("Error"));
    }

    /// <summary>When the scene loads, its objects are instantiated from the prefab at <paramref name="prefabPath"/>.</summary>
    public static void SceneFromPrefab(eScene scene, string prefabPath)
    {
        EngineHost.RegisterSceneBuilder(scene.ToString(), loaded => UnityEngine.Object.Instantiate(Resources.Load<GameObject>(prefabPath)));
    }

    public static T Get<T>(object target, string field)
    {
        return (T)FindField(target.GetType(), field).GetValue(target);
    }

    public static void Set(object target, string field, object value)
    {
        FindField(target.GetType(), field).SetValue(target, value);
    }

    public static void SetStatic(Type type, string field, object value)
    {
        FindField(type, field).SetValue(null, value);
    }

    static FieldInfo FindField(Type type, string name)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            FieldInfo field = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (field != null)
            {
                return field;
            }
        }
        throw new MissingFieldException(type.Name, name);
    }
}
