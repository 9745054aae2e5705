/*
 * Shows the time until the next ball as a clock fill, and can hide the whole clock, collider
 * included.
 */
using UnityEngine;

public class HudTimer : MonoBehaviour
{
	private Material			mMaterialToChange;
	
	// Use this for initialization
	void Start ()
	{
		GameManager.instance.onBallTimerChanged += onBallTimerChanged;
	
		mMaterialToChange = transform.FindChild("ClockFiller").GetComponent<Renderer>().material;
	}
	
	public void SetVisible(bool __visible)
	{
		renderer.enabled = __visible;
		
		foreach (Transform child in transform)
		{
			child.renderer.enabled = __visible;
		}

		renderer.collider.enabled = __visible;
	}
	
	private void onBallTimerChanged(float __timeleft, float __timeBetweenBalls)
	{
		// The elapsed fraction is mapped to 0.2..0.8: 3 s left of 10 gives 0.7, which becomes
		// 0.62.
		float inValue = 1f - (__timeleft / __timeBetweenBalls);
		
		float inRangeMax = 1;
		float outRange = 0.6f;
		
		float outValue = (inValue * outRange) / inRangeMax + 0.2f;
		
		mMaterialToChange.SetFloat("_fillRate", outValue);
	}
}
