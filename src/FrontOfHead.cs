/*
 * Redirects a ball touching the front of the player's head. With a double-tap hold while running
 * right, it is sent forward with a fixed force and a trail; otherwise it is knocked up and
 * rightward with a clamped force. In both cases the ball then records a header and Player is told
 * which path was taken.
 */
using UnityEngine;

public class FrontOfHead : MonoBehaviour 
{
	[SerializeField]
	private Player			mPlayer;
	
	void OnTriggerEnter2D (Collider2D __collision) 
	{
		GameObject ballGO = __collision.gameObject;
		
		Ball ball = ballGO.GetComponent<Ball>();
		
		if (ball.ignoreCollisions)
		{
			return;
		}
		
		if (mPlayer.mCurrentlyOverheadKicking)
		{
			return;
		}		
		
		bool thunderbastard = false;
		
		// Fixed force 300 along the right vector turned 11 degrees upward; the earlier velocity is
		// dropped first so only this force moves the ball.
		if (UI.instance.mDoubleTapHold && !mPlayer.mMovingLeft && mPlayer.mCurrentAnimation == PLAYER_ANIMATION.RUNNING)
		{
			ballGO.rigidbody2D.velocity = Vector2.zero;
			
			Quaternion quaternion = Quaternion.Euler(0, 0, 11);
			
			Vector2 dir = quaternion * Vector2.right;
			
			Debug.DrawLine(transform.position, (Vector2)transform.position + dir, Color.cyan, 5f);
			
			ballGO.rigidbody2D.AddForce(dir * 300f);
			
			ball.StartTrail();
			
			thunderbastard = true;
		}
		else
		{
			// Incoming speed times 60, held between 150 and 240: speed 2 gives 150, 3 gives 180, 5
			// gives 240.
			float power = Mathf.Min(Mathf.Max(ballGO.rigidbody2D.velocity.magnitude * 60f, 150), 240);
	
			ballGO.rigidbody2D.velocity = Vector2.zero;

			// Negative z angles of 10 to 35 degrees tilt Vector2.up toward the right.
			Quaternion quaternion = Quaternion.Euler(0, 0, Random.Range(-35f, -10f));
			
			Vector2 dir = quaternion * Vector2.up;
			
			ballGO.rigidbody2D.AddForce(dir * power);
			
			thunderbastard = false;
			
			Debug.DrawLine(transform.position, (Vector2)transform.position + dir, Color.black, 5f);
		}
		
		ball.ResetCollisionTimer(LAST_TOUCH.HEADER);
		
		mPlayer.onFrontHeadedBall(thunderbastard);
		

	}
}
