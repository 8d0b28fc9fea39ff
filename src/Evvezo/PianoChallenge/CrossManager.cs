/*
 * On Awake, loads the promoted games from the CrossData JSON text asset and drops packages already
 * recorded as installed. Two string lists persist in PlayerPrefs as JSON arrays: packages tapped
 * for a reward check and packages installed. Adding an installed package also removes it from the
 * live list at once.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Evvezo.PianoChallenge
{
    /// <summary>
    /// The promoted games (Resources/CrossData), less those already installed through a promotion.
    /// Tapped and installed packages are kept in PlayerPrefs.
    /// </summary>
    public class CrossManager : SingletonMono<CrossManager>
    {
        public List<CrossDataModel> listCross;

        private const string KeyCheckReward = "CrossCheckReward";
        private const string KeyInstalled = "CrossInstalled";

        private void Awake()
        {
            List<string> installed = LoadList(KeyInstalled);
            listCross = JsonConvert.DeserializeObject<List<CrossDataModel>>(Resources.Load<TextAsset>("CrossData").text);
            // Filtering by the stored list keeps installed games hidden on later launches, not
            // only in the session that recorded them.
            listCross.RemoveAll(c => installed.Contains(c.packageName));
        }

        public Sprite LoadSprite(string path)
        {
            return Resources.Load<Sprite>(path);
        }

        public void AddCrossToCheckReward(string package)
        {
            AddToList(KeyCheckReward, package);
        }

        public void AddPackageInstalled(string package)
        {
            AddToList(KeyInstalled, package);
            listCross.RemoveAll(c => c.packageName == package);
        }

        private List<string> LoadList(string key)
        {
            // An absent key reads as an empty array.
            return JsonConvert.DeserializeObject<List<string>>(PlayerPrefs.GetString(key, "[]"));
        }

        private void AddToList(string key, string package)
        {
            // Reread from PlayerPrefs on each add and written back only for a new package, so
            // adding the same package twice leaves one entry.
            List<string> list = LoadList(key);
            if (!list.Contains(package))
            {
                list.Add(package);
                PlayerPrefs.SetString(key, JsonConvert.SerializeObject(list));
            }
        }
    }
}
