using UnityEngine;

public class MissedGoal : MonoBehaviour 
{
	private void OnTriggerEnter2D(Collider2D __otherObject) 
    {
        // A ball past the goal is removed and the next one forced.
        Ball lBall = __otherObject.gameObject.GetComponent<Ball>();
		GameManager.instance.BallMissedGoal(lBall);
	}
}
