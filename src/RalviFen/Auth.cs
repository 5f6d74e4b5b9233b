using System.Collections;
using System.Security.Cryptography;
using System.Text;
using JetBrains.Annotations;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

namespace  RalviFen
{
    public class Auth
    {
        public bool? Result { get; private set; }
        
        [CanBeNull]
        public string Token { get; private set; }

        public IEnumerator Post(ApiMode mode, string login, string password)
        {
            using var www = new UnityWebRequest(ApiInfo.TalmeroAccountUrl[mode] + "/api/1.1/auth", "POST");

            // Sends the password as a lowercase hex SHA-256 digest, not as typed, so the server
            // must compare the same form.
            var data = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new {username = login, password = ComputeSha256Hash(password)}));
            www.uploadHandler = new UploadHandlerRaw(data);
            www.downloadHandler = new DownloadHandlerBuffer();
            www.SetRequestHeader("Content-Type", "application/json");
            
            yield return www.SendWebRequest();
            // On a network or HTTP error Result stays null, which callers can tell apart from
            // false.
            if (www.result == UnityWebRequest.Result.ConnectionError || www.result == UnityWebRequest.Result.ProtocolError)
            {
                Debug.LogError(www.error);
                Debug.Log(www.downloadHandler.text);
            }
            else
            {
                // Newlines and spaces are removed before the checks, so a valid token is 50
                // characters once whitespace is stripped.
                string response = www.downloadHandler.text.Replace("\n", "").Replace(" ", "");
                // Success requires no failure text and exactly 50 characters; any other body gives
                // false with Token left null.
                Result = !response.Contains("Authentificationfailed!") && response.Length == 50;
                if (Result.Value) Token = response;
            } 
            
            yield return new WaitForSeconds(0.01f);
        }

        /// <summary>
        /// Hashes the UTF-8 bytes; the output is always 64 lowercase hex characters.
        /// </summary>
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
