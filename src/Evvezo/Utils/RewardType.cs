/*
 * Ruby makes AdHelper add diamonds itself; with Custom, the callback grants the reward.
 */
namespace Evvezo.Utils
{
	public enum RewardType
	{
		Ruby,
		Custom
	}
}
