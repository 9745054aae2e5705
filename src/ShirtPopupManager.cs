/*
 * Turns each onShirtUnlocked event into a popup created under this object. A new unlock first
 * closes the popup at the head of the queue. MenuTimeFinished, which a popup calls when its time
 * runs out, dequeues the oldest popup and closes it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShirtPopupManager : MonoBehaviour 
{

//time the menu is displaued for
	[SerializeField]
	private float mTimeToShow;
	[SerializeField]
	private GameObject mUIPrefab;

	//menu stuff
	private Queue<ShirtPopup> mPopup = new Queue<ShirtPopup>();

	// Use this for initialization
	void Start () 
	{
		ShirtAndStageManager.instance.onShirtUnlocked += onShirtUnlocked;
	}

	private void onShirtUnlocked(Shirt __shirt)
	{
		GameObject ui = (GameObject) GameObject.Instantiate(mUIPrefab);
		ShirtPopup menu = ui.transform.FindChild("Menu").GetComponent<ShirtPopup>();

		// Setting parent keeps the world position, so the prefab's local position is applied
		// again.
		Vector3 localPosition = ui.transform.localPosition;
		ui.transform.parent = transform;
		ui.transform.localPosition = localPosition;

		//if theres another menu showing then finish it
		if (mPopup.Count != 0)
		{
			ShirtPopup previousMenu = mPopup.Dequeue();
			previousMenu.Move(false);
		}
		// Setup runs before Move(true), so the sprite and timer are ready when the popup slides
		// on.
		menu.Setup(mTimeToShow , __shirt , this);
		mPopup.Enqueue(menu);
		menu.Move(true);
	}
	

	public void MenuTimeFinished()
	{
		ShirtPopup menu = mPopup.Dequeue();
		menu.Move(false);
	}

	private void ClearPopups()
	{
		MenuTimeFinished();
	}

}
