/*
 * Static test driver that loads scenes and feeds them typed commands through Program.Load and
 * Program.Run, then inspects what is active. The static constructor registers the scenes before
 * any helper runs. Load rebuilds GameInfo.PlayerJoinInformation with one PlayerGamepadInfo per pad
 * and sends zero axis commands for pads 1 to 4 before loading, so no axis value from an earlier
 * test carries over. Active, Find and FindAll walk PlayerLoop.Roots depth first and keep only
 * objects active in the hierarchy, so results come in hierarchy order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Drives the example's scenes as the host does: typed commands, frames, and a look at the objects.
/// </summary>
static class Game
{
    static Game() => Scenes.Register();

    /// <summary>
    /// Loads the scene with these gamepads joined; with none the game scene makes its default player.
    /// </summary>
    public static void Load(int scene, params int[] pads)
    {
        GameInfo.PlayerJoinInformation.Clear();
        foreach (var pad in pads)
        {
            var info = new GameObject("Joined").AddComponent<PlayerGamepadInfo>();
            info.GamePadId = pad;
            // The material is named after the pad, so pad 2 gives Colour2, which the tests then
            // find on that player's renderer.
            info.Material = new Material { name = "Colour" + pad };
            GameInfo.PlayerJoinInformation.Add(info);
        }
        for (int pad = 1; pad <= 4; pad++)
            Run($"axis Horizontal_{pad} 0", $"axis Vertical_{pad} 0");
        Program.Load(scene);
    }

    public static void Run(params string[] commands)
    {
        foreach (var command in commands)
            Program.Run(command);
    }

    public static void Walk(int pad, string horizontal, string vertical, string seconds) =>
        Run($"axis Horizontal_{pad} {horizontal}", $"axis Vertical_{pad} {vertical}", "wait " + seconds,
            $"axis Horizontal_{pad} 0", $"axis Vertical_{pad} 0");

    public static IEnumerable<GameObject> Active() =>
        PlayerLoop.Roots.SelectMany(r => r.GetComponentsInChildren<Transform>()).Select(t => t.gameObject).Where(g => g.activeInHierarchy);

    public static GameObject Find(string name) => Active().FirstOrDefault(g => g.name == name);

    public static T[] FindAll<T>() where T : class => Active().Select(g => g.GetComponent<T>()).Where(c => c != null).ToArray();

    public static T Field<T>(object target, string name) =>
        (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);

    public static string Log(Action action)
    {
        var console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            // Restored in finally so that an action that throws still leaves later output going to
            // the real console.
            Console.SetOut(console);
        }
        return log.ToString();
    }
}
