using System;
using System.Collections;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

namespace RalviFen
{
	public class GiftCardEnabler
	{
		public enum Results
		{
			ReqFail,
			Error,
			Success,
			Incompatible,
			CodeDontExist,
			CodeUsed
		}

		/// <summary>
		/// Null after a failed request. True only when Status is Success.
		/// </summary>
		public bool? Result;
		/// <summary>
		/// Stays ReqFail when the request fails; an answer the game doesn't know gives Error.
		/// </summary>
		public Results Status;
		public IEnumerator Post(ApiMode mode, string code)
		{
			using UnityWebRequest webRequest = new UnityWebRequest(ApiInfo.TalmeroAccountUrl[mode] + "/api/1.1/giftcard", "POST");
			var bodyRaw = System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new {Code = code, Game = "Solrarix"}));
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
				// The body is a bare enum name such as CodeUsed. Enum.TryParse is case-sensitive
				// and takes numbers too, so "2" gives Success. A quoted name gives Error.
				Status = Enum.TryParse(webRequest.downloadHandler.text, out Results status) ? status : Results.Error;
				Result = Status == Results.Success;
			}
			yield return new WaitForSeconds(0.01f);
		}
	}
}
