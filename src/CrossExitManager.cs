/*
 * Shows up to two cross-promotion offers on an exit screen, picked by rotating through a copy of a
 * shared offer list with duplicate package names removed. It pays a diamond reward when the user
 * clicked an offer and the promoted app is installed. OnEnable resets the per-slot flags, builds
 * the list with ParseListCross, advances a stored rotation index, fills the slots through
 * InitCross1 and InitCross2, and logs analytics. The click handlers open the download link and set
 * a flag that OnApplicationFocus reads when the user returns to the app. A slot can therefore only
 * pay out after OnEnable has filled it and the user has clicked it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Evvezo.Utils;
using Evvezo.PianoChallenge;
 


public class CrossExitManager: MonoBehaviour
{

    [SerializeField] private GameObject ObjCrossExit;
    [SerializeField] private GameObject ObjCrossExit2;

    [SerializeField] private UI2DSprite imgBanner1;
    [SerializeField] private UI2DSprite imgBanner2;

    [SerializeField] private UILabel lbRubyReward1;
    [SerializeField] private UILabel lbRubyReward2;

    [SerializeField] private UILabel lbGameName_1;
    [SerializeField] private UILabel lbGameName_2;

    [SerializeField] private GameObject panelInstall_1;
    [SerializeField] private GameObject panelInstall_2;
    [SerializeField] private GameObject panelReward_1;
    [SerializeField] private GameObject panelReward_2;


    /// <summary>
    /// PlayerPrefs key that stores the index of the offer to show first next time.
    /// </summary>
    private string indexCross = "IndexCross";

    private int index;

    private CrossDataModel crossData1;
    private CrossDataModel crossData2;

    private List<CrossDataModel> listCross;

    /// <summary>
    /// A slot pays only if its click flag is set and its reward flag is not, so later focus events
    /// cannot pay twice. OnEnable clears all four flags on every show.
    /// </summary>
    private bool userClickAds_1 = false;
    private bool userGetReward_1 = false;

    private bool userClickAds_2 = false;
    private bool userGetReward_2 = false;

    void OnEnable()
    {
        AnalyticsHelper.Instance.LogCrossExitRequested();

        userClickAds_1 = false;
        userGetReward_1 = false;

        userClickAds_2 = false;
        userGetReward_2 = false;

        panelReward_1.SetActive(false);
        panelInstall_1.SetActive(true);

        panelReward_2.SetActive(false);
        panelInstall_2.SetActive(true);

        listCross = ParseListCross();

        int dayUserLogin = PlayerPrefs.GetInt("DayUserLogin", 0);

        int HowDayShow = SingletonMono<FireBaseMessInit>.instance.dayShowCrossExit;

        
        // Hides both slots when there are no offers or the stored login-day count is below the
        // configured threshold. For example, a threshold of 3 and a count of 2 shows nothing.
        if (listCross == null || listCross.Count <= 0 || dayUserLogin < HowDayShow)
        {
            ObjCrossExit.SetActive(false);
            ObjCrossExit2.SetActive(false);
            AnalyticsHelper.Instance.LogCrossExitFail();
            return;
        }

        // A stored index can be past the end if the list has shrunk since it was saved, so it
        // restarts at 0.
        index = PlayerPrefs.GetInt(indexCross, 0);
        if(index >= listCross.Count)
        {
            index = 0;
        }

        // Saves the next start index and wraps at the end. With 3 offers, shows start at 0, 1, 2,
        // then 0 again.
        if(index + 1 >= listCross.Count)
        {
            PlayerPrefs.SetInt(indexCross, 0);
        }
        else
        {
            PlayerPrefs.SetInt(indexCross, index + 1);
        }
        

        // With a single offer only the first slot is used and the rotation index is ignored.
        if (listCross.Count == 1)
        {
            ObjCrossExit.SetActive(true);
            ObjCrossExit2.SetActive(false);

            crossData1 = listCross[0];
            InitCross1();

            if (crossData1 != null && crossData1.storeID != null)
            {
                AnalyticsHelper.Instance.LogCrossExitShow(crossData1.storeID);
            }
        }
        else
        {
            ObjCrossExit.SetActive(true);
            ObjCrossExit2.SetActive(true);

            

            crossData1 = listCross[index];
            // The second slot wraps to the front of the list. With 3 offers and index 2, the slots
            // show offers 2 and 0.
            if(index+1 >= listCross.Count)
            {
                crossData2 = listCross[0];
            }
            else
            {
                crossData2 = listCross[index + 1];
            }

            InitCross1();
            InitCross2();

            if(crossData1 != null && crossData1.storeID != null)
            {
                AnalyticsHelper.Instance.LogCrossExitShow(crossData1.storeID);
            }
            if (crossData2 != null && crossData2.storeID != null)
            {
                AnalyticsHelper.Instance.LogCrossExitShow(crossData2.storeID);
            }

        }
   
    }

    /// <summary>
    /// Works on a copy so the removals never change CrossManager's list. Returns null when the
    /// source list is null or empty.
    /// </summary>
    private List<CrossDataModel>ParseListCross()
    {
        if(SingletonMono<CrossManager>.instance.listCross == null)
        {
            return null;
        }
        
        List<CrossDataModel> listcCopy =new List<CrossDataModel>(50) ;
        listcCopy.AddRange(SingletonMono<CrossManager>.instance.listCross);

        List<CrossDataModel> listIndexDel = new List<CrossDataModel>(50);

        if (listcCopy != null && listcCopy.Count > 0)
        {
            // Each later entry whose packageName matches an earlier one is queued for removal, so
            // the first occurrence of each package is kept.
            for (int i = 0; i < listcCopy.Count - 1; i++)
            {
                for (int j = i + 1; j < listcCopy.Count; j++)
                {
                    if (listcCopy[i].packageName == listcCopy[j].packageName)
                    {
                        listIndexDel.Add(listcCopy[j]);
                    }

                }
            }

            for (int x = 0; x < listIndexDel.Count; x++)
            {
                listcCopy.Remove(listIndexDel[x]);
            }

            return listcCopy;
        }

        return null;
    }

    /// <summary>
    /// Fires when the app regains focus, typically after the user comes back from the store page
    /// opened by a click.
    /// </summary>
    void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
        {
            // Pays only for an installed app whose slot was clicked during this show and has not
            // been paid yet.
            if (crossData1 != null && SingletonMono<FireBaseMessInit>.instance.CheckAppInstallation(crossData1.packageName) && userClickAds_1 && !userGetReward_1)
            {

                // Credits the offer's RubyReward to the diamond balance, then swaps the install
                // panel for the reward panel. The package is also recorded with CrossManager.
                SingletonMono<ProfileHelper>.Instance.CurrentDiamond += crossData1.RubyReward;

                panelReward_1.SetActive(true);
                panelInstall_1.SetActive(false);

                userGetReward_1 = true;
                SingletonMono<CrossManager>.instance.AddPackageInstalled(crossData1.packageName);
                AnalyticsHelper.Instance.LogCrossExitInstall(crossData1.packageName);
            }
            if (crossData2 != null && SingletonMono<FireBaseMessInit>.instance.CheckAppInstallation(crossData2.packageName) && userClickAds_2 && !userGetReward_2)
            {
                SingletonMono<ProfileHelper>.Instance.CurrentDiamond += crossData2.RubyReward;

                panelReward_2.SetActive(true);
                panelInstall_2.SetActive(false);

                userGetReward_2 = true;
                SingletonMono<CrossManager>.instance.AddPackageInstalled(crossData2.packageName);
                AnalyticsHelper.Instance.LogCrossExitInstall(crossData2.packageName);
            }
        }
    }

    /// <summary>
    /// Null data hides both slots, because the second slot is not shown without the first.
    /// </summary>
    private void InitCross1()
    {
        if (crossData1 == null)
        {
            ObjCrossExit.SetActive(false);
            ObjCrossExit2.SetActive(false);
            return;  
        }

        lbRubyReward1.text = "+" + crossData1.RubyReward;
        lbGameName_1.text = crossData1.gameName;
        Sprite spr = SingletonMono<CrossManager>.instance.LoadSprite(crossData1.pathBannerExit);
       
        // If the sprite fails to load, the banner keeps whatever sprite it already had.
        if (spr != null)
        {
            imgBanner1.sprite2D = spr;
            
        }
    }
    private void InitCross2()
    {
        if (crossData2 == null)
        {
            ObjCrossExit2.SetActive(false);
            return;  
        }

        lbRubyReward2.text = "+" + crossData2.RubyReward;
        lbGameName_2.text = crossData2.gameName;
        Sprite spr = SingletonMono<CrossManager>.instance.LoadSprite(crossData2.pathBannerExit);
      
        if (spr != null)
        {
            imgBanner2.sprite2D = spr;
            
        }
    }

    /// <summary>
    /// Reads crossData1 without a null check, so this button should only be reachable while slot
    /// one is visible after OnEnable.
    /// </summary>
    public void CrossExitClick1()
    {
        userClickAds_1 = true;
        Application.OpenURL(crossData1.urlDownload);
        SingletonMono<CrossManager>.instance.AddCrossToCheckReward(crossData1.packageName);
        AnalyticsHelper.Instance.LogCrossExitClick(crossData1.storeID);
    }

    public void CrossExitClick2()
    {
        userClickAds_2 = true;
        Application.OpenURL(crossData2.urlDownload);
        SingletonMono<CrossManager>.instance.AddCrossToCheckReward(crossData2.packageName);
        AnalyticsHelper.Instance.LogCrossExitClick(crossData2.storeID);

    }
}
