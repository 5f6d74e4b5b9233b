/*
 * Coroutine that posts a new account as JSON to the Talmero account API. The password is sent as
 * its lowercase hex SHA-256 and the register date is local time. Once newlines and spaces are
 * removed, the reply counts as success only if it lacks the duplicate-account message and is
 * exactly 50 characters long. That text is then stored as Token. Result stays null if the request
 * fails, and Token stays null unless registration succeeded.
 */
using DranoNex;
using JetBrains.Annotations;
using System;
using System.Collections;
using System.Text;
using System.Security.Cryptography;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

namespace RalviFen
{
	public class Register
	{
		private class UserRegister
		{
			public string Pseudo { get; set; }
			public string Email { get; set; }
			public string Password { get; set; }
			public DateTime RegisterDate { get; set; }
		}
		
		public bool? Result { get; private set; }
		[CanBeNull] public string Token { get; private set; }
		
		public IEnumerator Post(ApiMode mode, string username, string email, string password)
		{
			using UnityWebRequest webRequest = new UnityWebRequest(ApiInfo.TalmeroAccountUrl[mode] + "/api/1.1/register", "POST");
			var bodyRaw = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new UserRegister
			{
				Pseudo = username, Email = email, Password = ComputeSha256Hash(password), RegisterDate = DateTime.Now
			}));
			webRequest.uploadHandler = new UploadHandlerRaw(bodyRaw);
			webRequest.downloadHandler = new DownloadHandlerBuffer();
			webRequest.SetRequestHeader("Content-Type", "application/json");
			yield return webRequest.SendWebRequest();
			if (webRequest.result is UnityWebRequest.Result.ProtocolError or UnityWebRequest.Result.ConnectionError)
			{
				Debug.LogError(webRequest.error);
				Debug.Log(webRequest.downloadHandler.text);
			}
			else
			{
				// Stripping spaces turns the server's duplicate message into
				// "Pseudo/Emailalreadyexists", the form searched for below, and also affects the
				// 50-character length test.
				var text = webRequest.downloadHandler.text.Replace("\n", "").Replace(" ", "");
				Result = !text.Contains("Pseudo/Emailalreadyexists") && text.Length == 50;
				if (Result.Value)
				{
					Token = text;
				}
			}
			yield return new WaitForSeconds(0.01f);
		}
		
		private static string ComputeSha256Hash(string rawData)
		{
			using var sha256Hash = SHA256.Create();
			var bytes = sha256Hash.ComputeHash(Encoding.UTF8.GetBytes(rawData));
			var builder = new StringBuilder();
			foreach (var t in bytes)
			{
				builder.Append(t.ToString("x2"));
			}
			return builder.ToString();
		}

	}
}
