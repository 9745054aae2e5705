/*
 * Walks from the main menu into each panel by taps and frames. Each test checks that the panel
 * objects appear and go, along with Time.timeScale, the saved settings and the printed output.
 * Some tests read the prefs file that Play created, to see what was saved. Panels are looked up by
 * their clone names, so a null lookup after closing means the panel is gone from the active scene.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The menus and panels, and the stages' animations.
/// </summary>
public class MenuTests
{
    [Fact]
    public void PauseStopsTimeTogglesSettingsAndResumesOrExits()
    {
        using (Play lPlay = new Play())
        {
            string lOut = lPlay.Run("frames 30", "show");
            Assert.DoesNotContain("GoldenBallsBar", lOut);
            // Goes through Host.Execute rather than Run, because this tap is expected to record an
            // error whose message contains "hidden", and Run fails on any recorded error. Clearing
            // the list keeps the later Run calls passing.
            Host.Execute("tap PauseButton");
            Assert.Contains("hidden", Assert.Single(Engine.errors).Message);
            Engine.errors.Clear();
            Assert.Null(GameObject.Find("PauseMenuRoot(Clone)"));
            lPlay.StartRun();
            lPlay.Run("tap PauseButton", "frames 40");
            // Pausing brings the time scale to 0 within 40 frames.
            Assert.Equal(0f, Time.timeScale);
            // Turning music and sound off in the pause menu clears both SaveManager flags, mutes
            // the Music source and shows the cross on the sound toggle.
            lOut = lPlay.Run("tap PauseMusic", "tap PauseSound", "show");
            Assert.False(SaveManager.instance.mMusicSetting);
            Assert.False(SaveManager.instance.mSoundSetting);
            Assert.True(GameObject.Find("Music").GetComponent<AudioSource>().mute);
            Assert.Contains("sprite PauseMenuRoot(Clone)/Menu/PauseSound/cross: Cross", lOut);
            lPlay.Run("tap PausePlay", "frames 40");
            // Resuming restores a time scale of 1.15, not 1, and removes the pause menu.
            Assert.Equal(1.15f, Time.timeScale);
            Assert.Null(GameObject.Find("PauseMenuRoot(Clone)"));

            lPlay.Run("pause", "frames 40");
            Assert.Equal(0f, Time.timeScale);
            // The pause command writes the save, whose file then holds a key named b.
            Assert.Contains("\"b\"", File.ReadAllText(lPlay.mPrefs));
            // Exit from pause returns to the main menu, with the time scale back at 1.15.
            lPlay.Run("tap PauseExit", "frames 150");
            Assert.Equal(GAME_STATE.MAIN_MENU, GameManager.instance.mGameState);
            Assert.Equal(1.15f, Time.timeScale);
        }
    }

    [Fact]
    public void SettingsToggleSoundsOpenLinksAndDeleteTheSave()
    {
        using (Play lPlay = new Play())
        {
            // The settings toggles write the same SaveManager flags as the pause menu.
            lPlay.Run("frames 30", "tap SettingsButton", "frames 40", "tap SettingsSound", "tap SettingsMusic");
            Assert.False(SaveManager.instance.mSoundSetting);
            Assert.False(SaveManager.instance.mMusicSetting);
            string lOut = lPlay.Run("tap SettingsProfile", "tap SettingsMadeIn", "tap SettingsClose", "frames 40");
            Assert.Contains("open url: fb://", lOut);
            Assert.Contains("open url: http://", lOut);
            Assert.Null(GameObject.Find("SettingsPanelRoot(Clone)"));
            Assert.Contains("\"a\"", File.ReadAllText(lPlay.mPrefs));

            // Delete empties the prefs file to {} and quits.
            lOut = lPlay.Run("tap SettingsButton", "frames 40", "tap SettingsDelete");
            Assert.True(Engine.hasQuit);
            Assert.Equal("{}", File.ReadAllText(lPlay.mPrefs));
        }
    }

    [Fact]
    public void StageSelectPagesShowsWhatIsToGoAndSwitchesStage()
    {
        using (Play lPlay = new Play())
        {
            string lOut = lPlay.Run("frames 30", "tap StageButton", "frames 40", "show");
            // The first stage page shows PARK, the current stage, with 1 of 8 shirts and its
            // switch lit.
            Assert.Contains("text StagePanelRoot(Clone)/Menu/StageName: PARK", lOut);
            Assert.Contains("ShirtCountText: 1/8", lOut);
            Assert.Contains("StageSwitch: GB_SwitchLit", lOut);
            // Two pages on, a locked stage shows ??? and 30 to go. Switching to it leaves the park
            // as the stage, and the page before shows 20 to go.
            lOut = lPlay.Run("tap StageNext", "tap StageNext", "show");
            Assert.Contains("StageName: ???", lOut);
            Assert.Contains("text StagePanelRoot(Clone)/Menu/ToGo: 30 to go", lOut);
            lOut = lPlay.Run("tap StageSwitch", "tap StageBack", "show");
            Assert.Contains("ToGo: 20 to go", lOut);
            Assert.Equal("park", ShirtAndStageManager.instance.currentStage.name);

            // The unlock is made straight on the stage list, so paging back and forth redraws the
            // page before switching. The switch then changes the pitch sprite, the ambient source
            // and the stage object.
            ShirtAndStageManager.instance.GetStageList()[1].unlocked = true;
            lOut = lPlay.Run("tap StageBack", "tap StageNext", "tap StageSwitch", "show");
            Assert.Contains("StageName: FOREST", lOut);
            Assert.Contains("sprite Game/Background/Pitch: pitch_forest", lOut);
            Assert.Contains("StageSwitch: GB_SwitchLit", lOut);
            // Play.Field reads SoundManager's non-public ambient source by name.
            Assert.Equal("AmbientSound", Play.Field<AudioSource>(SoundManager.instance, "mAmbient").name);
            Assert.NotNull(GameObject.Find("Forest(Clone)/AmbientSound"));
            lPlay.Run("tap StageClose", "frames 40");
            Assert.Null(GameObject.Find("StagePanelRoot(Clone)"));
        }
    }

    [Fact]
    public void AStageWithAllItsShirtsShowsTheTrophyAndItsPanel()
    {
        using (Play lPlay = new Play())
        {
            lPlay.Run("frames 30");
            // Unlocking every shirt of the first stage replaces the shirt count with the trophy: a
            // gold base and a grey head.
            foreach (Shirt lShirt in ShirtAndStageManager.instance.GetStageList()[0].shirts)
                lShirt.unlocked = true;
            string lOut = lPlay.Run("tap StageButton", "frames 40", "show");
            Assert.DoesNotContain("ShirtCountText", lOut);
            Assert.Contains("material StagePanelRoot(Clone)/Trophy/Base: TrophyGold", lOut);
            Assert.Contains("material StagePanelRoot(Clone)/Trophy/Head: TrophyGrey", lOut);
            lOut = lPlay.Run("tap TrophyButton", "frames 40", "show");
            Assert.Contains("text TrophyPanelRoot(Clone)/Menu/TrophyTitle: TROPHY", lOut);
            lPlay.Run("tap TrophyClose", "frames 40");
            Assert.Null(GameObject.Find("TrophyPanelRoot(Clone)"));
        }
    }

    [Fact]
    public void ShirtSelectShowsLocksAndWearsOnlyUnlockedShirts()
    {
        using (Play lPlay = new Play())
        {
            string lOut = lPlay.Run("frames 30", "tap ShirtButton", "frames 40", "show");
            // Shirt0 shows its sprite and TRK; Shirt1 is locked and labelled 2. Tapping Shirt1
            // keeps the tracksuit on.
            Assert.Contains("sprite ShirtPanelRoot(Clone)/Menu/Shirt0: tracksuit01", lOut);
            Assert.Contains("text ShirtPanelRoot(Clone)/Menu/Shirt0/goalsText: TRK", lOut);
            Assert.Contains("sprite ShirtPanelRoot(Clone)/Menu/Shirt1: LockedShirt", lOut);
            Assert.Contains("text ShirtPanelRoot(Clone)/Menu/Shirt1/goalsText: 2", lOut);
            lPlay.Run("tap Shirt1");
            Assert.Equal("tracksuit", SaveManager.instance.mCurrentShirt);

            // A stage high score of 4 lets Shirt2 be worn: the skin changes and the shorts turn
            // pure green.
            ShirtAndStageManager.instance.GetStageList()[0].SetHighScore(4);
            lOut = lPlay.Run("tap Shirt2", "show");
            Assert.Equal("kit02", SaveManager.instance.mCurrentShirt);
            Assert.Contains("skin kit02", lOut);
            Assert.Contains("material PlayerRoot/Player: Shorts, _Color 0.00 1.00 0.00 1.00", lOut);
            // The next page is an unreached stage, shown as ???, whose first shirt is labelled 2.
            lOut = lPlay.Run("tap ShirtNext", "show");
            Assert.Contains("ShirtStageName: ???", lOut);
            Assert.Contains("Shirt0/goalsText: 2", lOut);
            // From the second page, two Backs close the panel.
            lPlay.Run("tap ShirtBack", "tap ShirtBack", "frames 40");
            Assert.Null(GameObject.Find("ShirtPanelRoot(Clone)"));
        }
    }

    [Fact]
    public void TheTutorialStepsFinishesIntoARunOrGoesBackToTheMenu()
    {
        using (Play lPlay = new Play())
        {
            // The tutorial shows step 1 of 2 after 150 frames. Back from the second step and again
            // from the first returns to the main menu and removes the tutorial.
            string lOut = lPlay.Run("frames 30", "tap TutorialButton", "frames 150", "show");
            Assert.Contains("TutorialProgress: 1/2", lOut);
            lOut = lPlay.Run("tap TutorialNext", "frames 40", "show");
            Assert.Contains("TutorialProgress: 2/2", lOut);
            lPlay.Run("tap TutorialBack", "frames 40", "tap TutorialBack", "frames 150");
            Assert.Equal(GAME_STATE.MAIN_MENU, GameManager.instance.mGameState);
            Assert.Null(GameObject.Find("TutorialManager(Clone)"));
            Assert.NotNull(UI.instance.mMainMenu);

            // Going through both steps clears mShowTutorial and starts a run with one ball.
            lPlay.Run("tap TutorialButton", "frames 150", "tap TutorialNext", "frames 40", "tap TutorialNext", "frames 100");
            Assert.False(SaveManager.instance.mShowTutorial);
            Assert.Equal(GAME_STATE.PLAYING, GameManager.instance.mGameState);
            Assert.Single(Play.Balls());
        }
    }

    [Fact]
    public void TheLeaderboardsButtonShowsTheBoards()
    {
        using (Play lPlay = new Play())
        {
            lPlay.StartRun();
            // After a one-goal run and the return to the menu, the leaderboards button prints the
            // boards, including a stage_park line.
            lPlay.Run("ball Goal", "frames 2", "ball Ground", "frames 60", "tap GameOverMenu", "frames 150");
            string lOut = lPlay.Run("tap LeaderboardsButton");
            Assert.Contains("google play: leaderboards", lOut);
            Assert.Contains("stage_park: ", lOut);
        }
    }

    [Fact]
    public void EscapeClosesTheTopMenuFirstThenQuitsFromTheMainMenu()
    {
        using (Play lPlay = new Play())
        {
            // Escape with settings open closes the panel without quitting; a second Escape on the
            // bare main menu quits.
            lPlay.Run("frames 30", "tap SettingsButton", "frames 40", "key Escape", "frames 2", "frames 40");
            Assert.Null(GameObject.Find("SettingsPanelRoot(Clone)"));
            Assert.False(Engine.hasQuit);
            lPlay.Run("key Escape", "frames 2");
            Assert.True(Engine.hasQuit);
        }
    }

    [Fact]
    public void StageCloudsLoopAndTheRiverScrolls()
    {
        using (Play lPlay = new Play())
        {
            string lOut = lPlay.Run("frames 60", "show");
            // After 60 frames the river's texture offset on the park stage reads 0.06.
            Assert.Contains("material BackgroundHolder/Park(Clone)/River: River, _MainTex_ST 0.06 0.00", lOut);

            // ChangeStage is called directly, and two frames pass before the cloud is looked up.
            ShirtAndStageManager.instance.ChangeStage(ShirtAndStageManager.instance.GetStageList()[2]);
            lPlay.Run("frames 2");
            Transform lCloud = GameObject.Find("Streets(Clone)/Cloud01").transform;
            float lStart = lCloud.localPosition.x;
            lPlay.Run("frames 60");
            // A cloud moves 16/30 ≈ 0.533 units in 60 frames. 1800 more frames at that rate would
            // be 16 units, yet the cloud must still sit within ±8, so it has looped.
            Assert.Equal(lStart + 16f / 30, lCloud.localPosition.x, 2);
            lPlay.Run("frames 1800");
            Assert.InRange(lCloud.localPosition.x, -8f, 8f);
        }
    }
}
