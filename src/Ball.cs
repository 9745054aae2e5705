/*
 * Tracks one ball's short collision-ignore window, its trail effect, its golden sprite and the
 * touch data used for scoring. A touch goes through ResetCollisionTimer, which opens the ignore
 * window, records the touch kind and tells the game manager the ball is in play. Update counts the
 * window down. FixedUpdate hides the trails once the window has closed and the ball has slowed
 * below 1 unit per second. ignoreCollisions also reports true whenever the game is not in the
 * PLAYING state.
 */
using UnityEngine;

public class Ball : MonoBehaviour
{
	[HideInInspector]
	public bool mWentInGoal;

	/// <summary>
	/// Seconds left in the ignore window. Update clamps it to exactly 0, so the equality test in
	/// FixedUpdate can pass.
	/// </summary>
	private float mIgnoreCollisions;

	private GameObject mTrailGameObject;

	private GameObject mGoldenTrailGameObject;

    public bool mGoldenBall { get; private set; }

    /// <summary>
    /// Ground hits this ball may take. Only GameManager.BallHitGround reads it, and only on its
    /// bounce-allowed path.
    /// </summary>
    public int mBouncesLeft = 1;

	/// <summary>
	/// Touches so far. It only grows, so only the very first touch can have its recorded kind
	/// shifted.
	/// </summary>
	private int mTouchCount;

	public float mCollisionIgnoreTime = 0.3f;



	private LAST_TOUCH mLastTouch;

	// Use this for initialization
	void Awake () 
	{
		mTrailGameObject = transform.FindChild("Trail").gameObject;

        mGoldenTrailGameObject = transform.FindChild("GoldenTrail").gameObject;

        hasBounced = false;
	}
	
	void Update () 
	{
		if(mIgnoreCollisions > 0)
		{
			mIgnoreCollisions -= Time.deltaTime;

			if(mIgnoreCollisions <= 0)
			{
				mIgnoreCollisions = 0;
			}
		}
	}

	public void StartTrail()
	{
        if (!mGoldenBall)
        {
            mTrailGameObject.SetActive(true);
        }
        else
        {
            mGoldenTrailGameObject.SetActive(true);
        }
	}

	void FixedUpdate()
	{
		if(mTrailGameObject.activeSelf || mGoldenTrailGameObject.activeSelf)
		{
			// Waiting for the ignore window to close keeps the trail on in the physics steps just
			// after a touch, before the applied force has raised the speed above 1.
			if (rigidbody2D.velocity.magnitude < 1f && mIgnoreCollisions == 0)
			{
					mTrailGameObject.SetActive(false);
                    mGoldenTrailGameObject.SetActive(false);
					Debug.Log("Stopped Trail");
			}
		}
	}

    public void SetGoldenMode(bool __enabled)
    {
        if (__enabled)
        {
            gameObject.GetComponent<tk2dSprite>().SetSprite("SM_Goldenball");
            mGoldenBall = true;
        }
        else
        {
            gameObject.GetComponent<tk2dSprite>().SetSprite("Football");
            mGoldenBall = false;
        }
    }

	public void ResetCollisionTimer(LAST_TOUCH __touch)
	{
		mIgnoreCollisions = mCollisionIgnoreTime;

        // On the first touch of any kind except HEADER_UP, the next enum value is recorded. For
        // example, a first touch of value 2 records 3, while a later touch of value 2 records 2.
        // GameManager uses the result to index its score matrix.
        int touch = (int)__touch;
        if(__touch != LAST_TOUCH.HEADER_UP && mTouchCount == 0)
            touch++;

        lastTouch = (LAST_TOUCH)touch;

        // Every touch after the first, and every HEADER_UP touch, is reported as a multiple touch.
        if (mTouchCount > 0 || __touch == LAST_TOUCH.HEADER_UP)
        {
            GameManager.instance.BallTouchedMultipleTimes();
        }

        mTouchCount++;

        hasBounced = true;

        // A touched ball is in play, which runs the countdown to the next ball.
        GameManager.instance.SetBallInPlay();
	}

	public bool ignoreCollisions
	{
		get
		{
			// Outside PLAYING, collisions are ignored whatever the timer says.
			return mIgnoreCollisions > 0 || !(GameManager.instance.mGameState == GAME_STATE.PLAYING);
		}
		private set{}
	}

    public bool hasBounced { get; set;}

	public LAST_TOUCH lastTouch
	{
		get
		{
			return mLastTouch;
		}
		set
		{
			mLastTouch = value;
		}
	}
}
