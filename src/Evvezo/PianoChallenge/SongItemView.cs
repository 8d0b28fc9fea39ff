using UnityEngine;

namespace Evvezo.PianoChallenge
{
	/// <summary>
	/// A song of a list: its name, and either its price with the buy button or the play button.
	/// </summary>
	public class SongItemView : MonoBehaviour
	{
		[SerializeField] private UILabel lbName;
		[SerializeField] private UILabel lbPrice;
		[SerializeField] private GameObject btnBuy;
		[SerializeField] private GameObject btnPlay;

		private SongDataModel model;

		public SongDataModel Model
		{
			get { return model; }
			set
			{
				model = value;
				RefreshItemView();
			}
		}

		public void RefreshItemView()
		{
			lbName.text = model.name;
			// A premium song is locked until it is bought or has tries left.
			bool locked = model.pricePrimary != 0 && !SongManager.IsBought(model) && SongManager.Instance.PlayTimesRemaining(model) <= 0;
			lbPrice.text = model.pricePrimary > 0 ? model.pricePrimary.ToString() : string.Empty;
			btnBuy.SetActive(locked);
			btnPlay.SetActive(!locked);
		}
	}
}
