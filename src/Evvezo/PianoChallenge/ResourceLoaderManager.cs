using System;
using System.Net.Http;
using UnityEngine;

namespace Evvezo.PianoChallenge
{
	public class ResourceLoaderManager
	{
		readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		/// <summary>
		/// Downloads an image; callback gets it on the main thread, or null when the download fails.
		/// </summary>
		public void DownLoadTexture(string url, Action<Texture2D> callback)
		{
			AvNetworkManager network = SingletonMono<AvNetworkManager>.Instance;
			http.GetByteArrayAsync(url).ContinueWith(task => network.RunOnMainThread(() =>
			{
				Texture2D texture = new Texture2D(2, 2);
				callback(task.IsCompletedSuccessfully && texture.LoadImage(task.Result) ? texture : null);
			}));
		}
	}
}
