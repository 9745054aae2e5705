/*
 * Keeps a golden-ball meter. Each score change with a positive score adds time, and reaching the
 * fill time turns golden mode on. A coroutine drains the time every frame, faster while golden,
 * and switches the mode off at zero. Sprites, a looping scale tween and GameManager are updated
 * together on each mode change, and the shader fill value is refreshed every frame.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class GoldenBallsBar : MonoBehaviour
{
	[SerializeField]
	private tk2dSprite			mBallsFrameEnd;
	
	[SerializeField]
	private tk2dSprite			mBallsGrad;
	
	[SerializeField]
	private tk2dSprite			mBallSprite;

	[SerializeField]
	private float					mTimePerScore = 5f;
	
	[SerializeField]
	private float					mTimeToFill = 30f;
	
	[SerializeField]
	private float					mDrainSpeed = 2f;
	
	private Material			mGradMaterial;
	
	private float				mCurrentTime;
	
	private Tweener				mGrowTween;	
	
	private bool					mGoldenModeOn;
	
	// Use this for initialization
	void Start ()
	{
		mGradMaterial = mBallsGrad.renderer.material;
		
		GameManager.instance.onScoreChanged += onScoreChanged;
		GameManager.instance.onGameRestart += onGameRestart;
		
		// Started by name; it loops for the life of the object and is the only place the time
		// drains.
		StartCoroutine("CR_ManagerFillRate");		
	}

	public void SetVisible(bool __visable)
	{
		foreach (Transform child in transform)
		{
			if (child.renderer != null)
			{
				child.renderer.enabled = __visable;
			}
		}
	}
	
	private void onScoreChanged(int __score, int __totalScore)
	{
		if (__score > 0)
		{
			AddTime(mTimePerScore);
		}
	}	
	
	private void onGameRestart()
	{
		EnableGoldenMode(false);
		mCurrentTime = 0;
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	private void AddTime(float __timeToAdd)
	{
		// Scores during golden mode add nothing, so the meter can only drain until it empties.
		if (mGoldenModeOn)
		{
			return;
		}
		
		mCurrentTime += __timeToAdd;
		
		if (mCurrentTime >= mTimeToFill)
		{
			EnableGoldenMode(true);

			// Capped at the fill time: with 5 per score and 30 to fill, the sixth scoring change
			// turns golden mode on if nothing has drained.
			mCurrentTime = mTimeToFill;
		}
	}
	
	public void StopGoldrenMode()
	{
		mCurrentTime = 0f;
		
		EnableGoldenMode(false);
	}
	
	private void EnableGoldenMode(bool __enable)
	{
		if (__enable)
		{
			mBallSprite.SetSprite("SM_Goldenball");
			mBallsFrameEnd.SetSprite("GB_SwitchLit");
			
			if (mGrowTween == null)
			{
				mGrowTween = HOTween.To(mBallSprite, 0.7f, new TweenParms().Prop("scale", new Vector3(0.9f, 0.9f, 1f)).Loops(-1, LoopType.YoyoInverse));
			}
			else
			{
				mGrowTween.Play();
			}
		}
		else
		{
			if (mGrowTween != null)
			{
				// Restarting before pausing puts the ball sprite back to its starting scale.
				mGrowTween.Restart();
				mGrowTween.Pause();
			}
			
			mBallSprite.SetSprite("Football");	
			mBallsFrameEnd.SetSprite("GB_SwitchUnlit");
		}
		

		
		mGoldenModeOn = __enable;
		
		GameManager.instance.SetGoldenBallMode(__enable);
	}
	
	private IEnumerator CR_ManagerFillRate()
	{
		while (true)
		{
			float drainSpeed = 1f;
			
			// With a drain speed of 2, a full 30 empties in 15 seconds instead of 30.
			if (mGoldenModeOn)
			{
				drainSpeed = mDrainSpeed;
			}
			
			mCurrentTime -= Time.deltaTime * drainSpeed;
			mCurrentTime = Mathf.Max(mCurrentTime, 0);
			
			if (mGoldenModeOn && mCurrentTime == 0)
			{
				EnableGoldenMode(false);
			}
			
			UpdateFillRate();
			
			yield return null;
		}
	}
	
	private void UpdateFillRate()
	{
		float inValue = (mCurrentTime / mTimeToFill);
		
		float inRangeMax = 1;
		float outRange = 0.6f;
		
		// Maps the 0..1 fraction onto 0.2..0.8: half full gives 0.5.
		float outValue = (inValue * outRange) / inRangeMax + 0.2f;
		
		mGradMaterial.SetFloat("_fillRate", outValue);
	}
	
}
