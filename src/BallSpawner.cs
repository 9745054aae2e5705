/*
 * Instantiates a ball prefab at one of two spawn points and pushes it downward with a randomly
 * sized force. If golden mode is requested or the inspector force flag is set, the golden spawn
 * point and golden speed range are used; otherwise the normal ones are. The ball's sprite follows
 * only the argument, so forcing golden balls changes position and speed but not the sprite.
 */
using UnityEngine;

public class BallSpawner : MonoBehaviour
{
    [SerializeField]
	private GameObject mBallPrefab;

    [SerializeField]
    private Transform mSpawnPosition;

    [SerializeField]
    private Transform mSpawnGoldenPosition;

	[SerializeField]
	private GameObject mBouncerGameObject;

	[SerializeField]
	private float mMinBouncerPositionY;

	[SerializeField]
	private float mMaxBouncerPositionY;

    [SerializeField]
    private bool mForceGoldenBalls;

    [SerializeField]
    private float mFireBallSpeedMin = 50;

	[SerializeField]
	private float mFireBallSpeedMax = 270;

    [SerializeField]
    private float mFireGoldenBallSpeedMin = 50;

    [SerializeField]
    private float mFireGoldeBallSpeedMax = 270;


	public GameObject SpawnBall(bool __goldrenModeEnabled)
	{
		Transform lSpawnPosition;

        float lShootSpeed = 0;

        if (!__goldrenModeEnabled && !mForceGoldenBalls)
        {
            lSpawnPosition = mSpawnPosition;
            lShootSpeed = Random.Range(mFireBallSpeedMin, mFireBallSpeedMax);
        }
        else
        {
            lSpawnPosition = mSpawnGoldenPosition;
            lShootSpeed = Random.Range(mFireGoldenBallSpeedMin, mFireGoldeBallSpeedMax);
        }

        Vector3 lBallPosition = lSpawnPosition.position;

        // The depth of -3.5 is written back into the spawn transform itself, so the spawn point
        // keeps this z from then on. It matches the depth used for the menu ball.
        lBallPosition.z = -3.5f;
        lSpawnPosition.position = lBallPosition;

        GameObject lBall = (GameObject)Instantiate(mBallPrefab, lSpawnPosition.position, lSpawnPosition.rotation);

		// lShootSpeed is a force applied once, straight down, not a velocity set directly.
		lBall.rigidbody2D.AddForce(-Vector2.up * lShootSpeed);
        
		// Every spawned ball takes the one inertia value shared through GameManager.
		lBall.rigidbody2D.inertia = GameManager.instance.mBallInertia;

        lBall.GetComponent<Ball>().SetGoldenMode(__goldrenModeEnabled);

		return lBall;
	}
}
