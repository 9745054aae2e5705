/*
 * Connects to Google Play at start and, on each game over, submits the current score to the
 * leaderboard named for the current stage. The instance is found lazily by the object name
 * LeaderBoards.
 */
using UnityEngine;

public class Leaderboards : MonoBehaviour 
{
	public static	Leaderboards 	instance
	{
		get
		{
			if (__sLeaderBoards == null)
			{
				__sLeaderBoards = GameObject.Find("LeaderBoards").GetComponent<Leaderboards>();
			}
			return __sLeaderBoards;
		}
		private set { }
	}
	private static	Leaderboards 	__sLeaderBoards;


	// Use this for initialization
	void Start () 
	{
		GameManager.instance.onGameOver += onGameOver;
		
		Connect();
	}
	
	private void Connect()
	{
		Singletone<GooglePlayConnection>.instance.connect();
	}
	
	
	private void ProcessAuthentication(bool success)
	{
		if(success)
		{
			Debug.Log ("Authenticated, checking achievements");
		}
		else
		{
			Debug.Log ("Failed to authenticate");
		}
	}	
	
	
	private void onGameOver(string obj) 
	{
		ReportScore();
	}

	private void ReportScore()
	{
		int score = GameManager.instance.mScore;
		Stage stage = ShirtAndStageManager.instance.currentStage;
		
		// When not connected, the score is dropped, not kept for later.
		if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) 
		{
			// The leaderboard id is "stage_" followed by the stage name.
			Singletone<GooglePlayManager>.instance.submitScore("stage_" + stage.name, score);			
		}
	}

	
	public void ShowLeaderBoards()
	{
		Singletone<GooglePlayManager>.instance.showLeaderBoardsUI();	
	}
}
