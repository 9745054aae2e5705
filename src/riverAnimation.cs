/*
 * Scrolls the renderer's main texture offset by mScrollSpeed units per second, animating a flowing
 * river.
 */
using UnityEngine;

public class riverAnimation : MonoBehaviour {
	public Vector2 mScrollSpeed = new Vector2(0.05f,0.0f);
	Vector2 mOffset = new Vector2(0f,0f);
	
	// Update is called once per frame
	void Update () {
		mOffset = mOffset + mScrollSpeed * Time.deltaTime;
		
		renderer.material.SetTextureOffset("_MainTex", mOffset);
	
	}
}
