using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace Evvezo.PianoChallenge
{
	public static class FileUtilities
	{
		/// <summary>
		/// Reads the JSON file of that name under persistentDataPath; a missing file gives a new T.
		/// </summary>
		public static T DeserializeObjectFromFile<T>(string name) where T : new()
		{
			string path = Path.Combine(Application.persistentDataPath, name);
			if (!File.Exists(path))
				return new T();
			return JsonConvert.DeserializeObject<T>(File.ReadAllText(path));
		}
	}
}
