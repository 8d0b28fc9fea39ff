using System.Collections;
using UnityEngine;

namespace Evvezo.PianoChallenge
{
	/// <summary>
	/// The result screen's diamonds won from gifts, counted up on its label, and its new-best badge.
	/// </summary>
	public class ResultSceneController : SSController
	{
		[SerializeField] private UILabel lbDiamondReward;
		[SerializeField] private GameObject objNewBest;

		// Set by the game when the score beats the best one.
		[HideInInspector] public bool isNewBest;

		private int diamondReward;

		public IEnumerator UpdateDiamondReward(int reward)
		{
			int from = diamondReward;
			diamondReward += reward;
			// Counts up over 0.7 s after 0.3 s, as the gift's own label does.
			yield return new WaitForSeconds(0.3f);
			for (float t = 0; t < 0.7f; t += Time.deltaTime)
			{
				lbDiamondReward.text = "+" + (from + (int)(reward * t / 0.7f));
				yield return null;
			}
			lbDiamondReward.text = "+" + diamondReward;
		}

		public void TryShowNewBest()
		{
			objNewBest.SetActive(isNewBest);
		}
	}
}
