/*
 * Shows the current stage's high score on a menu branch and plays an idle toucan animation while
 * the branch is on screen. It works through the MenuTranslationToScreen hooks: the text refreshes
 * on stage change and when the move onto the screen begins, and the toucan coroutine starts when
 * that move finishes and stops when the move off begins.
 */
using System.Collections;
using System.Collections.Generic;
using Spine;
using UnityEngine;

public class ScoreBranch : MenuTranslationToScreen {
    bool mBranchCurrentlyOnScreen;
    public tk2dTextMesh mHighScoreText;
    public SkeletonAnimation mToucan;

    void Start() {
        InitTransation();
        ShirtAndStageManager.instance.onStageChange += onStageChange;
    }

    /// <summary>
    /// The null check allows for teardown order, where the manager may already be gone.
    /// </summary>
    protected override void onDeath() {
        if (ShirtAndStageManager.instance != null)
            ShirtAndStageManager.instance.onStageChange -= onStageChange;
    }
    void onStageChange(Stage __stage) {
        UpdateHighScoreText(__stage.highScore);
    }
    protected override void TranslationONStart() {
        UpdateHighScoreText(ShirtAndStageManager.instance.currentStage.highScore);
    }
    protected override void TranslationOFFStart() {
        StopCoroutine("CR_ToucanAnimations");
    }

    public void UpdateHighScoreText(int __highScore) {
        mHighScoreText.text = __highScore.ToString();
    }
    protected override void TranslationONFinished() {
        // Stopping before starting keeps only one toucan loop running.
        StopCoroutine("CR_ToucanAnimations");
        StartCoroutine("CR_ToucanAnimations");
    }

    /// <summary>
    /// Plays "toucan_moving" once, then, whenever track 0 is empty and the 3–4.5 s timer has run
    /// out, plays a blink; after four blinks the next turn plays "toucan_moving" and the count
    /// resets.
    /// </summary>
    IEnumerator CR_ToucanAnimations() {
        mToucan.state.SetAnimation(0, "toucan_moving", false);
        float blinkTime = Random.Range(3f, 4.5f);
        int blinkCount = 0;
        while (true) {
            // The timer keeps counting while a clip plays, so if it has run out, the next clip
            // starts on the first frame the track is empty.
            blinkTime -= Time.deltaTime;
            if (mToucan.state.GetCurrent(0) == null && blinkTime <= 0) {
                if (blinkCount == 4) {
                    mToucan.state.SetAnimation(0, "toucan_moving", false);
                    blinkCount = 0;
                }
                else {
                    mToucan.state.SetAnimation(0, "toucan_blink", false);
                    blinkCount++;
                }
                blinkTime = Random.Range(3f, 4.5f);
            }
            yield return null;
        }
    }
}
