/*
 * Runs the game as a scene singleton: game state, score, ball spawn timing, the gull, the
 * overhead-kick hit test, and the camera zoom between menu and play. Init runs on first access to
 * instance and starts two endless coroutines that only act in the PLAYING state. A ball spawns,
 * waits untouched, then Ball.ResetCollisionTimer calls SetBallInPlay, which starts the countdown
 * to the next ball; goals and misses request an immediate spawn instead. mBallCount holds the
 * number of live game balls. UI and other listeners follow score, timer, game-over, golden-mode
 * and restart changes through the events.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class GameManager : MonoBehaviour 
{
    /// <summary>
    /// Cached by the instance getter on first access.
    /// </summary>
    private static GameManager __sGameManager;

    public GAME_STATE mGameState;

    public int mScore;


    public event System.Action<int, int> onScoreChanged;

    public event System.Action<string> onGameOver;

    public event System.Action<float, float> onBallTimerChanged;

    public event System.Action<bool> onGoldenBallsChange;

    public event System.Action onGameRestart;

    
    [SerializeField]
    private Player mPlayer;

	[SerializeField]
	public string IOS_APP_ID;


    [SerializeField]
    private GameObject mMenuBall;


    [SerializeField]
    private float mTimeBettwenBallsMax;

    [SerializeField]
    private float mTimeBetweenBallsMin;

    /// <summary>
    /// Interval between spawns. It starts at the max on restart and drops by the step after each
    /// goal, never below the min.
    /// </summary>
    [SerializeField]
    private float mCurrentTimeBetweenBalls;


    [SerializeField]
    private float mTimeBetweenBallsStepSize = 0.5f;


    /// <summary>
    /// Countdown to the next spawn. CR_SpawnBalls only lowers it while a ball is in play.
    /// </summary>
    private float mTimeTillNextBall;
    private float mTimeOfLastBall;

    /// <summary>
    /// Indexed by the LAST_TOUCH value a ball records, including the value shifted up by one on a
    /// first touch. It needs an entry for every value that can be recorded.
    /// </summary>
    [SerializeField]
    private int[] mScoreMatrix;

    [SerializeField]
    private int mGoldenBallsScore;

    [SerializeField]
    private BallSpawner[] mBallMakers;

	/// <summary>
	/// Set by a goal and used up by the next spawn, which shortens the interval once.
	/// </summary>
	private bool mDecreaseBallTime;
	/// <summary>
	/// Asks for a spawn right away, but it is honored only while mBallCount is 0.
	/// </summary>
	private bool mForceSpawnBall;

    private bool mBallInPlay;

    private int mBallCount;

    [SerializeField]
    private float mTimeScale = 1.15f;

    [SerializeField]
    private GoldenBallsBar mGoldrensBallsBar;

    public float mBallInertia = 1.0f;

    private bool mGoldenBallMode;


    [SerializeField]
    private Gull mGull;

    /// <summary>
    /// A negative value means no gull is pending. CR_GullSpawner only counts down while it is 0 or
    /// more.
    /// </summary>
    [SerializeField]
    private float mTimeTillNextGull;

    [SerializeField]
    private float mTimeBetweenGulls;
    

    private float mGameLength;

    public GameObject testShirt;


    /// <summary>
    /// Finds the scene object named GameManager on first access and runs Init once, even if another
    /// script's Awake gets here before this one's Awake does.
    /// </summary>
    public static GameManager instance
    {
        get
        {
            if (__sGameManager == null)
            {
                __sGameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
                __sGameManager.Init();
            }

            return __sGameManager;
        }
        private set
        {
        }
    }

	void Awake()
	{
        // These just need to kick in so they wired up - so not use of result
        GameManager lUnused = instance;
        UI lUIUnused = UI.instance;
	}

	void Init ()
    {
        Application.targetFrameRate = 60;

		// SetPaused restores this same scale on unpause.
		Time.timeScale = mTimeScale;

		mGameState = GAME_STATE.MAIN_MENU;

        // change background
		ShirtAndStageManager.instance.onStageChange += onBackgroundChanged;

        HOTween.Init(true, false, true);

        StartCoroutine(CR_SpawnBalls());
        StartCoroutine(CR_GullSpawner());

        mPlayer.onPlayerInMenuPosition += onPlayerInMenuPosition;

        // SpawnLayer objects pass through Default objects. onPlayerInMenuPosition moves the menu
        // ball to Default so that it does collide.
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("SpawnLayer"), LayerMask.NameToLayer("Default"), true);

        UI.instance.EnableControls(false, false);
        UI.instance.EnabledHud(false);

        // Delay this so we don't get fucked on the first shot
        Invoke("onPlayerInMenuPosition", 0.2f);
    }

    private void onBackgroundChanged(Stage __bgData)
    {
        tk2dTiledSprite pitch = transform.FindChild("../Background/Pitch").GetComponent<tk2dTiledSprite>();

        pitch.SetSprite(__bgData.pitchSpriteName);
    }

    public bool PositionWithinBox(Vector2 __position, float __threshold)
    {
        return true;
    }

	/// <summary>
	/// Example with max 3, min 1 and step 0.5: after RestartGame the countdown is 0, so a ball
	/// spawns on the first PLAYING frame. The countdown is then set to 3 but stays frozen until
	/// that ball is touched. After a goal, the next spawn lowers the interval to 2.5.
	/// Time.deltaTime includes mTimeScale, so the countdown runs in scaled time.
	/// </summary>
	IEnumerator CR_SpawnBalls()
	{

        while (true)
        {
	        if(mGameState == GAME_STATE.PLAYING)
	        {
                mGameLength += Time.deltaTime;

                if (mBallInPlay)
                {
					mTimeTillNextBall -= Time.deltaTime;
                }

				if(mTimeTillNextBall <= 0.0f || (mForceSpawnBall && mBallCount == 0))
				{
					// Only the first spawner in the array is ever used.
					GameObject newball = mBallMakers[0].SpawnBall(mGoldenBallMode);

                    mBallCount++;

                    if (mDecreaseBallTime)
                    {
                        mDecreaseBallTime = false;
                        mCurrentTimeBetweenBalls -= mTimeBetweenBallsStepSize;

                        mCurrentTimeBetweenBalls = Mathf.Max(mCurrentTimeBetweenBalls, mTimeBetweenBallsMin);
                    }

					mTimeTillNextBall = mCurrentTimeBetweenBalls;

					mForceSpawnBall = false;

                    // The new ball freezes the countdown again until something touches it.
                    mBallInPlay = false;
				}



                // Show Timer Ring
                ChangeBallTimeLeft(Mathf.Max(mTimeTillNextBall, 0.0f));
	        }

            yield return null;

        }
    }


	IEnumerator CR_GullSpawner()
	{

		while(true)
		{
			if(mGameState == GAME_STATE.PLAYING)
			{
				// Each countdown spawns one gull and then parks at -1. Only GullHasBeenHit starts
				// the next countdown.
				if(mTimeTillNextGull >= 0)
				{	
					mTimeTillNextGull -= Time.deltaTime;

					if(mTimeTillNextGull <= 0.0f)
					{
						mGull.Reset();
						mTimeTillNextGull = -1;
					}
				}              
            }

            yield return null;
		}
	}

    private void ChangeBallTimeLeft(float __time)
    {
        if (onBallTimerChanged != null)
        {
            onBallTimerChanged(__time, mCurrentTimeBetweenBalls);
        }
    }

    public void BallTouchedMultipleTimes()
    {
    }

    public void BallMissedGoal(Ball __ball)
    {
        RemoveBall(__ball);
		mForceSpawnBall = true;
    }

	/// <summary>
	/// Destroy is deferred to the end of the frame, so the name and flag reads below still work.
	/// The menu ball is never counted. A ball that went in the goal was already subtracted in
	/// BallInNet, so it is not subtracted again here.
	/// </summary>
	public void RemoveBall(Ball __ball)
	{
		Destroy(__ball.gameObject);

        if (__ball.name.Equals("menuBall"))
            return;

        if (!__ball.mWentInGoal)
        {
            mBallCount--;
        }
	}

    /// <summary>
    /// With the bounce flag set, each ball takes mBouncesLeft hits; with the default of 1, the
    /// second hit ends the game, in any state. Without the flag, the first hit ends the game, but
    /// only while PLAYING.
    /// </summary>
    public void BallHitGround(Ball __ball) 
    {
        if (DEBUG_ALLOW_BOUNCE)
        {
            __ball.mBouncesLeft--;
            if (__ball.mBouncesLeft < 0)
            {
                GameOver(GAME_OVER_REASON.BOUNCED_TO_MANY);
            }
        }
        else if(mGameState == GAME_STATE.PLAYING)
        {
            GameOver(GAME_OVER_REASON.BOUNCED);
        }
    }

    /// <summary>
    /// Cancels a StartGame still pending from StartGameDelayed. RestartGame sets PLAYING, so the
    /// MAIN_MENU assignment has to come after it.
    /// </summary>
    public void GotoMainMenu()
    {
        CancelInvoke("StartGame");

		RestartGame();

        mGameState = GAME_STATE.MAIN_MENU;

        ZoomOut();
    }

	/// <summary>
	/// Listeners get the text for the reason, and an empty string for any reason not listed.
	/// Switching to GAME_OVER stops both coroutines from acting, and golden mode is turned off, so
	/// the next game starts with normal balls.
	/// </summary>
	public void GameOver(GAME_OVER_REASON __reason)
	{
        string lReasonStr = string.Empty;

        if(__reason == GAME_OVER_REASON.BOUNCED)
        {
            lReasonStr = "Ball Bounced";
        }
        else if(__reason == GAME_OVER_REASON.SAVED)
        {
            lReasonStr = "Keeper Saved";
        }
        else if (__reason == GAME_OVER_REASON.MISSED)
        {
            lReasonStr = "Missed GOAL";
        }
        else if (__reason == GAME_OVER_REASON.BOUNCED_TO_MANY)
        {
            lReasonStr = "Only Allow One Bounce!";
        }


        if (onGameOver != null)
        {
            onGameOver(lReasonStr);
        }

        Anal.instance.ReportGameLength(mGameLength);

		mGameState = GAME_STATE.GAME_OVER;

        SetGoldenBallMode(false);
        }



/// <summary>
/// The score is zeroed by passing its negative as a delta, so score listeners see the change. The
/// loop runs backwards over every tagged ball except the menu ball, and the count is then set to 0
/// whatever RemoveBall did. A countdown of 0 makes CR_SpawnBalls spawn on its next PLAYING frame.
/// </summary>
public void RestartGame()
	{

        ChangeScore(-mScore);

        GameObject[] lAllBalls = GameObject.FindGameObjectsWithTag("Balls");

        for (int i = lAllBalls.Length - 1; i >= 0; i--)
        {
            if (lAllBalls[i].name.Equals("menuBall"))
            {
                continue;
            }

            RemoveBall(lAllBalls[i].GetComponent<Ball>());
        }

        mBallCount = 0;
        mGameLength = 0;

		mCurrentTimeBetweenBalls = mTimeBettwenBallsMax;
		mTimeTillNextBall = 0;
		mGameState = GAME_STATE.PLAYING;
        mDebugMenu.SetActive(false);
		mGull.Reset();

        UI.instance.EnableControls(true, false);
        UI.instance.EnabledHud(true);

        if (onGameRestart != null)
        {
            onGameRestart();
        }
	}

    public GameObject mDebugMenu;

	/// <summary>
	/// Ignored outside PLAYING and for the menu ball. mWentInGoal stops RemoveBall from subtracting
	/// this ball a second time.
	/// </summary>
	public void BallInNet(Ball __ball)
	{
        if (mGameState != GAME_STATE.PLAYING)
            return;

        if (__ball.name.Equals("menuBall"))
            return;

		__ball.mWentInGoal = true;
		mBallCount--;

		// A ball whose last recorded touch has value 3 scores mScoreMatrix[3], unless it is
		// golden, in which case the fixed golden score replaces it.
		int lScoreToAdd = mScoreMatrix[(int)__ball.lastTouch];

        if (__ball.mGoldenBall)
        {
            lScoreToAdd = mGoldenBallsScore;
        }

        ChangeScore(lScoreToAdd);

		mDecreaseBallTime = true;
		mForceSpawnBall = true;
	}

	public void GullHasBeenHit()
	{
		ChangeScore(3);

		mTimeTillNextGull = mTimeBetweenGulls;
	}

    /// <summary>
    /// Listeners get both the delta and the new total.
    /// </summary>
    public void ChangeScore(int __score)
    {
        mScore += __score;
        if (onScoreChanged != null)
        {
            onScoreChanged(__score, mScore);
        }
    }

    public void MoveLeftButtonPressed()
    {
        if (onMoveLeft != null)
        {
            onMoveLeft();
        }
    }

    public void MoveRightButtonPressed()
    {
        if (onMoveRight != null)
        {
            onMoveRight();
        }
    }

    public event System.Action onMoveLeft;

    public event System.Action onMoveRight;

    public event System.Action onShoot;
    public void FireButtonPressed()
    {
        if (onShoot != null)
        {
            onShoot();
        }


    }

    /// <summary>
    /// From game over, this restarts the game. Otherwise it only requests an immediate spawn, which
    /// CR_SpawnBalls ignores while any ball is still counted.
    /// </summary>
    public void ResetButtonPressed()
    {
        if (mGameState == GAME_STATE.GAME_OVER)
        {
            RestartGame();
            return;
        }

		mForceSpawnBall = true;
    }

    /// <summary>
    /// Starts the menu-to-game sequence: zoom the camera, and on the player's next heading run the
    /// overhead kick after mMainMenuMonkeyHeaderTimeDelay seconds.
    /// </summary>
    public void TimedOverHeadKickForMainMenu()
    {
        mPlayer.onPlayerHeadingBall += onMonkeyMainMenuHeader;

        ZoomOut();
        SoundManager.instance.FadeMusicToGame();
    }

    private void onMonkeyMainMenuHeader()
    {
        // Unsubscribes straight away, so only the first heading after the zoom starts the delayed
        // kick.
        mPlayer.onPlayerHeadingBall -= onMonkeyMainMenuHeader;

        Invoke("onMainMenuMonkeyTimeDelay", mMainMenuMonkeyHeaderTimeDelay);
    }

	void onMainMenuMonkeyTimeDelay()
	{
		OverheadKickButtonPressed();
	}

    public void OverheadKickButtonPressed()
    {
        mPlayer.PlayOverheadKickAnimation();
    }

    /// <summary>
    /// Tests every tagged ball against the sweet spot. Within 0.3 units, the ball is stopped and
    /// pushed straight right with force 350, and it gets a trail and a kick sound. Within 0.6
    /// units, and only if the ball is not above the sweet spot, it is stopped and pushed along
    /// Vector2.right rotated by a random angle, with a force from 350 to 430.
    /// </summary>
    public void OverHeadKickTrigger()
    {
        GameObject[] lAllBalls = GameObject.FindGameObjectsWithTag("Balls");

        foreach(GameObject i_gameObject in lAllBalls)
        {
            Ball lBall = i_gameObject.GetComponent<Ball>();

            Transform overHeadSweetSpot = mPlayer.transform.FindChild("../cubes/overheadSweetSpot");

            Vector2 lDistance = overHeadSweetSpot.position - i_gameObject.transform.position;

            float lballDiff = lDistance.magnitude;

            if (lballDiff < 0.3f) // Small Distance
            {
                lBall.rigidbody2D.velocity = Vector2.zero;

                lBall.rigidbody2D.AddForce(Vector2.right * 350);

                mPlayer.PlayOverheadKickAnimation();

                lBall.StartTrail();

                SoundManager.instance.PlayRandomKickSound();
            }
            else if (lballDiff <= 0.6f) // Big Distance
            {
                if(overHeadSweetSpot.position.y >= i_gameObject.transform.position.y)
                {
                    lBall.rigidbody2D.velocity = Vector2.zero;
                    Quaternion lRot = Quaternion.Euler(0, 0, Random.Range(60.0f, 30.0f));

                    lBall.rigidbody2D.AddForce(lRot * Vector2.right * Random.Range(350f, 430f));
                    SoundManager.instance.PlayRandomKickSound();
                }
            }

            // Reset ignore at end so it does the force stuff first
            lBall.ResetCollisionTimer(LAST_TOUCH.OVERHEADKICK);
        }
    }

    /// <summary>
    /// A property, so HOTween can tween the fog end distance by name.
    /// </summary>
    public float fogDistance
    {
        get
        {
            return RenderSettings.fogEndDistance;
        }
        set
        {
            RenderSettings.fogEndDistance = value;
        }
    }

    /// <summary>
    /// mIn toggles on each call. The first branch goes from the menu to the game view: zoom 1, wide
    /// background, and omCameraZoomInComplete when done. The second branch returns to the menu view
    /// at zoom 2 and turns off controls and the HUD. Every tween lasts 1.5 seconds with linear
    /// easing.
    /// </summary>
    public void ZoomOut()
    {
        tk2dCamera lGameCamera = GameObject.Find("tk2dCamera").GetComponent<tk2dCamera>();

        const float lZoomSpeed = 1.5f;
        if(!mIn)
        {
            HOTween.To(lGameCamera, lZoomSpeed, new TweenParms().
                Prop("ZoomFactor", 1f)
                .Ease(EaseType.Linear));

            HOTween.To(lGameCamera.transform, lZoomSpeed, new TweenParms().
                Prop("localPosition", new Vector3(0f, 0f, -10f))
                .Ease(EaseType.Linear));

            tk2dCamera lBackgroundCamera = GameObject.Find("BG Camera").GetComponent<tk2dCamera>();

            Camera lStdBGCam = lBackgroundCamera.camera;

            HOTween.To(lBackgroundCamera.CameraSettings, lZoomSpeed, new TweenParms().
                Prop("orthographicSize", 200f)
                .Ease(EaseType.Linear));

            HOTween.To(lStdBGCam.transform, lZoomSpeed, new TweenParms().
                Prop("localPosition", new Vector3(23.36027f, 112.1973f, 0f))
                .Ease(EaseType.Linear).
                OnComplete(omCameraZoomInComplete));

            HOTween.To(this, lZoomSpeed, new TweenParms().
                Prop("fogDistance", -150f)
                .Ease(EaseType.Linear));

            mZoonIn = true;

            // Set UI 
            UI.instance.TransitionMainMenu(false);
            StartCoroutine("CR_CheckMenuZoom");
        }
        else
        {
            HOTween.To(lGameCamera, lZoomSpeed, new TweenParms().
                Prop("ZoomFactor", 2f)
                .Ease(EaseType.Linear));

            HOTween.To(lGameCamera.transform, lZoomSpeed, new TweenParms().
                Prop("localPosition", new Vector3(0f, -1.319271f, -10f))
                .Ease(EaseType.Linear));
            
            tk2dCamera lBackgroundCamera = GameObject.Find("BG Camera").GetComponent<tk2dCamera>();

            Camera lStdBGCam = lBackgroundCamera.camera;

            HOTween.To(lBackgroundCamera.CameraSettings, lZoomSpeed, new TweenParms().
                Prop("orthographicSize", 80f)
                .Ease(EaseType.Linear));

            HOTween.To(lStdBGCam.transform, lZoomSpeed, new TweenParms().
                Prop("localPosition", new Vector3(23.36027f, 54.44f, 0f))
                .Ease(EaseType.Linear).
                OnComplete(onCameraZoomOutComplete));


            HOTween.To(this, lZoomSpeed, new TweenParms().
                Prop("fogDistance", -9f)
                .Ease(EaseType.Linear));

            UI.instance.EnableControls(false, false);
            UI.instance.EnabledHud(false);

            mZoonIn = false;
            StartCoroutine("CR_CheckMenuZoom");
        }

        mPlayer.GetPlayerToMenuPosition(mZoonIn);

        mIn = !mIn;
    }

	bool mIn;
    bool mZoonIn;

    /// <summary>
    /// Polls the camera each frame while the zoom tween runs. Heading into the game, the zoom falls
    /// from 2, and the menu is removed once it drops below 1.65. Heading back, the zoom rises, and
    /// the menu is shown once it passes 1.6.
    /// </summary>
    public IEnumerator CR_CheckMenuZoom()
    {
        tk2dCamera lGameCamera = GameObject.Find("tk2dCamera").GetComponent<tk2dCamera>();

        while (true)
        {
            if (!mZoonIn && lGameCamera.ZoomFactor > 1.6f)
            {
                UI.instance.TransitionMainMenu(true);
                break;
            }
            else if (mZoonIn && lGameCamera.ZoomFactor < 1.65f)
            {
                UI.instance.KillMainMenu();
                break;
            }

            yield return null;
        }

        print("CR_CheckMenuZoom STOP");
    }

    bool mTempMultiTouchOld;
    /// <summary>
    /// A time scale of 0 makes Time.deltaTime 0, which freezes both spawn coroutines. Multitouch is
    /// saved on pause and restored on unpause; two pause calls in a row save the already-disabled
    /// value.
    /// </summary>
    public void SetPaused(bool __paused)
    {
        if (__paused)
        {
            Time.timeScale = 0;
            mTempMultiTouchOld = tk2dUIManager.Instance.UseMultiTouch;
            tk2dUIManager.Instance.UseMultiTouch = false;
        }
        else
        {
            Time.timeScale = mTimeScale;
            tk2dUIManager.Instance.UseMultiTouch = mTempMultiTouchOld;
        }
    }

    [SerializeField]
    private float mMainMenuMonkeyHeaderTimeDelay;

    /// <summary>
    /// Listeners are told before the field changes. Only balls spawned from then on pick up the
    /// mode.
    /// </summary>
    public void SetGoldenBallMode(bool __enable)
    {
        if (onGoldenBallsChange != null)
        {
            onGoldenBallsChange(__enable);
        }

        mGoldenBallMode = __enable;

        if (__enable)
        {
            UI.instance.ChangeGoldenText("GOLDEN BALLS!");
        }
    }

    public void MainMenuToGameTrigger()
    {
        TimedOverHeadKickForMainMenu();
    }

    /// <summary>
    /// When the tutorial is due, it is loaded from Resources under the UI object, and the game does
    /// not start here.
    /// </summary>
    private void omCameraZoomInComplete()
    {
        // Show Tutorial if needed
        if (SaveManager.instance.mShowTutorial)
        {
            GameObject lTutorial = Instantiate(Resources.Load("Tutorial/TutorialManager", typeof(GameObject))) as GameObject;
            lTutorial.transform.parent = GameObject.Find("UI").transform;

            UI.instance.EnableControls(true, true);
        }
        else
        {
            StartGameDelayed();
        }
    }

    /// <summary>
    /// StartGame runs after one second; GotoMainMenu cancels it by name. Until then, the HUD shows
    /// a zero score and a full timer ring.
    /// </summary>
    public void StartGameDelayed()
    {
        Invoke("StartGame", 1.0f);
        ChangeScore(-mScore);
        ChangeBallTimeLeft(mCurrentTimeBetweenBalls);

        UI.instance.EnableControls(true, false);
        UI.instance.EnabledHud(true);
    }

    private void StartGame()
    {
        UI.instance.EnableControls(true, false);
        UI.instance.EnabledHud(true);
        tk2dUIManager.Instance.UseMultiTouch = true;
        RestartGame();
    }

    private void onCameraZoomOutComplete()
    {
    }

    public void SetBallInPlay()
    {
        mBallInPlay = true;
    }

    /// <summary>
    /// The menu ball is placed at a fixed spot on the Default layer. Its name, menuBall, is how
    /// RemoveBall, BallInNet and RestartGame recognize it and skip it.
    /// </summary>
    private void onPlayerInMenuPosition()
    {
        GameObject lMenuBall = (GameObject)Instantiate(mMenuBall, new Vector3(0, 0.76f, -3.5f), Quaternion.identity);
        lMenuBall.layer = LayerMask.NameToLayer("Default");
        lMenuBall.name = "menuBall";

        mPlayer.menuBall = lMenuBall.GetComponent<Ball>();
    }

    private bool DEBUG_ALLOW_BOUNCE;
}
