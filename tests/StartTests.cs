/*
 * Checks the main menu after start-up and the switch into a run. The first test waits for the menu
 * to slide in, then checks the music, sprites, score text and skin. The second starts a run and
 * checks the HUD.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void MenuSlidesInWithScoreBranchAndMenuBallBouncesOffTheHead()
    {
        using (Play lPlay = new Play())
        {
            // Sixty frames let the menu finish sliding, so its local y is exactly 0.
            string lOut = lPlay.Run("frames 60", "show");
            Assert.Contains("sound: Music", lOut);
            Assert.Contains("sprite Game/Background/Pitch: pitch_park", lOut);
            Assert.Contains("text UI/MainMenuRoot(Clone)/ScoreBranch/HighScore: 0", lOut);
            Assert.Contains("ScoreBranch/Toucan at (0.0, 0.0, 0.0): toucan_moving", lOut);
            Assert.Contains("skeleton PlayerRoot/Player at (0.0, -1.9, 0.0): -, skin tracksuit", lOut);
            Assert.Equal(0f, UI.instance.mMainMenu.transform.localPosition.y);

            GameObject lMenuBall = GameObject.Find("menuBall");
            Assert.Equal(0, lMenuBall.layer);
            lOut = lPlay.Run("ball Head");
            Assert.Contains("sound: Head", lOut);
            // A head hit sets the menu ball's upward velocity to 3, compared to three decimal
            // places.
            Assert.Equal(3f, lMenuBall.rigidbody2D.velocity.y, 3);
        }
    }

    [Fact]
    public void PlayLeadsToARunWithTheHudAndSpawnedBalls()
    {
        using (Play lPlay = new Play())
        {
            lPlay.StartRun();
            Assert.Equal(GAME_STATE.PLAYING, GameManager.instance.mGameState);
            // Starting a run destroys the main menu, so the reference becomes null.
            Assert.Null(UI.instance.mMainMenu);
            Assert.Equal(1f, GameObject.Find("tk2dCamera").GetComponent<tk2dCamera>().ZoomFactor, 3);
            string lOut = lPlay.Run("show");
            Assert.Contains("text UI/ScoreText: 0", lOut);
            // A run begins with exactly one spawned ball.
            Assert.Single(Play.Balls());
        }
    }
}
