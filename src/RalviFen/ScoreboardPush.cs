/*
 * Coroutine that posts one score to the Solrarix API with the stored account token in a Token
 * header. The body comes from ScoreboardElementWithoutId, which copies UserID, Level, Score and
 * Stars and leaves out ID and Pseudo. Result is true only if the reply contains the insert
 * confirmation text, and it stays null on a request error.
 */
using DranoNex;
using System.Collections;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

namespace RalviFen
{
	public class ScoreboardPush
	{
		private class ScoreboardElementWithoutId
		{
			public int UserID { get; set; }
			public string Level { get; set; }
			public int Score { get; set; }
			public int Stars { get; set; }

			public ScoreboardElementWithoutId(ScoreBoardElement e)
			{
				Level = e.Level;
				Score = e.Score;
				Stars = e.Stars;
				UserID = e.UserID;
			}
		}
		
		public bool? Result;
		public IEnumerator Post(ApiMode mode, ScoreBoardElement element)
		{
			using UnityWebRequest webRequest = new UnityWebRequest($"{ApiInfo.SolrarixUrl[mode]}/api/2.0/insertscore", "POST");
			var bodyRaw = System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new ScoreboardElementWithoutId(element)));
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
				var text = webRequest.downloadHandler.text;
				// This is a case-sensitive substring test, so extra text around the message still
				// counts as success.
				Result = text.Contains("Successfully inserted !");
			}
			yield return new WaitForSeconds(0.01f);
		}
		
	}
}
