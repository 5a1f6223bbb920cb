using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using ConsoleHost;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game scene as the player does, in a data folder of the tests' own, with the
/// statics a new process would start with and a fixed random seed, and keeps what the session printed.
/// </summary>
public static class Play
{
    public static readonly string DataPath = Path.Combine(Path.GetTempPath(), "hopping-tests-" + Environment.ProcessId);
    static StringWriter output = new StringWriter();

    [ModuleInitializer]
    internal static void Init()
    {
        Directory.CreateDirectory(DataPath);
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
    }

    /// <summary>What the session printed since it started.</summary>
    public static string Output { get { return output.ToString(); } }

    /// <summary>A new start of the program: keepSave keeps the data folder of the one before.</summary>
    public static Session Start(bool keepSave = false, string scene = "game", float wait = 2f)
    {
        Host.UnloadAll();
        ResetStatics();
        if (!keepSave)
        {
            foreach (string f in Directory.GetFiles(DataPath, "*", SearchOption.AllDirectories)) File.Delete(f);
            PlayerPrefs.DeleteAll();
        }
        output = new StringWriter();
        Console.SetOut(output);
        Session s = new Session(scene);
        UnityEngine.Random.seed = 1;
        if (wait > 0) s.Do("wait " + wait);
        return s;
    }

    /// <summary>Runs the commands, one a line.</summary>
    public static void Do(this Session s, params string[] lines)
    {
        foreach (string l in lines) s.Do(l);
    }

    /// <summary>Prints the screen and returns what it showed.</summary>
    public static string Look(this Session s)
    {
        int from = Output.Length;
        s.Do("look");
        return Output.Substring(from);
    }

    // Event subscribers, singletons and flags of the game and its stand-ins live in statics.
    static void ResetStatics()
    {
        foreach (Type t in typeof(GameScript).Assembly.GetTypes())
        {
            if (t.ContainsGenericParameters) continue;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (f.IsLiteral || f.IsInitOnly) continue;
                if (typeof(Delegate).IsAssignableFrom(f.FieldType) || f.FieldType == t || f.FieldType == typeof(bool))
                    f.SetValue(null, f.FieldType == typeof(bool) ? (object)false : null);
            }
        }
    }
}
