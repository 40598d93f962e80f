using System;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Base of every test: a fresh save folder (UNITY_PERSISTENT_DATA_PATH), a reset frame loop and
/// the host's start (build scene 0), as `dotnet run --project host` does.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string SaveDir;

    protected GameTest()
    {
        SaveDir = Path.Combine(Path.GetTempPath(), "rpg-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(SaveDir);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", SaveDir);
        PlayerLoop.Reset();
        // A new process starts with no engine event handlers; destroyed fighters' AIs of earlier
        // tests must not keep answering (and drawing random numbers) in this one.
        foreach (FieldInfo field in typeof(UFE).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
        {
            if (typeof(Delegate).IsAssignableFrom(field.FieldType))
            {
                field.SetValue(null, null);
            }
        }
        SaveManager.SaveFileId = 0;
        GameHost.Start();
    }

    /// <summary>Runs typed commands, one a line, as the host reads them.</summary>
    protected void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            Commands.Run(line);
        }
    }

    /// <summary>Runs typed commands and returns what the game wrote meanwhile to standard error, where
    /// its warnings, errors and exceptions go.</summary>
    protected string ErrorsOf(params string[] lines)
    {
        TextWriter error = Console.Error;
        StringWriter written = new StringWriter();
        Console.SetError(written);
        try
        {
            Run(lines);
        }
        finally
        {
            Console.SetError(error);
        }
        return written.ToString();
    }

    protected static string Text(string name)
    {
        return Commands.TextOf(name);
    }

    public void Dispose()
    {
        PlayerLoop.Reset();
        try
        {
            Directory.Delete(SaveDir, true);
        }
        catch (IOException)
        {
        }
    }
}
