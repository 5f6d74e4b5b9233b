/*
 * Coroutine that fetches one level's scoreboard from the Solrarix API into a list of
 * ScoreBoardElement. That row type is also used by ScoreboardPush and UserScoreboard.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

namespace RalviFen
{
	public class Scoreboard
	{
		public List<ScoreBoardElement> Result;
		public IEnumerator Get(ApiMode mode, string level)
		{
			using UnityWebRequest webRequest = UnityWebRequest.Get(ApiInfo.SolrarixUrl[mode] + $"/api/2.0/scoreboard/{level}");
			yield return webRequest.SendWebRequest();
			if (webRequest.result is UnityWebRequest.Result.ProtocolError or UnityWebRequest.Result.ConnectionError)
			{
				// Result keeps its prior value, null if never filled.
				Debug.LogError(webRequest.error);
			}
			else
			{
				var text = webRequest.downloadHandler.text;
				Result = JsonConvert.DeserializeObject<List<ScoreBoardElement>>(text);
			}
			yield return new WaitForSeconds(0.01f);
		}
	}

	/// <summary>
	/// One scoreboard row; ID is the server row id, which is not sent when a score is pushed.
	/// </summary>
	public class ScoreBoardElement
	{
		public int ID { get; set; }
		public int UserID { get; set; }
		public string Level { get; set; }
		public string Pseudo { get; set; }
		public int Score { get; set; }
		public int Stars { get; set; }
	}
}
