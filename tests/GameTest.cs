using System;
using System.Collections;
using BetterPlayerPrefs;
using RalviFen;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Example;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a new run of the game: empty prefs, the game's static state as at start, the
/// engine booted on the main menu, and the game's requests sent to the server stand-in.
/// </summary>
public abstract class GameTest
{
    protected static readonly StandInServer Server = new("1.0.0");

    static GameTest()
    {
        Environment.SetEnvironmentVariable("UNITY_STUB_SERVER", Server.Start(FreePort()));
        TestScenes.Define();
    }

    protected static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>Every static field of the game as it stood when the first test began.</summary>
    static Dictionary<FieldInfo, object> _initial;

    protected GameTest()
    {
        PlayerPrefs.DeleteAll();
        var types = typeof(MainMenu).Assembly.GetTypes().Where(t => !t.Name.StartsWith("<") && !t.ContainsGenericParameters).ToList();
        if (_initial == null)
        {
            types.ForEach(t => System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle));
            _initial = types.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => !f.IsLiteral && !f.IsInitOnly)
                .ToDictionary(f => f, f => f.GetValue(null));
        }
        foreach (var (field, value) in _initial) field.SetValue(null, value);
    }

    protected static void Boot(float seconds = 2)
    {
        Scenes.Boot();
        Run(seconds);
    }

    protected static void Run(float seconds, Func<bool> until = null) => EngineHost.Run(seconds, until);

    /// <summary>Runs until the scene is loaded, failing after 20 s of engine time.</summary>
    protected static void RunUntilScene(string scene)
    {
        Run(20, () => EngineHost.ActiveScene.name == scene);
        Assert.Equal(scene, EngineHost.ActiveScene.name);
        Run(0.1f);
    }

    protected static void Open(string scene)
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
        RunUntilScene(scene);
    }

    protected static GameObject Find(string name) => GameObject.Find(name);

    protected static T Find<T>(string name) => Find(name).GetComponent<T>();

    /// <summary>The object's own text, else that of its child named "Text".</summary>
    protected static Text Label(string name) =>
        Find(name).GetComponent<Text>() ?? Find(name).transform.Cast<Transform>().First(c => c.name == "Text").GetComponent<Text>();

    protected static void Click(string name) => Click(Find(name));

    protected static void Click(GameObject button)
    {
        button.GetComponent<Button>().OnPointerClick(new PointerEventData());
        Run(0.1f);
    }

    protected static bool Logged(string text) => EngineHost.Log.Any(l => l.Contains(text));

    /// <summary>Runs one of the game's request coroutines to its end.</summary>
    protected static void Await(IEnumerator routine)
    {
        var done = false;
        new GameObject("Requests").AddComponent<MonoBehaviour>().StartCoroutine(Wrap());
        Run(20, () => done);
        Assert.True(done);

        IEnumerator Wrap()
        {
            yield return routine;
            done = true;
        }
    }

    /// <summary>A new account on the server stand-in, signed in as the login screen does.</summary>
    protected static string SignIn()
    {
        var pseudo = "p" + Guid.NewGuid().ToString("N")[..10];
        var register = new Register();
        Await(register.Post(ApiMode.Release, pseudo, pseudo + "@mail.example", "secret1"));
        var data = new UserData();
        Await(data.Get(ApiMode.Release, pseudo));
        Prefs.Set("AccountToken", register.Token, true);
        Prefs.Set("UserID", data.Result.ID);
        Prefs.Set("Pseudo", pseudo);
        return pseudo;
    }

    protected static void Type(string field, string text) => Find<InputField>(field).text = text;
}
