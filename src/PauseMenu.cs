/*
 * Pause panel with sound and music toggles, resume and exit. Both exits slide it off, and only
 * when the slide ends is it destroyed, the game unpaused and, for exit, the main menu opened.
 */
using UnityEngine;

public class PauseMenu : MenuTranslationToScreen
{
	[SerializeField]
	private tk2dUIItem	mSoundButton;

	[SerializeField]
	private tk2dUIItem	mMusicButton;
	
	[SerializeField]
	private tk2dUIItem	mExitButton;

	[SerializeField]
	private tk2dUIItem	mPlayButton;
	
	private bool		mExitAfterTranslation;
	
	// Use this for initialization
	void Start () 
	{
		InitTransation();
		
		mSoundButton.OnClick += onSoundButtonClick;
		
		mMusicButton.OnClick += onMusicButtonClick;
		
		mExitButton.OnClick += onExitButtonClick;
		
		mPlayButton.OnClick += onPlayButtonClick;	
	
		// A visible cross means the setting is off.
		EnableCrossButton(mMusicButton, !SaveManager.instance.mMusicSetting);

		EnableCrossButton(mSoundButton, !SaveManager.instance.mSoundSetting);
		
		Move(true);
	}
	
	private void onExitButtonClick()
	{
		mExitAfterTranslation = true;

		Move(false);
	}
	
	/// <summary>
	/// No call to base, so onTranslationOFFFinished is not raised here.
	/// </summary>
	protected override void TranslationOFFFinished ()
	{
		Destroy(transform.parent.gameObject);

		GameManager.instance.SetPaused(false);
		
		if (mExitAfterTranslation)
		{
			GameManager.instance.GotoMainMenu();
		}
		else
		{
			
		}
	}
	
	private void onPlayButtonClick()
	{
		mExitAfterTranslation = false;
		
		Move(false);
	}
	
	private void onMusicButtonClick()
	{
		// Stores the inverse of the current setting, then redraws the cross from the stored value.
		SaveManager.instance.ToggleMusicSetting(!SaveManager.instance.mMusicSetting);
		
		EnableCrossButton(mMusicButton, !SaveManager.instance.mMusicSetting);
	}
	
	private void onSoundButtonClick()
	{
		SaveManager.instance.ToggleSoundSetting(!SaveManager.instance.mSoundSetting);
		
		EnableCrossButton(mSoundButton, !SaveManager.instance.mSoundSetting);
	}
	
	private void EnableCrossButton(tk2dUIItem __item, bool __enabled)
	{
		tk2dSprite cross = __item.transform.FindChild("cross").GetComponent<tk2dSprite>();
		
		cross.gameObject.SetActive(__enabled);
	}
	
	public override bool EscapeButtonDown()
	{
		// Back resumes the game the same way the play button does.
		onPlayButtonClick();
		
		return true;
	}
}
