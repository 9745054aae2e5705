using UnityEngine;

public class GroundCollision : MonoBehaviour {

    void OnCollisionEnter2D(Collision2D __collision) {
        // Every ball that lands is handed on; GameManager decides whether the run ends.
        Ball lBall = __collision.gameObject.GetComponent<Ball>();
        GameManager.instance.BallHitGround(lBall);
    }
}
