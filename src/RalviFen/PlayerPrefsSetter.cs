using System.Collections;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

namespace RalviFen
{
	public class PlayerPrefsSetter
	{
		/// <summary>
		/// Null after a failed request. Otherwise it holds the server's JSON boolean answer.
		/// </summary>
		public bool? Result;
		public IEnumerator Post(ApiMode mode, string json)
		{
			using UnityWebRequest webRequest = new UnityWebRequest(ApiInfo.SolrarixUrl[mode] + "/api/2.0/setplayerprefs", "POST");
			// The body is json's UTF-8 bytes as given.
			webRequest.uploadHandler = new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(json));
			webRequest.downloadHandler = new DownloadHandlerBuffer();
			webRequest.SetRequestHeader("Token", BetterPlayerPrefs.Prefs.Get<string>("AccountToken", null, true));
			webRequest.SetRequestHeader("Content-Type", "application/json");
			yield return webRequest.SendWebRequest();
			if (webRequest.result is UnityWebRequest.Result.ProtocolError or UnityWebRequest.Result.ConnectionError)
			{
				Debug.LogError(webRequest.error);
			}
			else
			{
				Result = JsonConvert.DeserializeObject<bool>(webRequest.downloadHandler.text);
			}
			yield return new WaitForSeconds(0.01f);
		}
	}
}
