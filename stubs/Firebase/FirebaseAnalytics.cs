// Stand-in for the Firebase Analytics service: events and user properties are recorded, not sent.
using System.Collections.Generic;
using System.Linq;

namespace Firebase.Analytics
{
	public static class FirebaseAnalytics
	{
		// Each event as "name key=value ...".
		public static readonly List<string> Events = new List<string>();
		public static readonly Dictionary<string, string> UserProperties = new Dictionary<string, string>();

		public static void LogEvent(string name, params Parameter[] parameters)
		{
			Events.Add(string.Join(" ", new[] { name }.Concat(parameters.Select(p => p.Name + "=" + p.Value))));
		}

		public static void SetUserProperty(string name, string property)
		{
			UserProperties[name] = property;
		}
	}

	public class Parameter
	{
		public readonly string Name, Value;
		public Parameter(string name, string value) { Name = name; Value = value; }
		public Parameter(string name, long value) : this(name, value.ToString()) { }
	}
}
