using System;
using System.Collections;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

namespace RalviFen
{
	public class User
	{
		public int ID { get; set; }
		public string Pseudo { get; set; }
		public string Email { get; set; }
		public string Password { get; set; }
		public DateTime RegisterDate { get; set; }
	}
	
	public class UserData
	{
		public User Result;
		public IEnumerator Get(ApiMode mode, string user)
		{
			using UnityWebRequest webRequest = UnityWebRequest.Get(ApiInfo.TalmeroAccountUrl[mode] + $"/api/1.1/getuserdata/{user}");
			yield return webRequest.SendWebRequest();
			if (webRequest.result is UnityWebRequest.Result.ProtocolError or UnityWebRequest.Result.ConnectionError)
			{
				Debug.LogError(webRequest.error);
			}
			else
			{
				var text = webRequest.downloadHandler.text;
#if UNITY_WEBGL == false
				try
#endif
				{
					Result = JsonConvert.DeserializeObject<User>(text);
				}
#if UNITY_WEBGL == false
				catch (Exception e)
				{
					Debug.LogError(e);
					Result = null;
				}
#endif
			}
			yield return new WaitForSeconds(0.01f);
		}
	}
}
