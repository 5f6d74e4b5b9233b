// Starts the game on the engine stand-in: Example [SECONDS]. Runs the main menu's frames in real time
// for SECONDS (5 when not given), printing the log, then what the screen's texts show.
using System;
using System.Globalization;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;

var seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 5;
Scenes.Boot();
EngineHost.Run(seconds, realTime: true);
Console.WriteLine($"--- After {seconds} s in scene {EngineHost.ActiveScene.name} ---");
foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>())
    Console.WriteLine($"{(text.name == "Text" ? text.transform.parent.name : text.name)}: {text.text}");
var cache = TextureCache.Current;
Console.WriteLine($"TextureCache: {cache.BGs?.Length ?? 0} backgrounds, {cache.Musics?.Length ?? 0} musics, stars {(cache.EtoilePleine != null ? "loaded" : "not loaded")}");
