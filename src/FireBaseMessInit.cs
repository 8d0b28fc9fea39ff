using System.Collections.Generic;
using Firebase.Analytics;
using Firebase.RemoteConfig;
using Services;
using UnityEngine;

/// <summary>
/// Reads the remote settings (days before the cross exit shows, background A/B group) and sets the
/// user properties of Firebase Analytics.
/// </summary>
public class FireBaseMessInit : SingletonMono<FireBaseMessInit>
{
	public int dayShowCrossExit;
	public string abBackGround;

	private void Awake()
	{
		IDictionary<string, object> defaults = new Dictionary<string, object>();
		defaults.Add("dayShowCrossExit", 2);
		defaults.Add("abBackGround", "A");
		FirebaseRemoteConfig.SetDefaults(defaults);
		dayShowCrossExit = int.Parse(FirebaseRemoteConfig.GetValue("dayShowCrossExit").StringValue);
		abBackGround = FirebaseRemoteConfig.GetValue("abBackGround").StringValue;
	}

	public bool CheckAppInstallation(string package)
	{
		return InstalledApps.IsInstalled(package);
	}

	public void SetUserProperty(string name, string value)
	{
		FirebaseAnalytics.SetUserProperty(name, value);
	}

	// Sets the property once: the value is kept under key and not sent again.
	public void SetPropertyWithSave(string name, int value, string key)
	{
		if (PlayerPrefs.GetInt(key, 0) != value)
		{
			PlayerPrefs.SetInt(key, value);
			SetUserProperty(name, value.ToString());
		}
	}
}
