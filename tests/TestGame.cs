// Starts the game for a test as a fresh process would: its own PlayerPrefs file and settings, the
// game's static state as at launch, then the start program's scenes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class TestGame
{
    static readonly string[] Settings = { "GAME_OFFLINE", "GAME_WWW_HOST", "GAME_ADMOB_NO_FILL", "GAME_UNITYADS_NO_FILL" };

    /// <summary>
    /// Starts the game on a new PlayerPrefs file holding the given JSON object (the stand-in's
    /// format: key to int or string) and the given settings ("NAME=value"); the network is up.
    /// </summary>
    public static GameSession Start(string prefs = "{}", params string[] settings)
    {
        var file = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
        File.WriteAllText(file, prefs);
        Environment.SetEnvironmentVariable("GAME_PREFS_FILE", file);
        foreach (var name in Settings) Environment.SetEnvironmentVariable(name, null);
        Environment.SetEnvironmentVariable("GAME_OFFLINE", "0");
        foreach (var setting in settings)
        {
            var pair = setting.Split('=', 2);
            Environment.SetEnvironmentVariable(pair[0], pair[1]);
        }
        if (launch == null)
            launch = typeof(GameController).Assembly.GetTypes().Concat(typeof(Scenes).Assembly.GetTypes())
                .Where(t => !t.ContainsGenericParameters)
                .SelectMany(t => { RuntimeHelpers.RunClassConstructor(t.TypeHandle); return t.GetFields(Statics); })
                .Where(f => !f.IsLiteral && !f.IsInitOnly)
                .ToDictionary(f => f, f => f.GetValue(null));
        foreach (var field in launch) field.Key.SetValue(null, field.Value);
        Engine.Reset();
        // MenuScene's initialiser reads the unlocked count from PlayerPrefs when the game launches.
        MenuScene._unlockedLevelsCount = PlayerPrefs.GetInt("unlockedLevelsCount", 1);
        return new GameSession();
    }

    const BindingFlags Statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    /// <summary>The game's static fields as the first launch left them, before any scene ran.</summary>
    static Dictionary<FieldInfo, object> launch;

    public static GameSession Start(IDictionary<string, object> prefs, params string[] settings)
    {
        return Start(JsonSerializer.Serialize(prefs), settings);
    }

    /// <summary>
    /// PlayerPrefs keys of a saved level as Saver writes them: the shelf's items in cells 0.. (the
    /// first two the start pair) with 99 each, one count for all or a count each, and the hidden items.
    /// </summary>
    public static Dictionary<string, object> SavedLevel(int level, int[] shelf, int[] hidden, params int[] counts)
    {
        var p = "level" + level + "_";
        var prefs = new Dictionary<string, object>
        {
            [p + "DisableItemsCount"] = hidden.Length, [p + "isCountEnabled"] = level > 1 ? 1 : 0,
            [p + "first_id"] = shelf[0], [p + "second_id"] = shelf[Math.Min(1, shelf.Length - 1)],
        };
        for (int i = 0; i < hidden.Length; i++) prefs[p + "DisableItem_" + i] = hidden[i];
        for (int i = 0; i < shelf.Length; i++)
            prefs[p + "cell_" + i] = JsonSerializer.Serialize(new
            {
                _itemId = shelf[i], _count = counts.Length == 0 ? 99 : counts[Math.Min(i, counts.Length - 1)], _cellId = i, _isEmpty = true
            });
        return prefs;
    }

    /// <summary>Runs commands in order and gives all that they printed.</summary>
    public static string Run(this GameSession session, params string[] commands)
    {
        return string.Join("\n", commands.Select(session.Execute));
    }

    public static string Prefs(string key) { return PlayerPrefs.GetString(key); }
}
