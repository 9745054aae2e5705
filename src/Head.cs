/*
 * Bounces a ball off the top of the player's head. In the main menu this is a fixed upward push.
 * Otherwise the direction is up, tilted randomly within the rotation range, and the force is
 * clamped from the ball's speed.
 */
using UnityEngine;

public class Head : MonoBehaviour 
{
	[SerializeField]
	private Player			mPlayer;
	
	[SerializeField]
	private float			mMaxPowerNormal = 176f;
	
	[SerializeField]
	private float			mMaxPowerFirstBounce = 220f;
	
	[SerializeField]
	private float			mMinPower = 160f;
	
	[SerializeField]
	private float			mRandomRotationRange = 8f;
	
	void OnTriggerEnter2D (Collider2D __collision) 
	{
		GameObject ballGO = __collision.gameObject;
		
		Ball ball = ballGO.GetComponent<Ball>();
		
		// This check comes before the ignore and overhead-kick checks, so menu headers happen
		// regardless of them.
		if (GameManager.instance.mGameState == GAME_STATE.MAIN_MENU)
		{
			ballGO.rigidbody2D.velocity = Vector2.zero;
			ballGO.rigidbody2D.AddForce(Vector2.up * 150f);
			mPlayer.onHeadedBall();
			return;
		}
		
		if (ball.ignoreCollisions)
		{
			return;
		}
		
		if (mPlayer.mCurrentlyOverheadKicking)
		{
			return;
		}

		Quaternion quaternion = Quaternion.Euler(0, 0, Random.Range(-mRandomRotationRange, mRandomRotationRange));

		Vector2 dir = quaternion * Vector2.up;
		
		float powerTarget = 0;

		if (ball.hasBounced)
		{
			powerTarget = mMaxPowerNormal;
		}
		else
		{
			powerTarget = mMaxPowerFirstBounce;
		}
		
		// Speed times 60, at least mMinPower and at most the target: at speed 3.5 that is 210, cut
		// to 176 once the ball has bounced.
		float power = Mathf.Min(Mathf.Max(ballGO.rigidbody2D.velocity.magnitude * 60f, mMinPower), powerTarget);
		
		Debug.Log("power = " + power);
		
		dir.Normalize();

		Debug.DrawLine(transform.position, (Vector2)transform.position + dir, Color.grey, 5f);
	
		ballGO.rigidbody2D.velocity = Vector2.zero;
		
		ballGO.rigidbody2D.AddForce(dir * power);
		
		ball.ResetCollisionTimer(LAST_TOUCH.HEADER_UP);
		
		mPlayer.onHeadedBall();
	}
}
