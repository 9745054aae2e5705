/*
 * Keeps the player's settings, rolling score, stage, shirt and per-stage high scores, and stores
 * them in PlayerPrefs as two AES-encrypted, base64 JSON strings: "a" holds settings, misc values
 * and scores, and "b" holds the block from ShirtAndStageManager. The instance is found by object
 * name on first access, and that access also runs Init, which subscribes to game and shirt/stage
 * events. A change schedules one save 0.2 s later through Invoke, nothing is scheduled while
 * mFirstLoad is true, and quitting forces both saves unless the data was reset. LoadDataNormal
 * reads "a" and then calls LoadShirtData for "b".
 */
using System.Collections.Generic;
using Boomlagoon.JSON;
using System;
using UnityEngine;

public class SaveManager : MonoBehaviour {
    static SaveManager __sSaveManager;
    /// <summary>
    /// Lazy lookup: the first access finds the "SaveManager" object and calls Init, so events are
    /// hooked before any caller uses the instance.
    /// </summary>
    public static SaveManager instance {
        get {
            if (__sSaveManager == null) {
                __sSaveManager = GameObject.Find("SaveManager").GetComponent<SaveManager>();
                __sSaveManager.Init();
            }
            return __sSaveManager;
        }
        private set { }
    }

    public int currentRollingScore { get; private set; }
    public bool mMusicSetting { get; private set; }
    public bool mSoundSetting { get; private set; }
    public bool mShowTutorial { get; private set; }
    public int mCurrentStageID { get; private set; }
    public string mCurrentShirt { get; private set; }
    /// <summary>
    /// True from Init until set from outside; while true, no delayed save is scheduled and stage or
    /// shirt changes don't save.
    /// </summary>
    public bool mFirstLoad { get; set; }
    public Action<int> onRollingScoreChange;
    public Action<bool> onMusicSettingToggle;
    public Action<bool> onSoundSettingToggle;


    /// <summary>
    /// The four key fields are joined as decimal text to form the cipher key in Encrypt and
    /// Decrypt; changing any of them leaves existing saves unreadable.
    /// </summary>
    uint mKey1;
    uint mKey2;
    uint mKey3;
    uint mKey4;

    /// <summary>
    /// Set by ResetSaveData so OnApplicationQuit doesn't write the deleted data back.
    /// </summary>
    bool mResetSaveFlag;
    /// <summary>
    /// These two flags are true while a save is pending through Invoke; each save method clears its
    /// own flag.
    /// </summary>
    bool mSaveShirtBlockDelayed;
    bool mSaveNormalBlockDelayed;

    /// <summary>
    /// Written into both blocks; loading never reads it.
    /// </summary>
    string mSaveVersion = "v0.01";

    public void Init() {
        mKey1 = 14465111;
        mKey2 = 33337272;
        mKey3 = 15488821;
        mKey4 = 88888888;

        mCurrentStageID = 0;
        mFirstLoad = true;
        GameManager.instance.onScoreChanged += onScoreChange;
        GameManager.instance.onGameOver += onGameOver;
        ShirtAndStageManager.instance.onStageChange += onChangeStage;
        ShirtAndStageManager.instance.onShirtChange += onShirtChange;
    }

    void onGameOver(string obj) {
        SaveNormalBlockDelayed();
        SaveShirtBlockDelayed();
    }

    public void SetTutorialFlag(bool __show) {
        mShowTutorial = __show;
    }

    void onChangeStage(Stage __newStage) {
        mCurrentStageID = __newStage.ID;
        if(!mFirstLoad)
            SaveNormalBlockDelayed();
    }
    void onShirtChange(Shirt __shirt) {
        mCurrentShirt = __shirt.shirt;
        if(!mFirstLoad)
            SaveNormalBlockDelayed();
    }

    /// <summary>
    /// Only positive changes count, so the rolling score only grows; +10 then -5 adds 10.
    /// </summary>
    void onScoreChange(int __scoreChange, int __currentScore) {
        if (__scoreChange > 0) {
            currentRollingScore += __scoreChange;
            if (onRollingScoreChange != null)
                onRollingScoreChange(currentRollingScore);
        }
    }
    public void ToggleMusicSetting(bool __setting) {
        mMusicSetting = __setting;
        SaveNormalBlockDelayed();
        if (onMusicSettingToggle != null)
            onMusicSettingToggle(mMusicSetting);
    }
    public void ToggleSoundSetting(bool __setting) {
        mSoundSetting = __setting;
        SaveNormalBlockDelayed();
        if (onSoundSettingToggle != null)
            onSoundSettingToggle(mSoundSetting);
    }
    public void ResetSaveData() {
        // Clears every PlayerPrefs key, not only the two save strings.
        PlayerPrefs.DeleteAll();
        mResetSaveFlag = true;
    }

    public void LoadDataNormal() {
        string tDecrypt = PlayerPrefs.GetString("a", string.Empty);
        if (!tDecrypt.Equals(string.Empty)) {
            JSONObject tJsonSaveBlock = JSONObject.Parse(Decrypt(tDecrypt));


            if (tJsonSaveBlock.ContainsKey("SETTINGS")) {
                JSONObject tSettings = tJsonSaveBlock.GetObject("SETTINGS");
                // Marking a save as pending stops the two toggles from scheduling a save for
                // values just read, while still raising their callbacks.
                mSaveNormalBlockDelayed = true;
                ToggleSoundSetting(tSettings["sound"].Boolean);
                ToggleMusicSetting(tSettings["music"].Boolean);
                if (tSettings.ContainsKey("tutorial"))
                    mShowTutorial = tSettings["tutorial"].Boolean;
                else
                    mShowTutorial = true;
                mSaveNormalBlockDelayed = false;

            }

            JSONArray tSavedHighScores = tJsonSaveBlock.GetArray("scores");
            List<Stage> tStages = ShirtAndStageManager.instance.GetStageList();
            foreach (JSONValue val in tSavedHighScores) {
                JSONObject stageInfo = val.Obj;
                // JSON numbers come back as double and are cast to int for the id and score.
                int stageID = (int)stageInfo["id"].Number;
                // Find returns null for a stage id in the save that no longer exists, and that
                // score is skipped.
                Stage tScoreSetStage = tStages.Find((Stage findStage) => { return findStage.ID == stageID; });
                if (tScoreSetStage != null)
                    tScoreSetStage.SetHighScore((int)stageInfo["score"].Number);
            }
            // Without a MISC block only the score is reset; the stage and shirt keep their current
            // values.
            if (tJsonSaveBlock.ContainsKey("MISC")) {
                JSONObject tMisc = tJsonSaveBlock.GetObject("MISC");
                currentRollingScore = (int)tMisc.GetNumber("score");
                if (tMisc.ContainsKey("stage"))
                    mCurrentStageID = (int)tMisc.GetNumber("stage");
                else
                    mCurrentStageID = 0;

                if (tMisc.ContainsKey("shirt"))
                    mCurrentShirt = tMisc.GetString("shirt");
                else
                    mCurrentShirt = "tracksuit";
            }
            else
                currentRollingScore = 0;
        }
        else {
            // On a first run the toggles still raise their callbacks; they schedule no save while
            // mFirstLoad is true.
            ToggleSoundSetting(true);
            ToggleMusicSetting(true);
            mShowTutorial = true;
            mCurrentStageID = 0;
            currentRollingScore = 0;
            mCurrentShirt = "tracksuit";
            Debug.Log("DEAFULTS");
        }
        // The shirt block loads on every path, including a fresh install.
        LoadShirtData();
    }

    /// <summary>
    /// Rebuilds the whole block from the current values, including every stage's high score, and
    /// writes it to key "a".
    /// </summary>
    void SaveDataNormal() {
        JSONObject tBaseJSON = new JSONObject();
        tBaseJSON.Add("version", mSaveVersion);

        JSONObject tSettings = new JSONObject();
        tSettings.Add("sound", mSoundSetting);
        tSettings.Add("music", mMusicSetting);
        tSettings.Add("tutorial", mShowTutorial);
        tBaseJSON.Add("SETTINGS", tSettings);

        JSONObject tMisc = new JSONObject();
        tMisc.Add("score", currentRollingScore);
        tMisc.Add("stage", mCurrentStageID);
        tMisc.Add("shirt", mCurrentShirt);
        tBaseJSON.Add("MISC", tMisc);

        JSONArray tHighScores = new JSONArray();
        List<Stage> tStages = ShirtAndStageManager.instance.GetStageList();
        foreach (Stage stage in tStages) {
            JSONObject stageInfo = new JSONObject();
            stageInfo.Add("id", stage.ID);
            stageInfo.Add("score", stage.highScore);
            tHighScores.Add(stageInfo);
        }
        tBaseJSON.Add("scores", tHighScores);

        PlayerPrefs.SetString("a", Encrypt(tBaseJSON.ToString()));
        PlayerPrefs.Save();
        mSaveNormalBlockDelayed = false;
    }

    void Update() {
        // The D key clears the save in development builds only, so a player's key keeps it.
        if (Debug.isDebugBuild && Input.GetKeyDown(KeyCode.D)) {
            ResetSaveData();
        }
    }

    /// <summary>
    /// Calls within the same 0.2 s combine into one save, which reads the latest values when it
    /// runs.
    /// </summary>
    public void SaveNormalBlockDelayed() {
        if (mFirstLoad)
            return;
        if (!mSaveNormalBlockDelayed) {
            Invoke("SaveDataNormal", 0.2f);
            mSaveNormalBlockDelayed = true;
        }
    }
    public void SaveShirtBlockDelayed() {
        if (mFirstLoad)
            return;
        if (!mSaveShirtBlockDelayed) {
            Invoke("SaveShirtData", 0.2f);
            mSaveShirtBlockDelayed = true;
        }
    }


    /// <summary>
    /// With no "b" string saved, ShirtAndStageManager keeps whatever state it already has.
    /// </summary>
    public void LoadShirtData() {
        string tDecrypt = PlayerPrefs.GetString("b", string.Empty);
        if (!tDecrypt.Equals(string.Empty)) {
            JSONObject tJsonSaveBlock = JSONObject.Parse(Decrypt(tDecrypt));
            ShirtAndStageManager.instance.LoadSaveBlock(tJsonSaveBlock);
        }

    }
    void SaveShirtData() {
        // The version is added to the block ShirtAndStageManager returns before it is written.
        JSONObject tBaseJSON = ShirtAndStageManager.instance.GetSaveBlock();
        tBaseJSON.Add("version", mSaveVersion);

        PlayerPrefs.SetString("b", Encrypt(tBaseJSON.ToString()));
        PlayerPrefs.Save();
        mSaveShirtBlockDelayed = false;
    }

    /// <summary>
    /// Saves at once, skipping both the delay and the mFirstLoad check.
    /// </summary>
    public void ForceSave() {
        SaveDataNormal();
        SaveShirtData();
    }
    void OnApplicationQuit() {
        if (!mResetSaveFlag)
            ForceSave();
    }

    /// <summary>
    /// ECB mode with PKCS7 padding; the result is base64 so it can be stored with
    /// PlayerPrefs.SetString.
    /// </summary>
    string Encrypt(string toEncrypt) {
        byte[] keyArray = System.Text.Encoding.UTF8.GetBytes(mKey1.ToString() + mKey2.ToString() + mKey3.ToString() + mKey4.ToString());
        // 256-AES key  
        byte[] toEncryptArray = System.Text.Encoding.UTF8.GetBytes(toEncrypt);

        var rDel = new System.Security.Cryptography.RijndaelManaged();
        rDel.Key = keyArray;
        rDel.Mode = System.Security.Cryptography.CipherMode.ECB;
        rDel.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
        System.Security.Cryptography.ICryptoTransform cTransform = rDel.CreateEncryptor();
        byte[] resultArray =
          cTransform.TransformFinalBlock(toEncryptArray, 0,
          toEncryptArray.Length);
        return Convert.ToBase64String(resultArray, 0, resultArray.Length);
    }

    /// <summary>
    /// Must build the same key and settings as Encrypt. Bad base64 throws FormatException and a
    /// wrong key or padding throws CryptographicException; neither is caught here.
    /// </summary>
    string Decrypt(string toDecrypt) {
        byte[] keyArray = System.Text.Encoding.UTF8.GetBytes(mKey1.ToString() + mKey2.ToString() + mKey3.ToString() + mKey4.ToString());
        byte[] toDecryptArray = Convert.FromBase64String(toDecrypt);

        var rDel = new System.Security.Cryptography.RijndaelManaged();
        rDel.Key = keyArray;
        rDel.Mode = System.Security.Cryptography.CipherMode.ECB;
        rDel.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
        System.Security.Cryptography.ICryptoTransform cTransform = rDel.CreateDecryptor();
        byte[] resultArray = cTransform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);
        return System.Text.Encoding.UTF8.GetString(resultArray);
    }
}
