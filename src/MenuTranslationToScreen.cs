/*
 * Base for panels that slide between two marker positions with HOTween. Move tweens the local
 * position, calls a start hook at once and a finished hook when the tween completes, and adds or
 * removes the panel from UI's menu list. Each hook raises a matching event unless a subclass
 * overrides it. Destruction clears the events and takes the panel off the list.
 */
using UnityEngine;
using Holoville.HOTween;

public class MenuTranslationToScreen : MonoBehaviour
{
	[SerializeField]
	private Transform			mPositionON;
	
	[SerializeField]
	private Transform			mPositionOFF;
	
	private Vector3	mPositionOnVector;
	private Vector3	mPositionOffVector;
	
	[SerializeField]
	private EaseType 			mEaseTypeON;
	
	[SerializeField]
	private EaseType 			mEaseTypeOFF;
	
	[SerializeField]
	private float					mTranslationTime;
	
	[SerializeField]
	private bool				mStartAtOFFPosition;
	
	public event System.Action onTranslationONStart;
	
	public event System.Action onTranslationOFFStart;
	
	public event System.Action onTranslationONFinished;
	
	public event System.Action onTranslationOFFFinished;
	
	// Use this for initialization
	void Start () 
	{
		InitTransation();
	}
	
	/// <summary>
	/// Marker local positions are copied once, and the panel snaps to the start one without
	/// animating.
	/// </summary>
	protected void InitTransation()
	{
		mPositionOnVector = mPositionON.localPosition;
		mPositionOffVector = mPositionOFF.localPosition;
		
		transform.localPosition = mStartAtOFFPosition ? mPositionOffVector : mPositionOnVector; 
	}
	
	private void OnDestroy()
	{
		// Subclass cleanup runs before the events are cleared.
		onDeath();
		
		onTranslationONStart = null;
		
		onTranslationOFFStart = null;
		
		onTranslationONFinished = null;
		
		onTranslationOFFFinished = null;
		
		// UI may already be destroyed during teardown, hence the check.
		if (UI.instance != null)
		{
			UI.instance.RemoveMenuFromList(this);
		}
	}
	
	protected virtual void onDeath()
	{
		
	}
	
	public virtual void Move(bool __moveOntoScreen)
	{
		if (__moveOntoScreen)
		{
			// false makes the target an absolute position, not an offset.
			HOTween.To(transform, mTranslationTime, new TweenParms().NewProp("localPosition", mPositionOnVector, false).OnComplete(TranslationONFinished).Ease(mEaseTypeON));
			
			TranslationONStart();
			
			UI.instance.AddMenuToList(this);
		}
		else
		{
			HOTween.To(transform, mTranslationTime, new TweenParms().NewProp("localPosition", mPositionOffVector, false).OnComplete(TranslationOFFFinished).Ease(mEaseTypeOFF));
			
			TranslationOFFStart();
			
			UI.instance.RemoveMenuFromList(this);
		}
	}

	protected virtual void TranslationONStart()
	{
		if (onTranslationONStart != null)
		{
			onTranslationONStart();
		}
	}
	
	protected virtual void TranslationONFinished()
	{
		if (onTranslationONFinished != null)
		{
			onTranslationONFinished();
		}
	}
	
	protected virtual void TranslationOFFStart()
	{
		if (onTranslationOFFStart != null)
		{
			onTranslationOFFStart();
		}
	}
	
	protected virtual void TranslationOFFFinished()
	{
		if (onTranslationOFFFinished != null)
		{
			onTranslationOFFFinished();
		}
	}
	
	public virtual bool EscapeButtonDown()
	{
		return false;
	}
}
