/*
 * Checks where ball events meet the run's state: a ball on the ground, a ball past the goal, a
 * ball that hits the gull, and a ball that slows while its trail is on. Each test starts a run,
 * sends ball events and frames, and reads the scene and the printed output.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// How the parts meet: the ground, the missed goal, the gull's return and the ball's trail.
/// </summary>
public class JoinTests
{
    [Fact]
    public void ABallOnTheGroundEndsTheRun()
    {
        using (Play lPlay = new Play())
        {
            lPlay.StartRun();
            // With no goal scored, the ground ends the run within 60 frames and the game-over
            // score reads 0.
            string lOut = lPlay.Run("ball Ground", "frames 60", "show");
            Assert.Equal(GAME_STATE.GAME_OVER, GameManager.instance.mGameState);
            Assert.Contains("text UI/GameOver/GameOverScore: 0", lOut);
        }
    }

    [Fact]
    public void ABallPastTheGoalIsRemovedAndTheNextForced()
    {
        using (Play lPlay = new Play())
        {
            lPlay.StartRun();
            GameObject lFirst = Play.Balls()[0];
            lPlay.Run("ball MissedGoal", "frames 2");
            // The missed ball compares equal to null, while a single new ball replaces it and play
            // goes on.
            Assert.True(lFirst == null);
            Assert.Single(Play.Balls());
            Assert.Equal(GAME_STATE.PLAYING, GameManager.instance.mGameState);
        }
    }

    [Fact]
    public void AHitGullHidesAndReturnsWithinTheRun()
    {
        using (Play lPlay = new Play())
        {
            lPlay.StartRun();
            GameObject lGull = GameObject.Find("Gull");
            // No goal command runs here, yet the score is 3 after the kick and the gull hit. The
            // gull is hidden 60 frames on and shown again 470 frames later.
            string lOut = lPlay.Run("ball overheadSweetSpot", "key Space 1", "frames 32", "ball Gull", "frames 60");
            Assert.Contains("sound: Pelican", lOut);
            Assert.Equal(3, GameManager.instance.mScore);
            Assert.False(lGull.activeSelf);
            lPlay.Run("frames 470");
            Assert.True(lGull.activeSelf);
        }
    }

    [Fact]
    public void ATrailStopsOnceTheBallSlowsAfterTheIgnoreWindow()
    {
        using (Play lPlay = new Play())
        {
            lPlay.StartRun();
            GameObject lBall = Play.Balls()[0];
            lPlay.Run("ball overheadSweetSpot", "key Space 1", "frames 24");
            Assert.True(lBall.transform.FindChild("Trail").gameObject.activeSelf);
            // Stopping the ball by hand 24 frames after the kick lets the next 30 frames stop and
            // hide the trail.
            lBall.rigidbody2D.velocity = Vector2.zero;
            string lOut = lPlay.Run("frames 30");
            Assert.Contains("Stopped Trail", lOut);
            Assert.False(lBall.transform.FindChild("Trail").gameObject.activeSelf);
        }
    }
}
