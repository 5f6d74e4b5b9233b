/*
 * Coroutine that fetches the scoreboard rows for one numeric user ID from the Solrarix API into
 * Result. It uses the same row type as the per-level scoreboard. Request errors are only logged
 * and leave Result unchanged.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

namespace RalviFen
{
	public class UserScoreboard
	{
		public List<ScoreBoardElement> Result;
		
		public IEnumerator Get(ApiMode mode, int userId)
		{
			using UnityWebRequest webRequest = UnityWebRequest.Get(ApiInfo.SolrarixUrl[mode] + $"/api/2.0/userscoreboard/{userId}");
			yield return webRequest.SendWebRequest();
			if (webRequest.result is UnityWebRequest.Result.ProtocolError or UnityWebRequest.Result.ConnectionError)
			{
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
}
