/*
 * Steps through a tutorial made of paired left and right panels. mStepIndex selects the current
 * pair, and the progress text shows it as step/total. Next moves forward until the last step,
 * where it clears the tutorial flag and ends the tutorial so the game starts. The exit button
 * steps back, or from the first step returns to the main menu. Ending hides the controls and the
 * other panels, slides the current pair out and destroys this object when the left panel finishes.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
    [SerializeField]
    MenuTranslationToScreen[]       mPrefabNamesLeft;
    [SerializeField]
    MenuTranslationToScreen[]       mPrefabNamesRight;

    [SerializeField]
    tk2dUIItem                      mNextButton;

    [SerializeField]
    tk2dUIItem                      mExitButton;

    [SerializeField]
    tk2dTextMesh                    mProgressMesh;

    int                             mStepIndex;
    MenuTranslationToScreen         mLeftMenu;
    MenuTranslationToScreen         mRightMenu;
    bool                            mStartGameOnKill = false;

    void Start()
    {
        // Begins on the first pair. Both arrays are indexed with the same step, so they must be
        // the same length.
        mLeftMenu   = mPrefabNamesLeft[0];
        mRightMenu  = mPrefabNamesRight[0];
        mNextButton.OnClick += onNextButtonClick;
        mExitButton.OnClick += onPreviousButtonClick;
    }

    void onNextButtonClick()
    {
        // On the last step, e.g. mStepIndex 2 with three steps, mStepIndex + 1 equals Length, so
        // the button finishes the tutorial instead of advancing.
        if (mStepIndex + 1 < mPrefabNamesLeft.Length)
        {
            NextStep();
        }
        else
        {
            mStartGameOnKill = true;
            SaveManager.instance.SetTutorialFlag(false);
            KillManager();
        }
    }

    void onPreviousButtonClick()
    {
        if (mStepIndex - 1 >= 0)
        {
            PreviousStep();
        }
        else
        {
            GameManager.instance.GotoMainMenu();
            KillManager();
        }
    }

    void KillManager()
    {
        mNextButton.gameObject.SetActive(false);
        mExitButton.gameObject.SetActive(false);

        mProgressMesh.gameObject.SetActive(false);

        foreach (MenuTranslationToScreen step in mPrefabNamesLeft)
        {
            if (mLeftMenu != step)
            {
                step.gameObject.SetActive(false);
            }
        }

        foreach (MenuTranslationToScreen step in mPrefabNamesRight)
        {
            if (mRightMenu != step)
            {
                step.gameObject.SetActive(false);
            }
        }

        mLeftMenu.Move(false);
        mRightMenu.Move(false);

        // Only the left panel's exit is awaited. The handler unsubscribes itself before destroying
        // this manager.
        mLeftMenu.onTranslationOFFFinished += onFinishedAnimation;
    }

    void onFinishedAnimation()
    {
        mLeftMenu.onTranslationOFFFinished -= onFinishedAnimation;

        if (mStartGameOnKill)
        {
            GameManager.instance.StartGameDelayed();
        }

        Destroy(gameObject);
    }

    /// <summary>
    /// Moving back only slides the earlier pair in; the panels being left are not moved out here.
    /// </summary>
    void PreviousStep()
    {
        mStepIndex--;
        mLeftMenu = mPrefabNamesLeft[mStepIndex];
        mRightMenu = mPrefabNamesRight[mStepIndex];
        mLeftMenu.Move(true);
        mRightMenu.Move(true);

        mProgressMesh.text = string.Format("{0}/{1}", mStepIndex + 1, mPrefabNamesRight.Length);
    }

    /// <summary>
    /// Slides the current pair out before switching to the next one; the new pair is not moved in
    /// here.
    /// </summary>
    public void NextStep()
    {
        mStepIndex++;
        mLeftMenu.Move(false);
        mRightMenu.Move(false);

        mLeftMenu = mPrefabNamesLeft[mStepIndex];
        mRightMenu = mPrefabNamesRight[mStepIndex];

        mProgressMesh.text = string.Format("{0}/{1}", mStepIndex + 1, mPrefabNamesRight.Length);
    }
}
