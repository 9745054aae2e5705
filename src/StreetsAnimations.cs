/*
 * Drifts four background clouds endlessly. Each cloud is placed at its start position, then
 * tweened linearly to its end position over its own duration and looped forever with Loops(-1).
 * The tween positions are then moved forward so the clouds do not all begin at their start points.
 */
using UnityEngine;
using Holoville.HOTween;

public class StreetsAnimations : MonoBehaviour
{
    public GameObject   mCloud01, mCloud02, mCloud03, mCloud04;
    public Vector3      mCloud01_Start, mCloud01_End;
    public Vector3      mCloud02_Start, mCloud02_End;
    public Vector3      mCloud03_Start, mCloud03_End;
    public Vector3      mCloud04_Start, mCloud04_End;

    public float        mCloud01_time, mCloud02_time, mCloud03_time, mCloud04_time;

    void Start()
    {
        mCloud01.transform.localPosition        = mCloud01_Start;
        mCloud02.transform.localPosition        = mCloud02_Start;
        mCloud03.transform.localPosition        = mCloud03_Start;
        mCloud04.transform.localPosition        = mCloud04_Start;

        Tweener first  = HOTween.To(mCloud01.transform, mCloud01_time, new TweenParms()
            .Prop("localPosition", mCloud01_End)
            .Ease(EaseType.Linear)
            .Loops(-1));

        Tweener second = HOTween.To(mCloud02.transform, mCloud02_time, new TweenParms()
            .Prop("localPosition", mCloud02_End)
            .Ease(EaseType.Linear)
            .Loops(-1));

        Tweener third = HOTween.To(mCloud03.transform, mCloud03_time, new TweenParms()
            .Prop("localPosition", mCloud03_End)
            .Ease(EaseType.Linear)
            .Loops(-1));

        Tweener fourth = HOTween.To(mCloud04.transform, mCloud04_time, new TweenParms()
            .Prop("localPosition", mCloud04_End)
            .Ease(EaseType.Linear)
            .Loops(-1));


        // Moving each tween's playhead spreads the clouds out. The first, third and fourth start
        // somewhere in their first half; the second starts in its second half, so with a 20-second
        // duration it begins between 10 and 20 seconds in.
        first.position  = Random.Range(0f, mCloud01_time * 0.5f);
        second.position = (mCloud02_time * 0.5f) + Random.Range(0f, mCloud02_time * 0.5f);
        third.position  = Random.Range(0f, mCloud03_time * 0.5f);
        fourth.position = Random.Range(0f, mCloud04_time * 0.5f);
    }
}
