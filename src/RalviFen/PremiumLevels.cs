/*
 * Coroutine that fetches the premium level list from the Solrarix API for the given mode and
 * deserializes it into Result. A protocol or connection error is only logged and leaves Result as
 * before, so callers read Result after the coroutine ends.
 */
using System.Collections;
using Newtonsoft.Json;
using Noun;
using UnityEngine;
using UnityEngine.Networking;

namespace RalviFen
{
	public class PremiumLevels
	{
		public SolrarixLevel[] Result;
		public IEnumerator Get(ApiMode mode)
		{
			using UnityWebRequest webRequest = UnityWebRequest.Get(ApiInfo.SolrarixUrl[mode] + $"/api/2.0/premiumlevels");
			yield return webRequest.SendWebRequest();
			if (webRequest.result is UnityWebRequest.Result.ProtocolError or UnityWebRequest.Result.ConnectionError)
			{
				Debug.LogError(webRequest.error);
			}
			else
			{
				var text = webRequest.downloadHandler.text;
				Result = JsonConvert.DeserializeObject<SolrarixLevel[]>(text);
			}
			yield return new WaitForSeconds(0.01f);
		}
	}
}
