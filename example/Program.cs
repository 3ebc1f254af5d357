// The example: it does the part Unity plays. It builds the four scenes the game loads (Scenes.cs stands in
// for the scene files) and plays the game from commands typed one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public static class Program
{
    public static void Main()
    {
        new Session(Console.Out).Play(Console.In);
    }
}

/// <summary>
/// Drives one game run from text: the constructor loads the main screen, Play feeds lines to Do,
/// and Do acts on the game through clicks, input and time.
/// </summary>
public class Session
{
    /// <summary>
    /// Printed once when Play starts, and again as the reply to any command that is unknown or
    /// whose argument does not parse.
    /// </summary>
    const string Commands = "commands: click NAME | move H V | press KEY | run SECONDS | show | quit";
    readonly TextWriter output;
    /// <summary>
    /// Set only by the handler that Play hooks onto Application.quitting, so the loop ends when
    /// that event fires, whichever command raised it.
    /// </summary>
    bool quit;

    // Starts the game on its main screen
    public Session(TextWriter output)
    {
        this.output = output;
        Scenes.Register();
        SceneManager.LoadScene("Main Screen");
        PlayerLoop.Run(0.04f);
    }

    // Reads commands until quit, Exit or the end of input; Application.quitting ends the loop
    public void Play(TextReader input)
    {
        // Kept in a variable so the very same delegate can be unsubscribed after the loop;
        // removing a fresh lambda would leave this one attached.
        Action stop = () => quit = true;
        Application.quitting += stop;
        output.WriteLine(Commands);
        while (!quit)
        {
            string line = input.ReadLine();
            // End of input counts as quitting: Application.Quit still runs for its listeners, and
            // the break leaves the loop whether or not the event set quit.
            if (line == null)
            {
                Application.Quit();
                break;
            }
            Do(line);
        }
        Application.quitting -= stop;
    }

    // Carries out one command and returns what it printed
    public string Do(string line)
    {
        StringWriter text = new StringWriter();
        // At most two parts: "move 1 -0.5" gives command "move" and argument "1 -0.5"; a blank
        // line gives the empty command, which prints the command list.
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string command = words.Length > 0 ? words[0] : "";
        string argument = words.Length > 1 ? words[1].Trim() : "";
        if (command == "click")
        {
            // Only buttons on active objects are searched, by their object's name, in creation
            // order; the upgrade cards, which Scenes makes inactive, cannot be clicked until
            // something activates them.
            UnityEngine.UI.Button button = Object.FindObjectsOfType<UnityEngine.UI.Button>().FirstOrDefault(b => b.name == argument);
            if (button == null)
            {
                text.WriteLine("no active button " + argument);
            }
            else
            {
                button.onClick.Invoke();
            }
        }
        else if (command == "move" && argument.Split(' ') is string[] axes && axes.Length == 2
            && float.TryParse(axes[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float h) && float.TryParse(axes[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float v))
        {
            // Reached only when the argument is two invariant-culture numbers, such as "move 1
            // -0.5"; "move 1" or "move 1,5 0" falls through to the command list.
            Input.HoldAxes(h, v);
        }
        else if (command == "press" && Enum.TryParse(argument, true, out KeyCode key))
        {
            // Case is ignored, so "press space" gives KeyCode.Space; Enum.TryParse also takes a
            // number such as "press 32".
            Input.Press(key);
        }
        else if (command == "run" && float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
        {
            PlayerLoop.Run(seconds);
        }
        else if (command == "show")
        {
            Show(text);
        }
        else if (command == "quit")
        {
            Application.Quit();
        }
        else
        {
            text.WriteLine(Commands);
        }
        output.Write(text.ToString());
        return text.ToString();
    }

    static void Show(TextWriter text)
    {
        text.WriteLine("scene: " + SceneManager.GetActiveScene().name);
        text.WriteLine("buttons: " + string.Join(", ", Object.FindObjectsOfType<UnityEngine.UI.Button>().Select(b => b.name)));
        foreach (TMP_Text shown in Object.FindObjectsOfType<TMP_Text>())
        {
            text.WriteLine(shown.name + ": " + shown.text);
        }
        foreach (Light2D light in Object.FindObjectsOfType<Light2D>())
        {
            text.WriteLine("light " + light.name + ": " + light.color + " intensity " + light.intensity.ToString("0.00"));
        }
        IEnumerable<string> clips = Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying && s.clip != null).Select(s => s.clip.name);
        text.WriteLine("playing: " + string.Join(", ", clips));
        GameObject player = GameObject.FindGameObjectsWithTag("Player").FirstOrDefault();
        if (player != null)
        {
            Vector3 centre = player.transform.position;
            text.WriteLine("player: " + centre);
            foreach (GameObject seen in Object.FindObjectsOfType<Collider2D>().Select(c => c.gameObject).Distinct())
            {
                Vector3 at = seen.transform.position;
                // A box 20 units to either side and 12 above and below: with the player at (0, 0),
                // an object at (15, -12) is listed and one at (21, 0) is not; Distinct keeps an
                // orb with three colliders to one line.
                if (seen != player && Math.Abs(at.x - centre.x) <= 20 && Math.Abs(at.y - centre.y) <= 12)
                {
                    text.WriteLine("in view: " + seen.name + " " + at);
                }
            }
        }
        // Clones are grouped by name and sorted, so three tofu clones print once as "tofu(Clone)
        // x3".
        IEnumerable<string> clones = Object.FindObjectsOfType<GameObject>().Where(o => o.name.EndsWith("(Clone)"))
            .GroupBy(o => o.name).OrderBy(g => g.Key).Select(g => g.Key + " x" + g.Count());
        text.WriteLine("clones: " + string.Join(", ", clones));
    }
}
