/*
 * Colours the four trophy parts, from base to head, with the unlocked or locked material according
 * to whether the stage at the same index has all its shirts unlocked. Awake fills the part array
 * and applies the materials once, and Setup can be called again to refresh them.
 */
using UnityEngine;
using System.Collections.Generic;

public class Trophy : MonoBehaviour
{
    [SerializeField]
    GameObject mHead;
    [SerializeField]
    GameObject mMiddle;
    [SerializeField]
    GameObject mShorts;
    [SerializeField]
    GameObject mBase;
    [SerializeField]
    Material   mUnlocked;
    [SerializeField]
    Material   mLocked;

    GameObject[] mTrophyArray = new GameObject[4];

    void Awake()
    {
        mTrophyArray[0] = mBase;
        mTrophyArray[1] = mShorts;
        mTrophyArray[2] = mMiddle;
        mTrophyArray[3] = mHead;

        Setup();
    }

    public bool Setup(int __limit = 3)
    {
        List<Stage> lStages = ShirtAndStageManager.instance.GetStageList();

        for (int i = 0; i < lStages.Count; i++)
        {
            if (lStages[i].AllShirtsUnlocked())
            {
                // Stage i maps to trophy part i, so the stage list must have no more than four
                // entries.
                mTrophyArray[i].renderer.material = mUnlocked;
            }
            else
            {
                mTrophyArray[i].renderer.material = mLocked;
            }
        }

        return false;
    }
}
