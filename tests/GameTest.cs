#pragma warning disable CS0618 // Application.LoadLevel, as the scripts call it
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

// The engine stand-in is static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts as a fresh session of the game: nothing saved, static counters at zero.
public abstract class GameTest {
    protected GameTest() {
        Scenes.Register();
        PlayerPrefs.DeleteAll();
        Random.InitState(7);
        Screen.width = 1280;
        Screen.height = 720;
        foreach (var name in new[] { "totemsShown", "totemsSkipped" })
            typeof(TotemController).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
    }

    protected static void Load(int level) => Application.LoadLevel(level);

    // The game scene after its first frame, past the first-run tutorial.
    protected static playerController Game() {
        PlayerPrefs.SetInt("tutor", 1);
        Load(1);
        Frames(1);
        return playerController.Instance;
    }

    protected static void Frames(int n) {
        for (int i = 0; i < n; i++) Engine.Frame(1 / 60f);
    }

    protected static void Seconds(float s) => Frames((int)Math.Ceiling(s * 60));

    protected static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    protected static GameObject Obj(string name) => GameObject.Find(name);

    protected static string TextOf(string name) => Obj(name).GetComponent<Text>().text;

    protected static int Count(string name) => Array.FindAll(Object.FindObjectsOfType<Transform>(), t => t.name == name).Length;

    protected static GameObject Spawn(Vector3 at) =>
        Object.Instantiate(GameController.Instance.chasers[0], at, Quaternion.identity);

    // What Debug.Log printed while the action ran.
    protected static string Log(Action action) {
        var old = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try {
            action();
        } finally {
            Console.SetOut(old);
        }
        return log.ToString();
    }
}
