using System.Collections;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

namespace RalviFen
{
	/// <summary>
	/// Links a game to the account of the stored token.
	/// </summary>
	public class ConnectGame
	{
		/// <summary>
		/// Null until an answer arrives and still null after a failed request, so null means no
		/// answer, not false.
		/// </summary>
		public bool? Result;
		public IEnumerator Post(ApiMode mode, string game)
		{
			using UnityWebRequest webRequest = new UnityWebRequest(ApiInfo.TalmeroAccountUrl[mode] + "/api/1.1/connectgame", "POST");
			var bodyRaw = System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new {Game = game}));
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
				// The body must be a JSON boolean. Other text throws here and ends the coroutine.
				Result = JsonConvert.DeserializeObject<bool>(webRequest.downloadHandler.text);
			}
			yield return new WaitForSeconds(0.01f);
		}
	}
}
