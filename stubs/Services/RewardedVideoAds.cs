// Stand-in for the ad network's rewarded videos: every video is shown and watched to its end.
using System;

namespace Services
{
	public static class RewardedVideoAds
	{
		public static void Show(Action<bool> onClosed)
		{
			onClosed(true);
		}
	}
}
