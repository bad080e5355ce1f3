using System;
using System.IO;
using System.Text.RegularExpressions;
using AFramework;
using DunkMaster;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays in a fresh world: the host reset, the scene built through the example's code,
/// and a save folder of its own.
/// </summary>
public abstract class World : IDisposable
{
    protected readonly string SaveFolder;

    protected World()
    {
        SaveFolder = Path.Combine(Path.GetTempPath(), "dunkmaster-test-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", SaveFolder);
        Game.Start();
    }

    /// <summary>
    /// Runs command lines as the example reads them and returns what they printed.
    /// </summary>
    protected string Play(params string[] lines)
    {
        StringWriter output = new StringWriter();
        foreach (string line in lines)
        {
            Game.Run(line, output);
        }
        return output.ToString();
    }

    /// <summary>
    /// Quits (the game saves) and starts again from the same save folder.
    /// </summary>
    protected void Restart()
    {
        Play("quit");
        Game.Start();
    }

    public void Dispose()
    {
        if (Directory.Exists(SaveFolder))
        {
            Directory.Delete(SaveFolder, true);
        }
    }
}

/// <summary>
/// A world whose save files (as the game wrote them) are edited between quit and the next start:
/// to let time pass, or to start as a player further on.
/// </summary>
public abstract class SavedWorld : World
{
    protected void RestartAfter(Action edit)
    {
        Play("quit");
        edit();
        Game.Start();
    }

    /// <summary>
    /// Clicks without the frame the click command runs, so no basket pays in between.
    /// </summary>
    protected static void ClickNow(Button button)
    {
        Assert.True(EngineHost.Click(button.gameObject));
    }

    protected static BigInteger Gold()
    {
        return Singleton<GameData>.instance.GetCurrentGold();
    }

    protected void EditSave(string key, string pattern, string replacement)
    {
        string path = Path.Combine(SaveFolder, key + ".json");
        File.WriteAllText(path, Regex.Replace(File.ReadAllText(path), pattern, replacement));
    }

    protected void SetSave(string key, string field, object value)
    {
        EditSave(key, "\"" + field + "\":(\"[^\"]*\"|-?\\d+)", "\"" + field + "\":" + value);
    }

    /// <summary>
    /// Starts again past the given tutorials (all by default), the first artifact (the dunk)
    /// unlocked, at this level, with today's daily reward out of the way; then edit, if any.
    /// </summary>
    protected void StartAtLevel(int level, Action edit = null, string tutorials = "0,1,2,3,4,5,6,7")
    {
        RestartAfter(() =>
        {
            EditSave("tutorial", "\"CompletedList\":\\[[^\\]]*\\]", "\"CompletedList\":[" + tutorials + "]");
            EditSave("artifact", "\"LevelList\":\\[0", "\"LevelList\":[1");
            SetSave("stage", "CurrentLevel", level);
            SetSave("dailyreward", "LastClaimedDate", DateTime.UtcNow.DayOfYear);
            if (edit != null)
            {
                edit();
            }
        });
    }
}
