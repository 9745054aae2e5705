/*
 * Popup for a newly unlocked stage: Setup fills its picture and name, and the change button
 * switches to that stage. Either button slides it off, after which its parent object is destroyed.
 */
using UnityEngine;

public class NextStageUnlockedUI : MenuTranslationToScreen
{
	[SerializeField]
	private tk2dUIItem	mButtonChange;

	[SerializeField]
	private tk2dUIItem	mButtonExit;

	[SerializeField]
	private tk2dSprite	mImage;
	
	[SerializeField]
	private	tk2dTextMesh	mStageName;
	
	private Stage		mStage;
	
	// Use this for initialization
	void Start () 
	{
		InitTransation();

		mButtonChange.OnClick += onButtonChange;	
		
		mButtonExit.OnClick += onExitButton;
		
		Move(true);
	}
	
	/// <summary>
	/// Must run before the change button is used, since that reads mStage.
	/// </summary>
	public void Setup(Stage __stage)
	{
		mImage.SetSprite(__stage.thumbnailName);
		
		mStageName.text = __stage.screenText;
		
		mStage = __stage;
	}
	
	private void onButtonChange()
	{
		ShirtAndStageManager.instance.ChangeStage(mStage);
		
		Anal.instance.ReportChangeStage(mStage, "NewStagePopup");
		
		Move(false);
	}
	
	private void onExitButton()
	{
		Move(false);
	}
	
	protected override void TranslationOFFFinished ()
	{
		base.TranslationOFFFinished ();
		
		Destroy(transform.parent.gameObject);
	}	
}
