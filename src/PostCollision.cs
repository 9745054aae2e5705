/*
 * Plays a random post sound each time a 2D collision starts on this object.
 */
using UnityEngine;

public class PostCollision : MonoBehaviour {

    void OnCollisionEnter2D(Collision2D __collision) {
        SoundManager.instance.PlayRandomPostSound();
    }
}
