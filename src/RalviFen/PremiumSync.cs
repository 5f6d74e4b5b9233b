/*
 * Coroutine that asks the Solrarix API for the stored user's premium status. It checks the reply's
 * hash against a SHA-256 of the locally stored pseudo, user ID and account token. The
 * concatenation order depends on the reply's flag, so a matching hash also confirms the flag.
 * Success means the hash matched, and Result means it matched and the flag is true. On a request
 * error both keep their previous values.
 */
using DranoNex;
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

namespace RalviFen
{
	public class PremiumSync
	{
		private class Rslt
		{
			public bool Item1 { get; set; }
			public string Item2 { get; set; }
		}
		
		public bool Result;
		public bool Success;
		public IEnumerator Sync(ApiMode mode)
		{
			using UnityWebRequest webRequest = UnityWebRequest.Get(ApiInfo.SolrarixUrl[mode] + $"/api/2.0/getpremiumstatus/{BetterPlayerPrefs.Prefs.Get<int>("UserID", 0, false)}");
			webRequest.SetRequestHeader("Token", BetterPlayerPrefs.Prefs.Get<string>("AccountToken", null, true));
			yield return webRequest.SendWebRequest();
			if (webRequest.result is UnityWebRequest.Result.ProtocolError or UnityWebRequest.Result.ConnectionError)
			{
				Debug.LogError(webRequest.error);
			}
			else
			{
				var rslt = JsonConvert.DeserializeObject<Rslt>(webRequest.downloadHandler.text);
				// For true the order is pseudo + ID + token, otherwise token + ID + pseudo; with
				// pseudo "a", ID 7 and token "t" that is "a7t" versus "t7a".
				var hash = rslt.Item1 is true ?
					ComputeSha256Hash(
						BetterPlayerPrefs.Prefs.Get<string>("Pseudo", "", false) +
						BetterPlayerPrefs.Prefs.Get<int>("UserID", 0, false) +
						BetterPlayerPrefs.Prefs.Get<string>("AccountToken", null, true))
					: 
					ComputeSha256Hash(
						BetterPlayerPrefs.Prefs.Get<string>("AccountToken", null, true) +
						BetterPlayerPrefs.Prefs.Get<int>("UserID", 0, false) +
						BetterPlayerPrefs.Prefs.Get<string>("Pseudo", "", false));
				Success = hash == rslt.Item2;
				Result = hash == rslt.Item2 && rslt.Item1;
			}
			yield return new WaitForSeconds(0.01f);
		}
		
		private static string ComputeSha256Hash(string rawData)
		{
			// Create a SHA256 hash object
			using var sha256Hash = SHA256.Create();
			// Compute the hash as a byte array
			var bytes = sha256Hash.ComputeHash(Encoding.UTF8.GetBytes(rawData));

			// Convert the byte array to a hexadecimal string
			var builder = new StringBuilder();
			foreach (var t in bytes)
			{
				// Each byte becomes two lowercase hex digits, so the 32-byte hash yields 64
				// characters.
				builder.Append(t.ToString("x2"));
			}
			return builder.ToString();
		}

	}
}
