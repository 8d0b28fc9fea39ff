using System;
using Evvezo.PianoChallenge;
using Services;

namespace Evvezo.Utils
{
	/// <summary>
	/// Shows the ad network's rewarded videos. A Ruby video adds diamonds to the profile; a Custom
	/// one leaves the reward to the caller's callback.
	/// </summary>
	public class AdHelper : Singleton<AdHelper>
	{
		private const int RUBY_PER_VIDEO = 10;

		private bool skipNextInterstitial;

		public void ShowRewardVideo(RewardType type, Action onRewarded, Action onFailed)
		{
			RewardedVideoAds.Show(delegate(bool watched)
			{
				if (!watched)
				{
					Helpers.Callback(onFailed);
					return;
				}
				if (type == RewardType.Ruby)
				{
					SingletonMono<ProfileHelper>.Instance.CurrentDiamond += RUBY_PER_VIDEO;
				}
				Helpers.Callback(onRewarded);
			});
		}

		// A reward was just given: the next interstitial trigger shows no ad.
		public void SkipNextInterstitialTrigger()
		{
			skipNextInterstitial = true;
		}
	}
}
