/*
 * Plays runs to their end and checks what game over brings: the score submitted and saved,
 * replaying or going back to the menu, stage and shirt unlocks with their popups, sounds and the
 * right panel. Goals scores untouched goals until the score reaches a target.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The end of a run, unlocks, sounds and the game-over right panel.
/// </summary>
public class RunTests
{
    /// <summary>
    /// Loops on &lt;, so it stops at the first score at or above __score. One goal can add more
    /// than a point (a golden ball scores 5), so the final score may pass the target.
    /// </summary>
    static void Goals(Play __play, int __score)
    {
        while (GameManager.instance.mScore < __score)
            __play.Run("ball Goal", "frames 2");
    }

    [Fact]
    public void GameOverShowsScoreAndBestSubmitsSavesAndPlaysAgainOrGoesBack()
    {
        using (Play lPlay = new Play())
        {
            lPlay.StartRun();
            Goals(lPlay, 2);
            string lOut = lPlay.Run("ball Ground", "frames 60", "show");
            // Two goals, then game over: 2 is submitted to the park board and shown as both score
            // and best, and the save holds a key named a.
            Assert.Contains("google play: submitted 2 to stage_park", lOut);
            Assert.Contains("text UI/GameOver/GameOverScore: 2", lOut);
            Assert.Contains("text UI/GameOver/RightPanel/BestText: 2", lOut);
            Assert.Contains("\"a\"", File.ReadAllText(lPlay.mPrefs));

            lPlay.Run("tap GameOverPlay", "frames 40");
            Assert.Equal(GAME_STATE.PLAYING, GameManager.instance.mGameState);
            // Playing again resets the score text to 0 with one ball. Going back to the menu later
            // leaves the camera zoom at 2.
            Assert.Equal("0", GameObject.Find("ScoreText").GetComponent<tk2dTextMesh>().text);
            Assert.Single(Play.Balls());

            lPlay.Run("ball Ground", "frames 60", "tap GameOverMenu", "frames 150");
            Assert.Equal(GAME_STATE.MAIN_MENU, GameManager.instance.mGameState);
            Assert.NotNull(UI.instance.mMainMenu);
            Assert.Equal(2f, GameObject.Find("tk2dCamera").GetComponent<tk2dCamera>().ZoomFactor, 3);
        }
    }

    [Fact]
    public void TheRollingScoreUnlocksTheNextStageWithAPopupAtGameOver()
    {
        using (Play lPlay = new Play())
        {
            lPlay.StartRun();
            Goals(lPlay, 15);
            // Checked below 20 rather than at an exact value, since Goals can overshoot. The
            // forest unlocks once 20 is reached.
            Assert.True(SaveManager.instance.currentRollingScore < 20);
            Assert.False(ShirtAndStageManager.instance.GetStageList()[1].unlocked);
            Goals(lPlay, 20);
            Assert.True(ShirtAndStageManager.instance.GetStageList()[1].unlocked);
            // With a stage just unlocked, game over shows its popup first and no score. Leaving
            // the popup shows the score, read from mScore because Goals may overshoot, and the
            // park pitch.
            string lOut = lPlay.Run("ball Ground", "frames 40", "show");
            Assert.Contains("text UI/NextStageRoot(Clone)/Menu/NextStageName: FOREST", lOut);
            Assert.DoesNotContain("GameOverScore", lOut);
            lOut = lPlay.Run("tap NextStageExit", "frames 60", "show");
            Assert.Contains("GameOverScore: " + GameManager.instance.mScore, lOut);
            Assert.Contains("pitch_park", lOut);
        }
        // A second Play gets a new prefs file, so the unlock starts again from nothing. Choosing
        // to change stage swaps the park's object for the forest's.
        using (Play lPlay = new Play())
        {
            lPlay.StartRun();
            Goals(lPlay, 20);
            lPlay.Run("ball Ground", "frames 40", "tap NextStageChange", "frames 60");
            Assert.Equal("forest", ShirtAndStageManager.instance.currentStage.name);
            Assert.NotNull(GameObject.Find("Forest(Clone)"));
            Assert.Null(GameObject.Find("Park(Clone)"));
        }
    }

    [Fact]
    public void TheStageHighScoreUnlocksShirtsWithAPopup()
    {
        using (Play lPlay = new Play())
        {
            lPlay.StartRun();
            // A second goal unlocks the second shirt, with an analytics event and a popup. The
            // third shirt stays locked, and the popup is gone 240 frames later.
            Goals(lPlay, 1);
            Assert.False(ShirtAndStageManager.instance.currentStage.shirts[1].unlocked);
            string lOut = lPlay.Run("ball Goal", "frames 30", "show");
            Assert.True(ShirtAndStageManager.instance.currentStage.shirts[1].unlocked);
            Assert.Contains("analytics: ShirtUnlocked kit01", lOut);
            Assert.Contains("sprite UI/ShirtPopups/ShirtPopup(Clone)/Menu/NewShirt: kit0101", lOut);
            Assert.False(ShirtAndStageManager.instance.currentStage.shirts[2].unlocked);
            lOut = lPlay.Run("frames 240", "show");
            Assert.DoesNotContain("ShirtPopup(Clone)", lOut);
        }
    }

    [Fact]
    public void SoundsFollowEventsAndTheSoundSetting()
    {
        using (Play lPlay = new Play())
        {
            lPlay.StartRun();
            Assert.Contains("sound: Scored", lPlay.Run("ball Goal", "frames 2"));
            Assert.Contains("sound: Post", lPlay.Run("ball Post"));
            Assert.Contains("sound: GameOver", lPlay.Run("ball Ground", "frames 60"));
            AudioSource lGameOver = GameObject.Find("GameOver").GetComponent<AudioSource>();
            // The game-over sound starts at volume 0.8 and is down to 0.2 sixty frames into the
            // next run.
            Assert.Equal(0.8f, lGameOver.volume);
            lPlay.Run("tap GameOverPlay", "frames 60");
            Assert.Equal(0.2f, lGameOver.volume, 3);
            SaveManager.instance.ToggleSoundSetting(false);
            // With sound off, sounds are still printed, marked muted.
            Assert.Contains("sound: Scored (muted)", lPlay.Run("ball Goal", "frames 2"));
        }
    }

    [Fact]
    public void TheRightPanelSharesAScreenshotOrAsksForARating()
    {
        using (Play lPlay = new Play())
        {
            lPlay.StartRun();
            Goals(lPlay, 1);
            string lOut = lPlay.Run("ball Ground", "frames 60", "show", "tap ShareButton");
            Assert.Contains("text UI/GameOver/RightPanel/TitleText: SHARE", lOut);
            Assert.Contains("SCREENSHOT", lOut);
            // The first game over offers to share. The loop's last pass is the third game over,
            // which asks for a rating with a toast and a market link; the fourth shares again.
            for (int i = 0; i < 2; i++)
                lOut = lPlay.Run("tap GameOverPlay", "frames 40", "ball Ground", "frames 60", "show", "tap ShareButton");
            Assert.Contains("text UI/GameOver/RightPanel/TitleText: RATE", lOut);
            Assert.Contains("toast: ", lOut);
            Assert.Contains("open url: market://", lOut);
            lOut = lPlay.Run("tap GameOverPlay", "frames 40", "ball Ground", "frames 60", "show");
            Assert.Contains("TitleText: SHARE", lOut);
        }
    }
}
