using System.Collections;
using Newtonsoft.Json;
using Noun;
using UnityEngine;
using UnityEngine.Networking;

namespace RalviFen
{
	public class DailyLevel
	{
		/// <summary>
		/// Null after a failed request. The body is the level as JSON with SolrarixLevel's member
		/// names.
		/// </summary>
		public SolrarixLevel Result;
		public IEnumerator Get(ApiMode mode)
		{
			using UnityWebRequest webRequest = UnityWebRequest.Get(ApiInfo.SolrarixUrl[mode] + "/api/2.0/dailylevel");
			yield return webRequest.SendWebRequest();
			if (webRequest.result is UnityWebRequest.Result.ProtocolError or UnityWebRequest.Result.ConnectionError)
			{
				Debug.LogError(webRequest.error);
			}
			else
			{
				Result = JsonConvert.DeserializeObject<SolrarixLevel>(webRequest.downloadHandler.text);
			}
			yield return new WaitForSeconds(0.01f);
		}
	}
}
