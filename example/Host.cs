// The example host: it plays Unity's part for the game's scripts. It sets the paths, registers the
// levels, loads the boot level "GoFrameWork", then reads one command a line from standard input
// and runs at least one frame after each. Not part of the game.
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Host
{
    public static int Main(string[] args)
    {
        string save = "PersistentData";
        int seed = Environment.TickCount;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--save") save = args[i + 1];
            else if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
        }
        Boot(save, seed);
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string output = Command(line);
            if (!string.IsNullOrEmpty(output)) Console.Write(output);
        }
        Application.Quit();
        return 0;
    }

    /// <summary>Sets the paths, registers the levels and loads the boot level.</summary>
    public static void Boot(string saveDir, int seed)
    {
        Engine.Reset();
        Application.dataPath = AppContext.BaseDirectory;
        Application.streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        Application.persistentDataPath = Path.GetFullPath(saveDir);
        Directory.CreateDirectory(Application.persistentDataPath);
        UnityEngine.Random.InitState(seed);
        Scenes.Register();
        Application.LoadLevel("GoFrameWork");
        Engine.Step();
    }

    /// <summary>Runs one command; what it prints is returned.</summary>
    public static string Command(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return null;
        try { return Run(words, line.Trim().Substring(words[0].Length).Trim()); }
        catch (Exception e)
        {
            // As Unity does with an exception in a callback: logged, and the frames go on.
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
            return null;
        }
    }

    static string Run(string[] words, string rest)
    {
        string output = null;
        GameObject target;
        switch (words[0])
        {
            case "click":
            case "press":
            case "release":
                target = GameObject.Find(rest);
                if (!UICamera.Touch(target, words[0] != "release", words[0] != "press")) output = "nothing to touch: " + rest + "\n";
                break;
            case "button":
                target = GameObject.Find(rest);
                var button = target == null ? null : target.GetComponent<UnityEngine.UI.Button>();
                if (button == null) output = "no button: " + rest + "\n";
                else button.onClick.Invoke();
                break;
            case "gui":
                GUI.Click(rest);
                break;
            case "key":
                Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
                break;
            case "send":
                target = words.Length > 2 ? GameObject.Find(words[1]) : null;
                if (target == null) output = "no active object: " + (words.Length > 1 ? words[1] : "") + "\n";
                else target.SendMessage(words[2], words.Length > 3 ? words[3] : null);
                break;
            case "wait":
                Engine.Run(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture));
                return null;
            case "pause":
            case "resume":
                Engine.Pause(words[0] == "pause");
                break;
            case "screen":
                return Screen();
            case "quit":
                Application.Quit();
                return null;
            default:
                return "unknown command: " + words[0] + "\n";
        }
        if (!Engine.QuitRequested) Engine.Step();
        return output;
    }

    /// <summary>The active objects (path, label text) and the IMGUI controls drawn last frame.</summary>
    public static string Screen()
    {
        var text = new StringBuilder("--- screen ---\n");
        foreach (GameObject go in Engine.ActiveObjects())
        {
            text.Append(PathOf(go.transform));
            UILabel label = go.GetComponent<UILabel>();
            if (label != null) text.Append(" [" + label.text + "]");
            text.Append('\n');
        }
        foreach (string control in GUI.Drawn) text.Append("GUI " + control + "\n");
        return text.Append("---\n").ToString();
    }

    static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }
}
