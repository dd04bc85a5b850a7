// The host's part: registers the two scenes, loads the menu, then runs typed commands, one a line, until the end of input.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Builds the host, registers the scene builders and loads "Menu", then hands each line from
    /// standard input to Run. Console.ReadLine gives null only at the end of input, so piped
    /// commands run in order and the program ends after the last one.
    /// </summary>
    public static void Main(string[] args)
    {
        string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "unity-stand-in");
        // Each flag is on when it appears anywhere among the arguments, in any position.
        Host.Setup(720, 1280, data, args.Contains("--editor"), args.Contains("--debug"), Environment.TickCount);
        Scenes.Register();
        Host.LoadScene("Menu");
        string line;
        while((line = Console.ReadLine()) != null)
        {
            Run(line);
        }
    }

    /// <summary>
    /// Index into Host.sounds of the first sound that "show" has not printed yet. It only grows, so
    /// each heard sound is printed once.
    /// </summary>
    static int soundsShown;

    /// <summary>
    /// Reads an optional numeric argument with the invariant culture, so "0.5" parses the same
    /// under any locale. When the line has too few words it gives the fallback, and a word that is
    /// not a number makes float.Parse throw.
    /// </summary>
    static float Number(string[] words, int index, float otherwise)
    {
        return words.Length > index ? float.Parse(words[index], CultureInfo.InvariantCulture) : otherwise;
    }

    // The first active object of that name whose collider is enabled.
    static GameObject Touchable(string name)
    {
        return Host.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy && o.GetComponent<Collider>() != null && o.GetComponent<Collider>().enabled);
    }

    /// <summary>
    /// Splits the line on spaces, dropping empty words, and switches on the first word. Every
    /// command that moves time calls Host.Step itself, so one command's effect is settled before
    /// the next line is read.
    /// </summary>
    public static void Run(string line)
    {
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        // The text after the command word, trimmed: "  click  Play " trims to "click  Play",
        // Substring(5) leaves "  Play", and the last Trim gives "Play". Trimming the line first
        // keeps Substring lined up with words[0] when the line starts with spaces.
        string rest = words.Length > 0 ? line.Trim().Substring(words[0].Length).Trim() : "";
        switch(words.Length > 0 ? words[0] : "")
        {
            case "":
                break;
            case "wait":
                // Counts 60 steps per second of waiting, rounded: "wait 1.5" runs 90 steps and
                // "wait 0.01" rounds 0.6 up to 1. No number, or a negative one, runs none.
                for(int i = (int)Math.Round(Number(words, 1, 0f) * 60f); i > 0; i--)
                {
                    Host.Step();
                }
                break;
            case "tap":
            case "hold":
                // Coordinates are fractions of the screen, with the centre as default: "tap 0.25
                // 0.75" presses at a quarter of Screen.width and three quarters of Screen.height.
                Host.mousePosition = new Vector3(Number(words, 1, 0.5f) * Screen.width, Number(words, 2, 0.5f) * Screen.height, 0f);
                Host.mouseButton = Host.mouseButtonDown = true;
                Host.Step();
                // After the one step a tap lets go of the button, while a hold keeps it down until
                // a later "release".
                Host.mouseButton = words[0] == "hold";
                break;
            case "release":
                Host.mouseButton = false;
                Host.Step();
                break;
            case "left":
            case "right":
                // Run does not reset horizontal afterwards, so the value it leaves stays in place
                // for later steps.
                Host.horizontal = words[0] == "left" ? -1f : 1f;
                Host.Step();
                break;
            case "escape":
                Host.escapeUp = true;
                Host.Step();
                break;
            case "click":
                // A click is refused unless the screen shows that label, either as "button Play"
                // or after an image name as "button [icon] Play". So only a button that is on
                // screen can be pressed.
                if(!Host.screen.Any(s => s == "button " + rest || (s.StartsWith("button [") && s.EndsWith("] " + rest))))
                {
                    Console.WriteLine("No button shows \"" + rest + "\"");
                    break;
                }
                Host.Press(rest);
                Host.Step();
                // One more frame, so the screen shows what the press did.
                Host.Step();
                break;
            case "enter":
            case "exit":
                GameObject a = Touchable(words.Length > 1 ? words[1] : "");
                // Without a second name, the other side is the active object tagged "Player",
                // which, unlike the first, needs no enabled collider.
                GameObject b = words.Length > 2 ? Touchable(words[2]) : Host.objects.FirstOrDefault(o => o.tag == "Player" && o.activeInHierarchy);
                if(a == null || b == null)
                {
                    Console.WriteLine("Nothing to touch: " + rest);
                    break;
                }
                // The last argument is true for "enter" and false for "exit".
                Host.Touch(a, b, words[0] == "enter");
                break;
            case "send":
                // The length test sits inside the lambda, so "send Name" with no message finds
                // nothing and reports it rather than reading a missing words[2].
                GameObject target = Host.objects.FirstOrDefault(o => words.Length > 2 && o.name == words[1] && o.activeInHierarchy);
                if(target == null)
                {
                    Console.WriteLine("No object " + rest);
                    break;
                }
                target.SendMessage(words[2]);
                break;
            case "show":
                Console.WriteLine("--- screen ---");
                foreach(string s in Host.screen)
                {
                    Console.WriteLine(s);
                }
                // And what was heard since the last show.
                for(; soundsShown < Host.sounds.Count; soundsShown++)
                {
                    Console.WriteLine("sound  " + Host.sounds[soundsShown]);
                }
                Console.WriteLine("--------------");
                break;
            default:
                Console.WriteLine("Unknown command: " + line);
                break;
        }
    }
}
