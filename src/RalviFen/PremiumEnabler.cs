using System;
using System.Collections;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

namespace RalviFen
{
	public class PremiumEnabler
	{
		public enum Results
		{
			ReqFail,
			Success,
			AlreadyPremium,
			CodeDontExist
		}

		/// <summary>
		/// Stays ReqFail when the request fails.
		/// </summary>
		public Results Status;
		public IEnumerator Post(ApiMode mode, string code)
		{
			using UnityWebRequest webRequest = new UnityWebRequest(ApiInfo.SolrarixUrl[mode] + "/api/2.0/enablepremium", "POST");
			var bodyRaw = System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new {Code = code}));
			webRequest.uploadHandler = new UploadHandlerRaw(bodyRaw);
			webRequest.downloadHandler = new DownloadHandlerBuffer();
			webRequest.SetRequestHeader("Token", BetterPlayerPrefs.Prefs.Get<string>("AccountToken", null, true));
			webRequest.SetRequestHeader("Content-Type", "application/json");
			yield return webRequest.SendWebRequest();
			if (webRequest.result is UnityWebRequest.Result.ProtocolError or UnityWebRequest.Result.ConnectionError)
			{
				Debug.LogError(webRequest.error);
				Debug.Log(webRequest.downloadHandler.text);
			}
			else
			{
				// A failed parse sets Status to its default, ReqFail, so an answer the game
				// doesn't know reads like a failed request. Numbers parse too: "1" gives Success.
				Enum.TryParse(webRequest.downloadHandler.text, out Status);
			}
			yield return new WaitForSeconds(0.01f);
		}
	}
}
