/*
 * Stage selection panel that pages through the stage list from ShirtAndStageManager one stage at a
 * time. An unlocked stage shows its details and shirt progress; a locked stage shows the points
 * still needed. mCurrentStageIndex and mCurrentStage are updated together, and RefreshData redraws
 * every widget from mCurrentStage after each change. The switch button changes the active stage
 * only when the viewed stage is unlocked and not already active. Moving the panel out destroys its
 * parent object once the exit translation ends.
 */
using UnityEngine;

public class StageSelectUI : MenuTranslationToScreen
{
    [SerializeField]
    tk2dUIItem      mStageBackButton ;

    [SerializeField]
    tk2dUIItem      mStageNextButton ;

    [SerializeField]
    tk2dTextMesh    mCurrentStageText;

    [SerializeField]
    tk2dSprite      mBallIcon;

    [SerializeField]
    tk2dTextMesh    mToGoTextfield;

    [SerializeField]
    tk2dSprite      mThumbNail;

    [SerializeField]
    tk2dUIItem      mSwitchStageButton;
    [SerializeField]
    tk2dUIItem      mCloseButton;

    [SerializeField]
    Trophy          mTrophy;
    [SerializeField]
    tk2dUIItem      mTrophyClicker;

    [SerializeField]
    tk2dSprite      mShirtNumber;

    [SerializeField]
    tk2dTextMesh    mShirtNumberText;

    /// <summary>
    /// Index into the stage list; it starts at the first stage each time the panel opens.
    /// </summary>
    int             mCurrentStageIndex = 0;
    Stage           mCurrentStage;

    /// <summary>
    /// Hooks up the buttons, loads stage 0, draws it and slides the panel on screen.
    /// </summary>
    void Start()
    {
        InitTransation();
        mStageBackButton.OnClick    += onStageBackButton;
        mStageNextButton.OnClick    += onStageNextButton;
        mCloseButton.OnClick        += onCloseButton;
        mTrophyClicker.OnClick      += onTrophyClickButton;
        mSwitchStageButton.OnClick  += onSwitchStageButton;

        var lStages = ShirtAndStageManager.instance.GetStageList();

        mCurrentStage   = lStages[mCurrentStageIndex];

        RefreshData();

        Move(true);
    }

    void onCloseButton()
    {
        Move(false);        
    }

    /// <summary>
    /// Clamps at the last stage, so pressing next on the final stage redraws the same stage and
    /// still plays the sound.
    /// </summary>
    void onStageNextButton()
    {
        var lStages = ShirtAndStageManager.instance.GetStageList();
        mCurrentStageIndex = Mathf.Min(mCurrentStageIndex + 1, lStages.Count - 1);

        mCurrentStage = lStages[mCurrentStageIndex];

        SoundManager.instance.PlayMenuSound(MENU_SOUNDS.MENU_BACK);
        RefreshData();
    }

    /// <summary>
    /// On the first stage the back button closes the panel instead of paging. Otherwise it steps
    /// back one stage, and the Max clamp keeps the index at 0 or above.
    /// </summary>
    void onStageBackButton()
    {
        if (mCurrentStageIndex == 0)
        {
            Move(false);
            return;
        }

        var lStages = ShirtAndStageManager.instance.GetStageList();
        mCurrentStageIndex = Mathf.Max(mCurrentStageIndex - 1, 0);

        mCurrentStage = lStages[mCurrentStageIndex];

        RefreshData();

        SoundManager.instance.PlayMenuSound(MENU_SOUNDS.MENU_BACK);
    }

    /// <summary>
    /// Unlocks a locked stage once the saved rolling score is above its required score. The
    /// difference must be negative, so equal scores are not enough. For example, a stage score of
    /// 500 with a rolling score of 520 gives -20 and unlocks.
    /// </summary>
    void RefreshData()
    {
        if (!mCurrentStage.unlocked && (mCurrentStage.score - SaveManager.instance.currentRollingScore) < 0)
        {
            mCurrentStage.unlocked = true;
        }

        if (mCurrentStage.unlocked)
        {
            
            mToGoTextfield.gameObject.SetActive(false);

            mBallIcon.gameObject.SetActive(false);

            mCurrentStageText.text  = mCurrentStage.screenText;

            mThumbNail.color        = Color.white;
            mSwitchStageButton.GetComponent<tk2dSprite>().color     = Color.white;
            mSwitchStageButton.transform.FindChild("tick").GetComponent<tk2dSprite>().color     = Color.white;

            // check for trophy
            int lUnlockedShirts = mCurrentStage.NumberOfShirtsUnlocked();

            // Eight unlocked shirts counts as a complete stage and shows the trophy in place of
            // the shirt counter. Otherwise the counter reads, for example, 5/8.
            if (lUnlockedShirts == 8)
            {
                //  setup trophy
                mTrophy.gameObject.SetActive(true);
                mTrophy.Setup(mCurrentStage.ID);
                mShirtNumber.gameObject.SetActive(false);
            }
            else
            {
                //  hide trophy
                mTrophy.gameObject.SetActive(false);
                mShirtNumber.gameObject.SetActive(true);
                mShirtNumberText.text   = string.Format("{0}/8", lUnlockedShirts);
            }
        }
        else
        {
            mToGoTextfield.gameObject.SetActive(true);
            mBallIcon.gameObject.SetActive(true);

            // Treats ID - 1 as the list position of the previous stage; the locked-view text
            // depends on whether that stage is unlocked.
            Stage lLastStage = ShirtAndStageManager.instance.GetStageList()[mCurrentStage.ID - 1];

            // If the previous stage is open, the points left are counted from the rolling score,
            // e.g. 800 - 650 gives "150 to go". Otherwise the full gap between the two stages'
            // thresholds is shown.
            if (lLastStage.unlocked)
            {
                mToGoTextfield.text = string.Format("{0} to go", mCurrentStage.score - SaveManager.instance.currentRollingScore);
            }
            else
            {
                mToGoTextfield.text = string.Format("{0} to go", mCurrentStage.score - lLastStage.score);
            }

            //  hide trophy
            mTrophy.gameObject.SetActive(false);
            mShirtNumber.gameObject.SetActive(true);
            mShirtNumberText.text  = string.Format("{0}/8", "0");



            mCurrentStageText.text  = "???";

            

            // Dark gray tint for a locked stage's thumbnail and switch button.
            Color Gray              = new Color(0.152941182f, 0.152941182f, 0.152941182f);

            mThumbNail.color        = Gray;
            mSwitchStageButton.GetComponent<tk2dSprite>().color     = Gray;
            mSwitchStageButton.transform.FindChild("tick").GetComponent<tk2dSprite>().color     = Gray;

            
        }

        mThumbNail.SetSprite(mCurrentStage.thumbnailName);

        // The switch sprite is lit only for the stage that is currently active.
        if (mCurrentStage == ShirtAndStageManager.instance.currentStage)
        {
            mSwitchStageButton.GetComponent<tk2dSprite>().SetSprite("GB_SwitchLit");
            
        }
        else
        {
            mSwitchStageButton.GetComponent<tk2dSprite>().SetSprite("GB_SwitchUnlit");
        }
    }

    /// <summary>
    /// Ignores the press when the viewed stage is already active or still locked. Otherwise it
    /// switches stage, reports the change and redraws, so the switch sprite now shows lit.
    /// </summary>
    void onSwitchStageButton()
    {
        if (mCurrentStage != ShirtAndStageManager.instance.currentStage)
        {
            if (mCurrentStage.unlocked)
            {
                ShirtAndStageManager.instance.ChangeStage(mCurrentStage);

                Anal.instance.ReportChangeStage(mCurrentStage, "StageSelectUI");

                RefreshData();
            }
        }
    }

    /// <summary>
    /// Runs when the exit translation ends. It unhooks the page and switch handlers and destroys
    /// the parent object, which removes the whole panel.
    /// </summary>
    protected override void TranslationOFFFinished()
    {
        mStageBackButton.OnClick -= onStageBackButton;
        mStageNextButton.OnClick -= onStageNextButton;
        mSwitchStageButton.OnClick -= onSwitchStageButton;
        Destroy(transform.parent.gameObject);
    }

    /// <summary>
    /// Each click instantiates a new TrophyPanel prefab loaded from Resources.
    /// </summary>
    void onTrophyClickButton()
    {
        Instantiate(Resources.Load("Prefabs/TrophyPanel", typeof(GameObject)));
        Debug.Log("TROPHY");
    }

    /// <summary>
    /// Escape closes the panel the same way the close button does, and returns true.
    /// </summary>
    public override bool EscapeButtonDown()
    {
        Move(false);
        return true;
    }
}
