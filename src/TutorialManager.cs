/*
 * Drives the hint hand and the unlockable buttons on a menu screen from PlayerPrefs flags and
 * Static.indexNextSong. Awake reads which tutorials are done and schedules the first-play hint one
 * second later. Each enable shows buttons according to progress, and starts the up-stage or boost
 * tutorial when progress is exactly 1 or 5. A single hand object is shared and moved to each
 * tutorial's spot; the Stop methods hide it and record completion.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
	private void Awake()
	{
		firstTutoShow = (PlayerPrefs.GetInt("firstTutorialShow", 0) > 0);
		upStageTutorial = (PlayerPrefs.GetInt("upStageTutorial", 0) > 0);
		boostTutorial = (PlayerPrefs.GetInt("boostTutorial", 0) > 0);
		// Invoke finds the method by its string name, so renaming TryShowFirstTutorial would
		// silently stop this call.
		Invoke("TryShowFirstTutorial", 1f);
	}

	private void OnEnable()
	{
		CheckButtonActive();
		if (!upStageTutorial && Static.indexNextSong == 1)
		{
			ShowUpStageTutorial();
		}
		if (!boostTutorial && Static.indexNextSong == 5)
		{
			ShowBoostTutorial();
		}
	}

	private void CheckButtonActive()
	{
		// Thresholds: the up-stage button shows from progress 1, the two character objects from 3,
		// and the boost button from 5.
		if (Static.indexNextSong > 0)
		{
			objUpStage.SetActive(true);
		}
		else
		{
			objUpStage.SetActive(false);
		}
		if (Static.indexNextSong > 2)
		{
			objUpChar.SetActive(true);
			objChar.SetActive(true);
		}
		else
		{
			objUpChar.SetActive(false);
			objChar.SetActive(false);
		}
		if (Static.indexNextSong > 4)
		{
			objBoost.SetActive(true);
		}
		else
		{
			objBoost.SetActive(false);
		}
	}

	private void ShowUpStageTutorial()
	{
		showUpStageTutorial = true;
		objHand.SetActive(true);
		objHand.transform.localPosition = new Vector3(-231f, 162f, 0f);
		objSpendTutorial.SetActive(true);
	}

	public void StopShowUpStageTutorial()
	{
		showUpStageTutorial = false;
		objHand.SetActive(false);
		objSpendTutorial.SetActive(false);
		upStageTutorial = true;
		PlayerPrefs.SetInt("upStageTutorial", 1);
	}

	private void TryShowFirstTutorial()
	{
		if (!firstTutoShow)
		{
			objHand.SetActive(true);
			objHand.transform.localPosition = posPlay;
		}
		else
		{
			objHand.SetActive(false);
		}
	}

	public void StopShowFirstTutorial()
	{
		firstTutoShow = true;
		PlayerPrefs.SetInt("firstTutorialShow", 1);
		objHand.SetActive(false);
	}

	private void ShowBoostTutorial()
	{
		int numberBoost = PlayerPrefs.GetInt("keyNumberBoost", 0);
		numberBoost++;
		PlayerPrefs.SetInt("keyNumberBoost", numberBoost);
		// The boost flag is saved as soon as the tutorial appears, so later sessions skip it even
		// if StopBoostTutorial is never called. Up-stage is saved only in StopShowUpStageTutorial.
		// keyNumberBoost counts how many times the boost tutorial has been shown.
		PlayerPrefs.SetInt("boostTutorial", 1);
		showBoostTutorial = true;
		objHand.SetActive(true);
		objHand.transform.localPosition = new Vector3(44f, 171f, 0f);
	}

	public void StopBoostTutorial()
	{
		boostTutorial = true;
		showBoostTutorial = false;
		objHand.SetActive(false);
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
