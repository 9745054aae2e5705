/*
 * Shows one stage's shirt slots at a time, lets the player page between stages, and lets them pick
 * a shirt that has been reached. Start hooks up the buttons and each icon's click, shows the first
 * stage, and slides the panel in. Each page redraw sets the icons from the unlock state and then
 * marks that stage's unlocked shirts as seen. When the slide-off finishes, the handlers are
 * unhooked and the parent object is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;

public class ShirtPanelUI : MenuTranslationToScreen
{
	[SerializeField]
	private tk2dUIItem mStageBackButton;
	[SerializeField]
	private tk2dUIItem mStageNextButton;
	[SerializeField]
	private tk2dTextMesh mCurrentStageText;
	[SerializeField]
	private tk2dUIItem mCloseButton;

	[SerializeField]
	private GameObject[] mShirtIcons;

	public int mTestScore;


	// Use this for initialization
	private int mCurrentStageIndex=0;
	private Stage mCurrentStage;

	void Start () 
	{
		InitTransation();
		mStageBackButton.OnClick += onStageBackButton;
		mStageNextButton.OnClick += onStageNextButton;
		mCloseButton.OnClick += onCloseButton;

		foreach (GameObject shirtIcon in mShirtIcons)
		{
			tk2dUIItem uiItem = shirtIcon.GetComponent<tk2dUIItem>();
			uiItem.OnClickUIItem += ShirtClicked;
		}
		
		Debug.Log(mCurrentStageIndex);
		List<Stage> stages = ShirtAndStageManager.instance.GetStageList();
		//go to first stage
		mCurrentStage = stages[mCurrentStageIndex];
		
		RefreshMenu(mCurrentStage);

		Move(true);
	}

	private void ShirtClicked(tk2dUIItem __itemClicked)
	{
		// The slot index comes from the last character of the icon's object name, so icon names
		// must end in a single digit. For example, "Shirt3" selects shirts[3].
		int icon = int.Parse( __itemClicked.name.Substring(__itemClicked.name.Length-1, 1));
		Shirt shirt = mCurrentStage.shirts[icon];
		//if unlocked can select the shirt
		if (mCurrentStage.highScore >= shirt.unlockedScore || shirt.unlocked)
		{
			ShirtAndStageManager.instance.ChangeShirt(shirt);
			Anal.instance.ReportChangeShirt(shirt , "ShirtSelectUI");
		}

	}

	private void onCloseButton()
	{
		Move(false);
	}

	private void onStageNextButton()
	{
		List<Stage> stages = ShirtAndStageManager.instance.GetStageList();
		// The index is clamped, so pressing Next on the last stage redraws the same stage.
		mCurrentStageIndex = Mathf.Min(mCurrentStageIndex+1, stages.Count-1);
		
		mCurrentStage = stages[mCurrentStageIndex];
		RefreshMenu(mCurrentStage);
		SoundManager.instance.PlayMenuSound(MENU_SOUNDS.MENU_BACK);
	}

	private void onStageBackButton()
	{
		// Pressing Back on the first stage closes the panel instead of paging.
		if (mCurrentStageIndex == 0)
		{
			Move(false);
			return;
		}
	
		List<Stage> stages = ShirtAndStageManager.instance.GetStageList();
		mCurrentStageIndex = Mathf.Max(mCurrentStageIndex-1, 0);
		mCurrentStage = stages[mCurrentStageIndex];

		RefreshMenu(mCurrentStage);
		SoundManager.instance.PlayMenuSound(MENU_SOUNDS.MENU_BACK);
	}
	
	protected override void TranslationOFFFinished()
	{
		mStageBackButton.OnClick -= onStageBackButton;
		mStageNextButton.OnClick -= onStageNextButton;
		mCloseButton.OnClick -= onCloseButton;
		

		foreach (GameObject shirtIcon in mShirtIcons)
		{
			tk2dUIItem uiItem = shirtIcon.GetComponent<tk2dUIItem>();
			uiItem.OnClickUIItem -= ShirtClicked;
		}

		Destroy(transform.parent.gameObject);
	}

	private void SetupShirtIcon(GameObject __shirtIcon, Shirt __shirt)
	{
		tk2dSprite shirtIcon = __shirtIcon.GetComponent<tk2dSprite>();
		// Each icon needs a child named goalsText that holds a tk2dTextMesh.
		tk2dTextMesh number = __shirtIcon.transform.FindChild("goalsText").GetComponent<tk2dTextMesh>();

		// An unlocked shirt shows its ISO text and the sprite named by its texture plus "01". A
		// locked shirt shows its threshold score over the lock sprite.
		if (__shirt.unlocked)
		{
			//show number and shirt and add to active icons
			number.text = __shirt.ISO;
			shirtIcon.SetSprite(__shirt.shirtTexture + "01");
		}
		else 
		{
			//show lock and score to unlock and remove from active icons
			number.gameObject.SetActive(true);
			number.text = __shirt.unlockedScore.ToString();
			shirtIcon.SetSprite("LockedShirt");
		}
	}

	private void RefreshMenu(Stage __stage)
	{
		if (__stage.unlocked)
		{
			mCurrentStageText.text = __stage.screenText;
		}
		else 
		{
			// Locked stages hide their name but still list their shirts.
			mCurrentStageText.text = "???";
		}

		int counter = 0;
		// Icons are filled by slot, so mShirtIcons needs at least as many entries as the stage's
		// eight-slot array.
		foreach (Shirt shirt in __stage.shirts)
		{
			SetupShirtIcon(mShirtIcons[counter] , shirt);
			counter++;
		}
		// Viewing a page marks its unlocked shirts as seen.
		ShirtAndStageManager.instance.ClearSeenShirts(__stage);
	}
	
	public override bool EscapeButtonDown()
	{
		Move(false);
		return true;
	}
}
