/*
 * Holds one shirt's fixed data and its changing unlock state. The ID, names, texture, shorts
 * colour and ISO text are set once in the constructor. The stage, unlockedScore, unlocked and
 * unlockSeen values are filled in later, when stages and save data are loaded.
 */
using UnityEngine;

public class Shirt 
{
	public Shirt(int __id , string __shirt , string __shirtTexture, string __screenText, Color __shortsColour , string __iso)
	{
		ID = __id;
		shirt = __shirt;
		shirtTexture =__shirtTexture;
		screenText = __screenText;
		shortsColour = __shortsColour;
		ISO = __iso;
		// Every shirt starts locked and unseen, and later loading sets these flags after
		// construction.
		unlocked = false;
		unlockSeen = false;
	}

	public int ID
	{
		get;
		private set;
	}
	public string shirt
	{
		get;
		private set;
	}
	public string screenText
	{
		get;
		private set;
	}
	public string shirtTexture
	{
		get;
		private set;
	}

	public Color shortsColour
	{
		get;
		private set;
	}

	public string ISO
	{
		get;
		private set;
	}

	//might be redundant
	public Stage stage
	{
		get;
		set;
	}

	public int unlockedScore
	{
		get;
		set;
	}

	//unlocked
	public bool unlocked
	{
		get;
		set;
	}	

	//stops icons flashing when shirts have already been unlocked
	public bool unlockSeen
	{
		get;
		set;
	}
}
