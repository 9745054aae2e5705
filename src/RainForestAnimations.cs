/*
 * Moves two cloud objects from their start to their end positions in a straight line, over and
 * over, jumping back to the start after each pass. Each tween is started at a random point so the
 * clouds don't move in step.
 */
using Holoville.HOTween;
using UnityEngine;

public class RainForestAnimations : MonoBehaviour
{

    public GameObject mCloud01;
    public GameObject mCloud02;
    public Vector3 mCloud01_Start;
    public Vector3 mCloud01_End;
    public Vector3 mCloud02_Start;
    public Vector3 mCloud02_End;
    public float mCloud01_time;
    public float mCloud02_time;


    // Use this for initialization
    void Start()
    {
        mCloud01.transform.localPosition = mCloud01_Start;
        mCloud02.transform.localPosition = mCloud02_Start;

        Tweener tCloud01 = HOTween.To(mCloud01.transform, mCloud01_time, new TweenParms().Prop("localPosition", mCloud01_End, false).Ease(EaseType.Linear).Loops(-1));
        Tweener tCloud02 = HOTween.To(mCloud02.transform, mCloud02_time, new TweenParms().Prop("localPosition", mCloud02_End, false).Ease(EaseType.Linear).Loops(-1));

        // Cloud 1 begins in the first half of its cycle and cloud 2 in the second half; with a 20
        // s cycle that is 0–10 s and 10–20 s.
        tCloud01.position = Random.Range(0, mCloud01_time * 0.5f);
        tCloud02.position = mCloud02_time * 0.5f + Random.Range(0, mCloud02_time * 0.5f);
    }
}
