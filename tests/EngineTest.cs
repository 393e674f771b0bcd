using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The engine stand-in's state is global: each test starts from an empty scene, real time 0 and a
/// PlayerPrefs file of its own.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string prefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");

    protected EngineTest()
    {
        Environment.SetEnvironmentVariable("ENGINE_PLAYERPREFS", prefsFile);
        Engine.Echo = false;
        Engine.Reset();
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        File.Delete(prefsFile);
    }

    /// <summary>
    /// Adds a component to a new inactive object and sets its fields, as a scene file does; the
    /// object is activated by the caller or by Activate.
    /// </summary>
    protected static T Build<T>(string name, params (string field, object value)[] fields) where T : Component
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        T component = go.AddComponent<T>();
        foreach (var (field, value) in fields)
        {
            Engine.Set(component, field, value);
        }
        return component;
    }

    protected static T Text<T>(string name) where T : Component => new GameObject(name).AddComponent<T>();
}
