// Stand-in for the maker's PluginManager, the plugin layer over the ad, billing, sign-in, analytics,
// cloud-save, native dialog and store SDKs. Parameters come from Resources/PMParameters.txt; billing
// answers unpaid; ads and store pages are printed, shown icons raise their event; a video is a dialog;
// sign-in is a local player; scores, achievements and cloud slots are files under
// persistentDataPath/PluginManager; dialogs wait for AnswerDialog.
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class PluginManager : MonoBehaviour
{
	public static event PMAction PluginManagerIsReadyEvent;
	public static event PMActionString PurchaseInappSucesfullEvent;
	public static event PMActionString PurchaseInappFailEvent;
	public static event PMAction RestoreInappsSuccessfullEvent;
	public static event PMAction RestoreInappsFailEvent;
	public static event PMAction BackFromBackgroundEvent;
	public static event PMActionInt VideoWatchedWithSuccessEvent;
	public static event PMAction FailWhileWathchingVideoEvent;
	public static event PMAction VideoWatchingCaneceledEvent;
	public static event PMAction RateThisAppSuccessEvent;
	public static event PMAction RateThisAppFailEvent;
	public static event PMAction RateThisAppWasOpenEvent;
	public static event PMAction DisableAllTouchesEvent;
	public static event PMAction EnableAllTouchesEvent;
	public static event PMAction SaveCloudSuccessEvent;
	public static event PMAction SaveCloudFailEvent;
	public static event PMAction<byte[]> LoadCloudSuccessEvent;
	public static event PMAction LoadCloudFailEvent;
	public static event PMAction LoginInGCSuccessfullEvent;
	public static event PMAction LoginInGCFailEvent;
	public static event PMActionString SelectCloudSuccessEvent;
	public static event PMAction SelectCloudFailEvent;
	public static event PMActionInt CheckCloudSuccessEvent;
	public static event PMAction CheckCloudFailEvent;
	public static event PMAction<int, int> InteractiveIconWasShowEvent;
	public static event PMActionString PopupButtonClickEvent;

	private enum DialogKind { Popup, RateThisApp, SelectSave, Video }

	private static readonly string[] rateButtons = { "Rate", "Later", "Never" };
	private static readonly string[] videoButtons = { "Watch to the end", "Close" };
	private const string cancelButton = "Cancel";

	private static Dictionary<string, string> remoteParameters = new Dictionary<string, string>();
	private static Dictionary<string, string> localParameters = new Dictionary<string, string>();

	private static PluginManager instance;
	public static PluginManager Instance {
		get {
			if (instance == null) {
				instance = new GameObject("PluginManager").AddComponent<PluginManager>();
			}
			return instance;
		}
	}

	private bool started;
	private bool ready;
	private string playerName;
	private bool adsBlocked;
	private bool iconsRegistered;
	private HashSet<string> pendingPurchases = new HashSet<string>();
	private DialogKind dialogKind;
	private string[] dialogButtons;

	private static string DataDir {
		get { return Path.Combine(Application.persistentDataPath, "PluginManager"); }
	}
	private static string CloudDir {
		get { return Path.Combine(DataDir, "cloud"); }
	}
	private static string SignInFile {
		get { return Path.Combine(DataDir, "signin.txt"); }
	}
	private static string ScoresFile {
		get { return Path.Combine(DataDir, "leaderboards.txt"); }
	}
	private static string AchievementsFile {
		get { return Path.Combine(DataDir, "achievements.txt"); }
	}

	private static void Log (string text)
	{
		Debug.Log("PluginManager: " + text);
	}

	private static void Raise (PMAction e)
	{
		if (e != null) {
			e();
		}
	}

	// Callbacks of the services arrive on a later frame, as the native SDKs answer asynchronously.
	// A purchase fails once the store's sheet would have closed, a second of real time later.
	private static void Later (Action action, float seconds = 0)
	{
		Instance.StartCoroutine(NextFrame(action, seconds));
	}

	private static IEnumerator NextFrame (Action action, float seconds)
	{
		float end = Time.realtimeSinceStartup + seconds;
		do {
			yield return null;
		} while (Time.realtimeSinceStartup < end);
		action();
	}

	#region start and parameters
	public static bool IsPluginManagerReady {
		get { return instance != null && instance.ready; }
	}

	public static void StartPluginManager ()
	{
		if (Instance.started) {
			return;
		}
		instance.started = true;
		LoadParameters();
		Log("StartPluginManager, " + remoteParameters.Count + " remote and " + localParameters.Count + " local parameters");
		instance.StartCoroutine(instance.BecomeReady());
	}

	// Lines "KEY=value" under [remote] or [local]; '#' starts a comment line.
	private static void LoadParameters ()
	{
		remoteParameters.Clear();
		localParameters.Clear();
		Dictionary<string, string> section = remoteParameters;
		foreach (string raw in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "PMParameters.txt"))) {
			string line = raw.Trim();
			int eq = line.IndexOf('=');
			if (line == "[remote]") {
				section = remoteParameters;
			} else if (line == "[local]") {
				section = localParameters;
			} else if (!line.StartsWith("#") && eq > 0) {
				section[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
			}
		}
	}

	private IEnumerator BecomeReady ()
	{
		yield return null;
		ready = true;
		Log("ready");
		Raise(PluginManagerIsReadyEvent);
		// A player who signed in before is signed in again silently.
		if (File.Exists(SignInFile)) {
			SignIn();
		}
	}

	public static string GetRemoteParameter (string key)
	{
		string v;
		return remoteParameters.TryGetValue(key, out v) ? v : null;
	}

	public static string GetLocalParameter (string key)
	{
		string v;
		return localParameters.TryGetValue(key, out v) ? v : null;
	}

	public static bool IsFunctionalityEnable (PMFunctionality functionality)
	{
		return GetLocalParameter("FUNCTIONALITY_" + functionality) == "true";
	}

	public static bool IsInReview ()
	{
		return false;
	}

	public static bool CashPlayIsGameInProgress ()
	{
		return false;
	}

	public static void SetGameState (PMGameState state)
	{
		Log("SetGameState " + state);
	}

	private void OnApplicationPause (bool pause)
	{
		if (!pause) {
			Log("back from background");
			Raise(BackFromBackgroundEvent);
		}
	}
	#endregion

	#region billing
	public static void InitInapps (string[] ids)
	{
		Log("InitInapps " + string.Join(", ", ids) + ": store unavailable");
	}

	public static void BuyInapp (string id, bool consumable)
	{
		Log("BuyInapp " + id + " consumable=" + consumable);
		Instance.pendingPurchases.Add(id);
		Later(() => {
			if (instance.pendingPurchases.Remove(id) && PurchaseInappFailEvent != null) {
				PurchaseInappFailEvent(string.Empty);
			}
		}, 1f);
	}

	/// <summary>
	/// Only for tests: the store completes the purchase of that product (nothing else calls this).
	/// </summary>
	public static void TestCompletePurchase (string productId)
	{
		Instance.pendingPurchases.Remove(productId);
		Log("TestCompletePurchase " + productId);
		if (PurchaseInappSucesfullEvent != null) {
			PurchaseInappSucesfullEvent(productId);
		}
	}

	public static void RestoreInapps ()
	{
		// Nothing was ever paid for, so a restore that reaches the store finds nothing.
		bool offline = Application.internetReachability == NetworkReachability.NotReachable;
		Log("RestoreInapps: " + (offline ? "store unreachable" : "nothing to restore"));
		Later(() => Raise(offline ? RestoreInappsFailEvent : RestoreInappsSuccessfullEvent));
	}

	// The store is never reached, so no price is known.
	public static string GetInappPrice (string id, out string symbol)
	{
		symbol = string.Empty;
		return string.Empty;
	}

	public static string GetInappPriceWithoutSpecialCharacters (string id)
	{
		return string.Empty;
	}

	public static string GetInappFormattedPrice (string id)
	{
		return string.Empty;
	}
	#endregion

	#region ads
	private static void LogAd (string call)
	{
		Log(call + (Instance.adsBlocked ? " (ads blocked)" : string.Empty));
	}

	public static void CacheAdWithVariant (string variant) { LogAd("CacheAdWithVariant " + variant); }
	public static void ShowAdWithVariant (string variant) { LogAd("ShowAdWithVariant " + variant); }
	public static void ShowCachedAdWithVariant (string variant) { LogAd("ShowCachedAdWithVariant " + variant); }
	public static void ShowAdIfPossible () { LogAd("ShowAdIfPossible"); }
	public static void ShowBannerWithVariant (string variant) { LogAd("ShowBannerWithVariant " + variant); }
	public static void HideBanner () { Log("HideBanner"); }
	public static void ShowMoreGames () { Log("ShowMoreGames"); }
	public static void ShowOfferWall (string placement) { LogAd("ShowOfferWall " + placement); }

	// The icon shows a frame later, unless ads were blocked or the places unregistered meanwhile.
	// Nothing is drawn, so it shows at no position.
	public static void RegisterSceneInteractiveIcon (int place)
	{
		LogAd("RegisterSceneInteractiveIcon " + place);
		Instance.iconsRegistered = true;
		Later(() => {
			if (instance.iconsRegistered && !instance.adsBlocked && InteractiveIconWasShowEvent != null) {
				Log("interactive icon " + place + " shown");
				InteractiveIconWasShowEvent(0, 0);
			}
		});
	}

	public static void UnregisterAllInteractiveIconPlaces (float timeToHide)
	{
		Instance.iconsRegistered = false;
		Log("UnregisterAllInteractiveIconPlaces " + timeToHide);
	}

	public static void BlockAllAds ()
	{
		Instance.adsBlocked = true;
		Log("BlockAllAds");
	}

	public static void UnlockAllAds ()
	{
		Instance.adsBlocked = false;
		Log("UnlockAllAds");
	}

	public static bool ShowAidemPrompt ()
	{
		return ShowAidemPrompt(false);
	}

	public static bool ShowAidemPrompt (bool now)
	{
		LogAd("ShowAidemPrompt now=" + now + ": nothing shown");
		return false;
	}

	// A video is ready once the plugin manager is.
	public static bool IsAnyVideoAdAvaileable (string variant)
	{
		return IsPluginManagerReady;
	}

	// The video is a dialog: watched to the end, or closed early (AnswerDialog).
	public static void ShowVideoForCoin (string placement, bool showPopup)
	{
		if (!IsPluginManagerReady) {
			Log("ShowVideoForCoin " + placement + ": no video");
			Later(() => Raise(FailWhileWathchingVideoEvent));
			return;
		}
		OpenDialog(DialogKind.Video, "Video", "A video plays for the " + placement + " reward.", videoButtons);
	}
	#endregion

	#region dialogs, store, share, analytics
	private static void OpenDialog (DialogKind kind, string title, string message, string[] buttons)
	{
		Instance.dialogKind = kind;
		instance.dialogButtons = buttons;
		Log("dialog \"" + title + "\": " + message.Replace("\n", " ") + " [" + string.Join("] [", buttons) + "]");
		Raise(DisableAllTouchesEvent);
	}

	/// <summary>
	/// The host presses a button of the open dialog (case ignored); false when none is open or it
	/// has no such button.
	/// </summary>
	public static bool AnswerDialog (string buttonText)
	{
		if (instance == null || instance.dialogButtons == null) {
			return false;
		}
		string button = Array.Find(instance.dialogButtons, b => string.Equals(b, buttonText, StringComparison.OrdinalIgnoreCase));
		if (button == null) {
			return false;
		}
		instance.dialogButtons = null;
		Log("dialog answered " + button);
		Raise(EnableAllTouchesEvent);
		switch (instance.dialogKind) {
			case DialogKind.Popup:
				if (PopupButtonClickEvent != null) {
					PopupButtonClickEvent(button);
				}
				break;
			case DialogKind.RateThisApp:
				if (button == rateButtons[0]) {
					DisplayAppInStore(GetLocalParameter("appId"));
					Raise(RateThisAppSuccessEvent);
				} else {
					Raise(RateThisAppFailEvent);
				}
				break;
			case DialogKind.SelectSave:
				if (button == cancelButton) {
					Raise(SelectCloudFailEvent);
				} else {
					if (SelectCloudSuccessEvent != null) {
						SelectCloudSuccessEvent(button);
					}
					LoadGameData(button);
				}
				break;
			case DialogKind.Video:
				if (button != videoButtons[0]) {
					Raise(VideoWatchingCaneceledEvent);
				} else if (VideoWatchedWithSuccessEvent != null) {
					VideoWatchedWithSuccessEvent(0);
				}
				break;
		}
		return true;
	}

	public static void ShowPopup (string title, string message, string button)
	{
		ShowPopup(title, message, new string[] { button });
	}

	public static void ShowPopup (string title, string message, string[] buttons)
	{
		OpenDialog(DialogKind.Popup, title, message, buttons);
	}

	public static void ShowRateThisApp ()
	{
		OpenDialog(DialogKind.RateThisApp, "Rate this app", "If you enjoy playing, please take a moment to rate the game.", rateButtons);
		Raise(RateThisAppWasOpenEvent);
	}

	public static void CloseRateThisApp ()
	{
		Log("CloseRateThisApp");
		if (instance != null && instance.dialogButtons != null && instance.dialogKind == DialogKind.RateThisApp) {
			instance.dialogButtons = null;
			Raise(EnableAllTouchesEvent);
			Raise(RateThisAppFailEvent);
		}
	}

	public static void DisplayAppInStore (string appId)
	{
		Log("DisplayAppInStore " + appId);
	}

	public static string GetAppLink ()
	{
		return "market://details?id=" + GetLocalParameter("appId");
	}

	public static void OpenSharePanel (string text, Texture2D image, string title)
	{
		Log("OpenSharePanel \"" + title + "\": " + text + (image != null ? " (with image)" : string.Empty));
	}

	public static void LogEvent (string name)
	{
		Log("LogEvent " + name);
	}

	public static void LogEvent (string name, Dictionary<string, string> parameters)
	{
		List<string> pairs = new List<string>();
		foreach (KeyValuePair<string, string> p in parameters) {
			pairs.Add(p.Key + "=" + p.Value);
		}
		Log("LogEvent " + name + " {" + string.Join(", ", pairs) + "}");
	}
	#endregion

	#region game services: sign-in, leaderboards, cloud slots
	public void GameCenterLogIn ()
	{
		Log("GameCenterLogIn");
		Later(SignIn);
	}

	private static void SignIn ()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			Log("sign-in failed: offline");
			Raise(LoginInGCFailEvent);
			Raise(CheckCloudFailEvent);
			return;
		}
		string name = Environment.UserName;
		Instance.playerName = string.IsNullOrEmpty(name) ? "Player" : name;
		Directory.CreateDirectory(DataDir);
		File.WriteAllText(SignInFile, instance.playerName);
		Log("signed in as " + instance.playerName);
		Raise(LoginInGCSuccessfullEvent);
		if (CheckCloudSuccessEvent != null) {
			CheckCloudSuccessEvent(SlotNames().Length);
		}
	}

	public void GameCenterLogOut ()
	{
		Log("GameCenterLogOut " + playerName);
		playerName = null;
		File.Delete(SignInFile);
	}

	public bool gameCenterIsSignedIn ()
	{
		return playerName != null;
	}

	public static bool GameCenterIsSignedIn ()
	{
		return instance != null && instance.gameCenterIsSignedIn();
	}

	public static string GetGameCenterPlayerName ()
	{
		return GameCenterIsSignedIn() ? instance.playerName : string.Empty;
	}

	private static Dictionary<string, int> ReadScores ()
	{
		Dictionary<string, int> scores = new Dictionary<string, int>();
		if (File.Exists(ScoresFile)) {
			foreach (string line in File.ReadAllLines(ScoresFile)) {
				int eq = line.LastIndexOf('=');
				scores[line.Substring(0, eq)] = int.Parse(line.Substring(eq + 1));
			}
		}
		return scores;
	}

	// The leaderboard keeps the player's best score.
	public static void ReportScore (int score, string leaderboardId)
	{
		Dictionary<string, int> scores = ReadScores();
		int best;
		if (!scores.TryGetValue(leaderboardId, out best) || score > best) {
			scores[leaderboardId] = score;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, int> s in scores) {
				lines.Add(s.Key + "=" + s.Value);
			}
			Directory.CreateDirectory(DataDir);
			File.WriteAllLines(ScoresFile, lines);
		}
		Log("ReportScore " + score + " " + leaderboardId);
	}

	public static void ShowLeaderboard (string leaderboardId, LeaderboardTimeScope scope)
	{
		int best;
		Log("ShowLeaderboard " + leaderboardId + " " + scope + ": " + (ReadScores().TryGetValue(leaderboardId, out best) ? "best " + best : "no scores"));
	}

	public static void ShowLeaderboards (LeaderboardTimeScope scope)
	{
		List<string> lines = new List<string>();
		foreach (KeyValuePair<string, int> s in ReadScores()) {
			lines.Add(s.Key + " " + s.Value);
		}
		Log("ShowLeaderboards " + scope + ": " + (lines.Count > 0 ? string.Join(", ", lines) : "no scores"));
	}

	private static string[] ReadAchievements ()
	{
		return File.Exists(AchievementsFile) ? File.ReadAllLines(AchievementsFile) : new string[0];
	}

	// The game service keeps each achievement unlocked once.
	public static void ReportAchievement (string achievementId)
	{
		if (Array.IndexOf(ReadAchievements(), achievementId) < 0) {
			Directory.CreateDirectory(DataDir);
			File.AppendAllLines(AchievementsFile, new string[] { achievementId });
		}
		Log("ReportAchievement " + achievementId);
	}

	public static void ShowAchievements ()
	{
		string[] unlocked = ReadAchievements();
		Log("ShowAchievements: " + (unlocked.Length > 0 ? string.Join(", ", unlocked) : "no achievements"));
	}

	private static string[] SlotNames ()
	{
		return Directory.Exists(CloudDir) ? Array.ConvertAll(Directory.GetFiles(CloudDir), Path.GetFileName) : new string[0];
	}

	public static void SaveGame (string slot, byte[] data, byte[] image)
	{
		Log("SaveGame " + slot + ", " + data.Length + " bytes" + (image != null ? ", image " + image.Length + " bytes" : string.Empty));
		if (!GameCenterIsSignedIn()) {
			Later(() => Raise(SaveCloudFailEvent));
			return;
		}
		Directory.CreateDirectory(CloudDir);
		File.WriteAllBytes(Path.Combine(CloudDir, slot), data);
		Later(() => Raise(SaveCloudSuccessEvent));
	}

	// A slot never saved opens empty, as the saved-games service creates it on open.
	public static void LoadGameData (string slot)
	{
		Log("LoadGameData " + slot);
		if (!GameCenterIsSignedIn()) {
			Later(() => Raise(LoadCloudFailEvent));
			return;
		}
		string path = Path.Combine(CloudDir, slot);
		byte[] data = File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
		Later(() => {
			if (LoadCloudSuccessEvent != null) {
				LoadCloudSuccessEvent(data);
			}
		});
	}

	// The saved-games picker: one button per slot and Cancel, answered through AnswerDialog.
	public static void ShowSelectUI ()
	{
		if (!GameCenterIsSignedIn()) {
			Log("ShowSelectUI: not signed in");
			Later(() => Raise(SelectCloudFailEvent));
			return;
		}
		List<string> buttons = new List<string>(SlotNames());
		buttons.Add(cancelButton);
		OpenDialog(DialogKind.SelectSave, "Saved games", "Choose a saved game to load.", buttons.ToArray());
	}
	#endregion
}
