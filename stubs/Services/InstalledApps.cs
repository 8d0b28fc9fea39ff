// Stand-in for the device store's list of installed apps: empty until the host adds a package.
using System.Collections.Generic;

namespace Services
{
	public static class InstalledApps
	{
		public static readonly HashSet<string> Packages = new HashSet<string>();

		public static bool IsInstalled(string package) { return Packages.Contains(package); }
	}
}
