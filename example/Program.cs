using System;
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The host's part, which Unity and the gamepads play in the game: loads a scene, runs the frames and
/// reads typed commands from standard input, one a line.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Register();
        Load(args.Length > 0 ? int.Parse(args[0]) : 0);

        string line;
        while ((line = Console.ReadLine()) != null)
            Run(line);
    }

    /// <summary>
    /// The frame that loads the scene, then the scene's first frame.
    /// </summary>
    public static void Load(int buildIndex)
    {
        SceneManager.LoadScene(buildIndex);
        PlayerLoop.RunFrame();
        PlayerLoop.RunFrame();
    }

    /// <summary>
    /// press NAME, axis NAME VALUE, wait SECONDS or show.
    /// </summary>
    public static void Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float value = 0;
        bool hasValue = words.Length > 1 && float.TryParse(words[^1], NumberStyles.Float, CultureInfo.InvariantCulture, out value);

        if (words.Length == 2 && words[0] == "press")
        {
            Input.SetButton(words[1], true);
            PlayerLoop.RunFrame();
            Input.SetButton(words[1], false);
        }
        else if (words.Length == 3 && words[0] == "axis" && hasValue)
        {
            Input.SetAxis(words[1], value);
        }
        else if (words.Length == 2 && words[0] == "wait" && hasValue)
        {
            for (int i = 0; i < Math.Round(value / Time.deltaTime); i++)
                PlayerLoop.RunFrame();
        }
        else if (words.Length == 1 && words[0] == "show")
        {
            foreach (var root in PlayerLoop.Roots)
                Show(root, 0);
        }
        else if (words.Length > 0)
        {
            Console.WriteLine("error: not understood: " + line);
        }
    }

    /// <summary>
    /// The active objects as a tree, each with its position and what a player sees of it.
    /// </summary>
    private static void Show(GameObject gameObject, int depth)
    {
        if (!gameObject.activeSelf)
            return;

        var transform = gameObject.transform;
        var line = new string(' ', depth * 2) + gameObject.name + " " + transform.position;
        if (transform.localScale.ToString() != Vector3.one.ToString())
            line += " scale=" + transform.localScale;
        if (gameObject.GetComponent<Renderer>()?.material is Material material)
            line += " material=" + material.name;
        if (gameObject.GetComponent<TextMeshProUGUI>() is TextMeshProUGUI text)
            line += " text=\"" + text.text + "\"";
        if (gameObject.GetComponent<Camera>() is Camera camera)
            line += " camera=" + camera.rect;
        if (gameObject.GetComponent<ParticleSystem>() is ParticleSystem particles)
            line += " emission=" + (particles.enableEmission ? "on" : "off");
        if (gameObject.GetComponent<Animator>() is Animator animator)
            line += $" animator={animator.currentState} running={animator.GetBool("running")} hold={animator.GetBool("hold")}";
        Console.WriteLine(line);

        for (int i = 0; i < transform.childCount; i++)
            Show(transform.GetChild(i).gameObject, depth + 1);
    }
}
