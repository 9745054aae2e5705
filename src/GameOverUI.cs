/*
 * Runs the game-over screen. Two panels slide on and off, and the score and buttons stay hidden
 * until the left panel reports that it has arrived. The play and main-menu buttons set
 * mRestartGame and then slide the panels off. The main-menu path leaves at once, while a restart
 * waits for the left panel's off-screen event. If a stage has just been unlocked, showing the
 * screen first opens the unlock prefab and resumes when that prefab finishes moving off.
 */
using UnityEngine;

public class GameOverUI : MonoBehaviour
{
    [SerializeField]
    private GameOverLeftPanel mLeftBranch;

    [SerializeField]
    private GameOverRightPanel mRightBranch;

    [SerializeField]
	private tk2dUIItem mPlayButton;

    [SerializeField]
    private tk2dUIItem mBackToMainMenu;

    [SerializeField]
    private tk2dTextMesh mScore;

	void Start () 
    {
		mPlayButton.gameObject.SetActive(false);
        mBackToMainMenu.gameObject.SetActive(false);
        mScore.gameObject.SetActive(false);

        mPlayButton.OnClick += onPlayButtonClicked;
        mBackToMainMenu.OnClick += onBackToMainMenuClicked;

        mLeftBranch.onTranslationONFinished += onTranstionOnScreen;
        mLeftBranch.onTranslationOFFFinished += onTranstionOffScreen;

	}


    public void Transition(bool __onToScreen)
    {
		// Checked on every call, but it only diverts the show path. Hiding goes ahead whatever it
		// returns.
		Stage lUnlockedStage = ShirtAndStageManager.instance.hasStageJustUnlocked();

        if (__onToScreen && lUnlockedStage != null)
        {
            onStageUnlocked(lUnlockedStage);
            return;
        }

        if (!__onToScreen)
        {
            mPlayButton.gameObject.SetActive(false);
            mBackToMainMenu.gameObject.SetActive(false);
            mScore.gameObject.SetActive(false);

            // Going to the main menu starts as soon as the slide-off begins. A restart is deferred
            // to onTranstionOffScreen.
            if (!mRestartGame)
			    GameManager.instance.GotoMainMenu();
        }
        else
        {
            // The score text is set before the slide-in but only made visible in
            // onTranstionOnScreen.
            mScore.text = GameManager.instance.mScore.ToString();
        }

		mLeftBranch.Move(__onToScreen);
		mRightBranch.Move(__onToScreen);
    }

    private void onTranstionOnScreen()
    {
        mPlayButton.gameObject.SetActive(true);
        mBackToMainMenu.gameObject.SetActive(true);
        mScore.gameObject.SetActive(true);
    }

    public void onStageUnlocked(Stage __stageJustUnlocked)
	{
		GameObject newUnlock = Instantiate(Resources.Load("Prefabs/NextStage", typeof(GameObject))) as GameObject;

        NextStageUnlockedUI ui = newUnlock.transform.FindChild("Menu").GetComponent<NextStageUnlockedUI>();

        ui.Setup(__stageJustUnlocked);

        Vector3 lOldPosition = newUnlock.transform.localPosition;

        // Reparenting keeps the world position, so the old local position is assigned again to
        // keep the prefab's own layout.
        newUnlock.transform.parent = transform.parent;
        newUnlock.transform.localPosition = lOldPosition;

        ui.onTranslationOFFFinished += onStageUnlockedFinished;
	}

    private void onStageUnlockedFinished()
    {
        // Shows the game-over screen again, which checks for an unlocked stage a second time.
        Transition(true);
    }

    private void onTranstionOffScreen()
    {
        // Only acts on the play path. The main-menu path already ran in Transition.
        if(mRestartGame)
        GameManager.instance.ResetButtonPressed();
    }

    private bool mRestartGame;

    private void onPlayButtonClicked()
    {
        SoundManager.instance.PlayMenuSound(MENU_SOUNDS.MENU_FORWARD);

        mRestartGame = true;
        Transition(false);
    }

    private void onBackToMainMenuClicked()
    {
        SoundManager.instance.PlayMenuSound(MENU_SOUNDS.MENU_BACK);

        mRestartGame = false;
        Transition(false);
    }
}
