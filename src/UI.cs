/*
 * Drives the in-game HUD and menu stack: it routes on-screen buttons and keyboard keys to
 * GameManager, shows score and fading messages, and opens or closes the main, pause and game-over
 * menus. Init subscribes to GameManager score and game-over events and to button and input events.
 * Movement buttons add a per-input-frame handler while held and remove it on release, which also
 * runs double-tap-hold detection through the shared timing fields. Open menus register in
 * mMenuList so Escape can route to the newest one first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Holoville.HOTween;

public class UI : MonoBehaviour {
	
	#region References
	[SerializeField]
	tk2dTextMesh mScoreTextMesh;
	[SerializeField]
	tk2dUIItem mLeftButton;
	[SerializeField]
	tk2dUIItem mRightButton;
	[SerializeField]
	tk2dUIItem mRunButton;
	[SerializeField]
	tk2dUIItem mOverheadKickButton;
	[SerializeField]
	tk2dTextMesh mGameText;
	[SerializeField]
	tk2dTextMesh mGoldenText;
	[SerializeField]
	tk2dUIItem mPauseGame;
	[SerializeField]
	GoldenBallsBar mGoldenBallsBar;
	[SerializeField]
	HudTimer mHudTimer;
	public GameOverUI mGameOverMenu;
	#endregion
	
	#region Variables
	/// <summary>
	/// Held state of the movement buttons, index 0 for left and 1 for right, matching
	/// mLastButtonPress.
	/// </summary>
	bool[] mButtonPressed = new bool[2];
	public float mDownTime = 0;
	public bool mLookingForDoubleTapHold = false;
	public float mLastDownTime = 0;
	public int mLastButtonPress = -1; // 0 = Left; 1 = Right
	public bool mDoubleTapHold = false;
	Holoville.HOTween.Tweener mColourTweener = null;
	public MainMenu mMainMenu;
	public ScoreBranch mScoreBranch;
	public List<MenuTranslationToScreen> mMenuList = new List<MenuTranslationToScreen>();
	#endregion

	#region Getters and Setters
	static UI __sUI = null;
	/// <summary>
	/// Lazily finds the GameObject named "UI" and caches its component; if none exists it logs an
	/// error, and the lookup is tried again on the next access.
	/// </summary>
	public static UI instance {
		get {
			if ( __sUI == null ) {
				GameObject uiobj = GameObject.Find("UI");
				if ( uiobj != null ) {
					__sUI = uiobj.GetComponent<UI>();
				}
				else {
					__sUI = null;
					Debug.LogError("__sUI is null");
				}
			}
			return __sUI;
		}
		private set {}
	}
	#endregion
	
	void OnDestroy()
	{
		Debug.Log("OnDestroy UI count: " + mMenuList.Count);
		// Walks from the end, so indices stay valid if a destroyed menu removes itself through
		// RemoveMenuFromList.
		for ( int i = mMenuList.Count-1; i >= 0; --i ) {			
			DestroyImmediate(mMenuList[i].gameObject);
		}
	}

	// Use this for initialization
	void Start () {
		Init();
	}
	
	void Init()
	{
		GameManager.instance.onScoreChanged += onScoreChanged;
		GameManager.instance.onGameOver += onGameOver;
						
		mLeftButton.OnDownUIItem += onMovementButtonDown;
		mLeftButton.OnUpUIItem += onMovementButtonUp;
		mRightButton.OnDownUIItem += onMovementButtonDown;
		mRightButton.OnUpUIItem += onMovementButtonUp;
		mRunButton.OnDown += onRunButtonDown;
		mRunButton.OnUp += onRunButtonUp;
		mOverheadKickButton.OnDown += onOverheadKickButton;
		mPauseGame.OnClick += onPauseGameButton;
		
		tk2dUIManager.Instance.OnInputUpdate += onKeyboardUpdate;
		
		ChangeGoldenText(string.Empty);
		TransitionMainMenu(true);
	}
	
	public void AddMenuToList(MenuTranslationToScreen __menu)
	{
		mMenuList.Add(__menu);
	}
	
	public void RemoveMenuFromList(MenuTranslationToScreen __menu)
	{
		mMenuList.Remove(__menu);
	}
	
	// Update is called once per frame
	void Update () {
		if ( Input.GetKeyUp(KeyCode.Escape) ) {
			// The wrapper gets first claim on the back key; if it handles it, no menu sees the
			// press.
			if (CBWrapper.instance.HandleBackButton()) {
				return;
			}
			bool hit = false;
			// Go down list backwards to find closest menu to destroy
			for ( int i = mMenuList.Count-1; i >= 0; --i ) {
				MenuTranslationToScreen menu = mMenuList[i];
				if ( menu.EscapeButtonDown() ) {
					hit = true;
					return;
				}
			}
			Debug.Log(hit);
		}
	}
	
	void onGameOver( string __reason )
	{
		TransitionGameOver(true);
	}
	
	void onScoreChanged( int __score, int __totalScore )
	{
		SetScoreText( __totalScore );
	}
	
	void SetScoreText( int __score )
	{
		mScoreTextMesh.text = __score.ToString();
	}

	public void ChangeGoldenText( string __text )
	{
		ChangeText(mGoldenText, __text);
	}
	
	void ChangeText( tk2dTextMesh __textmesh, string __text )
	{
		__textmesh.text = __text;
		
		//******************* TWEEN
		List<Tweener> list = HOTween.GetTweenersByTarget(__textmesh, true);
		if ( list.Count > 0 ) {
			Color color = __textmesh.color;
			color.a = 1;
			__textmesh.color = color;
			list[0].Restart();
		}
		else {
			__textmesh.gameObject.SetActive(true);
			Color color = __textmesh.color;
			color.a = 1;
			__textmesh.color = color;
			color.a = 0;
			// New text starts fully opaque and fades to alpha 0 over 2 seconds.
			HOTween.To(__textmesh, 2, new TweenParms().Prop("color", color));
		}		
	}
	
	// Keyboard commands
	void onKeyboardUpdate()
	{
		// Left takes priority when both arrows are held.
		if ( Input.GetKey( KeyCode.LeftArrow ) ) {
			GameManager.instance.MoveLeftButtonPressed();
		}
		else if ( Input.GetKey( KeyCode.RightArrow ) ) {
			GameManager.instance.MoveRightButtonPressed();
		}
		
		if ( Input.GetKeyDown( KeyCode.LeftShift ) ) {
			onRunButtonDown();
		}
		if ( Input.GetKeyUp( KeyCode.LeftShift ) ) {
			onRunButtonUp();
		}
		
		if ( Input.GetKeyDown( KeyCode.Space ) ) {
			onOverheadKickButton();
		}
	}
	
	void onRunButtonDown()
	{
		mDoubleTapHold = true;
	}
	
	void onRunButtonUp()
	{
		mDoubleTapHold = false;
	}
		
	// Frame Update when button is pressed the player moves the character either left or right
	public void onUIMovementUpdate()
	{
		// After a qualifying double tap, hold counts as a double-tap hold while accumulated down
		// time is at most 1.
		if ( mLookingForDoubleTapHold && mDownTime <= 1 ) {
			mDoubleTapHold = true;
		}
		if ( mButtonPressed[0] ) {
			GameManager.instance.MoveLeftButtonPressed();
		}
		else if ( mButtonPressed[1] ) {
			GameManager.instance.MoveRightButtonPressed();
		}
		
		mDownTime += Time.fixedDeltaTime;
	}
	
	// Button being pressed
	public void onMovementButtonDown(tk2dUIItem __down)
	{
		// Presses are ignored while either button is held, so only one direction is active and
		// onUIMovementUpdate is subscribed once.
		if ( mButtonPressed[0] == false && mButtonPressed[1] == false ) {
			int index = 0;
			if ( mLeftButton == __down ) {
				index = 0;
			}
			else {
				index = 1;
			}
			mButtonPressed[index] = true;
			mDownTime = 0;
			mLookingForDoubleTapHold = false;
			float temp = mLastDownTime;
			mLastDownTime = Time.timeSinceLevelLoad;
			// Example: left released, then pressed at 10.0s and again at 10.2s; index 0 equals
			// mLastButtonPress and 0.2 < 0.3, so double-tap-hold detection starts.
			if ( mLastButtonPress == index && mLastDownTime - temp < 0.3f ) {
				mLookingForDoubleTapHold = true;
			}
			tk2dUIManager.Instance.OnInputUpdate += onUIMovementUpdate;
		}
	}
	
	// Button being release
	public void onMovementButtonUp(tk2dUIItem __up)
	{
		int index = 0;
		if ( mLeftButton == __up ) {
			index = 0;
		}
		else {
			index = 1;
		}
		
		if ( ( mButtonPressed[index] == true && __up == mLeftButton ) || ( mButtonPressed[index] == true && __up == mRightButton ) ) {
			mButtonPressed[index] = false;
			// Recording the released button here is what the next press compares against for a
			// double tap.
			mLastButtonPress = index;
			mDoubleTapHold = false;
			tk2dUIManager.Instance.OnInputUpdate -= onUIMovementUpdate;
		}
	}
	
	#region Hud Functions
	public void TransitionGameOver(bool __ontoScreen)
	{
		EnableControls(false);
		EnabledHud(false);
		
		mGameOverMenu.Transition(__ontoScreen);
	}
		
	void OnApplicationPause( bool __paused )
	{
		// Only pauses a running game that is not already paused (timeScale 0); progress is saved
		// before the pause menu opens.
		if ( __paused == true && GameManager.instance.mGameState == GAME_STATE.PLAYING ) {
			if ( Time.timeScale != 0 ) {
				SaveManager.instance.ForceSave();
				onPauseGameButton();
			}
		}
	}
	
	// Pause game button
	void onPauseGameButton()
	{
		Instantiate(Resources.Load("Prefabs/PauseMenu",typeof(GameObject)));
		GameManager.instance.SetPaused(true);
	}
	
	// Reset button
	public void onResetButtonPressed()
	{
		GameManager.instance.ResetButtonPressed();
	}
	
	// Overhead kick button
	public void onOverheadKickButton()
	{
		GameManager.instance.OverheadKickButtonPressed();
	}
	#endregion
	
	public void TransitionMainMenu(bool __ontoScreen)
	{
		// Builds the main menu only when showing it and none exists; every other case, including a
		// show request with a menu present, calls Move(false) on the existing menu.
		if ( __ontoScreen && mMainMenu == null ) {
			GameObject obj = Instantiate(Resources.Load("Prefabs/MainMenu",typeof(GameObject))) as GameObject;
			obj.transform.parent = this.transform;
			// The prefab root is parented under this UI, and KillMainMenu later destroys that root
			// through the MainMenu's parent.
			mMainMenu = (obj.transform.FindChild("MainMenu")).GetComponent<MainMenu>();
		}
		else {
			mMainMenu.Move(false);
		}
	}
	
	public void KillMainMenu()
	{
		Destroy(mMainMenu.transform.parent.gameObject);
		mMainMenu = null;
	}
	
	public void EnableControls(bool __enable, bool __tutorial = false )
	{		
		mLeftButton.gameObject.SetActive(__enable);
		mRightButton.gameObject.SetActive(__enable);
		mOverheadKickButton.gameObject.SetActive(__enable);
		mRunButton.gameObject.SetActive(__enable);
		
		// Controls are drawn at half opacity; in tutorial mode they are fully opaque and the
		// movement buttons pulse. The run button keeps its tint.
		Color col = Color.white;
		col.a = 0.5f;
		if ( __tutorial ) {
			col.a = 1;
			PulseIcon(mLeftButton);
			PulseIcon(mRightButton);
		}
		else {
			StopPulseIcon(mRightButton);
			StopPulseIcon(mLeftButton);
		}
		mLeftButton.GetComponent<tk2dSprite>().color = col;
		mRightButton.GetComponent<tk2dSprite>().color = col;
		mOverheadKickButton.GetComponent<tk2dSprite>().color = col;
	}
	
	public void EnabledHud(bool __enable)
	{
		mGoldenBallsBar.SetVisible(__enable);
		mHudTimer.SetVisible(__enable);
		mScoreTextMesh.gameObject.SetActive(__enable);
	}
	
	void StopPulseIcon( tk2dUIItem __button )
	{
		tk2dSprite spr = __button.GetComponent<tk2dSprite>();
		List<Tweener> tweenlist = HOTween.GetTweenersByTarget(spr, false);
		for ( int i = 0; i < tweenlist.Count; ++i ) {
			Holoville.HOTween.Tweener t = tweenlist[i];
			// Restarting before killing returns the sprite to the tween's starting scale, so it
			// isn't left mid-pulse.
			t.Restart();
			t.Kill();
		}
	}
	
	void PulseIcon( tk2dUIItem __button )
	{
		StopPulseIcon( __button );
		
		tk2dSprite spr = __button.GetComponent<tk2dSprite>();
		// The x offset takes the opposite sign of the current x scale, so mirrored and unmirrored
		// sprites pulse the same way.
		float mirror = -1;
		if ( spr.scale.x < 0 ) {
			mirror = 1;
		}
		// The true flag makes the target relative to the current scale; the yoyo loops forever
		// with linear easing until StopPulseIcon kills it.
		HOTween.To(spr, 0.5f, new TweenParms().NewProp("scale", new Vector3(mirror*0.2f,0.2f,1), true).Loops(-1, LoopType.YoyoInverse).Ease(EaseType.Linear));
	}
}
