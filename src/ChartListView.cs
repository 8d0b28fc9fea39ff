/*
 * On each enable, shows the configured chart date and hands each stored chart song to the item
 * view at the same index.
 */
using System.Collections.Generic;
using UnityEngine;
using Evvezo.PianoChallenge;

public class ChartListView : MonoBehaviour
{
	[SerializeField] private UILabel lbChartDate;
	public List<SongItemView> listSongItemViews;
	List<SongDataModel> listSongData;

	private void OnEnable()
	{
		if (lbChartDate != null)
		{
			lbChartDate.text = SingletonMono<GameManager>.instance.GameConfigs.chartDate;
		}

		listSongData = SingletonMono<GameManager>.Instance.StoreData.ListSongCharts;
        
		// Needs at least as many views as songs; extra views keep their old model.
		for (int i = 0; i < listSongData.Count; i++)
		{
			listSongItemViews[i].Model = listSongData[i];
		}
	}
}
