/*
 * Turns a press on a horizontal slider into left or right moves. On each tk2dUIManager input
 * update while the item is pressed, the touch is raycast onto the UI colliders. The offset from
 * the slider centre becomes a fraction of half the box width, the knob sprite follows the touch,
 * and GameManager gets a move. When the item is not pressed, the knob snaps back to centre and the
 * hold flag clears.
 */
using UnityEngine;

public class Slider : MonoBehaviour 
{
	private tk2dUIItem mUIITem;
	// Use this for initialization
	void Start () 
	{
		mUIITem = gameObject.GetComponent<tk2dUIItem>();
		tk2dUIManager.Instance.OnInputUpdate += onUIMovementUpdate;
		Debug.Log("READY");
	}

	private void HandleOnDownUIItem (tk2dUIItem obj)
	{
		Debug.Log(obj.Touch.position);
		UpdateSliderPosition(obj.Touch.position);
		tk2dUIManager.Instance.OnInputUpdate += onUIMovementUpdate;
	}

	private void UpdateSliderPosition(Vector2 __position)
	{
		RaycastHit hitInfo;
		
		tk2dUICamera cam = tk2dUIManager.allCameras[0]; //arbitrary choice
		var ray = cam.HostCamera.ScreenPointToRay(__position);
		// A touch that hits nothing leaves the knob and the flags unchanged.
		if (!Physics.Raycast(ray, out hitInfo, cam.HostCamera.farClipPlane, cam.FilteredMask))
			return;

		float diff = hitInfo.point.x - transform.position.x;
		// Divides by half the collider width, so -1 and 1 mark the box edges at unit scale. For
		// example, with a width of 4 and a touch 1.6 to the right, 1.6 * 2 / 4 = 0.8.
		float percentage = (diff * 2.0f / ((BoxCollider)collider).size.x);

		Debug.Log("percentage: " + percentage);

		UI.instance.mDoubleTapHold = false;

		// Past 0.2 in either direction a move is sent on every update, and past 0.75
		// mDoubleTapHold is also set. Between -0.2 and 0.2 no move is sent.
		if (percentage >= 0.2)
		{
			if (percentage >= 0.75)
			{
				UI.instance.mDoubleTapHold = true;
			}
			GameManager.instance.MoveRightButtonPressed();
		}
		else if (percentage < -0.2)
		{
			if (percentage < -0.75)
			{
				UI.instance.mDoubleTapHold = true;
			}
			GameManager.instance.MoveLeftButtonPressed();
		}
		else 
		{
			
		}

		Vector3 localPos = mSliderSprite.transform.localPosition;
		localPos.x = diff;
		mSliderSprite.transform.localPosition = localPos;
	}

	private void HandleOnUpUIItem (tk2dUIItem obj) 
	{
		tk2dUIManager.Instance.OnInputUpdate -= onUIMovementUpdate;
	}
	
	public tk2dSprite mSliderSprite;

	private void onUIMovementUpdate()
	{
		if (mUIITem.IsPressed)
		{
			UpdateSliderPosition(mUIITem.Touch.position);
		}
		else 
		{
			Vector3 localPos = mSliderSprite.transform.localPosition;
			localPos.x = 0.0f;
			mSliderSprite.transform.localPosition = localPos;
			UI.instance.mDoubleTapHold = false;
		}

	}

	// Update is called once per frame
	void Update () 
	{
		
	}
}
