using System;
using System.IO;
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
