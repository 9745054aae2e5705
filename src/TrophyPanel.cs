/*
 * Trophy panel that slides in on Start, slides out on close or Escape, and destroys its parent
 * object once the exit translation finishes.
 */
using UnityEngine;

public class TrophyPanel : MenuTranslationToScreen
{
    [SerializeField]
    tk2dTextMesh    mCurrentStageText;
    [SerializeField]
    tk2dUIItem      mCloseButton;
    [SerializeField]
    Trophy          mTrophy;

    void Start()
    {
        InitTransation();
        mCloseButton.OnClick += onCloseButton;
        Move(true);

    }

    void onCloseButton()
    {
        Move(false);
    }

    protected override void TranslationOFFFinished()
    {
        Destroy(transform.parent.gameObject);
    }

    public override bool EscapeButtonDown()
    {
        Move(false);
        return true;
    }
}
