using System;
using System.Collections;
using System.Collections.Generic;
using BetterPlayerPrefs;
using Noun;
using UnityEngine;
using Prefs = BetterPlayerPrefs.Prefs;

public class DataSync : MonoBehaviour {
	private static bool _started;
	/// <summary>
	/// Nothing shown clears this, so the loops run for the whole session.
	/// </summary>
	private static bool _syncing = true;

	public static void RunSync() {
		// Guard so repeated calls create only one persistent sync object.
		if (_started)
			return;

		_started = true;
		var obj = new GameObject();
		obj.AddComponent<DataSync>();
		DontDestroyOnLoad(obj);
	}

	public void Start() {
		StartCoroutine(Syncing());
		StartCoroutine(SyncingPendingScoreboardElements());
		StartCoroutine(CacheDailyLevel());
		StartCoroutine(CachePremiumLevels());
	}

	private IEnumerator SyncingPendingScoreboardElements() {
		// Polls every 5 seconds until a user is logged in, since pushing scores needs an account.
		do {
			yield return new WaitForSeconds(5f);
		} while (Prefs.Get("UserID", 0) == 0);
		
		// The list is then held in memory; an emptied queue and each successful push reload it from
		// storage, so a score queued meanwhile stays behind the one that was pushed.
		var toPush = Prefs.Get("cache_toPushToScoreboard", new List<RalviFen.ScoreBoardElement>(), true);

		while (_syncing) {
			// Network work pauses during play so it never runs mid-level.
			if (NounLevelManager.IsPlaying)
				yield return new WaitUntil(() => !NounLevelManager.IsPlaying);

			if (toPush.Count > 0) {
				// Items go in order; a failed push keeps the head and retries it next pass with no
				// delay.
				var item = toPush[0];
				var scorePush = new RalviFen.ScoreboardPush();
				yield return StartCoroutine(scorePush.Post(RalviFen.ApiMode.Release, item));

				if (scorePush.Result != null && scorePush.Result.Value) {
					toPush = Prefs.Get("cache_toPushToScoreboard", new List<RalviFen.ScoreBoardElement>(), true);
					toPush.RemoveAt(0);
					Prefs.Set("cache_toPushToScoreboard", toPush, true);
				}
			}
			else {
				toPush = Prefs.Get("cache_toPushToScoreboard", new List<RalviFen.ScoreBoardElement>(), true);
				yield return new WaitForSeconds(5f);
			}
		}
	}
	
	private IEnumerator CacheDailyLevel() {
		yield return new WaitForSeconds(4f);
		
		while (_syncing) {
			if (NounLevelManager.IsPlaying)
				yield return new WaitUntil(() => !NounLevelManager.IsPlaying);
			
			// Refreshes when the cached date is not today or no level is cached, so at most once a
			// day.
			if (Prefs.Get("cache_LastDailyLevel", DateTime.Today, true).Year != DateTime.Now.Year
			    || Prefs.Get("cache_LastDailyLevel", DateTime.Today, true).DayOfYear != DateTime.Now.DayOfYear
			    || Prefs.Get<SolrarixLevel>("cache_DailyLevel", null, true) == null) {
				var dailyLevelReq = new RalviFen.DailyLevel();
				yield return StartCoroutine(dailyLevelReq.Get(RalviFen.ApiMode.Release));
				
				Prefs.Set("cache_LastDailyLevel", DateTime.Now, true);
				Prefs.Set("cache_DailyLevel", dailyLevelReq.Result, true);
				print("Sync daily level !");
			}

			yield return new WaitForSeconds(10);
		}
	}
	
	private IEnumerator CachePremiumLevels() {
		yield return new WaitForSeconds(4f);
		
		while (_syncing) {
			if (NounLevelManager.IsPlaying)
				yield return new WaitUntil(() => !NounLevelManager.IsPlaying);
			
			if (Prefs.Get("cache_LastPremiumLevels", DateTime.Today, true).Year != DateTime.Now.Year
			    || Prefs.Get("cache_LastPremiumLevels", DateTime.Today, true).DayOfYear != DateTime.Now.DayOfYear
			    || (Prefs.Get<SolrarixLevel[]>("cache_PremiumLevels", null, true) == null && Prefs.Get("Premium", false))) {
				var premiumLevelsReq = new RalviFen.PremiumLevels();
				yield return StartCoroutine(premiumLevelsReq.Get(RalviFen.ApiMode.Release));
				
				// Turns a name like "Daily 12" into "12".
				for (var i = 0; i < premiumLevelsReq.Result.Length; i++) {
					premiumLevelsReq.Result[i].DisplayName = premiumLevelsReq.Result[i].Name
						.Replace("Daily", "")
						.Replace(" ", "");
				}
				
				Prefs.Set("cache_LastPremiumLevels", DateTime.Now, true);
				Prefs.Set("cache_PremiumLevels", premiumLevelsReq.Result, true);
				print("Sync premium levels !");
			}

			yield return new WaitForSeconds(10);
		}
	}
	
	private IEnumerator Syncing() {
		yield return new WaitForSeconds(4f);

		while (_syncing) {
			if (NounLevelManager.IsPlaying)
				yield return new WaitUntil(() => !NounLevelManager.IsPlaying);
			
			if (Prefs.Has<int>("UserID")) {
				RalviFen.PlayerPrefsSetter playerPrefsSetter;
				
				// Local prefs changed since the last sync are pushed; otherwise server data is
				// pulled.
				if (Prefs.Get("LastSync", Prefs.GetAllAsJson(), true) != Prefs.GetAllAsJson()) {
					// Push and reequal
					playerPrefsSetter = new RalviFen.PlayerPrefsSetter();
					yield return StartCoroutine(playerPrefsSetter.Post(RalviFen.ApiMode.Release, Prefs.GetAllAsJson()));
					
					if (playerPrefsSetter.Result != null && playerPrefsSetter.Result.Value) {
						Prefs.Set("LastSync", Prefs.GetAllAsJson(), true);
					}
					else {
						Debug.Log("Error, can't sync for now");
					}
				}
				else {
					var playerPrefs = new RalviFen.PlayerPrefsGetter();
					yield return StartCoroutine(playerPrefs.Get(RalviFen.ApiMode.Release));

					if (playerPrefs.Success) {
						// No data on the server yet, so the local state seeds it.
						if (playerPrefs.Result == null) {
							playerPrefsSetter = new RalviFen.PlayerPrefsSetter();
							yield return StartCoroutine(playerPrefsSetter.Post(RalviFen.ApiMode.Release, Prefs.GetAllAsJson()));
					
							if (playerPrefsSetter.Result != null && playerPrefsSetter.Result.Value) {
								Prefs.Set("LastSync", Prefs.GetAllAsJson(), true);
							}
							else {
								Debug.Log("Error, can't sync for now");
							}
						}
						else if (playerPrefs.Result != Prefs.GetAllAsJson()) {
							// The server copy overwrites local prefs wholesale, then becomes the
							// new sync baseline.
							Prefs.SetAllFromJson(playerPrefs.Result);
							Prefs.Set("LastSync", Prefs.GetAllAsJson(), true);

							if (Coins.DefaultCoins != null) {
								// Refreshed because the coin count may have changed in the
								// overwrite.
								Coins.DefaultCoins.Reload();
							}
						}
					}
					else {
						Debug.LogError("Can't get PlayerPrefs from server");
					}
				}
				
				var premiumSync = new RalviFen.PremiumSync();
				yield return StartCoroutine(premiumSync.Sync(RalviFen.ApiMode.Release));

				if (premiumSync.Success) {
					Prefs.Set("Premium", premiumSync.Result);
				}
			}
			else {
				// Without an account premium is always reset to false.
				Prefs.Set("Premium", false);
			}

			yield return new WaitForSeconds(5f);
		}
	}
}
