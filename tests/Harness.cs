using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a new install: a fresh engine with the example's scenes and empty local data.
/// </summary>
public abstract class Harness : IDisposable
{
    private static readonly string prefsFile = Path.Combine(Path.GetTempPath(), $"arena-tests-{Environment.ProcessId}.json");
    private readonly TextWriter console = Console.Out;
    private readonly TextWriter errorConsole = Console.Error;
    protected readonly StringWriter Output = new StringWriter();
    private readonly StringWriter errors = new StringWriter();

    protected Harness()
    {
        Console.SetOut(Output);
        Console.SetError(errors);
        File.Delete(prefsFile);
        NewRun();
    }

    public void Dispose()
    {
        Engine.Reset();
        File.Delete(prefsFile);
        Console.SetOut(console);
        Console.SetError(errorConsole);
        // No message may have thrown along the way (the engine logs such exceptions and goes on).
        Assert.Equal("", errors.ToString());
    }

    /// <summary>
    /// A new run of the program: the engine and the statics start again, local data is read back
    /// from its file.
    /// </summary>
    protected void NewRun()
    {
        Engine.Reset();
        typeof(PlayInfo).GetField("m_Mode", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Drakesio.Game, GameMode.Invalid);
        Drakesio.Game.BiggerStart = false;
        PlayerPrefs.FilePath = prefsFile;
        UnityEngine.Random.InitState(7);
        Program.Register();
    }

    /// <summary>
    /// Loads the start-up scene and waits until the menu is there.
    /// </summary>
    protected static void StartMenu(float interstitialChance = 0.5f)
    {
        SceneManager.LoadScene(0);
        Find<RemoteSettingsManager>("Drakesio").Set("m_InterstitialChance", interstitialChance);
        Engine.Advance(5f);
    }

    /// <summary>
    /// Plays from the menu in that mode, up to the round's countdown.
    /// </summary>
    protected static void PlayRound(GameMode mode)
    {
        Drakesio.Game.Mode = mode;
        Program.Click("Play");
        Engine.Advance(1.5f);
    }

    protected static GameObject Find(string name)
    {
        return Engine.SceneObjects().FirstOrDefault(go => go.name == name);
    }

    protected static T Find<T>(string name) where T : Component
    {
        return Find(name).GetComponent<T>();
    }

    protected static System.Collections.Generic.List<Dragon> Rivals()
    {
        return Drakesio.Dragons.List.Where(dragon => !dragon.IsPlayer).ToList();
    }

    /// <summary>
    /// The dragon burns a 20 XP resource down, wherever it stands.
    /// </summary>
    protected static void Feed(Dragon dragon)
    {
        var food = Drakesio.Resources.List.First(resource => resource.IsAlive && resource.XP == 20);
        while (food.IsAlive)
        {
            dragon.Damage(food);
        }
    }

    protected static string[] Events(string name)
    {
        return FB.LoggedEvents.Where(e => e.name == name).Select(e => string.Join(",", e.parameters.Select(p => $"{p.Key}={p.Value}"))).ToArray();
    }

    /// <summary>
    /// Builds an object inactive, so that its fields can be set before Awake, as in a scene file.
    /// </summary>
    protected static T Build<T>(string name, Action<T> set) where T : Component
    {
        var go = new GameObject(name);
        go.SetActive(false);
        var component = go.AddComponent<T>();
        set(component);
        go.SetActive(true);
        return component;
    }
}
