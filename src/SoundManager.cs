/*
 * Central audio player for the game. It holds audio sources assigned in the scene, plays one-shot
 * effects when other scripts ask, and reacts to the game and settings events it subscribes to in
 * Start. Music and ambient volume are driven by HOTween fades, and most fades first kill the
 * existing tweens on the same source so two fades do not fight over volume. The sound and music
 * toggles only set mute flags, so sources keep playing silently. The ambient source is handed in
 * at runtime through SetAmbientSounds, which has to happen before any ambient fade or game over.
 */
using UnityEngine;
using Holoville.HOTween;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Cached instance, filled lazily by the instance getter.
    /// </summary>
    private static SoundManager __sSoundManager = null;

    [SerializeField]
    AudioSource[] mBallKickSounds;
    [SerializeField]
    AudioSource[] mBallHeadSounds;
    [SerializeField]
    AudioSource[] mHitPostSounds;
    [SerializeField]
    AudioSource[] mMenuSounds;
    [SerializeField]
    AudioSource mWhistle;
    [SerializeField]
    AudioSource mMusic;
    [SerializeField]
    AudioSource mPelican;
    [SerializeField]
    AudioSource mGoldenBalls;
    [SerializeField]
    AudioSource mGameOver;
    [SerializeField]
    AudioSource mScored;

    AudioSource mAmbient;

    bool mSoundOn = true;
    bool mMusicOn = true;

    /// <summary>
    /// The first access searches the scene for a GameObject named SoundManager and caches its
    /// component, so that object must exist before any caller uses this. The setter ignores
    /// assignments.
    /// </summary>
    public static SoundManager instance { 
        get
        {
            if (__sSoundManager == null)
            {
                __sSoundManager = GameObject.Find("SoundManager").GetComponent<SoundManager>();
            }

            return __sSoundManager; 
        }

        private set { } 
    }

    /// <summary>
    /// Subscribes to GameManager and SaveManager events, so both singletons must be reachable by
    /// the time Start runs.
    /// </summary>
    void Start()
    {
        GameManager.instance.onScoreChanged += onScoreIncrase;
        GameManager.instance.onGameOver += onGameOver;
        GameManager.instance.onGameRestart += onGameRestart;
        GameManager.instance.onGoldenBallsChange += onGoldenBallChange;
        SaveManager.instance.onMusicSettingToggle += onMusicToggle;
        SaveManager.instance.onSoundSettingToggle += onSoundToggle;
    }

    /// <summary>
    /// Mutes or unmutes the music-type sources (ambient, game over and music) and stores the
    /// setting, so an ambient source set later starts with the right mute state. Music is started
    /// if it is not already playing, so turning music off leaves it playing muted.
    /// </summary>
    void onMusicToggle(bool __on)
    {
        if (mAmbient != null)
        {
            mAmbient.mute = !__on;
        }

        mGameOver.mute  = !__on;
        mMusic.mute     = !__on;
        mMusicOn        = __on;

        if (!mMusic.isPlaying)
        {
            mMusic.Play();
        }
    }

    /// <summary>
    /// Applies the effects setting to every entry of the four arrays and to the single effect
    /// sources. Music, game over and ambient are left to the music setting.
    /// </summary>
    void onSoundToggle(bool __on)
    {
        foreach (AudioSource lKick in mBallHeadSounds)
        {
            lKick.mute = !__on;
        }

        foreach (AudioSource lKick in mBallKickSounds)
        {
            lKick.mute = !__on;
        }

        foreach (AudioSource lKick in mHitPostSounds)
        {
            lKick.mute = !__on;
        }

        foreach (AudioSource lKick in mMenuSounds)
        {
            lKick.mute = !__on;
        }

        mPelican.mute           = !__on;
        mWhistle.mute           = !__on;
        mScored.mute            = !__on;
        mGoldenBalls.mute       = !__on;

        mSoundOn                = __on;
    }

    /// <summary>
    /// Plays the score sound only for a positive score value; zero stays silent.
    /// </summary>
    void onScoreIncrase(int __score, int __total)
    {
        if (__score > 0)
        {
            PlayScoreIncraseSound();
        }
    }

    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so any index from 0 to Length - 1
    /// can be picked. An empty array would throw.
    /// </summary>
    public void PlayRandomPostSound()
    {
        mHitPostSounds[Random.Range(0, mHitPostSounds.Length)].Play();
    }

    public void PlayRandomHeadSound()
    {
        mBallHeadSounds[Random.Range(0, mBallHeadSounds.Length)].Play();
    }

    public void PlayRandomKickSound()
    {
        mBallHeadSounds[Random.Range(0, mBallHeadSounds.Length)].Play();
    }

    public void PlayWhistleSound()
    {
        mWhistle.Play();
    }


    public void PlayPelicanSound()
    {
        mPelican.Play();
    }

    public void PlayScoreIncraseSound()
    {
        mScored.Play();
    }

    /// <summary>
    /// Kills any fade on the game-over source, such as the one onGameRestart starts, before setting
    /// its volume back to 0.8 and restarting it.
    /// </summary>
    public void PlayGameOverSound()
    {
       
        KillAnyTweens(mGameOver);


        mGameOver.volume = 0.8f;
        mGameOver.Play();
    }

    public void PlayGoldenBalls()
    {
        mGoldenBalls.Play();
    }

    /// <summary>
    /// The enum value is used directly as the array index, so mMenuSounds must be ordered to match
    /// MENU_SOUNDS.
    /// </summary>
    public void PlayMenuSound(MENU_SOUNDS __sfx)
    {
        mMenuSounds[(int)__sfx].Play();
    }

    /// <summary>
    /// Starts the new ambient source at zero volume so FadeInAmbientSound can ramp it up, and gives
    /// it the current music mute state.
    /// </summary>
    public void SetAmbientSounds(AudioSource __ambientSound)
    {
        mAmbient        = __ambientSound;
        mAmbient.mute   = !mMusicOn;
        mAmbient.volume = 0f;
    }

    /// <summary>
    /// Fades ambient from its current level to 0.3 over 7 seconds while starting playback.
    /// </summary>
    public void FadeInAmbientSound()
    {
        KillAnyTweens(mAmbient);

        HOTween.To(mAmbient, 7f,
            new TweenParms().Prop("volume", 0.3f));

        mAmbient.Play();
    }

    /// <summary>
    /// Fades ambient to silence over 3 seconds but leaves it playing.
    /// </summary>
    public void FadeOutAmbientSound()
    {
        KillAnyTweens(mAmbient);

        HOTween.To(mAmbient, 3f,
            new TweenParms().Prop("volume", 0f));
    }

    /// <summary>
    /// Lowers music to 0.25 over 3 seconds for gameplay and brings in the ambient loop.
    /// </summary>
    public void FadeMusicToGame()
    {
        KillAnyTweens(mMusic);

        HOTween.To(mMusic, 3f,
            new TweenParms().Prop("volume", 0.25f));

        FadeInAmbientSound();
    }

    /// <summary>
    /// Kills every tweener HOTween holds for the target, so a new fade on the same property starts
    /// from the current value with no competing tween.
    /// </summary>
    void KillAnyTweens(UnityEngine.Object __gameobject)
    {
        List<Holoville.HOTween.Tweener> tweens = HOTween.GetTweenersByTarget(__gameobject, false);

        foreach (Tweener lTween in tweens)
        {
            lTween.Kill();
        }

        tweens.Clear();

    }

    /// <summary>
    /// Raises music to 0.7 over 3 seconds for the menu and fades ambient out.
    /// </summary>
    public void FadeMusicToMenu()
    {
        KillAnyTweens(mMusic);

        HOTween.To(mMusic, 3f,
            new TweenParms().Prop("volume", 0.7f));

        FadeOutAmbientSound();
    }

    /// <summary>
    /// Plays the game-over sting and drops music and ambient to 0.1 at once. FadeMusicToGame then
    /// raises music from 0.1 to 0.25 over 3 seconds and ambient to 0.3 over 7 seconds.
    /// </summary>
    void onGameOver(string obj)
    {
        PlayGameOverSound();

        mAmbient.volume = 0.1f;
        mMusic.volume   = 0.1f;

        FadeMusicToGame();
    }

    /// <summary>
    /// Loops the golden-balls source while the mode is on and stops it when the mode ends.
    /// </summary>
    void onGoldenBallChange(bool __enabled)
    {
        if (__enabled)
        {
            mGoldenBalls.loop = true;
            mGoldenBalls.Play();
        }
        else
        {
            mGoldenBalls.Stop();
        }
    }

    /// <summary>
    /// If the game-over sound is still playing on restart, it is faded down to 0.2 over half a
    /// second instead of being cut off.
    /// </summary>
    void onGameRestart()
    {
        if (mGameOver.isPlaying)
        {
            HOTween.To(mGameOver, 0.5f,
             new TweenParms().Prop("volume", 0.2f));
        }
    }
}
