using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace RalviFen
{
	public class PlayerPrefsGetter
	{
		/// <summary>
		/// Tells a failed request apart from an answer with no prefs, as Result is null for both.
		/// </summary>
		public bool Success;
		/// <summary>
		/// The JSON the server holds for the user, or null when it holds none.
		/// </summary>
		public string Result;
		public IEnumerator Get(ApiMode mode)
		{
			using UnityWebRequest webRequest = UnityWebRequest.Get(ApiInfo.SolrarixUrl[mode] + "/api/2.0/getplayerprefs");
			webRequest.SetRequestHeader("Token", BetterPlayerPrefs.Prefs.Get<string>("AccountToken", null, true));
			yield return webRequest.SendWebRequest();
			if (webRequest.result is UnityWebRequest.Result.ProtocolError or UnityWebRequest.Result.ConnectionError)
			{
				Debug.LogError(webRequest.error);
			}
			else
			{
				var text = webRequest.downloadHandler.text;
				Result = text == "" ? null : text;
				Success = true;
			}
			yield return new WaitForSeconds(0.01f);
		}
	}
}
