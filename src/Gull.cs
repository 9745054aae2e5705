/*
 * Runs a pelican that blinks at random intervals and hops when the ball passes through it. When
 * struck by an overhead kick, it plays a hit animation, tells GameManager once, and hides itself
 * when that animation completes. Reset brings it back.
 */
using UnityEngine;
using System.Collections;

public class Gull : MonoBehaviour
{
	private bool			mHasBeenHit;

	private SkeletonAnimation mAnimation;

	// Use this for initialization
	void Start () 
	{
		mAnimation = GetComponent<SkeletonAnimation>();
	}

	public void Reset()
	{
		mHasBeenHit = false;
		
		gameObject.SetActive(true);
		
		mAnimation.state.ClearTracks();
		mAnimation.skeleton.SetToSetupPose();
		mAnimation.state.SetAnimation(0, "pelican_idle", false);
		
		mAnimation.state.Complete -= onEndAnimation;
		
		// Stopping first keeps a single blink loop; deactivating the object ends its coroutines,
		// so this also restarts blinking after a hit.
		StopCoroutine("CR_PelicanBlink");
		StartCoroutine("CR_PelicanBlink");
	}

	private IEnumerator CR_PelicanBlink()
	{
		float blinkTime = Random.Range(2f, 3.5f);
		
		while (true)
		{
			blinkTime -= Time.deltaTime;
			
			// Blinks only once the timer has run out and track 0 has no current entry, so a hop or
			// hit is not replaced.
			if (this.mAnimation.state.GetCurrent(0) == null &&
				blinkTime <= 0f)
			{
				this.mAnimation.state.SetAnimation(0, "pelican_blink", false);
				
				blinkTime = Random.Range(2f, 3.5f);
			}
			
			yield return null;
		}
	}

	void OnTriggerEnter2D(Collider2D __collision) 
	{ 
		if (this.mHasBeenHit)
		{
			return;
		}
		
		Ball ball = __collision.gameObject.GetComponent<Ball>();
		
		if (ball.lastTouch == LAST_TOUCH.OVERHEADKICK || ball.lastTouch == LAST_TOUCH.OVERHEADKICK_FIRST_TIME)
		{
			SoundManager.instance.PlayPelicanSound();
			
			mAnimation.state.SetAnimation(0, "pelican_hit", false);
			mAnimation.state.Complete += onEndAnimation;
			
			StopCoroutine("CR_PelicanBlink");
			
			GameManager.instance.GullHasBeenHit();
			
			// Later triggers return early until Reset clears this.
			mHasBeenHit = true;
		}
		else if (this.mAnimation.state.GetCurrent(0) == null ||
				this.mAnimation.state.GetCurrent(0).Animation.Name != "pelican_jump")
		{
			this.mAnimation.state.SetAnimation(0, "pelican_jump", false);
		}
	}

	private void onEndAnimation(Spine.AnimationState state, int trackIndex, int loopCount)
	{
		// Unsubscribed first so the handler runs once per hit.
		this.mAnimation.state.Complete -= onEndAnimation;
		
		if (state.GetCurrent(trackIndex).Animation.Name == "pelican_hit")
		{
			gameObject.SetActive(false);
		}
	}
}
