using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace RalviFen
{
	public class Avatar
	{
		/// <summary>
		/// Stays null after a failed request or data LoadImage can't decode.
		/// </summary>
		public Sprite Result;
		public IEnumerator Get(ApiMode mode, int userId)
		{
			using UnityWebRequest webRequest = UnityWebRequest.Get(ApiInfo.TalmeroAccountUrl[mode] + $"/api/1.1/avatar/{userId}");
			yield return webRequest.SendWebRequest();
			// Other failures, such as a data processing error, go on to decoding.
			if (webRequest.result is UnityWebRequest.Result.ProtocolError or UnityWebRequest.Result.ConnectionError)
			{
				Debug.LogError(webRequest.error);
			}
			else
			{
				// The server sends a PNG; its size comes from the image itself.
				var texture = new Texture2D(2, 2);
				if (texture.LoadImage(webRequest.downloadHandler.data))
					Result = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			}
			yield return new WaitForSeconds(0.01f);
		}
	}
}
