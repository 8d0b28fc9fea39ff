using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Evvezo.PianoChallenge;
using Evvezo.Utils;

/// <summary>
/// Hearts and upgrade levels of the home screen. Start values and rates come from
/// Resources/HelloStarSettings; the state is kept in PlayerPrefs.
/// </summary>
public class HelloStarManager : SingletonMono<HelloStarManager>
{
    [HideInInspector] public HelloStarController helloStarControler;

    public float currentHeartValue;
    public float oldHeartValue;
    public float upgradeHeart;
    public int levelChar;
    public int levelStage;
    public int indexStage;
    public float currentCharValue;
    public float currentStageValue;
    public List<float> listStageValue = new List<float>();

    [Header("Settings")]
    public float charValueRate;
    public float stageValueRate;
    public float charHeart;
    public float stageHeart;
    public float pianoHeart;
    public int boostSeconds;
    public float boostRate;
    public float comebackHours;

    private bool isAddingHeart;
    private int boostId;

    private const string KeyLastTime = "HelloStar_lastTime";

    private void Awake()
    {
        // The settings file gives the start values; saved values override them.
        JsonConvert.PopulateObject(Resources.Load<TextAsset>("HelloStarSettings").text, this);
        currentHeartValue = PlayerPrefs.GetFloat("HelloStar_heart", currentHeartValue);
        upgradeHeart = PlayerPrefs.GetFloat("HelloStar_upgradeHeart", upgradeHeart);
        levelChar = PlayerPrefs.GetInt("HelloStar_levelChar", levelChar);
        levelStage = PlayerPrefs.GetInt("HelloStar_levelStage", levelStage);
        indexStage = PlayerPrefs.GetInt("HelloStar_indexStage", indexStage);
        currentCharValue = PlayerPrefs.GetFloat("HelloStar_charValue", currentCharValue);
        currentStageValue = PlayerPrefs.GetFloat("HelloStar_stageValue", currentStageValue);
    }

    private void Start()
    {
        // Once the first tutorial is done the passive gain runs from launch.
        if (PlayerPrefs.GetInt("firstTutorialShow", 0) > 0)
        {
            CallAddHeartOverTime();
        }
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            SaveTime();
        }
    }

    private void Save()
    {
        PlayerPrefs.SetFloat("HelloStar_heart", currentHeartValue);
        PlayerPrefs.SetFloat("HelloStar_upgradeHeart", upgradeHeart);
        PlayerPrefs.SetInt("HelloStar_levelChar", levelChar);
        PlayerPrefs.SetInt("HelloStar_levelStage", levelStage);
        PlayerPrefs.SetInt("HelloStar_indexStage", indexStage);
        PlayerPrefs.SetFloat("HelloStar_charValue", currentCharValue);
        PlayerPrefs.SetFloat("HelloStar_stageValue", currentStageValue);
    }

    private void SaveTime()
    {
        PlayerPrefs.SetString(KeyLastTime, DateTime.Now.Ticks.ToString());
    }

    public void AddHeartOverTime()
    {
        currentHeartValue += upgradeHeart;
        Save();
    }

    public void CallAddHeartOverTime()
    {
        if (isAddingHeart)
        {
            return;
        }
        isAddingHeart = true;
        InvokeRepeating("AddHeartOverTime", 1f, 1f);
    }

    /// <summary>
    /// Stage i+1 opens once the hearts reach listStageValue[i]; hearts are not spent.
    /// </summary>
    public void GetProgressStage()
    {
        if (indexStage < listStageValue.Count && currentHeartValue >= listStageValue[indexStage])
        {
            indexStage++;
            Save();
            helloStarControler.UpgradeStage();
        }
    }

    public void UpgradeChar(Action onDone)
    {
        ProfileHelper.instance.CurrentDiamond -= currentCharValue;
        levelChar++;
        upgradeHeart += charHeart;
        currentCharValue *= charValueRate;
        Save();
        Helpers.Callback(onDone);
    }

    public void UpgradeStage(Action onDone)
    {
        ProfileHelper.instance.CurrentDiamond -= currentStageValue;
        levelStage++;
        upgradeHeart += stageHeart;
        currentStageValue *= stageValueRate;
        Save();
        Helpers.Callback(onDone);
    }

    public void UpgradeHeartPiano()
    {
        upgradeHeart += pianoHeart;
        Save();
    }

    /// <summary>
    /// Adds upgradeHeart * boostRate each second for boostSeconds. oldHeartValue is the value
    /// before each step, which the controller's counter rolls up from.
    /// </summary>
    public IEnumerator BoostHeart()
    {
        int id = ++boostId;
        for (int i = 0; i < boostSeconds && id == boostId; i++)
        {
            oldHeartValue = currentHeartValue;
            currentHeartValue += upgradeHeart * boostRate;
            Save();
            yield return new WaitForSeconds(1f);
        }

        if (id == boostId)
        {
            helloStarControler.isBoosting = false;
        }
    }

    public void StopBoostHeart()
    {
        // A running boost sees the new id and stops at its next step.
        boostId++;
        if (helloStarControler != null)
        {
            helloStarControler.isBoosting = false;
        }
    }

    /// <summary>
    /// True when the last visit was longer ago than comebackHours. Each call stamps the time.
    /// </summary>
    public bool UserComback()
    {
        string last = PlayerPrefs.GetString(KeyLastTime, string.Empty);
        SaveTime();
        return last != string.Empty && (DateTime.Now - new DateTime(long.Parse(last))).TotalHours > comebackHours;
    }
}
