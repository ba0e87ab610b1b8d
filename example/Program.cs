// The example host: plays Unity's part for the game's scripts on the engine stand-in. It registers
// the scene builders, loads the menu (level 0), then reads a player's input from standard input, a
// command a line: "frames N", "call TYPE.METHOD [ARGS]", "key K" and "screen".
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

static class Program {
    static void Main() {
        Scenes.Register();
        Application.LoadLevel(0);
        string line;
        while ((line = Console.ReadLine()) != null) {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            switch (words[0]) {
                case "frames":
                    for (int i = int.Parse(words[1]); i > 0; i--) Engine.Frame(1 / 60f);
                    break;
                case "call":
                    Call(words[1], words.Skip(2).ToArray());
                    break;
                case "key":
                    Engine.Press(Enum.Parse<KeyCode>(words[1]));
                    break;
                case "screen":
                    PrintScreen();
                    break;
                default:
                    Console.WriteLine("unknown command: " + line);
                    break;
            }
        }
    }

    // As a UI button or the joystick does: a public method of the active object with that script;
    // each argument is a number or the name of a GameObject.
    static void Call(string target, string[] args) {
        int dot = target.LastIndexOf('.');
        var type = typeof(GameController).Assembly.GetType(target.Substring(0, dot));
        var script = type == null ? null : UnityEngine.Object.FindObjectOfType(type);
        var method = type?.GetMethods().FirstOrDefault(m => m.Name == target.Substring(dot + 1) && m.GetParameters().Length == args.Length);
        if (!script || method == null) {
            Console.WriteLine("no active script with that method: " + target);
            return;
        }
        var values = method.GetParameters().Select((p, i) => p.ParameterType == typeof(GameObject)
            ? GameObject.Find(args[i])
            : Convert.ChangeType(double.Parse(args[i], CultureInfo.InvariantCulture), p.ParameterType, CultureInfo.InvariantCulture));
        method.Invoke(script, values.ToArray());
    }

    static void PrintScreen() {
        var canvas = GameObject.Find("Canvas").transform;
        for (int i = 0; i < canvas.childCount; i++)
            if (canvas.GetChild(i).gameObject.activeSelf) Console.WriteLine("[" + canvas.GetChild(i).name + "]");
        foreach (var t in UnityEngine.Object.FindObjectsOfType<Text>()) Console.WriteLine(t.name + ": " + t.text.Replace("\n", " | "));
        var pl = UnityEngine.Object.FindObjectOfType<playerController>();
        if (pl) Console.WriteLine("health bar " + pl.healthBar.fillAmount.ToString("0.00") + ", egg bar " + pl.eggBar.fillAmount.ToString("0.00"));
    }
}
