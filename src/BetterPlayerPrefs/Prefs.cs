using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace BetterPlayerPrefs
{
	/// <summary>
	/// Typed values kept as JSON in PlayerPrefs. A value set with local = false is synced: it is part of
	/// GetAllAsJson and replaced by SetAllFromJson. A local one stays on this device only.
	/// </summary>
	public static class Prefs
	{
		/// <summary>
		/// PlayerPrefs can't list its keys, so the synced ones are listed under this key.
		/// </summary>
		private const string SyncedKeys = "BetterPlayerPrefs-SyncedKeys";

		public static T Get<T>(string key, T defaultValue = default, bool local = false)
		{
			return PlayerPrefs.HasKey(key) ? JsonConvert.DeserializeObject<T>(PlayerPrefs.GetString(key)) : defaultValue;
		}

		public static void Set<T>(string key, T value, bool local = false)
		{
			PlayerPrefs.SetString(key, JsonConvert.SerializeObject(value));
			var synced = GetSyncedKeys();
			if (local ? synced.Remove(key) : synced.Add(key))
				PlayerPrefs.SetString(SyncedKeys, JsonConvert.SerializeObject(synced));
		}

		public static bool Has<T>(string key)
		{
			return PlayerPrefs.HasKey(key);
		}

		/// <summary>
		/// The synced values, keys in ordinal order, so the same values always give the same text.
		/// </summary>
		public static string GetAllAsJson()
		{
			var all = new JObject();
			foreach (var key in GetSyncedKeys())
				all[key] = JToken.Parse(PlayerPrefs.GetString(key));
			return all.ToString(Formatting.None);
		}

		/// <summary>
		/// Replaces every synced value with those of the JSON; local values stay.
		/// </summary>
		public static void SetAllFromJson(string json)
		{
			foreach (var key in GetSyncedKeys())
				PlayerPrefs.DeleteKey(key);
			PlayerPrefs.DeleteKey(SyncedKeys);
			foreach (var (key, value) in JObject.Parse(json))
				Set(key, value);
		}

		private static SortedSet<string> GetSyncedKeys()
		{
			var keys = JsonConvert.DeserializeObject<string[]>(PlayerPrefs.GetString(SyncedKeys, "[]"));
			return new SortedSet<string>(keys.Where(PlayerPrefs.HasKey), System.StringComparer.Ordinal);
		}
	}
}
