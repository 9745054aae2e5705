/*
 * Moves the player with keys, the on-screen buttons and the slider, reading the player's x from
 * PlayerRoot and its animation from Player. Keys are held for a given number of frames; buttons
 * are pressed and released by name.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Moving by keys, buttons and the slider, clamped to the stops.
/// </summary>
public class MoveTests
{
    static float X()
    {
        return GameObject.Find("PlayerRoot").transform.position.x;
    }

    [Fact]
    public void ArrowKeysWalkAndStopAtTheStops()
    {
        using (Play lPlay = new Play())
        {
            lPlay.StartRun();
            lPlay.Run("key RightArrow 30", "frames 30");
            // Worked: 4.15 × 0.4 × 1.15 / 2 ≈ 0.955 after 30 walking frames, to two places. Then
            // 600 frames left stop exactly at -2.5.
            Assert.Equal(4.15f * 0.4f * 1.15f / 2, X(), 2);
            lPlay.Run("key LeftArrow 600", "frames 600");
            Assert.Equal(-2.5f, X());
        }
    }

    [Fact]
    public void LeftShiftOrTheRunButtonRunsAtFullSpeed()
    {
        using (Play lPlay = new Play())
        {
            lPlay.StartRun();
            // With Shift held longer than the arrow, the player runs: 4.15 × 1.15 / 2 ≈ 2.386 in
            // 30 frames, within 0.1.
            lPlay.Run("key LeftShift 31", "key RightArrow 30", "frames 30", "show");
            Assert.Equal(PLAYER_ANIMATION.RUNNING, GameObject.Find("Player").GetComponent<Player>().mCurrentAnimation);
            Assert.Equal(4.15 * 1.15 / 2, X(), 0.1);
            // While the RunButton is held the arrow runs; once it is released the arrow walks.
            lPlay.Run("frames 2", "press RunButton", "key LeftArrow 20", "frames 20");
            Assert.Equal(PLAYER_ANIMATION.RUNNING, GameObject.Find("Player").GetComponent<Player>().mCurrentAnimation);
            lPlay.Run("release RunButton", "key LeftArrow 20", "frames 20");
            Assert.Equal(PLAYER_ANIMATION.WALKING, GameObject.Find("Player").GetComponent<Player>().mCurrentAnimation);
        }
    }

    [Fact]
    public void ADoubleTapWithinThreeTenthsHoldsARunAndASlowOneWalks()
    {
        using (Play lPlay = new Play())
        {
            lPlay.StartRun();
            // A second press 20 frames after the tap is too late for a double tap. A press one
            // frame after release sets mDoubleTapHold and runs until it is released.
            lPlay.Run("tap RightButton", "frames 20", "press RightButton", "frames 10");
            Assert.False(UI.instance.mDoubleTapHold);
            lPlay.Run("release RightButton", "frames 1", "press RightButton", "frames 10");
            Assert.True(UI.instance.mDoubleTapHold);
            Assert.Equal(PLAYER_ANIMATION.RUNNING, GameObject.Find("Player").GetComponent<Player>().mCurrentAnimation);
            lPlay.Run("release RightButton", "frames 1");
            Assert.False(UI.instance.mDoubleTapHold);
        }
    }

    [Fact]
    public void TheSliderHasADeadZoneWalksAndRunsPastThreeQuarters()
    {
        using (Play lPlay = new Play(null, true))
        {
            lPlay.StartRun();
            // Play's second argument turns the slider on. A touch at 490 is in the dead zone; 380
            // walks left without the hold; 650 runs right with the hold, moving 4.15 × 1.15 / 6 ≈
            // 0.795 in 10 frames, to one place.
            lPlay.Run("press Slider 490 40", "frames 10");
            Assert.Equal(0f, X());
            lPlay.Run("release Slider", "press Slider 380 40", "frames 10");
            Assert.False(UI.instance.mDoubleTapHold);
            Assert.True(X() < 0);
            float lWalked = X();
            lPlay.Run("release Slider", "press Slider 650 40", "frames 10");
            Assert.True(UI.instance.mDoubleTapHold);
            Assert.Equal(4.15f * 1.15f / 6 + lWalked, X(), 1);
            lPlay.Run("release Slider", "frames 1");
            Assert.False(UI.instance.mDoubleTapHold);
        }
    }
}
