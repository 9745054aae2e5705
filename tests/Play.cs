using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A host scene for one test: its own PlayerPrefs file, the console captured.
/// </summary>
public sealed class Play : IDisposable
{
    public string mPrefs;
    bool mOwnPrefs;
    StringWriter mOutput = new StringWriter();
    TextWriter mConsole = Console.Out;

    /// <summary>
    /// Without __prefs the save is a new file, deleted at the end.
    /// </summary>
    public Play(string __prefs = null, bool __slider = false)
    {
        mOwnPrefs = __prefs == null;
        mPrefs = __prefs ?? TempPrefs();
        Console.SetOut(mOutput);
        Host.Start(mPrefs, __slider);
    }

    public static string TempPrefs()
    {
        return Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
    }

    /// <summary>
    /// Runs host commands and returns what they printed; a script's exception fails the test.
    /// </summary>
    public string Run(params string[] __commands)
    {
        int lStart = mOutput.GetStringBuilder().Length;
        foreach (string lCommand in __commands)
            Host.Execute(lCommand);
        Assert.Empty(Engine.errors);
        return mOutput.ToString().Substring(lStart);
    }

    /// <summary>
    /// From the menu into a run; a fresh save shows the tutorial first, which is stepped through.
    /// </summary>
    public string StartRun()
    {
        string lOut = Run("frames 30", "tap PlayButton", "ball Head", "frames 150");
        if (GameObject.Find("TutorialManager(Clone)") != null)
            lOut += Run("tap TutorialNext", "frames 40", "tap TutorialNext", "frames 40");
        return lOut + Run("frames 80");
    }

    public static T Field<T>(object __target, string __name)
    {
        for (Type lType = __target.GetType(); lType != null; lType = lType.BaseType)
        {
            var lField = lType.GetField(__name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly);
            if (lField != null)
                return (T)lField.GetValue(__target);
        }
        throw new ArgumentException(__name);
    }

    /// <summary>
    /// The newest ball, the menu ball aside.
    /// </summary>
    public static GameObject Ball()
    {
        return Balls().Last();
    }

    public static GameObject[] Balls()
    {
        return GameObject.FindGameObjectsWithTag("Balls").Where(b => b.name != "menuBall").ToArray();
    }

    public void Dispose()
    {
        Console.SetOut(mConsole);
        if (mOwnPrefs)
            File.Delete(mPrefs);
    }
}
