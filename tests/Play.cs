// Test helper: each test starts from the statics as the program starts them, a fresh data folder and the example's scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    static Dictionary<FieldInfo, object> initial;
    static string dataPath;

    // The static fields of the game, the stand-in and the example, as before anything ran.
    static void ResetStatics()
    {
        Type[] types = new[] { typeof(GameManager), typeof(Host), typeof(Scenes) }.SelectMany(t => t.Assembly.GetTypes()).Where(t => !t.Name.StartsWith("<") && !t.ContainsGenericParameters).ToArray();
        if(initial == null)
        {
            initial = new Dictionary<FieldInfo, object>();
            foreach(Type t in types)
            {
                RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                foreach(FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f => !f.IsLiteral))
                {
                    initial[f] = f.GetValue(null);
                }
            }
        }
        foreach(KeyValuePair<FieldInfo, object> f in initial)
        {
            if(!f.Key.IsInitOnly)
            {
                f.Key.SetValue(null, f.Value);
            }
            if(f.Value is IDictionary)
            {
                ((IDictionary)f.Value).Clear();
            }
            else if(f.Value is IList && !(f.Value is Array))
            {
                ((IList)f.Value).Clear();
            }
        }
    }

    public static void Start(string scene = "Menu", bool debug = false, bool editor = false)
    {
        dataPath = Path.Combine(Path.GetTempPath(), "stand-in-tests", Guid.NewGuid().ToString());
        Restart(scene, debug, editor);
    }

    // As a new run of the program: statics anew, the same data folder.
    public static void Restart(string scene = "Menu", bool debug = false, bool editor = false)
    {
        ResetStatics();
        Host.Setup(720, 1280, dataPath, editor, debug, 1);
        Scenes.Register();
        Host.LoadScene(scene);
    }

    public static void Do(params string[] commands)
    {
        foreach(string command in commands)
        {
            Program.Run(command);
            Assert.Empty(Host.exceptions);
        }
    }

    // What the commands print.
    public static string Output(params string[] commands)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Do(commands);
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    // From the logo to the main menu.
    public static void ToMenu(bool debug = false)
    {
        Start("Menu", debug);
        Do("wait 2.1", "tap", "wait 3.1");
    }

    public static bool Shows(string line)
    {
        return Host.screen.Contains(line);
    }

    // From the menu into a run, its first frame done.
    public static void ToGame()
    {
        ToMenu();
        Do("click Start playing", "wait 0.1");
    }

    // Drops blocks, one a tenth of a second, until the condition holds.
    public static void DropUntil(Func<bool> condition)
    {
        for(int i = 0; i < 40 && !condition(); i++)
        {
            Do("enter DropTrigger", "wait 0.1");
        }
        Assert.True(condition());
    }

    // A copy of the scene's pickup touches the player, as a spawned one would.
    public static void Pick(string pickup)
    {
        Host.Touch((GameObject)UnityEngine.Object.Instantiate(Host.Find(pickup)), Protagonist.Instance.gameObject, true);
    }

    // Into the game from a saved continue at this difficulty.
    public static void Continue(int difficulty, bool editor = false)
    {
        Start("Menu", false, editor);
        PlayerData.AddTutorial("Tutorial_block_1");
        PlayerData.BatchSettings(new StrInt("StartAt5", 1), new StrInt("Continue_difficulty", difficulty), new StrInt("Continue_maxHealth", 30));
        Do("wait 2.1", "tap", "wait 3.1", "click Start playing", "click Continue (" + (difficulty + 1) + "x)", "wait 0.1");
    }

    public static GameObject Latest(string name)
    {
        return Host.objects.LastOrDefault(o => o.name == name + "(Clone)");
    }

    public static T Get<T>(string objectName)
    {
        return Host.objects.First(o => o.name == objectName).GetComponent<T>();
    }

    public static T Private<T>(object target, string field)
    {
        return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
    }
}
