/*
 * Loads every shirt and stage from JSON text assets, tracks which ones are unlocked, and swaps the
 * active stage background. On Start it parses the data, has SaveManager load the save, selects the
 * saved shirt and stage, and then listens for score changes. A new total score raises the current
 * stage's high score and may unlock that stage's shirts in slot order. A new rolling score may
 * unlock the next stage. Unlocks go out through events and are also kept for polling, and
 * GetSaveBlock and LoadSaveBlock carry the unlock flags as JSON.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Boomlagoon.JSON;
using System;

public class ShirtAndStageManager : MonoBehaviour 
{

	/// <summary>
	/// The first access finds the object named GameManager and caches its component. If that object
	/// is missing, the field stays null, an error is logged, and the next access searches again.
	/// </summary>
	private static ShirtAndStageManager __sShirtManager;
	public static ShirtAndStageManager instance
	{
		get
		{
			if (__sShirtManager == null)
			{
				GameObject gameManagerObject = GameObject.Find("GameManager");
				if (gameManagerObject != null)
				{
					__sShirtManager = gameManagerObject.GetComponent<ShirtAndStageManager>();
				}
				else
				{
					__sShirtManager = null;
					Debug.LogError("__sShirtManager is null");
				}
			}
			return __sShirtManager;
		}
		// The setter is empty, so any assignment to instance is ignored.
		private set{}
	}

	public event Action<Shirt> onShirtChange;
	public event Action<Stage> onStageChange;
	public event Action onShirtSeenFlag;
	public event Action<Shirt> onShirtUnlocked;
	public event Action<Stage> onStageUnlocked;


	//all shirts and their data
	private Dictionary<string , Shirt> mAllShirtsDic = new Dictionary<string , Shirt>();
	/// <summary>
	/// Holds the same shirts as the dictionary, kept in file order. The dictionary is keyed by the
	/// shirt field and resolves stage entries and the saved current shirt, while this list is
	/// searched by ID when a save is loaded.
	/// </summary>
	private List<Shirt> mAllShirts = new List<Shirt>();

	private List<Stage> mAllStagesList = new List<Stage>();

	//background object
	private GameObject mBackgroundObject;

	/// <summary>
	/// The first shirt of the current stage still locked against the stage high score, or null when
	/// none is left. FindNextShirtUnlock sets it.
	/// </summary>
	private Shirt mShirtNextUnlock;

	/// <summary>
	/// Shirts unlocked since the last GetUnlockedShirtsList call.
	/// </summary>
	private List<Shirt> mJustUnlocked = new List<Shirt>();

	public List<Stage> GetStageList()
	{
		return mAllStagesList;
	}

	public Stage currentStage
	{
		get;
		private set;
	}

	// Use this for initialization
	void Start () 
	{
		// Parsing runs before the score handlers are attached.
		ParseShirts();
		
		GameManager.instance.onScoreChanged += onCheckForHighScore;
		SaveManager.instance.onRollingScoreChange += onCheckForNewStageUnlocked;
	}

	private void ParseShirts()
	{		
		//parse data
		//get shirt data
		TextAsset shirtData = Resources.Load("Data/shirts", typeof(TextAsset)) as TextAsset;
		JSONObject shirtsJSON =  JSONObject.Parse(shirtData.text);
		
		JSONArray shirts = shirtsJSON.GetArray("shirts");

		foreach (JSONValue shirtVal in shirts)
		{
			JSONObject shirtObject = shirtVal.Obj;
			Shirt shirtModel = new Shirt(int.Parse(shirtObject.GetString("id")), shirtObject["shirt"].Str , shirtObject["texture"].Str , shirtObject["screenText"].Str , GetColorFromString(shirtObject["shortsColour"].Str),shirtObject["iso"].Str);
			// Dictionary.Add throws on a duplicate key, so every shirt name in the data must be
			// unique.
			mAllShirtsDic.Add(shirtModel.shirt , shirtModel);
			mAllShirts.Add(shirtModel);
		}

		//get stage data
		TextAsset stagesData = Resources.Load("Data/unlocks", typeof(TextAsset)) as TextAsset;
		JSONObject stagesJSON =  JSONObject.Parse(stagesData.text);
		JSONArray stages = stagesJSON.GetArray("Stages");

		foreach (JSONValue stageVal in stages)
		{
			JSONObject stageObject = stageVal.Obj;
			Stage stageModel = new Stage( (int)  stageObject.GetNumber("id") , stageObject.GetString("stage") , stageObject.GetString("screenText"), stageObject.GetString("thumbnail") , stageObject.GetString("prefab") , stageObject.GetString("pitch"), (int) stageObject.GetNumber("score"));

			//shirts
			JSONArray shirtsArray = stageObject.GetArray("scores");
			// Entries fill the stage's fixed eight-slot array in file order. A ninth entry throws
			// IndexOutOfRangeException, and fewer than eight leave null slots that later loops
			// over shirts still read.
			int shirtIndex = 0;
 			foreach (JSONValue shirtA in shirtsArray)
			{
				JSONObject shirtsObject = shirtA.Obj;
				string shirt = shirtsObject.GetString("shirt");
				int shirtScore = (int) shirtsObject.GetNumber("score");
				// A shirt name that is missing from the shirts file throws KeyNotFoundException
				// here.
				Shirt shirtFromModel = mAllShirtsDic[shirt];
				shirtFromModel.stage = stageModel;
				shirtFromModel.unlockedScore = shirtScore;
				stageModel.shirts[shirtIndex++] = shirtFromModel;
			}
			mAllStagesList.Add(stageModel);
		}

		//load up the sava data;
		SaveManager.instance.LoadDataNormal();
		// The first stage is forced unlocked after the save load, so the save cannot leave it
		// locked.
		mAllStagesList[0].unlocked = true;
		// The saved shirt is looked up by its shirt name, and the saved stage by list index rather
		// than by stage ID.
		ChangeShirt(mAllShirtsDic[SaveManager.instance.mCurrentShirt]);
		ChangeStage(mAllStagesList[SaveManager.instance.mCurrentStageID]);
		SaveManager.instance.mFirstLoad = false;
	}

	private Color GetColorFromString(string __string)
	{
		// Reads the first six characters as RRGGBB hex pairs. For example, "FF8000" gives 255,
		// 128, 0 and a Color of about (1, 0.502, 0). Shorter strings throw.
		int r = int.Parse(__string.Substring(0 , 2) ,System.Globalization.NumberStyles.HexNumber );
		int g = int.Parse(__string.Substring(2 , 2), System.Globalization.NumberStyles.HexNumber);
		int b = int.Parse(__string.Substring(4, 2) , System.Globalization.NumberStyles.HexNumber);
		return new Color(r / 255.0f , g / 255.0f ,b / 255.0f);
	}

	//shirt managing

	public void RandomlyChangeShirt()
	{
		// Picks from all shirts, locked or not. The int overload of Random.Range excludes its
		// upper bound, so every index is valid.
		List<Shirt> shirtsList = mAllShirtsDic.Values.ToList();
		Shirt shirt = shirtsList[UnityEngine.Random.Range(0 , shirtsList.Count)];
		ChangeShirt(shirt);
	}

	/// <summary>
	/// Only raises onShirtChange. The chosen shirt is not stored here, so listeners keep track of
	/// the selection.
	/// </summary>
	public void ChangeShirt(Shirt __shirt)
	{
		//callback
		if (onShirtChange != null)
		{
			onShirtChange(__shirt);
		}
	}

	private void onCheckForHighScore(int __score , int __totalScore)
	{			
		// Uses the total score, the second argument, for both the stage high score and the shirt
		// unlock check.
		currentStage.SetHighScore(__totalScore);
		CheckForNewUnlockedShirts(__totalScore);
	}

	public void ChangeStage(Stage __sceneToChange)
	{
		//reset all variables

		if (mBackgroundObject)
		{
			Destroy(mBackgroundObject);
			mBackgroundObject = null;
		}

		//instatiate a new background object
		GameObject backgroundHolder = GameObject.Find("BackgroundHolder");

		GameObject backgroundPrefab = Resources.Load<GameObject>(__sceneToChange.prefabPath);
		GameObject backgroundObject = (GameObject)GameObject.Instantiate(backgroundPrefab);
		Vector3 localPosition = backgroundObject.transform.localPosition;
		// Setting parent keeps the world position, so the local position read before parenting is
		// applied again.
		backgroundObject.transform.parent = backgroundHolder.transform;
		backgroundObject.transform.localPosition = localPosition;
		backgroundObject.transform.localRotation = Quaternion.identity;

		mBackgroundObject = backgroundObject;
		// currentStage is set before the stage event and before FindNextShirtUnlock, which reads
		// its high score and shirts.
		currentStage = __sceneToChange;

		//callback
		if (onStageChange != null)
		{
			onStageChange(__sceneToChange);
		}
		// The background prefab must have a child named AmbientSound that carries an AudioSource.
		SoundManager.instance.SetAmbientSounds(backgroundObject.transform.FindChild("AmbientSound").GetComponent<AudioSource>());


		FindNextShirtUnlock();
	}

	private void onCheckForNewStageUnlocked(int __currentTotalScore)
	{
		Stage stageToCheck = GetNextStage();
		// Only the stage right after the current one is checked. GetNextStage returns the current
		// stage when it is the last one, and the first test rejects that case. For example, with a
		// stage score of 500, a rolling total of 480 does nothing and 520 unlocks the stage.
		if (stageToCheck != currentStage && stageToCheck.unlocked == false && __currentTotalScore >= stageToCheck.score)
		{
			stageToCheck.unlocked = true;
			SaveManager.instance.SaveNormalBlockDelayed();
			mStageJustUnlocked = stageToCheck;

			Anal.instance.ReportStageUnlocked(stageToCheck);

			if (onStageUnlocked != null)
			{
				onStageUnlocked(stageToCheck);
			}
		}
	}

	private Stage mStageJustUnlocked = null;
	/// <summary>
	/// Returns the last stage unlocked since the previous call and clears it, so each unlock is
	/// handed out once. Returns null when there is none.
	/// </summary>
	public Stage hasStageJustUnlocked()
	{
		Stage stageToReturn = mStageJustUnlocked;
		mStageJustUnlocked = null;
		return stageToReturn;
	}

	//Shirt Stuff

	public void CheckForNewUnlockedShirts(int __score)
	{
		if (mShirtNextUnlock == null)
		{
			return;
		}

		// Relies on the stage high score already being at least __score, which onCheckForHighScore
		// ensures by calling SetHighScore first. For example, with thresholds 100, 200 and 400, a
		// next unlock of 200 and a score of 250, the 200 shirt unlocks, the next unlock becomes
		// 400, and 400 > 250 ends the loop.
		while (mShirtNextUnlock != null)
		{
			if (mShirtNextUnlock.unlockedScore <= __score)
			{
				FindNextShirtUnlock();
			}
			else
			{
				break;
			}
		}

	}

	public bool isUnseenShirts()
	{
		// Scans every stage, not only the current one.
		foreach (Stage stage in mAllStagesList)
		{
			foreach (Shirt shirt in stage.shirts)
			{
				if (shirt.unlocked && !shirt.unlockSeen)
				{
					return true;
				}
			}
		}
		return false;
	}

	public void ClearSeenShirts(Stage __stage)
	{
		foreach (Shirt shirt in __stage.shirts)
		{
			//if unlocked and not seen
			if (shirt.unlocked && !shirt.unlockSeen)
			{
				shirt.unlockSeen = true;
			}
		}
		// The event fires even when no flag changed.
		if (onShirtSeenFlag != null)
		{
			onShirtSeenFlag();
		}
	
	}

	public void FindNextShirtUnlock()
	{
		int highscore = currentStage.highScore;

		mShirtNextUnlock = null;

		// Stops at the first shirt that is neither unlocked nor reached by the high score, so
		// thresholds are taken in slot order. A later shirt with a lower threshold is not reached.
		foreach (Shirt shirt in currentStage.shirts)
		{
			//is shirt less or equal to highscore
			if (shirt.unlockedScore <= highscore || shirt.unlocked)
			{
				//if it isn't already unlocked
				if (!shirt.unlocked)
				{
					// For a newly reached shirt, it is queued, saves are requested, the unlock is
					// reported and onShirtUnlocked fires, all before the flag is set below.
					mJustUnlocked.Add(shirt);
					SaveManager.instance.SaveShirtBlockDelayed();
					SaveManager.instance.SaveNormalBlockDelayed();

					Anal.instance.ReportShirtUnlocked(shirt);

					if (onShirtUnlocked != null)
					{
						onShirtUnlocked(shirt);
					}
				}
				// Shirts that are already unlocked fall through here, so the scan moves past them.
				shirt.unlocked = true;
			}
			else 
			{
				Debug.Log("nextUnlock = " + shirt.screenText);
				mShirtNextUnlock = shirt;
				break;
			}
		}
	}

	public List<Shirt> GetUnlockedShirtsList()
	{
		// The contents are copied before the list is cleared, so each caller gets the newly
		// unlocked shirts exactly once.
		List<Shirt> listToReturn = mJustUnlocked.GetRange(0, mJustUnlocked.Count);
		mJustUnlocked.Clear();
		return listToReturn;
	}

	public Shirt GetNextShirtUnlock()
	{
		return mShirtNextUnlock;
	}

	public Stage GetNextStage()
	{
		// The index is clamped to the last one. In a three-stage list, index 2 gives min(3, 2) =
		// 2, which is the current stage itself. If currentStage is not in the list, IndexOf
		// returns -1 and the first stage is returned.
		int indexOfStage = Mathf.Min(mAllStagesList.IndexOf(currentStage)+1, mAllStagesList.Count-1);
		return mAllStagesList[indexOfStage];
	}

	//SAVE!
	public void LoadSaveBlock(JSONObject __block)
	{
		JSONArray shirts = __block.GetArray("shirts");
		JSONArray stages = __block.GetArray("stages");

		foreach (JSONValue stageVal in stages)
		{
			JSONObject jsonObject = stageVal.Obj;
			int StageID = (int) jsonObject["id"].Number;
			// Stages are matched by ID. An ID that is not in the list gives null, and the next
			// line then throws.
			Stage stageOfJson = mAllStagesList.Find((findStage) => findStage.ID == StageID);
			stageOfJson.unlocked = jsonObject["unlocked"].Boolean;

			// A stage saved as locked is still unlocked when the rolling score already reaches its
			// threshold.
			if (SaveManager.instance.currentRollingScore >= stageOfJson.score && stageOfJson.unlocked == false)
			{
				stageOfJson.unlocked = true;
			}

		}

		foreach (JSONValue shirtVal in shirts)
		{
			JSONObject jsonObject = shirtVal.Obj;
			int ShirtID = (int) jsonObject["id"].Number;
			// Only unlocked shirts are saved. Each one found is marked unlocked, and shirts absent
			// from the save keep their current flags.
			Shirt shirtFromSave = mAllShirts.Find((findShirt) => findShirt.ID == ShirtID);

			if (shirtFromSave != null)
			{
				shirtFromSave.unlocked = true;
				shirtFromSave.unlockSeen = jsonObject["unlockedSeen"].Boolean;
			} else {
				Debug.Log("SHIRT NOT FOUND");
			}
		}
	}

	public JSONObject GetSaveBlock()
	{
		//for each stage and shirt save if unlocked and also if has been seen
		JSONArray shirts = new JSONArray();
		JSONArray stages = new JSONArray();

		// Every stage is written with its unlocked flag, but only unlocked shirts are written,
		// each with its seen flag. LoadSaveBlock reads back this same shape.
		for (int stageIndex=0; stageIndex < mAllStagesList.Count; stageIndex++)
		{
			Stage stage = mAllStagesList[stageIndex];

			JSONObject stageObject = new JSONObject();
			stageObject.Add("id" , stage.ID);
			stageObject.Add("unlocked" , stage.unlocked);
			

			for (int shirtIndex=0; shirtIndex < stage.shirts.Length; shirtIndex++)
			{
				Shirt shirt = stage.shirts[shirtIndex];

				if (shirt.unlocked)
				{
					JSONObject shirtObject = new JSONObject();
					shirtObject.Add("id" , shirt.ID);
					shirtObject.Add("unlockedSeen" , shirt.unlockSeen );
					shirts.Add(shirtObject);
				}

			}
			stages.Add(stageObject);
		}

		JSONObject jsonToReturn = new JSONObject(){{"shirts" , shirts} , {"stages", stages}};
		return jsonToReturn;
	}
}
