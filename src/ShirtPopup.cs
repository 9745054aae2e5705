/*
 * Shows a timed popup for a newly unlocked shirt. Setup stores the display time, the owning
 * manager and the shirt sprite, and starts an endless pulse on the ray sprite. Update counts the
 * time down and then asks the manager to close the popup. Once the popup has moved off, further
 * Move calls are ignored, and when the slide-off ends the pulse is killed and the parent object
 * destroyed.
 */
using UnityEngine;
using Holoville.HOTween;

public class ShirtPopup : MenuTranslationToScreen 
{
	[SerializeField]
	private tk2dSprite mNewShirtRay;

	[SerializeField]
	private tk2dSprite mShirtSprite;

	private float mTimeLeft;

	private bool mFinishedWithMenu;

	private ShirtPopupManager mManager;

	// Use this for initialization
	void Start () 
	{
		InitTransation();
	}

	private Tweener mNewShirtPusle;

	public void Setup(float __timeLeft, Shirt __shirt , ShirtPopupManager __shirtManager)
	{
		mTimeLeft = __timeLeft;
		mManager = __shirtManager;
		mShirtSprite.SetSprite(__shirt.shirtTexture + "01");

		// Scales the ray by (0.25, 0.25, 1) relative to its current scale over 0.5 s and loops
		// back and forth forever, so the pulse only stops when it is killed.
		mNewShirtPusle = HOTween.To(mNewShirtRay, 0.5f, new TweenParms().NewProp("scale" , new Vector3(0.25f,0.25f,1.0f) , true ).Loops(-1 , LoopType.YoyoInverse).Ease(EaseType.Linear));
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (mFinishedWithMenu)
		{
			return;
		}

		mTimeLeft-=Time.deltaTime;
		if (mTimeLeft <= 0.0f)
		{
			Debug.Log("TIME FINSIHED");
			mManager.MenuTimeFinished();
		}
	}

	public override void Move(bool __moveOntoScreen)
	{
		// Once the popup is closing it stays closed, so repeated close calls and any later open
		// call do nothing.
		if (mFinishedWithMenu)
		{
			return;
		}
		
		if (__moveOntoScreen == false)
		{
			mFinishedWithMenu = true;
		}
		base.Move(__moveOntoScreen);
	}

	protected override void TranslationOFFFinished()
	{
		mNewShirtPusle.Kill();
		Destroy(transform.parent.gameObject);
	}
}
