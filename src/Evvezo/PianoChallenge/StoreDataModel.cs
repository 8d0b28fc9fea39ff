/*
 * The store's song catalogue as read from JSON; the two JsonIgnore lists are skipped by Json.NET
 * and stay null unless assigned.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evvezo.PianoChallenge
{
	public class StoreDataModel
	{
		public List<SongDataModel> listAllSongs;
		// storeIDs of the chart songs, in chart order.
		public List<string> charts;

		[JsonIgnore] public List<SongDataModel> listPremiumSongs;
		[JsonIgnore] public List<SongDataModel> ListSongCharts;

		public List<SongDataModel> GetSongDataModelByLevel(int level)
		{
			// Returns a new list, empty when no song has that unlockLevel.
			return listAllSongs.FindAll(s => s.unlockLevel == level);
		}
	}
}
