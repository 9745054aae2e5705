/*
 * Checks that a fresh start loads the defaults and that the encrypted save persists across
 * restarts. The second test scores to at least 20, ends the run, picks a shirt and turns music
 * off, then quits. A new Play on the same prefs file must restore the settings, score, stage,
 * shirt, high score and unlock flags. Key D must leave the save in place when isDebugBuild is
 * false and clear it when true, so the last start shows the defaults again.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The encrypted save survives a restart of the host; key D clears it in a development build only.
/// </summary>
public class SaveTests
{
    [Fact]
    public void AFreshStartTakesTheDefaults()
    {
        using (Play lPlay = new Play())
        {
            // The output must carry the DEAFULTS marker, the same one expected after the save is
            // cleared.
            string lOut = lPlay.Run("frames 2");
            Assert.Contains("DEAFULTS", lOut);
            Assert.True(SaveManager.instance.mSoundSetting && SaveManager.instance.mMusicSetting && SaveManager.instance.mShowTutorial);
            Assert.Equal("tracksuit", SaveManager.instance.mCurrentShirt);
            Assert.Equal("park", ShirtAndStageManager.instance.currentStage.name);
        }
    }

    [Fact]
    public void SettingsScoresStageShirtAndUnlocksSurviveARestart()
    {
        string lPrefs = Play.TempPrefs();
        using (Play lPlay = new Play(lPrefs))
        {
            lPlay.StartRun();
            // Goals repeat until the score reaches 20, which the restarted game checks through
            // currentRollingScore.
            while (GameManager.instance.mScore < 20)
                lPlay.Run("ball Goal", "frames 2");
            lPlay.Run("ball Ground", "frames 40", "tap NextStageChange", "frames 60", "tap GameOverMenu", "frames 150");
            lPlay.Run("tap ShirtButton", "frames 40", "tap Shirt3", "tap ShirtClose", "frames 40", "tap SettingsButton", "frames 40", "tap SettingsMusic", "quit");
            // The plain text SETTINGS must not appear in the prefs file, so the save is not stored
            // readably.
            Assert.DoesNotContain("SETTINGS", File.ReadAllText(lPrefs));
        }
        // The park high score is read between sessions so the reloaded value can be compared with
        // it exactly.
        int lBest = ShirtAndStageManager.instance.GetStageList()[0].highScore;
        using (Play lPlay = new Play(lPrefs))
        {
            string lOut = lPlay.Run("frames 30", "show");
            Assert.False(SaveManager.instance.mMusicSetting);
            Assert.True(SaveManager.instance.mSoundSetting);
            Assert.False(SaveManager.instance.mShowTutorial);
            Assert.True(SaveManager.instance.currentRollingScore >= 20);
            Assert.Equal("forest", ShirtAndStageManager.instance.currentStage.name);
            Assert.Contains("sprite Game/Background/Pitch: pitch_forest", lOut);
            Assert.Contains("skin kit03", lOut);
            Stage lPark = ShirtAndStageManager.instance.GetStageList()[0];
            Assert.Equal(lBest, lPark.highScore);
            Assert.Equal(8, lPark.NumberOfShirtsUnlocked());
            Assert.True(lPark.shirts[3].unlockSeen);
            Assert.False(ShirtAndStageManager.instance.isUnseenShirts());

            // With isDebugBuild false, key D must leave the stored entry "a" non-empty.
            Debug.isDebugBuild = false;
            lPlay.Run("key D", "frames 2");
            Assert.NotEqual(string.Empty, PlayerPrefs.GetString("a", string.Empty));
            Debug.isDebugBuild = true;
            // With isDebugBuild true, key D clears the save before quitting.
            lPlay.Run("key D", "frames 2", "quit");
        }
        using (Play lPlay = new Play(lPrefs))
        {
            Assert.Contains("DEAFULTS", lPlay.Run("frames 2"));
        }
        // The temporary prefs file is shared by all three sessions, so it is deleted only here.
        File.Delete(lPrefs);
    }
}
