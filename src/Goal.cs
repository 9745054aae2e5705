using UnityEngine;

public class Goal : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
    }

	private void OnTriggerEnter2D(Collider2D __otherObject) 
    {
		Debug.Log("GOAAAAL");
        Ball lBall = __otherObject.gameObject.GetComponent<Ball>();
		// A ball that already scored is skipped, so each ball scores at most once.
		if(!lBall.mWentInGoal){
			GameManager.instance.BallInNet(lBall);
		}
	}
}
