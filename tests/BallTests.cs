/*
 * Drives whole runs through a Play host and checks how each kind of touch sets the ball's speed,
 * its last-touch kind and the points a goal earns. It also checks how goals feed the ball timer
 * and the golden-balls bar. Each test builds its own Play, whose StartRun leaves a run in
 * progress. Commands then go through Run, which fails the test if any script error was recorded.
 * Play.Ball picks the newest ball, so after a goal brings in the next ball, later touches land on
 * the new one.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Headers, overhead kicks, goals and golden balls, and the rules they rest on.
/// </summary>
public class BallTests
{
    [Fact]
    public void TheTopOfTheHeadHitsHarderBeforeTheFirstBounce()
    {
        using (Play lPlay = new Play())
        {
            lPlay.StartRun();
            GameObject lBall = Play.Ball();
            lBall.rigidbody2D.velocity = new Vector2(0, -10);
            string lOut = lPlay.Run("ball Head");
            // 220 is the power of a header that lands before the ball's first bounce, as the test
            // name puts it.
            Assert.Contains("power = 220", lOut);
            Assert.Equal(LAST_TOUCH.HEADER_UP, lBall.GetComponent<Ball>().lastTouch);

            // A second header straight away prints no power at all. Only after 20 frames does one
            // register, at 176, which is 0.8 of 220, and it still counts as HEADER_UP.
            lBall.rigidbody2D.velocity = new Vector2(0, -10);
            Assert.DoesNotContain("power", lPlay.Run("ball Head"));
            lOut = lPlay.Run("frames 20", "ball Head");
            Assert.Contains("power = 176", lOut);
            Assert.Equal(LAST_TOUCH.HEADER_UP, lBall.GetComponent<Ball>().lastTouch);
        }
    }

    [Fact]
    public void TheFrontOfTheHeadShootsWhenRunningRightElseNudgesUp()
    {
        using (Play lPlay = new Play())
        {
            lPlay.StartRun();
            GameObject lBall = Play.Ball();
            lPlay.Run("ball FrontOfHead");
            // With the player standing still, the front of the head sends the ball up and a little
            // right: x is positive and y is larger than x. The touch is recorded as the ball's
            // first header.
            Assert.True(lBall.rigidbody2D.velocity.x > 0 && lBall.rigidbody2D.velocity.y > lBall.rigidbody2D.velocity.x);
            Assert.Equal(LAST_TOUCH.HEADER_FIRST_TIME, lBall.GetComponent<Ball>().lastTouch);

            // Shift is held one frame longer than the right arrow, as in the running tests. The
            // shot leaves at 6 × 0.9816 ≈ 5.89 across, checked to two places, with the trail on
            // and the shot animation on track 1.
            lPlay.Run("frames 20", "key LeftShift 11", "key RightArrow 10", "frames 10", "ball FrontOfHead");
            Assert.Equal(6 * 0.9816f, lBall.rigidbody2D.velocity.x, 2);
            Assert.True(lBall.transform.FindChild("Trail").gameObject.activeSelf);
            Assert.Equal(LAST_TOUCH.HEADER, lBall.GetComponent<Ball>().lastTouch);
            Assert.Equal("thunderbastard", GameObject.Find("Player").GetComponent<SkeletonAnimation>().state.GetCurrent(1).Animation.Name);
        }
    }

    [Fact]
    public void SpaceOrTheButtonKicksBallsAtTheSweetSpot()
    {
        using (Play lPlay = new Play())
        {
            lPlay.StartRun();
            GameObject lBall = Play.Ball();
            string lOut = lPlay.Run("ball overheadSweetSpot", "key Space", "frames 24");
            // Compares the printed vectors, so the check holds to the printed precision rather
            // than exact floats. 24 frames after Space, the sweet-spot kick is moving at (7, 0).
            Assert.Equal(new Vector2(7, 0).ToString(), lBall.rigidbody2D.velocity.ToString());
            Assert.Equal(LAST_TOUCH.OVERHEADKICK_FIRST_TIME, lBall.GetComponent<Ball>().lastTouch);
            Assert.Contains("sound: Head", lOut);

            // The kick button, 60 frames on in the same run, counts as a later overhead kick
            // rather than the first.
            lPlay.Run("frames 60", "ball overheadSweetSpot", "tap KickButton", "frames 24");
            Assert.Equal(LAST_TOUCH.OVERHEADKICK, lBall.GetComponent<Ball>().lastTouch);
        }
    }

    [Fact]
    public void TheMenuHeaderAfterPlayLeadsToAnOverheadKick()
    {
        using (Play lPlay = new Play())
        {
            // From the main menu, the header after Play starts the overhead kick on track 0
            // between 15 and 18 frames later. 24 frames after that, the menu ball moves at 7 or
            // faster.
            lPlay.Run("frames 30", "tap PlayButton", "ball Head", "frames 14");
            SkeletonAnimation lPlayer = GameObject.Find("Player").GetComponent<SkeletonAnimation>();
            Assert.NotEqual("ohk", lPlayer.state.GetCurrent(0).Animation.Name);
            lPlay.Run("frames 4");
            Assert.Equal("ohk", lPlayer.state.GetCurrent(0).Animation.Name);
            lPlay.Run("frames 24");
            Assert.True(GameObject.Find("menuBall").rigidbody2D.velocity.magnitude >= 7);
        }
    }

    /// <summary>
    /// The points one goal earned: the change in mScore across a goal and the two frames after it.
    /// </summary>
    static int Goal(Play __play)
    {
        int lBefore = GameManager.instance.mScore;
        __play.Run("ball Goal", "frames 2");
        return GameManager.instance.mScore - lBefore;
    }

    [Fact]
    public void AGoalScoresByLastTouchAndForcesTheNextBall()
    {
        using (Play lPlay = new Play())
        {
            lPlay.StartRun();
            // Worked total: the untouched ball scores 1, a front-of-head header 2, a first
            // overhead kick 3, and a header followed by a kick 2. That gives 1 + 2 + 3 + 2 = 8,
            // which the score text shows.
            Assert.Equal(1, Goal(lPlay));
            GameObject lBall = Play.Ball();
            lPlay.Run("ball FrontOfHead");
            Assert.Equal(2, Goal(lPlay));
            // Play.Ball is the newest ball, so a different object after the goal shows that a new
            // ball came in.
            Assert.NotEqual(lBall, Play.Ball());
            lPlay.Run("ball overheadSweetSpot", "key Space", "frames 24");
            Assert.Equal(3, Goal(lPlay));
            lPlay.Run("frames 30", "ball FrontOfHead", "frames 20", "ball overheadSweetSpot", "key Space", "frames 24");
            Assert.Equal(2, Goal(lPlay));
            Assert.Equal("8", GameObject.Find("ScoreText").GetComponent<tk2dTextMesh>().text);
        }
    }

    [Fact]
    public void TheBallTimerStepsDownPerGoalToItsFloor()
    {
        using (Play lPlay = new Play())
        {
            lPlay.StartRun();
            // Gap between balls after each goal: 2.5, then 2, then 1.5, and it stays at 1.5 after
            // the fourth goal. Play.Field reads the non-public field by name, walking up base
            // types.
            float[] lExpected = { 2.5f, 2f, 1.5f, 1.5f };
            foreach (float lTime in lExpected)
            {
                Goal(lPlay);
                Assert.Equal(lTime, Play.Field<float>(GameManager.instance, "mCurrentTimeBetweenBalls"));
            }
        }
    }

    [Fact]
    public void TheBallTimerRunsOnlyOnceTheBallIsInPlay()
    {
        using (Play lPlay = new Play())
        {
            lPlay.StartRun();
            // 300 frames without a touch bring no second ball, and the clock fill stays at 0.20.
            // After a header and 150 frames it reads 0.7x, and 10 frames more bring the next ball.
            lPlay.Run("frames 300");
            Assert.Single(Play.Balls());
            Assert.Contains("ClockFiller: Clock, _fillRate 0.20", lPlay.Run("show"));
            string lOut = lPlay.Run("ball FrontOfHead", "frames 150", "show");
            Assert.Contains("ClockFiller: Clock, _fillRate 0.7", lOut);
            Assert.Single(Play.Balls());
            lPlay.Run("frames 10");
            Assert.Equal(2, Play.Balls().Length);
        }
    }

    [Fact]
    public void ScoresFillTheBarIntoGoldenModeWhichDrainsAndEnds()
    {
        using (Play lPlay = new Play())
        {
            lPlay.StartRun();
            string lOut = "";
            // Six untouched goals leave the bar's end switch unlit. The seventh, followed by a
            // miss, lights it, plays the golden sound, shows the golden text and makes the new
            // ball golden.
            for (int i = 0; i < 6; i++)
                Goal(lPlay);
            Assert.Equal("GB_SwitchUnlit", GameObject.Find("FrameEnd").GetComponent<tk2dSprite>().spriteName);
            lOut = lPlay.Run("ball Goal", "frames 2", "ball MissedGoal", "frames 2", "show");
            Assert.Contains("sound: GoldenBalls", lOut);
            Assert.Contains("text UI/GoldenText: GOLDEN BALLS!", lOut);
            Assert.Contains("sprite UI/GoldenBallsBar/FrameEnd: GB_SwitchLit", lOut);
            Assert.True(Play.Ball().GetComponent<Ball>().mGoldenBall);

            // A golden ball's goal scores 5. The switch stays lit through 700 frames; after 100
            // more and a missed goal it goes unlit and the next ball is ordinary.
            Assert.Equal(5, Goal(lPlay));
            lPlay.Run("frames 700");
            Assert.Equal("GB_SwitchLit", GameObject.Find("FrameEnd").GetComponent<tk2dSprite>().spriteName);
            lPlay.Run("frames 100", "ball MissedGoal", "frames 2");
            Assert.Equal("GB_SwitchUnlit", GameObject.Find("FrameEnd").GetComponent<tk2dSprite>().spriteName);
            Assert.False(Play.Ball().GetComponent<Ball>().mGoldenBall);
        }
    }
}
