/*
 * Main feeds standard input line by line to Do. Do first resolves the command's second word with
 * Find and the player by tag, then moves objects or sends input and advances the engine one or
 * more frames. Show reads the active scene objects and the engine's sound list, then empties that
 * list, so each listing reports only what happened since the last one. A failed command returns a
 * one-line message and runs no frame.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays the engine's host: loads the Start scene, runs frames of 1/30 s, and turns typed commands
/// into the player's input. After each command it prints the screen.
/// </summary>
public class Host
{
    const float FrameTime = 1f / 30;

    public static void Main()
    {
        // The prefs file is the HORROR_PREFS variable if it is set, else .horror-prefs.json in the
        // home folder.
        var host = new Host(Environment.GetEnvironmentVariable("HORROR_PREFS")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".horror-prefs.json"));
        Console.Write(host.Show());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Blank lines are skipped without an echo, which also keeps Do from getting an empty
            // command, whose w[0] would throw.
            if (line.Trim().Length == 0) continue;
            Console.WriteLine("> " + line);
            Console.Write(host.Do(line));
        }
    }

    public Host(string prefsPath)
    {
        // The engine is reset and given the prefs path before the scenes are registered and Start
        // is loaded by name.
        Engine.Reset();
        Engine.prefsPath = prefsPath;
        Scenes.Register();
        SceneManager.LoadScene("Start");
        Engine.Frame(FrameTime);
    }

    /// <summary>
    /// Prefers an active object with the name and falls back to the first inactive one; it returns
    /// null when nothing matches, and click checks activity itself.
    /// </summary>
    public static GameObject Find(string name) =>
        Engine.sceneObjects.FirstOrDefault(o => o.name == name && o.activeInHierarchy) ?? Engine.sceneObjects.FirstOrDefault(o => o.name == name);

    /// <summary>Runs one command and returns the screen after it.</summary>
    public string Do(string command)
    {
        string[] w = command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string arg = w.Length > 1 ? w[1] : "";
        var centre = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        var target = Find(arg);
        var player = GameObject.FindGameObjectWithTag("Player");
        switch (w[0])
        {
            case "click":
                if (target == null || !target.activeInHierarchy) return "no active " + arg + "\n";
                // Toggle is checked first, so an object that has both a Toggle and a Button flips
                // instead of clicking.
                if (target.GetComponent<Toggle>() is Toggle toggle && toggle) toggle.isOn = !toggle.isOn;
                else if (target.GetComponent<Button>() is Button button && button) button.onClick.Invoke();
                else return arg + " is not a button\n";
                Engine.Frame(FrameTime);
                break;
            case "look":
                var pad = Engine.sceneObjects.Select(o => o.GetComponent<ETCTouchPad>()).FirstOrDefault(p => p);
                if (target == null || player == null || pad == null || !pad.activated) return "can't look now\n";
                // The player turns only about the vertical: with the player at (0, 0, 0) and a
                // target at (20, 2, 4), it faces (20, 0, 4), while the camera looks straight at
                // the target.
                player.transform.LookAt(new Vector3(target.transform.position.x, player.transform.position.y, target.transform.position.z));
                Find("MainCamera").transform.LookAt(target.transform);
                Engine.Frame(FrameTime);
                break;
            case "goto":
                if (target == null || player == null || !player.GetComponent<PlayerControl>().m_CanMove) return "can't go now\n";
                player.transform.position = target.transform.position;
                Engine.Frame(FrameTime);
                break;
            case "tap":
                Engine.MouseDown(centre);
                Engine.Frame(FrameTime);
                Engine.MouseUp(centre);
                Engine.Frame(FrameTime);
                break;
            case "drag":
                // DX and DY are offsets from screen centre; on an 800 by 600 screen, drag 100 -50
                // goes from (400, 300) to (500, 250). A missing or non-numeric value throws.
                var moved = centre + new Vector3(float.Parse(arg), float.Parse(w[2]), 0);
                Engine.MouseDown(centre);
                Engine.Frame(FrameTime);
                Engine.MouseMove(moved);
                Engine.Frame(FrameTime);
                Engine.MouseUp(moved);
                Engine.Frame(FrameTime);
                break;
            case "key":
                if (!Enum.TryParse(arg, out KeyCode key)) return "unknown key " + arg + "\n";
                Engine.KeyDown(key);
                Engine.Frame(FrameTime);
                break;
            case "wait":
                // Seconds become rounded frames: wait 1 runs 30 frames, wait 0.01 rounds 0.3 down
                // to none, and a negative time runs none.
                for (int i = (int)Math.Round(float.Parse(arg) / FrameTime); i > 0; i--) Engine.Frame(FrameTime);
                break;
            default:
                // Unknown commands and the error returns above skip Show, so sounds keep
                // collecting until the next listed screen.
                return "commands: click NAME, look NAME, goto NAME, tap, drag DX DY, key KEY, wait SECONDS\n";
        }
        return Show();
    }

    /// <summary>The scene's name, its active texts, hints, buttons and toggles, and the sounds started since last time.</summary>
    public string Show()
    {
        var s = new StringBuilder($"== {Engine.sceneName} ==\n");
        var shown = Engine.sceneObjects.Where(o => o.activeInHierarchy).ToList();
        foreach (var o in shown)
            if (o.GetComponent<Text>() is Text t && t && t.enabled && t.text.Length > 0) s.Append($"{o.name}: {t.text}\n");
        foreach (var o in shown.Where(o => o.name == "Finger"))
            s.Append($"hint: {o.transform.parent.name} {o.GetComponent<MeshRenderer>().material.mainTexture?.name}".TrimEnd() + "\n");
        var controls = shown.Select(o => o.GetComponent<Toggle>() is Toggle t && t ? $"[{o.name}: {(t.isOn ? "on" : "off")}]"
            : o.GetComponent<Button>() ? $"[{o.name}]" : null).Where(c => c != null).ToList();
        if (controls.Count > 0) s.Append(string.Join(" ", controls) + "\n");
        if (Engine.sounds.Count > 0) s.Append("sounds: " + string.Join(", ", Engine.sounds) + "\n");
        Engine.sounds.Clear();
        return s.ToString();
    }
}
