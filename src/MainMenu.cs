/*
 * Main menu panel that slides on and off through the base translation. Its buttons start play or
 * the tutorial, open the stage, shirt and settings panels, and show leaderboards. Once on screen
 * it pulses the play icon, plus the shirt icon while unseen shirts exist.
 */
using UnityEngine;
using Holoville.HOTween;

public class MainMenu : MenuTranslationToScreen
{
	public tk2dUIItem	mPlayButton;
	
	public tk2dUIItem	mChangeBackgroundButton;
	
	public tk2dUIItem	mChangeShirtButton;
	
	public tk2dUIItem	mOptionsButton;
	
	public tk2dUIItem	mTutorialButton;

	public tk2dUIItem	mShowLeaderBoards;
	
	
	public bool			mCurrentlyOnScreen;
	
	private bool		mGoingToGame;
	
	[SerializeField]
	private ScoreBranch	mScoreBranch;
	
	// Use this for initialization
	void Start () 
	{
		// This type's own Start runs instead of the base one, so the positions are set up here.
		InitTransation();
		
		mPlayButton.OnClick += onPlayButtonDown;
	
		mChangeBackgroundButton.OnClick += onChangeBackgroundButtonDown;	
	
		mChangeShirtButton.OnClick += onChangeShirtButtonDown;
	
		mOptionsButton.OnClick += onClickOptionsButtonDown;
		
		mTutorialButton.OnClick += onTutorialClickButtonDown;
		
		mShowLeaderBoards.OnClick += onShowLeaderBoardsDown;
	
		ShirtAndStageManager.instance.onShirtSeenFlag += onShirtSeenFlagReset;
		
	
		tk2dUIManager.Instance.UseMultiTouch = false;
	
		Move(true);
	}
	
	protected override void onDeath()
	{
		// Guarded because the manager may already be gone when the menu is destroyed.
		if (ShirtAndStageManager.instance != null)
		{			
			ShirtAndStageManager.instance.onShirtSeenFlag -= onShirtSeenFlagReset;
		}
	}
	
	private void onPlayButtonDown()
	{
		// Stops repeated taps from triggering the game start more than once.
		if (mGoingToGame)
		{
			return;
		}
		
		GameManager.instance.MainMenuToGameTrigger();
		
		mGoingToGame = true;
		
		SoundManager.instance.PlayMenuSound(MENU_SOUNDS.MENU_PLAY);
	}
	
	private void StopPulseIcon(tk2dUIItem __button)
	{
		tk2dSprite iconSprite = __button.transform.FindChild("icon").GetComponent<tk2dSprite>();
		
		System.Collections.Generic.List<Tweener> tweens = HOTween.GetTweenersByTarget(iconSprite, false);
		
		// Only a single tween is stopped; Restart puts the scale back before Kill removes it.
		if (tweens != null && tweens.Count == 1)
		{
			Tweener tween = tweens[0];
			tween.Restart();
			tween.Kill();
		}
	}
	
	private void PulseIcon(tk2dUIItem __button)
	{
		// Clearing any old pulse first keeps one tween per icon, which StopPulseIcon relies on.
		StopPulseIcon(__button);
		
		tk2dSprite iconSprite = __button.transform.FindChild("icon").GetComponent<tk2dSprite>();
		
		// Relative scale change of -0.03, yoyoing forever.
		HOTween.To(iconSprite, 0.5f, new TweenParms().NewProp("scale", new Vector3(-0.03f, -0.03f, 1), true).Loops(-1, LoopType.YoyoInverse).Ease(EaseType.Linear));
	}
	
	private void StopAllPulsingIcons()
	{
		StopPulseIcon(mPlayButton);
		StopPulseIcon(mChangeShirtButton);
		StopPulseIcon(mChangeBackgroundButton);
	}
	
	private void onChangeBackgroundButtonDown() 
	{
		Instantiate(Resources.Load("Prefabs/StagePanel", typeof(GameObject)));
		
		Anal.instance.ReportMenuEnter("StageSelectUI");
		

		SoundManager.instance.PlayMenuSound(MENU_SOUNDS.MENU_BACK);
	}
	
	private void onChangeShirtButtonDown()
	{
		Instantiate(Resources.Load("Prefabs/ShirtPanel", typeof(GameObject)));
		
		Anal.instance.ReportMenuEnter("ShirtSelectUI");
		
		
		SoundManager.instance.PlayMenuSound(MENU_SOUNDS.MENU_BACK);		
	}
	
	private void onClickOptionsButtonDown()
	{
		Instantiate(Resources.Load("Prefabs/SettingsPanel", typeof(GameObject)));
		
		Anal.instance.ReportMenuEnter("Settings");
		
		SoundManager.instance.PlayMenuSound(MENU_SOUNDS.MENU_BACK);
	}
	
	private void onTutorialClickButtonDown()
	{
		if (mGoingToGame)
		{
			return;
		}
		
		Anal.instance.ReportTutorialStartMainMenu();
		
		// Sets the tutorial flag, then goes through the normal play path and its guard.
		SaveManager.instance.SetTutorialFlag(true);
		
		onPlayButtonDown();
	}	
	
	/// <summary>
	/// These overrides do not call the base, so the menu's own translation events are not raised.
	/// </summary>
	protected override void TranslationONStart()
	{
		// The score branch follows 0.35 s after the menu starts moving on.
		Invoke("MoveBranch", 0.35f);
		
		SoundManager.instance.FadeMusicToMenu();
	}
	
	protected override void TranslationOFFStart()
	{
		mScoreBranch.Move(false);
		
		StopAllPulsingIcons();
	}
	
	protected override void TranslationONFinished()
	{
		PulseIcon(mPlayButton);
		
		if (ShirtAndStageManager.instance.isUnseenShirts())
		{
			PulseIcon(mChangeShirtButton);
		}
	}
	
	private void onShirtSeenFlagReset()
	{
		if (!ShirtAndStageManager.instance.isUnseenShirts())
		{
			StopPulseIcon(mChangeShirtButton);
		}
	}
	
	private void MoveBranch()
	{
		mScoreBranch.Move(true);			
	}
	
	/// <summary>
	/// Back on the main menu quits instead of closing a panel, returning true where the base
	/// returns false.
	/// </summary>
	public override bool EscapeButtonDown()
	{
		CBWrapper.instance.Quit();
		
		Debug.Log("QUIT");
		
		return true;
	}

	public void onShowLeaderBoardsDown()
	{
		Anal.instance.ReportMenuEnter("Leaderboards");
		
		Leaderboards.instance.ShowLeaderBoards();
		

	}
		
}
