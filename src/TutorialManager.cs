using UnityEngine;

public class TutorialManager : MonoBehaviour
{
	private void Awake()
	{
		// Each flag is stored as 1 once its tutorial is done. Any value above 0 counts as done.
		this.firstTutoShow = (PlayerPrefs.GetInt("firstTutorialShow", 0) > 0);
		this.upStageTutorial = (PlayerPrefs.GetInt("upStageTutorial", 0) > 0);
		this.boostTutorial = (PlayerPrefs.GetInt("boostTutorial", 0) > 0);
		// Delayed by one second after Awake.
		base.Invoke("TryShowFirstTutorial", 1f);
	}

	private void OnEnable()
	{
		this.CheckButtonActive();
		// The hints fire only at exactly these song indices: 1 for up-stage and 5 for boost.
		if (!this.upStageTutorial && Static.indexNextSong == 1)
		{
			this.ShowUpStageTutorial();
		}
		if (!this.boostTutorial && Static.indexNextSong == 5)
		{
			this.ShowBoostTutorial();
		}
	}

	private void CheckButtonActive()
	{
		// Buttons appear by progress: up-stage after 0, character after 2, boost after 4.
		if (Static.indexNextSong > 0)
		{
			this.objUpStage.SetActive(true);
		}
		else
		{
			this.objUpStage.SetActive(false);
		}
		if (Static.indexNextSong > 2)
		{
			this.objUpChar.SetActive(true);
			this.objChar.SetActive(true);
		}
		else
		{
			this.objUpChar.SetActive(false);
			this.objChar.SetActive(false);
		}
		if (Static.indexNextSong > 4)
		{
			this.objBoost.SetActive(true);
		}
		else
		{
			this.objBoost.SetActive(false);
		}
	}

	private void ShowUpStageTutorial()
	{
		this.showUpStageTutorial = true;
		this.objHand.SetActive(true);
		this.objHand.transform.localPosition = new Vector3(-231f, 162f, 0f);
		this.objSpendTutorial.SetActive(true);
	}

	public void StopShowUpStageTutorial()
	{
		this.showUpStageTutorial = false;
		this.objHand.SetActive(false);
		this.objSpendTutorial.SetActive(false);
		this.upStageTutorial = true;
		// Persisted here, so the up-stage hint is shown again on each enable until it has been
		// stopped once.
		PlayerPrefs.SetInt("upStageTutorial", 1);
	}

	private void TryShowFirstTutorial()
	{
		if (!this.firstTutoShow)
		{
			this.objHand.SetActive(true);
			this.objHand.transform.localPosition = this.posPlay;
		}
		else
		{
			this.objHand.SetActive(false);
		}
	}

	public void StopShowFirstTutorial()
	{
		this.firstTutoShow = true;
		PlayerPrefs.SetInt("firstTutorialShow", 1);
		this.objHand.SetActive(false);
	}

	/// <summary>
	/// Marks the boost tutorial as done in PlayerPrefs as soon as it is shown, so a later launch
	/// will not show it again even if it is never stopped. keyNumberBoost goes up by one on every
	/// call.
	/// </summary>
	private void ShowBoostTutorial()
	{
		int @int = PlayerPrefs.GetInt("keyNumberBoost", 0);
		@int++;
		PlayerPrefs.SetInt("keyNumberBoost", @int);
		PlayerPrefs.SetInt("boostTutorial", 1);
		this.showBoostTutorial = true;
		this.objHand.SetActive(true);
		this.objHand.transform.localPosition = new Vector3(44f, 171f, 0f);
	}

	public void StopBoostTutorial()
	{
		this.boostTutorial = true;
		this.showBoostTutorial = false;
		this.objHand.SetActive(false);
		PlayerPrefs.SetInt("boostTutorial", 1);
	}

	[SerializeField]
	private GameObject objChar;

	[SerializeField]
	private GameObject objBoost;

	[SerializeField]
	private GameObject objUpChar;

	[SerializeField]
	private GameObject objUpStage;

	[SerializeField]
	private GameObject objHand;

	[SerializeField]
	private GameObject objSpendTutorial;

	public HelloStarController helloController;

	public bool firstTutoShow;

	public bool upStageTutorial;

	public bool showUpStageTutorial;

	public bool boostTutorial;

	public bool showBoostTutorial;

	private Vector3 posPlay = new Vector3(230f, 193f, 0f);
}
