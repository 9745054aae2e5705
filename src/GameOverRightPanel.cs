/*
 * Right-hand game-over panel. It shows the current stage's high score and a pulsing button that
 * either shares or rates. Each time the panel starts moving on screen, TranslationONStart chooses
 * the mode and starts the pulse; moving off pauses the pulse. Start has to run before the first
 * translation, because it creates the pulse tween and hooks up the button.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class GameOverRightPanel : MenuTranslationToScreen
{
    [SerializeField]
    private tk2dTextMesh mHighScoreText;

    [SerializeField]
    private tk2dTextMesh mTitleText;

    [SerializeField]
    private tk2dSprite mShareIcon;

    [SerializeField]
    private tk2dUIItem mShareButton;

    private Tweener mSharePulse;

    [SerializeField]
    private Texture2D mShareImage;

    private bool mShareActivated;

    private int mRateCounter;

    [SerializeField]
    private int mMaxRate;

    private bool mTakingScreenshot;

    void Start()
    {
        // Transation stuff that lets us know we've hit the target position
        InitTransation();

        // A relative scale tween that loops forever, yoyo style. It is created paused and only
        // plays while the panel is on screen.
        mSharePulse = HOTween.To(mShareIcon, 0.5f, new TweenParms().Prop("scale", new Vector3(-0.05f, -0.05f, 1f), true).Loops(-1, LoopType.YoyoInverse).
            Ease(EaseType.Linear));
        mSharePulse.Pause();

        mShareButton.OnClick += onShareButtonDown;
	}

    private void ShareMode(bool __shareOn)
    {
        if(__shareOn)
        {
            mShareIcon.SetSprite("SM_ShareButton");
            mTitleText.text = "SHARE";
        }
        else
        {
            mShareIcon.SetSprite("SM_RateButton");
            mTitleText.text = "RATE";
        }

        mShareActivated = __shareOn;
    }
	
	// Update is called once per frame
	void Update () 
    {

	}

    private void onShareButtonDown()
    {
        if (mShareActivated)
        {
            StartCoroutine("screenshot");
        }
        else
        {
            // Rate mode shows a toast and opens the store page.
            AndroidToast.ShowToastNotification("Thankyou for rating Soccer Monkey!", 5);

            Application.OpenURL("market://details?id=co.uk.quatarex.soccermonkey");
        }
    }

    private IEnumerator screenshot()
    {
        // Waiting for the end of the frame lets ReadPixels read the finished frame.
        yield return new WaitForEndOfFrame();

        Debug.Log("SCREENSHOT");

        Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);

        // Read screen contents into the texture
        tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        tex.Apply();
        Destroy(tex);
    }

    protected override void TranslationONStart()
    {
        mHighScoreText.text = ShirtAndStageManager.instance.currentStage.highScore.ToString();

        mSharePulse.Play();

        mRateCounter++;

        // && binds tighter than ||, so rate mode is always used on Android. Elsewhere it is used
        // only once the counter reaches mMaxRate and the score is below the high score. For
        // example, with mMaxRate 3 and a score under the high score on the third showing, rate
        // mode is shown and the counter resets; otherwise the counter keeps growing.
        if (mRateCounter >= mMaxRate && GameManager.instance.mScore < ShirtAndStageManager.instance.currentStage.highScore || Application.platform == RuntimePlatform.Android)
        {
            ShareMode(false);
            mRateCounter = 0;
        }
        else
        {
            ShareMode(true);
        }

    }

    protected override void TranslationOFFStart()
    {
        mSharePulse.Pause();
    }
}
