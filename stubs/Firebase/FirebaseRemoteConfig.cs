// Stand-in for the Firebase Remote Config service: defaults from the game, fetched values set by the host.
using System.Collections.Generic;

namespace Firebase.RemoteConfig
{
	public static class FirebaseRemoteConfig
	{
		static readonly Dictionary<string, object> defaults = new Dictionary<string, object>();
		static readonly Dictionary<string, object> fetched = new Dictionary<string, object>();

		public static void SetDefaults(IDictionary<string, object> values)
		{
			foreach (var pair in values) defaults[pair.Key] = pair.Value;
		}

		public static ConfigValue GetValue(string key)
		{
			object value;
			if (!fetched.TryGetValue(key, out value)) defaults.TryGetValue(key, out value);
			return new ConfigValue(value == null ? string.Empty : value.ToString());
		}

		// Host: the value the service would send (null removes it).
		public static void SetFetchedValue(string key, object value)
		{
			if (value == null) fetched.Remove(key); else fetched[key] = value;
		}
	}

	public struct ConfigValue
	{
		public ConfigValue(string value) { StringValue = value; }
		public string StringValue { get; private set; }
	}
}
