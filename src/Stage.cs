/*
 * Holds one stage's fixed data, its eight shirt slots, its unlocked flag and the best total score
 * recorded on it. SetHighScore only ever raises the high score, and the shirt counts read the
 * unlock flag in each slot.
 */
using UnityEngine;

public class Stage  
{
	public Stage(int __id , string __name, string __screenText, string __thumbnail, string __prefabPath, string __pitchName, int __score)
	{
		ID = __id;
		name = __name;
		screenText = __screenText;
		score = __score;
		prefabPath = __prefabPath;
		pitchSpriteName = __pitchName;
		thumbnailName = __thumbnail;
		// Fixed at eight slots, which the loader fills in file order.
		shirts = new Shirt[8];
	}



	public int ID
	{
		get;
		private set;
	}
	public string name
	{
		get;
		private set;
	}
	public int score
	{
		get;
		private set;
	}
	public string screenText
	{
		get;
		private set;
	}

	//might be redundant
	public string prefabPath
	{
		get;
		private set;
	}

	public string pitchSpriteName
	{
		get;
		private set;
	}

	public string thumbnailName
	{
		get;
		private set;
	}

	public Shirt[] shirts
	{
		get;
		private set;
	} 


	//unlocked
	public bool unlocked
	{
		get;
		set;
	}	

	//keeps a track of the main highscore

	public int highScore;
	public bool SetHighScore(int __score)
	{
		// Uses a strict comparison, so an equal score returns false. The result tells whether a
		// new best was recorded.
		if (__score > highScore)
		{
			highScore = __score;
			Debug.Log("HIGH SCORE RECORDED " + name + " HIGHSCORE: " + highScore);
			return true;
		}
		return false;
	}

	//checks whether all shirts are unlocked for this stage
	public bool AllShirtsUnlocked()
	{
		// Every slot is read, so all eight slots must hold a shirt.
		foreach(Shirt shirt in shirts)
		{
			if (shirt.unlocked == false)
			{
				return false;
			}
		}
		return true;
	}

	public int NumberOfShirtsUnlocked()
	{
		int number=0;
		foreach(Shirt shirt in shirts)
		{
			if (shirt.unlocked == true)
			{
				number++;
			}
		}
		return number;
	}

}
