/*
 * Gives each player a lasting A/B test variant per experiment and reads a remote sound-font
 * variant. The first Instance access builds the singleton, whose constructor runs LoadOption for
 * each experiment, so variants are read or drawn and logged once per session.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Evvezo.Utils;
using Firebase.RemoteConfig;
internal class ABTestManager
{
    private static ABTestManager instance;
    private const string GAME_MODE = "AB Test - Game Mode";
    private const string NEW_DAILY_REWARD = "AB Test - New Daily Reward";
    public int GameMode;
    public int NewDailyReward;
    public int NewSongData;
    private ABTestManager() {
        GameMode = LoadOption(GAME_MODE, new string[] {"A"}, "AB_TestGame_Mode");
        NewDailyReward = LoadOption(NEW_DAILY_REWARD, new string[] { "A", "B"}, "AB_TestNewDaiLyReward");
    }

    public static ABTestManager Instance {
        get {
            if (instance == null) {
                instance = new ABTestManager();
            }
            return instance;
        }
    }

    public bool GameModeEnable {
        get { 
            return this.GameMode > 0 ;
        }
    }
    public bool NewDailyRewardEnable {
        get {
            return false;

        }

    }
    public void Initialize() {

    }

    /// <summary>
    /// Returns an index into options. A missing key (-1) or an index past the current array is
    /// redrawn uniformly and saved, and the label is logged on every call. With GAME_MODE's single
    /// option the draw is always 0, so GameModeEnable is false.
    /// </summary>
    int LoadOption(string name, string[] options, string fireBaseEventName) {
        int option = PlayerPrefs.GetInt(name, -1);
        if (option < 0 || option >= options.Length) {
            // not set yet, we raffle option
            option = Random.Range(0, options.Length);
            PlayerPrefs.SetInt(name, option);
        }

        AnalyticsHelper.Instance.LogABTest(name, options[option], fireBaseEventName);
        return option;
    }
    public string ABSoundfont() {
       
        IDictionary<string, object> defaults = new Dictionary<string, object>();
        defaults.Add("ab_soundfont", "A");
        FirebaseRemoteConfig.SetDefaults(defaults);
       
        // With no fetched remote value, this yields the "A" default registered just above.
        string ab_soundfont = FirebaseRemoteConfig.GetValue("ab_soundfont").StringValue;
     
         return ab_soundfont;
    }

}
