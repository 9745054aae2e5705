/*
 * Moves a Spine-animated character inside a clamped rectangle when GameManager raises move events,
 * and plays its header, overhead-kick and menu-walk sequences. onMoveLeft and onMoveRight set
 * per-frame flags that Update reads and then clears, so the character drops back to idle on any
 * Update that sees no movement call since the previous one, unless a header or kick is playing. An
 * overhead kick runs through Spine callbacks: PlayOverheadKickAnimation starts "ohk", the
 * animation's events tween the body up and down and tell GameManager to kick, and the track-end
 * callback hands control back to the idle reset. mCurrentAnimation, mHeading and
 * mCurrentlyOverheadKicking are the state these paths share, and the menu coroutine reuses the
 * move methods so its steps animate the same way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Spine;
using UnityEngine;

public class Player : MonoBehaviour {
    /// <summary>
    /// Together with mRightStopPosition this bounds the parent's local x in MovePlayer;
    /// mMenuYPosition and mGameYPosition bound local y, and Mathf.Clamp uses the menu value as the
    /// minimum.
    /// </summary>
    [SerializeField]
        float mLeftStopPosition;
    [SerializeField]
    float mRightStopPosition;
    [SerializeField]
    float mMenuYPosition;
    [SerializeField]
    float mGameYPosition;
    [SerializeField]
    float mSprintSpeed = 4.15f;
    [SerializeField]
    float mWalkMovementMultiplier = 0.4f;
    [SerializeField]
    GameObject mParentPlayer;
    [SerializeField]
    Material mShortsMaterial;

    SkeletonAnimation mMonkeyAnimation;
    /// <summary>
    /// Every movement call sets this false, and the end of each Update and the end of an overhead
    /// kick set it true.
    /// </summary>
    bool mAllowAnimationToStop;
    [HideInInspector]
    public bool mCurrentlyOverheadKicking;
    /// <summary>
    /// Set by either header method and cleared by the next track-end callback or a new kick; while
    /// set, ResetToIdle leaves track 1 (the header layer) playing.
    /// </summary>
    bool mHeading;

    public Ball menuBall;

    public event Action onPlayerInMenuPosition;
    public event Action onPlayerHeadingBall;
    public PLAYER_ANIMATION mCurrentAnimation { get; private set; }
    public bool mMovingLeft { get; private set; }

    /// <summary>
    /// Per-frame flag: a movement call sets it and Update reads it, then clears it.
    /// </summary>
    bool mMovementButtonPressedOnFrame;
    /// <summary>
    /// Chooses the Y target of CR_PlayerGetInMenuPosition: false means walk to mMenuYPosition, true
    /// means walk to mGameYPosition.
    /// </summary>
    bool mMoveDown;


    void Start() {
        collider2D.enabled = false;
        GameManager.instance.onMoveLeft += onMoveLeft;
        GameManager.instance.onMoveRight += onMoveRight;
        mMonkeyAnimation = gameObject.GetComponent<SkeletonAnimation>();

        mCurrentAnimation = PLAYER_ANIMATION.IDLE;
        // End fires when an entry on any track ends, so a header ending on track 1 reaches
        // onHandleAnimationEnd as well.
        mMonkeyAnimation.state.End += onHandleAnimationEnd;
        mMonkeyAnimation.state.Event += onAnimationEvent;

        ShirtAndStageManager.instance.onShirtChange += onShirtChange;
    }

    /// <summary>
    /// Handles named events keyed in the Spine animation; "overheadStop" is received but does
    /// nothing.
    /// </summary>
    void onAnimationEvent(Spine.AnimationState state, int trackIndex, Spine.Event e) {
        if (e.Data.Name == "overheadStart") {
            float tHalfDuration = state.GetCurrent(trackIndex).Animation.Duration / 2;
            // The last argument true makes the target relative, so the body rises 1 unit over half
            // the current clip; for a 1.2 s "ohk" the rise takes 0.6 s, then the descent starts.
            HOTween.To(transform, tHalfDuration, new TweenParms().NewProp("localPosition", new Vector3(0, 1.0f, 0), true).OnComplete(onOverheadKickHeightReached));
        }
        else if (e.Data.Name == "overheadStop") {
        }
        else if (e.Data.Name == "overheadKick") {
            // The kick takes effect at the event's frame in the clip, not when the animation
            // starts.
            GameManager.instance.OverHeadKickTrigger();
        }
    }

    /// <summary>
    /// The descent goes to an absolute local y (false) over the other half of the clip, landing the
    /// body back at its resting height.
    /// </summary>
    void onOverheadKickHeightReached() {
        float tHalfDuration = mMonkeyAnimation.state.GetCurrent(0).Animation.Duration / 2;
        HOTween.To(transform, tHalfDuration, new TweenParms().NewProp("localPosition", new Vector3(0, -0.3366928f, 0), false));
        // The tween bypasses MovePlayer's clamp, so this check keeps the 0.1 nudge from passing
        // mRightStopPosition; the nudge takes a quarter of the clip.
        if (transform.parent.localPosition.x + 0.1f < mRightStopPosition)
            HOTween.To(transform.parent, tHalfDuration * 0.5f, new TweenParms().NewProp("localPosition", new Vector3(0.1f, 0, 0), true));
    }

    /// <summary>
    /// Switching to GOTO_IDLE works because Update resets only when the state is not IDLE, so the
    /// next Update with no movement calls ResetToIdle.
    /// </summary>
    void onHandleAnimationEnd(Spine.AnimationState state, int trackIndex) {
        if (mHeading) {
            if (mCurrentAnimation == PLAYER_ANIMATION.IDLE)
                mCurrentAnimation = PLAYER_ANIMATION.GOTO_IDLE;
            mHeading = false;
        } else if (mCurrentAnimation == PLAYER_ANIMATION.OVERHEADKICK) {
            mAllowAnimationToStop = true;
            mCurrentAnimation = PLAYER_ANIMATION.GOTO_IDLE;
            mCurrentlyOverheadKicking = false;
        }
    }
    /// <summary>
    /// Clears the pose and tracks, then queues a one-shot "idle" and faces right.
    /// </summary>
    void ResetToIdle() {
        mMonkeyAnimation.skeleton.SetToSetupPose();
        mMonkeyAnimation.state.ClearTrack(0);
        // Track 1 survives while a header plays, so the header can finish over the idle pose.
        if (!mHeading)
            mMonkeyAnimation.state.ClearTrack(1);
        Vector3 tProperScale = mMonkeyAnimation.transform.localScale;
        tProperScale.x = 0.24f;
        mMonkeyAnimation.transform.localScale = tProperScale;
        mMonkeyAnimation.state.SetAnimation(0, "idle", false);
        mCurrentAnimation = PLAYER_ANIMATION.IDLE;
        mMovingLeft = false;
    }

    void Update() {
        if (Input.GetKeyDown(KeyCode.Space))
            GameManager.instance.FireButtonPressed();

        // HEADING and OVERHEADKICK are never reset here; every other non-idle state resets when no
        // movement call came in since the last Update.
        if (mCurrentAnimation != PLAYER_ANIMATION.HEADING && mCurrentAnimation != PLAYER_ANIMATION.OVERHEADKICK) {
            if (mAllowAnimationToStop || !mMovementButtonPressedOnFrame) {
                if (mCurrentAnimation != PLAYER_ANIMATION.IDLE)
                    ResetToIdle();
            }
        }
        // Clearing both flags means the next Update reads only movement calls that arrive between
        // the two Updates.
        mMovementButtonPressedOnFrame = false;
        mAllowAnimationToStop = true;

        // Forcing a positive x scale every frame means the left-facing flip in onMoveLeft lasts
        // only until the next Update.
        Vector3 tProperScale = mMonkeyAnimation.transform.localScale;
        tProperScale.x = 0.24f;
        mMonkeyAnimation.transform.localScale = tProperScale;
    }

    public void PlayOverheadKickAnimation() {
        if (!mCurrentlyOverheadKicking) {
            mMonkeyAnimation.state.ClearTracks();
            mCurrentAnimation = PLAYER_ANIMATION.OVERHEADKICK;
            mMonkeyAnimation.state.SetAnimation(0, "ohk", false);
            mCurrentlyOverheadKicking = true;
            mHeading = false;
        }
    }

    /// <summary>
    /// Reads the current track-0 clip first, so the looping walk or run is not restarted from frame
    /// one on every call.
    /// </summary>
    public void onMoveLeft() {
        if (mCurrentlyOverheadKicking)
            return;
        mMovementButtonPressedOnFrame = true;
        MovePlayer(-Vector2.right);
        PLAYER_ANIMATION tCurrent = PLAYER_ANIMATION.IDLE;
        TrackEntry tEntry = mMonkeyAnimation.state.GetCurrent(0);
        if (tEntry != null) {
            if (tEntry.Animation.Name == "walk")
                tCurrent = PLAYER_ANIMATION.WALKING;
            else if (tEntry.Animation.Name == "run_r")
                tCurrent = PLAYER_ANIMATION.RUNNING;
        }

        if (UI.instance.mDoubleTapHold) {
            if (tCurrent != PLAYER_ANIMATION.RUNNING) {
                mMonkeyAnimation.state.SetAnimation(0, "run_r", true);
                mCurrentAnimation = PLAYER_ANIMATION.RUNNING;
            }
            // mMovingLeft is set only at the end of the method, so the flip starts from the second
            // call in a row to the left.
            if (mMovingLeft) {
                Vector3 tProperScale = mMonkeyAnimation.transform.localScale;
                tProperScale.x = -0.24f;
                mMonkeyAnimation.transform.localScale = tProperScale;
            }
        }
        else if (tCurrent != PLAYER_ANIMATION.WALKING)
        {
            mMonkeyAnimation.state.SetAnimation(0, "walk", true);
            mCurrentAnimation = PLAYER_ANIMATION.WALKING;
        }
        mMovingLeft = true;
        mAllowAnimationToStop = false;
    }
    /// <summary>
    /// Mirrors onMoveLeft but needs no flip, since Update already faces the character right.
    /// </summary>
    public void onMoveRight() {
        if (mCurrentlyOverheadKicking)
            return;
        mMovementButtonPressedOnFrame = true;
        MovePlayer(Vector2.right);
        mMovingLeft = false;

        PLAYER_ANIMATION tCurrent = PLAYER_ANIMATION.IDLE;
        TrackEntry tEntry = mMonkeyAnimation.state.GetCurrent(0);
        if (tEntry != null) {
            if (tEntry.Animation.Name == "walk")
                tCurrent = PLAYER_ANIMATION.WALKING;
            else if (tEntry.Animation.Name == "run_r")
                tCurrent = PLAYER_ANIMATION.RUNNING;
        }
        if (UI.instance.mDoubleTapHold) {
            if (tCurrent != PLAYER_ANIMATION.RUNNING) {
                mMonkeyAnimation.state.SetAnimation(0, "run_r", true);
                mCurrentAnimation = PLAYER_ANIMATION.RUNNING;
            }
        }
        else if (tCurrent != PLAYER_ANIMATION.WALKING)
        {
            mMonkeyAnimation.state.SetAnimation(0, "walk", true);
            mCurrentAnimation = PLAYER_ANIMATION.WALKING;
        }
        mAllowAnimationToStop = false;
    }

    /// <summary>
    /// Priority of the multiplier: a positive __forceSpeed overrides double-tap hold, which
    /// overrides walking; for example 0.05 gives 4.15 * 0.05 = 0.2075 units per second.
    /// </summary>
    void MovePlayer(Vector2 __direction, float __forceSpeed = 0) {
        Transform tPlayer = mParentPlayer.transform;
        float tMultiplier = mWalkMovementMultiplier;
        if (UI.instance.mDoubleTapHold)
            tMultiplier = 1;
        if (__forceSpeed > 0)
            tMultiplier = __forceSpeed;
        tPlayer.Translate(__direction * mSprintSpeed * tMultiplier * Time.deltaTime);
        // Clamping after the move keeps the position inside the bounds; assigning the Vector2 back
        // to localPosition sets z to 0.
        Vector2 tTempPos = tPlayer.localPosition;
        tTempPos.x = Mathf.Clamp(tTempPos.x, mLeftStopPosition, mRightStopPosition);
        tTempPos.y = Mathf.Clamp(tTempPos.y, mMenuYPosition, mGameYPosition);

        tPlayer.localPosition = tTempPos;
    }

    /// <summary>
    /// Used only by the menu coroutine; AddAnimation queues "walk" after the current clip instead
    /// of cutting it off.
    /// </summary>
    void MovePlayerYAxis(Vector2 __direction) {
        if (mCurrentlyOverheadKicking)
            return;
        MovePlayer(__direction, 0.05f);
        if (mCurrentAnimation != PLAYER_ANIMATION.WALKING) {
            mMonkeyAnimation.state.AddAnimation(0, "walk", true, 0f);
            mCurrentAnimation = PLAYER_ANIMATION.WALKING;
        }
        mMovementButtonPressedOnFrame = true;
        mAllowAnimationToStop = false;
    }

    /// <summary>
    /// The header plays on track 1, layered over whatever movement clip is on track 0.
    /// </summary>
    public void onHeadedBall() {
        mMonkeyAnimation.state.AddAnimation(1, "header", false, 0f);
        SoundManager.instance.PlayRandomHeadSound();
        mHeading = true;
        if (onPlayerHeadingBall != null)
            onPlayerHeadingBall();
    }
    /// <summary>
    /// "thunderbastard" plays only while running; this path never raises onPlayerHeadingBall.
    /// </summary>
    public void onFrontHeadedBall(bool __thunderbastard) {
        if (__thunderbastard && mCurrentAnimation == PLAYER_ANIMATION.RUNNING)
            mMonkeyAnimation.state.AddAnimation(1, "thunderbastard", false, 0f);
        else
            mMonkeyAnimation.state.AddAnimation(1, "header", false, 0f);
        SoundManager.instance.PlayRandomHeadSound();
        mHeading = true;
    }

    /// <summary>
    /// Stopping the coroutine by name first means a second call cancels the walk already in
    /// progress and starts over.
    /// </summary>
    public void GetPlayerToMenuPosition(bool __moveIn) {
        mMoveDown = __moveIn;
        StopCoroutine("CR_PlayerGetInMenuPosition");
        StartCoroutine("CR_PlayerGetInMenuPosition");
    }

    IEnumerator CR_PlayerGetInMenuPosition() {
        Transform playerPos = transform.parent;
        bool movingLeft = false;
        bool finishedMovingX = false;
        // The side is taken from the sign of the world x; starting exactly at 0 counts X as
        // already done.
        if (playerPos.position.x < 0)
            movingLeft = false;
        else if (playerPos.position.x > 0)
            movingLeft = true;
        else
            finishedMovingX = true;

        bool movingToMenuPosition = false;
        bool finishedMovingY = false;
        if (!mMoveDown)
            movingToMenuPosition = true;
        while (true) {
            // The movement methods return early during an overhead kick, so the walk pauses until
            // the kick ends.
            if (!finishedMovingX) {
                if (movingLeft)
                    onMoveLeft();
                else
                    onMoveRight();
            }
            if (!finishedMovingY) {
                if (movingToMenuPosition)
                    MovePlayerYAxis(-Vector2.up);
                else
                    MovePlayerYAxis(Vector2.up);
            }
            // Once the parent reaches or crosses the centre line, x is snapped to 0 so it doesn't
            // overshoot.
            if (movingLeft && playerPos.localPosition.x <= 0 || !movingLeft && playerPos.localPosition.x >= 0) {
                Vector2 temp = playerPos.position;
                temp.x = 0;
                playerPos.position = temp;
                finishedMovingX = true;
            }
            // Exact equality works because MovePlayer clamps y to exactly these two values.
            if (movingToMenuPosition && playerPos.localPosition.y == mMenuYPosition || !movingToMenuPosition && playerPos.localPosition.y == mGameYPosition) {
                finishedMovingY = true;
            }

            if (finishedMovingX && finishedMovingY)
                break;

            yield return null;
        }
        // Only a move to the menu position raises onPlayerInMenuPosition.
        if (onPlayerInMenuPosition != null && movingToMenuPosition)
            onPlayerInMenuPosition();
    }

    /// <summary>
    /// Changes the shorts colour on the shared material asset, not on a per-instance copy.
    /// </summary>
    void onShirtChange(Shirt __shirt) {
        mMonkeyAnimation.skeleton.SetSkin(__shirt.shirt);
        mShortsMaterial.SetColor("_Color", __shirt.shortsColour);
    }
}
