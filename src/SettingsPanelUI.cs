/*
 * Drives the settings menu. On Start it wires each button to a handler, shows a cross over the
 * music and sound buttons when that setting is off, and slides the panel on screen. The toggles
 * change the value through SaveManager and then redraw the cross from the value SaveManager now
 * holds, so the icon follows the stored state rather than the click. Closing slides the panel off,
 * and when that slide ends the whole parent object is destroyed.
 */
using UnityEngine;

public class SettingsPanelUI : MenuTranslationToScreen 
{
	[SerializeField]
	private tk2dUIItem mSoundButton;
	[SerializeField]
	private tk2dUIItem mMusicButton;
	[SerializeField]
	private tk2dUIItem mExitButton;
	[SerializeField]
	private tk2dUIItem mDeleteSave;
	[SerializeField]
	private tk2dUIItem mQuatarex;
	[SerializeField]
	private tk2dUIItem mMadeInUK;

	// Use this for initialization
	void Start () 
	{
		InitTransation();

		mSoundButton.OnClick += onSoundButtonClick;
		mMusicButton.OnClick += onMusicButtonClick;
		mExitButton.OnClick += onExitButtonClick;
		mDeleteSave.OnClick += onDeleteSaveClick;
		mQuatarex.OnClick += onDravomexClick;
		mMadeInUK.OnClick += onMadeInUKClick;

		// The cross is shown when the setting is false, so a visible cross means that audio
		// channel is off.
		EnableCrossButton(mMusicButton, !SaveManager.instance.mMusicSetting);
		EnableCrossButton(mSoundButton, !SaveManager.instance.mSoundSetting);
		Move(true);
	}

	private void onExitButtonClick()
	{
		Move(false);
	}

	private void onDravomexClick()
	{
		Application.OpenURL("fb://profile/000000000000001");
	}

	private void onMadeInUKClick()
	{
		Application.OpenURL("http://madeincreativeuk.com");
	}
	
	protected override void TranslationOFFFinished()
	{
		// Destroys the parent rather than this component's object, so the whole panel hierarchy
		// goes once the slide-off ends.
		Destroy(transform.parent.gameObject);
	}

	private void onDeleteSaveClick()
	{
		// Save data is reset and the application quits at once, with no slide-off.
		SaveManager.instance.ResetSaveData();
		Application.Quit();
	}

	private void onMusicButtonClick()
	{
		// The toggle is passed the inverse of the current value, and the cross is then redrawn
		// from whatever SaveManager stored.
		SaveManager.instance.ToggleMusicSetting(!SaveManager.instance.mMusicSetting);
		EnableCrossButton( mMusicButton, !SaveManager.instance.mMusicSetting);
	}

	private void onSoundButtonClick()
	{
		SaveManager.instance.ToggleSoundSetting(!SaveManager.instance.mSoundSetting);
		EnableCrossButton(mSoundButton, !SaveManager.instance.mSoundSetting);
	}

	private void EnableCrossButton(tk2dUIItem __item, bool __enabled)
	{
		// Each toggle button needs a child named "cross" that holds a tk2dSprite.
		tk2dSprite crossSprite = __item.transform.FindChild("cross").GetComponent<tk2dSprite>();
		crossSprite.gameObject.SetActive(__enabled);
	}
	
	public override bool EscapeButtonDown()
	{
		onExitButtonClick();
		// Returning true reports that the escape press was handled here.
		return true;
	}
	
}
