/*
 * Bridges the game to a native plugin layer for in-app purchases, ads, videos, rating prompts,
 * leaderboards and cloud saves, and to a multiplayer handler for challenges and duel scores. Awake
 * subscribes handlers to the plugin's static events and starts the plugin; PMIsReady then reads
 * remote parameters and sets up the ad timing and banner rules that later calls depend on.
 * Purchases, videos and ads run as request-then-callback pairs that share flags: noAds in
 * GameData, waitForVideoOrOfferWallResponse, the PlayerPrefs-backed bonus type and the three
 * button-disable flags. Cloud saves flatten GameData into a string dictionary, serialize it with
 * BinaryFormatter, and read it back through a binder that limits which types may appear.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class PluginsBinding : MonoBehaviour
{
	
	/// <summary>
	/// Cached scene instance; filled on first access to Instance rather than in Awake.
	/// </summary>
	private static PluginsBinding instance;
	public static PluginsBinding Instance {
		get {
			if (instance == null) {
				// Lazy lookup in the scene; when no PluginsBinding exists it logs an error and
				// returns null, so callers get null rather than an exception here.
				instance = FindObjectOfType(typeof(PluginsBinding)) as PluginsBinding;
				if (instance == null) {
					Debug.LogError("PluginsBinding not found!");
				}
			}
			return instance;
		}
	}
	
	/// <summary>
	/// Store product ids in the order of the ProductName values; BuyProduct and the price getters
	/// index this with (int)product, and PurchaseSuccessful casts the matching position back to
	/// ProductName.
	/// </summary>
	private string[] inAppId = new string[]{
		"smallCoinPack",
		"mediumCoinPack", 
		"bigCoinPack", 
		"megaCoinPack",
		"easyMode",
		"unlockAll"
	};
	
	/// <summary>
	/// Parallel to inAppId: entry i says whether product i is bought as consumable. The four coin
	/// packs are consumable; easyMode and unlockAll are not.
	/// </summary>
	private bool[] isInAppConsumable = new bool[]{
		true,
		true, 
		true, 
		true,
		false,
		false
	};
	
	/// <summary>
	/// Indexed by (int)LeaderboardName in ShowLeaderboard and ReportScore, so the enum order must
	/// match these two entries.
	/// </summary>
	private string[] leaderboardsNames = new string[]{
		"leaderboard_total",
		"leaderboard_total_easyMode"
	};
	
	/// <summary>
	/// Combined with the two prefixes as prefix + " " + suffix and compared with
	/// SystemInfo.deviceName in BuyProduct to skip the store.
	/// </summary>
	private string testDeviceSuffix = "GalmeLor";
	private string tabletDevicePrefix = "iPad";
	private string phoneDevicePrefix = "iPhone";
	
	private static bool pluginManagerIsReady;
	public static bool PluginManagerIsReady {
		get { return pluginManagerIsReady; }
	}
	
	/// <summary>
	/// Starts at 1, so before PMIsReady runs ShowGameEndAd tries to show an ad on every game end;
	/// PMIsReady replaces it with the remote value or 4.
	/// </summary>
	private static int endGameAdInterval = 1;
	public static int EndGameAdInterval {
		get { return endGameAdInterval; }
	}
	
	public Texture2D savedImage;
	private byte[] imageData;
	
	public bool testMode = false;
	
	/// <summary>
	/// Raised by code outside this class; nothing here invokes VideoButtonsChange.
	/// </summary>
	public delegate void VideoButtonsChangeEventHandler(bool isAvailable);
	public event VideoButtonsChangeEventHandler VideoButtonsChange;
	
	public enum BonusType {
		None,
		ContinueGame,
		FreeCoins
	}
	
	/// <summary>
	/// Kept in PlayerPrefs under "BonusType", so the pending reward survives between sessions; a
	/// missing key reads as 0, which is BonusType.None.
	/// </summary>
	private BonusType bonusType {
		get {
			return (BonusType)PlayerPrefs.GetInt("BonusType", 0);
		}
		set {
			PlayerPrefs.SetInt("BonusType", (int)value);
		}
	}
	
	public Camera iconAdsCamera;
	public GameObject iconAdsBg;
	
	/// <summary>
	/// Counts game-end ad attempts across the session; ShowGameEndAd uses it modulo
	/// EndGameAdInterval.
	/// </summary>
	private long counterOfAttemptsToShowGameEndAds = 0L;
	/// <summary>
	/// Set while a video or offer wall is open so a second request is ignored; the three video
	/// result handlers clear it.
	/// </summary>
	private bool waitForVideoOrOfferWallResponse = false;
	
	private void Awake ()
	{
		// iconAdsBg must be assigned in the scene, since it is dereferenced here without a null
		// check.
		iconAdsBg.SetActive(false);
		// The plugin may already be ready when this object wakes; in that case PMIsReady runs at
		// once, otherwise it runs when the ready event fires.
		if (PluginManager.IsPluginManagerReady) {
			PMIsReady();
		} else {
			PluginManager.PluginManagerIsReadyEvent += PMIsReady;
		}
		PluginManager.PurchaseInappSucesfullEvent += PurchaseSuccessful;
		PluginManager.PurchaseInappFailEvent += PurchaseFailed;
		PluginManager.BackFromBackgroundEvent += ShowBackgroundAd;
		PluginManager.VideoWatchedWithSuccessEvent += VideoWatchingSuccess;
		PluginManager.FailWhileWathchingVideoEvent += VideoWatchingFail;
		PluginManager.VideoWatchingCaneceledEvent += VideoWatchingCanceled;
		PluginManager.RateThisAppSuccessEvent += RateThisAppSuccess;
		PluginManager.RateThisAppFailEvent += RateThisAppFail;
		PluginManager.RateThisAppWasOpenEvent += RateThisAppOpened;
		PluginManager.DisableAllTouchesEvent += PluginManagerDisableTouches;
		PluginManager.EnableAllTouchesEvent += PluginManagerEnableTouches;
		PluginManager.RestoreInappsFailEvent += HandleRestoreInappsFailEvent;
		PluginManager.RestoreInappsSuccessfullEvent += HandleRestoreInappsSuccessfullEvent;
		
		PluginManager.SaveCloudSuccessEvent += HandleSaveSuccess;
		PluginManager.SaveCloudFailEvent += HandleSaveFail;
		PluginManager.LoadCloudSuccessEvent += HandleLoadSuccess;
		PluginManager.LoadCloudFailEvent += HandleLoadFail;
		PluginManager.LoginInGCSuccessfullEvent += HandleLoginGCSuccess;
		PluginManager.LoginInGCFailEvent += HandleLoginGCFail;
		PluginManager.SelectCloudSuccessEvent += HandleSelectedSuccess;
		PluginManager.SelectCloudFailEvent += HandleSelectedFail;
		PluginManager.CheckCloudFailEvent += HandleCheckCloudFail;
		PluginManager.CheckCloudSuccessEvent += HandleCheckCloudSuccess;
		
		PluginManager.InteractiveIconWasShowEvent += InteractiveIconWasShow;
		
		// A cloud save is attempted after every game over; AndroidSaveGame itself decides whether
		// to write.
		GameScript.Instance.OnGameOver += AndroidSaveGame;
		
		// Product ids are registered before the plugin starts, so the store knows them when it
		// initializes.
		PluginManager.InitInapps(inAppId);
		PluginManager.StartPluginManager();

		AMPWFHandler.AMPWFInitializedEvent += HandlerAMPWFInitialized;
		
		AMPWFHandler.DisableTouchesInGame += AmpwfDisableButtons;
		AMPWFHandler.EnableTouchesInGame += AmpwfEnableButtons;
	}
	
	private void Start ()
	{
		if (savedImage != null) {
			// Encoded once here and passed as the cover image with every cloud save; stays null
			// when savedImage is not set.
			imageData = savedImage.EncodeToPNG();
		}
		InitMultiplayer();
	}

	public void InitMultiplayer()
	{
		// Registers the callbacks the multiplayer handler calls to start a challenge game and to
		// return from its battles screen.
		AMPWFHandler.StartAMPWFManager(
			new AMPWFHandler.PlayChallenge(HandlerPlayChallenge), 
			new AMPWFHandler.BackFromBattlesScreen(HandlerBackFromBattlesScreen)
		);
	}

	private static void HandlerAMPWFInitialized()
	{
		GameScript.Instance.MultiplayerInitialized();
	}

	public void ShowMultiplayerScreen()
	{
		AMPWFHandler.ShowMultiplayerScreen();
		HideAllIconAds();
		// Icon ads are hidden while the multiplayer screen is up, and push messages are allowed to
		// start games again.
		AMPWFHandler.AllowPushStartsGame(true);
	}

	public bool IsGameCenterSignedIn ()
	{
		return PluginManager.Instance.gameCenterIsSignedIn();
	}

	/// <summary>
	/// Buttons count as disabled if any of three sources asks for it: the multiplayer handler, the
	/// plugin, or ForceSetDisableButton. Each flag is set and cleared only by its own source.
	/// </summary>
	public bool DisabledButtons {
		get {
			if (Logger.DEBUG) {
				if (ampwfDisableButtons || pmDisableButtons || myDisableButtons) {
					Debug.Log("ampwfDisableButtons = " + ampwfDisableButtons + ", pmDisableButtons = " + pmDisableButtons + ", myDisableButtons = " + myDisableButtons);
				}
			}
			return (ampwfDisableButtons || pmDisableButtons || myDisableButtons);
		}
	}
	
	public void ForceSetDisableButton (bool state)
	{
		myDisableButtons = state;
	}
	
	private bool ampwfDisableButtons = false;
	private bool pmDisableButtons = false;
	private bool myDisableButtons = false;
	
	public bool DEBUG_editorGameCenterSignedIn = false;
	
	[HideInInspector]
	public string currentPrimaryData;
	[HideInInspector]
	public string currentAdditionalData;
	[HideInInspector]
	public int currentSeed;
	[HideInInspector]
	public int currentRivalPlayerId;
	
	public bool loadGameOnFirstStart;
	
	private bool showPopupAfterLoadGame;
	private bool showBannerInGame;
	
	public bool showIconsAfterRate;
	
	public bool waitingForPurchase = false;
	
	
	[HideInInspector]
	public string currentGhostName = string.Empty;
	
	/// <summary>
	/// Called by the multiplayer handler to start a challenge; switches GameScript to multiplayer
	/// mode, fills the seed and rival fields, stores the raw data and opens the game board.
	/// </summary>
	private void HandlerPlayChallenge (bool isChallenged, string category, string primaryData = null, string additionalData = null, float? score = default(float?), string opponentName = null, Sprite profilePicture = null)
	{
		Debug.Log("PlayChallenge, isChallenged = " + isChallenged + ", category = " + category + ", primaryData = " + primaryData + ", additionalData = " + additionalData + ", score = " + score + ", opponentName = " + opponentName + ", profilePicture = " + profilePicture);
		PluginManager.CloseRateThisApp();
		GameScript.Instance.gameMode = GameScript.GameMode.multiplayer;
		GameScript.Instance.challenged = isChallenged;
		
		// Only a challenged player parses primaryData, which holds "seed;rivalId"; "12345;67"
		// gives currentSeed 12345 and currentRivalPlayerId 67. When not challenged, currentSeed
		// and currentRivalPlayerId keep whatever they held before.
		if (isChallenged) {
			if (string.IsNullOrEmpty(primaryData)) {
				Debug.LogError("error parse primary data: IsNullOrEmpty");
				// With no data a random seed is drawn and the rival id falls back to 0.
				currentSeed = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
				currentRivalPlayerId = 0;
			} else {
				string[] data = primaryData.Split(';');
				// Fewer than two parts (for example "12345") leaves currentSeed and
				// currentRivalPlayerId unchanged from earlier values.
				if (data.Length < 2) {
					Debug.LogError("error parse primary data: Split(';').Length<2");
				} else {
					if (!Int32.TryParse(data[0], out currentSeed)) {
						Debug.LogError("error parse primary data [0] (currentSeed)");
						currentSeed = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
					}
					if (!Int32.TryParse(data[1], out currentRivalPlayerId)) {
						Debug.LogError("error parse primary data [1] (currentRivalPlayerId)");
						currentRivalPlayerId = 0;
					}
				}
			}
		}
		
		currentPrimaryData = primaryData;
		currentAdditionalData = additionalData;
		
		currentGhostName = opponentName;
		
		// Stops push messages from starting another game while this one runs; the score reports
		// and the return from the battles screen allow them again.
		AMPWFHandler.AllowPushStartsGame(false);
		
		GameScript.Instance.SwitchBoard(GameScript.Boards.game);
	}

	/// <summary>
	/// Reports the duel result only when logged in; the label is the score followed by " meters",
	/// e.g. "1500 meters". Icon ads are hidden and push-started games allowed again afterwards.
	/// </summary>
	public void ReportDuelScore (int score)
	{
		if (Logger.DEBUG) {
			Debug.Log("ReportDuelScore: score = " + score + ", AMPWFHandler.IsLoggedIn() = " + AMPWFHandler.IsLoggedIn());
		}
		if (AMPWFHandler.IsLoggedIn()) {
			AMPWFHandler.ReportDuelScore(score, score + " meters", "open");
			HideAllIconAds();
			AMPWFHandler.AllowPushStartsGame(true);
		}
	}
	
	public void ReportDuelScore (int score, string primaryData, string additionalData)
	{
		if (Logger.DEBUG) {
			Debug.Log("ReportDuelScore: score = " + score + ", primaryData = " + primaryData + ", additionalData = " + additionalData + ", AMPWFHandler.IsLoggedIn() = " + AMPWFHandler.IsLoggedIn());
		}
		if (AMPWFHandler.IsLoggedIn()) {
			AMPWFHandler.ReportDuelScore(score, score + " meters", "open", primaryData, additionalData);
			HideAllIconAds();
			AMPWFHandler.AllowPushStartsGame(true);
		}
	}

	/// <summary>
	/// Same login check as ReportDuelScore, but it reports a highscore and leaves icon ads and push
	/// settings unchanged.
	/// </summary>
	public void ReportHighscore (int score, string primaryData, string additionalData)
	{
		if (Logger.DEBUG) {
			Debug.Log("ReportHighscore: score = " + score + ", primaryData = " + primaryData + ", additionalData = " + additionalData + ", AMPWFHandler.IsLoggedIn() = " + AMPWFHandler.IsLoggedIn());
		}
		if (AMPWFHandler.IsLoggedIn()) {
			AMPWFHandler.ReportHighscore(score, score + " meters", "open", primaryData, additionalData);
		}
	}
	
	/// <summary>
	/// Leaving the battles screen restores the single-player state: banner and icon ads come back
	/// and the challenge button is enabled.
	/// </summary>
	private void HandlerBackFromBattlesScreen()
	{
		Debug.Log("HandlerBackFromBattlesScreen");
		ShowBanner();
		ShowIconAds();
		AMPWFHandler.AllowPushStartsGame(true);
		GameScript.Instance.gameMode = GameScript.GameMode.single;
		GameScript.Instance.SetChallangeAFriendButtonState(true);
	}
	
	/// <summary>
	/// The multiplayer handler's touch lock also shows a banner; ShowBannerInvoke picks the
	/// "MULTIPLAYER" variant while this flag is set.
	/// </summary>
	private void AmpwfDisableButtons ()
	{
		ampwfDisableButtons = true;
		ShowBanner();
	}
	
	private void AmpwfEnableButtons ()
	{
		ampwfDisableButtons = false;
		HideBanner();
	}
	
	/// <summary>
	/// Hidden while the plugin reports review mode; otherwise any logged-in state reaches a true
	/// return, through either the first block or the second.
	/// </summary>
	public bool CanShowChallangeAFriendButton ()
	{
		if (PluginManager.IsInReview()) {
			return false;
		}
		if (AMPWFHandler.IsInitialized()) {
			if (AMPWFHandler.IsLoggedIn() && !AMPWFManager.Instance.multiplayerBlocked) {
				if (AMPWFUtil.IsLoggedInToFB()) {
					return true;
				} else if (AMPWFManager.Instance.isLoggedInAsGuest) {
					return true;
				}
			}
			if (AMPWFHandler.IsLoggedIn()) {
				return true;
			}
		}
		return false;
	}
	
	public void ChallangeAFriend ()
	{
		// Icons are hidden and push-started games blocked only when a logged-in, unblocked player
		// can start a challenge; the handler's ChallangeAFriend is called in every case.
		if (AMPWFHandler.IsInitialized()) {
			if (AMPWFHandler.IsLoggedIn() && !AMPWFManager.Instance.multiplayerBlocked) {
				HideAllIconAds();
				AMPWFHandler.AllowPushStartsGame(false);
			}
		}
		AMPWFHandler.ChallangeAFriend();
	}

	public Camera screenShotCamera;
	private Texture2D screenshot;
	
	private string shareTitleString = "Sharing";
	
	private string shareString = "Download this game for free.";
	
	private string shareGameName = "Jungle Jumping";
	
	private Dictionary<string, string> Dict = new Dictionary<string, string>();
	
	/// <summary>
	/// Limits the types BinaryFormatter may create while reading a cloud save; any other type makes
	/// Deserialize throw SerializationException.
	/// </summary>
	private sealed class SaveDataBinder : SerializationBinder
	{
		public override Type BindToType (string assemblyName, string typeName)
		{
			// Resolves the type from the assembly-qualified name in the stream; a name that cannot
			// be resolved is rejected in the same way as a disallowed type.
			Type type = Type.GetType(typeName + ", " + assemblyName);
			if (type == null || !IsAllowed(type)) {
				throw new SerializationException("Unexpected type in save data: " + typeName);
			}
			return type;
		}
		
		/// <summary>
		/// Allows string, arrays whose element type is allowed, and generic or non-generic types
		/// from the System.Collections.Generic namespace of the core library whose generic
		/// arguments are all allowed. Dictionary&lt;string, string&gt; passes;
		/// Dictionary&lt;string, int&gt; fails because int lives in the System namespace.
		/// </summary>
		private static bool IsAllowed (Type type)
		{
			if (type.IsArray) {
				return IsAllowed(type.GetElementType());
			}
			if (type == typeof(string)) {
				return true;
			}
			if (type.Assembly != typeof(string).Assembly || type.Namespace != "System.Collections.Generic") {
				return false;
			}
			if (type.IsGenericType) {
				foreach (Type argument in type.GetGenericArguments()) {
					if (!IsAllowed(argument)) {
						return false;
					}
				}
			}
			return true;
		}
	}
	
	/// <summary>
	/// Writes the whole dictionary to an in-memory stream and returns its bytes; the same format is
	/// read back by Deserialize.
	/// </summary>
	byte[] Serialize (Dictionary<string, string> data)
	{
		MemoryStream memStream = new MemoryStream();
		BinaryFormatter binFormatter = new BinaryFormatter();
		binFormatter.Serialize(memStream, data);
		return memStream.ToArray();
	}
	
	Dictionary<string, string> Deserialize (byte[] data)
	{
		MemoryStream memStream = new MemoryStream(data);
		BinaryFormatter binFormatter = new BinaryFormatter();
		// The binder is attached before Deserialize, so type checks happen while the stream is
		// read, not after.
		binFormatter.Binder = new SaveDataBinder();
		return (Dictionary<string, string>)binFormatter.Deserialize(memStream);
	}
	
	/// <summary>
	/// Flattens GameData into Dict as strings and sends it to cloud slot "save1" along with the PNG
	/// cover from Start. Booleans are stored as "1" or "0", and each character as "characters0",
	/// "characters1" and so on.
	/// </summary>
	public void AndroidSaveGame ()
	{
		if (Logger.DEBUG) {
			Debug.LogWarning("AndroidSaveGame 0: , loadGameOnFirstStart = " + loadGameOnFirstStart + ", IsGameCenterSignedIn() = " + Instance.IsGameCenterSignedIn());
		}
		// Without a signed-in player nothing is saved.
		if (!Instance.IsGameCenterSignedIn()) {
			if (Logger.DEBUG) {
				Debug.LogWarning("SavePlayerPrefsToCloud: !PluginsBinding.Instance.IsGameCenterSignedIn()");
			}
			return;
		}
		
		// While loadGameOnFirstStart is still set no save is written; HandleLoginGCSuccess clears
		// it just before it requests the first load.
		if (loadGameOnFirstStart) {
			return;
		}
		
		if (Logger.DEBUG) {
			Debug.LogWarning("AndroidSaveGame 1");
		}
		// Dict is a field reused across saves, so keys from a previously loaded save that are not
		// rewritten here stay in the data sent.
		Dict["best"] = GameData.Instance.data.best.ToString();
		if (GameData.Instance.data.easyModeUnlocked) {
			Dict["easyModeUnlocked"] = "1";
		} else {
			Dict["easyModeUnlocked"] = "0";
		}
		if (GameData.Instance.data.easyMode) {
			Dict["easyMode"] = "1";
		} else {
			Dict["easyMode"] = "0";
		}
		Dict["coins"] = GameData.Instance.data.coins.ToString();
		Dict["gamesPlayed"] = GameData.Instance.data.gamesPlayed.ToString();
		Dict["last"] = GameData.Instance.data.last.ToString();
		for (int i = 0; i < GameData.Instance.data.characters.Length; i++) {
			if (GameData.Instance.data.characters[i]) {
				Dict["characters" + i] = "1";
			} else {
				Dict["characters" + i] = "0";
			}
		}
		if (Logger.DEBUG) {
			Debug.Log("OnSavedGameOpened: Dict.Count = " + Dict.Count);
		}
		
		byte[] data = Serialize(Dict);
		PluginManager.SaveGame("save1", data, imageData);

	}
	
	public void AndroidLoadGame ()
	{
		if (Logger.DEBUG) {
			Debug.LogWarning("AndroidLoadGame");
		}
		if (!Instance.IsGameCenterSignedIn()) {
			if (Logger.DEBUG) {
				Debug.LogWarning("!PluginsBinding.Instance.IsGameCenterSignedIn()");
			}
			return;
		}
		
		// The load result arrives later through HandleLoadSuccess or HandleLoadFail.
		PluginManager.LoadGameData("save1");
	}
	
	public void AndroidLoadGameWithGUI ()
	{
		if (Logger.DEBUG) {
			Debug.LogWarning("AndroidLoadGameWithGUI");
		}
		if (!Instance.IsGameCenterSignedIn()) {
			if (Logger.DEBUG) {
				Debug.LogWarning("!PluginsBinding.Instance.IsGameCenterSignedIn()");
			}
			return;
		}
		
		// Opens the plugin's save selection screen; the choice is reported to
		// HandleSelectedSuccess or HandleSelectedFail.
		PluginManager.ShowSelectUI();
	}
	
	private void HandleLoadFail ()
	{
		showPopupAfterLoadGame = false;
	}

	/// <summary>
	/// An empty byte array is ignored and the local data stays in place; otherwise the loaded
	/// dictionary replaces Dict and is applied to GameData at once.
	/// </summary>
	private void HandleLoadSuccess (byte[] data)
	{
		if (data.Length == 0) {
			return;
		}
		Dict = Deserialize(data);
		if (Logger.DEBUG) {
			Debug.Log("OnSavedGameDataRead: Dict.Count = " + Dict.Count + ", showPopupAfterLoadGame = " + showPopupAfterLoadGame);
		}
		
		ApproveLoadGame();
	}
	
	private void ApproveLoadGame ()
	{
		// Every key written by AndroidSaveGame but the characters must be present; a missing key
		// makes the indexer throw, and a non-numeric value makes Convert.ToInt32 throw, before
		// RefreshLoadGame is reached.
		GameData.Instance.data.best = Convert.ToInt32(Dict["best"]);
		GameData.Instance.data.easyModeUnlocked = Convert.ToInt32(Dict["easyModeUnlocked"]) == 1 ? true : false;
		GameData.Instance.data.easyMode = Convert.ToInt32(Dict["easyMode"]) == 1 ? true : false;
		GameData.Instance.data.coins = Convert.ToInt32(Dict["coins"]);
		GameData.Instance.data.gamesPlayed = Convert.ToInt32(Dict["gamesPlayed"]);
		GameData.Instance.data.last = Convert.ToInt32(Dict["last"]);
		// Keys are read up to the local characters length; characters a cloud save written with
		// fewer of them does not hold keep their local state.
		for (int i = 0; i < GameData.Instance.data.characters.Length && Dict.ContainsKey("characters" + i); i++) {
			GameData.Instance.data.characters[i] = Convert.ToInt32(Dict["characters" + i]) == 1 ? true : false;
		}
		GameScript.Instance.RefreshLoadGame();
	}
	
	/// <summary>
	/// Removes itself from the popup event first, so each subscription handles exactly one click.
	/// Only the exact button texts "Load from cloud" and "Leave local" do anything; "Leave local"
	/// overwrites the cloud save with the local data.
	/// </summary>
	private void LoadGamePopup (string buttonTxt)
	{
		Debug.Log("LoadGamePopup " + buttonTxt);
		PluginManager.PopupButtonClickEvent -= LoadGamePopup;
		switch (buttonTxt) {
			case "Load from cloud":
				ApproveLoadGame();
				break;
			case "Leave local":
				AndroidSaveGame();
				break;
		}
	}
	
	private void HandleSaveFail ()
	{
	}
	
	private void HandleSaveSuccess ()
	{
	}
	
	private void HandleSelectedFail ()
	{
	}
	
	private void HandleSelectedSuccess (string fileName)
	{
	}
	
	private void HandleLoginGCFail ()
	{
		AndroidButtonsManager.Instance.UpdateLoadGameButtonState(false);
	}
	
	/// <summary>
	/// Enables the load button. On the first successful sign-in with loadGameOnFirstStart set, the
	/// flag is cleared before AndroidLoadGame so the load is requested only once and saves are
	/// allowed again.
	/// </summary>
	private void HandleLoginGCSuccess ()
	{
		AndroidButtonsManager.Instance.UpdateLoadGameButtonState(true);
		if (loadGameOnFirstStart) {
			loadGameOnFirstStart = false;
			AndroidLoadGame();
		}
		
		// A different player name from the one last stored in GameData marks that a popup should
		// follow the next load.
		if (GameData.Instance.data.lastGCPlayerName != PluginManager.GetGameCenterPlayerName()) {
			showPopupAfterLoadGame = true;
		}
	}

	private void HandleCheckCloudSuccess (int value)
	{
		if (Logger.DEBUG) {
			Debug.LogWarning("!! !! HandleCheckCloudSuccessEvent: value = " + value);
		}
	}

	private void HandleCheckCloudFail ()
	{
		if (Logger.DEBUG) {
			Debug.LogWarning("!! !! HandleCheckCloudFailEvent");
		}
	}

	/// <summary>
	/// Both restore results end the purchase indicator, which also resumes time and re-enables ads
	/// after a short delay.
	/// </summary>
	private void HandleRestoreInappsSuccessfullEvent ()
	{
		PluginManager.ShowPopup("Restore purchase", "Restore purchase successful", "OK");
		HideIndicator();
	}
	
	private void HandleRestoreInappsFailEvent ()
	{
		PluginManager.ShowPopup("Restore purchase", "Restore purchase failed", "OK");
		HideIndicator();
	}
	
	/// <summary>
	/// Runs once the plugin is ready, either straight from Awake or from the ready event. Remote
	/// parameters set the game-end ad interval, the share texts and whether banners may show during
	/// play.
	/// </summary>
	private void PMIsReady ()
	{
		// A missing or non-numeric remote value gives an interval of 4, meaning one game-end ad
		// per four attempts.
		if (!Int32.TryParse(PluginManager.GetRemoteParameter("END_GAME_AD_INTERVAL"), out endGameAdInterval)) {
			endGameAdInterval = 4;
		}
		pluginManagerIsReady = true;
		shareString = PluginManager.GetRemoteParameter("AMPWF_SHARE_SCORE_MESSAGE");
		shareTitleString = PluginManager.GetRemoteParameter("AMPWF_SHARE_TITLE");
		shareGameName = PluginManager.GetRemoteParameter("AMPWF_GAME_NAME");
		
		string enableBannersGame = PluginManager.GetRemoteParameter("ENABLE_BANNERS_GAME");
		// Only the exact strings "TRUE" and "true" enable in-game banners; "True" or "1" leave
		// them off.
		showBannerInGame = (enableBannersGame == "TRUE" || enableBannersGame == "true");
		
		// set game state and obey PM rules
		UpdatePMGameState();
		
		// show AppStart ad, as we got information that ads can be shown
		if (!GameData.Instance.data.noAds) {
			ShowAppStartAd();
		}
		
		// Started by name so it can be found by name; it covers a sign-in that finished before the
		// sign-in event was handled.
		StartCoroutine("GCLoginEventFix");
	}
	
	public void FirstCacheAllVariants() 
	{
		Logger.Log("FirstCacheAllVariants: GameData.Instance.data.noAds = " + GameData.Instance.data.noAds + ", GameData.Instance.data.gamesPlayed = " + GameData.Instance.data.gamesPlayed);
		// Ads are cached only for players without noAds who have played at least one game.
		if (!GameData.Instance.data.noAds && GameData.Instance.data.gamesPlayed > 0) {
			PluginManager.CacheAdWithVariant("BACKGROUND_AD");
			PluginManager.CacheAdWithVariant("MAIN_MENU_AD");
			PluginManager.CacheAdWithVariant("GAMEOVER_AD");
		}
	}
	
	/// <summary>
	/// Polls for a signed-in player with growing waits. The do-while body runs four times
	/// (tryCounter 0 to 3), waiting 0.75, 1.25, 1.75 and 2.25 seconds, about 6 seconds in all, and
	/// calls HandleLoginGCSuccess at the first success.
	/// </summary>
	private IEnumerator GCLoginEventFix()
	{
		int tryCounter = 0;
		float waitTime = 0.75f;
		do {
			yield return new WaitForSeconds(waitTime);
			waitTime += 0.5f;
			Debug.Log("PluginManager.IsPluginManagerReady = " + PluginManager.IsPluginManagerReady);
			
			if (PluginManager.IsPluginManagerReady && PluginManager.GameCenterIsSignedIn()) {
				GalmeLorLibrary.LogW("GCLoginEventFix calling HandleLoginGCSuccess");
				HandleLoginGCSuccess();
				yield break;
			}
		} while(tryCounter++ < 3);
		GalmeLorLibrary.LogW("GCLoginEventFix ended without calling event");
	}

	/// <summary>
	/// Looks up the purchased id in inAppId and casts its index to ProductName, e.g. "bigCoinPack"
	/// at index 2 becomes product 2. An unknown id grants nothing, but the indicator is still
	/// hidden.
	/// </summary>
	private void PurchaseSuccessful (string obj)
	{
		for (int i = 0; i < inAppId.Length; i++) {
			if (obj.Equals(inAppId[i])) {
				SuccessfulBuyProduct((ProductName)i, true);
				break;
			}
		}
		HideIndicator();
	}

	/// <summary>
	/// Any pending delayed update is cancelled first, so only the latest request runs; a delay of 0
	/// applies the state at once.
	/// </summary>
	public void UpdatePMGameState (float delay = 0f)
	{
		this.CancelInvoke("UpdatePMGameStateInvoke");
		if (delay == 0f) {
			UpdatePMGameStateInvoke();
		} else {
			this.Invoke("UpdatePMGameStateInvoke", delay);
		}
	}
	
	/// <summary>
	/// The game board maps to gameplay, both shop boards to store, and every other board to the
	/// main menu state.
	/// </summary>
	private void UpdatePMGameStateInvoke ()
	{
		switch (GameScript.Instance.currentBoard) {
			case GameScript.Boards.game:
				PluginManager.SetGameState(PMGameState.gameplay);
				break;
			case GameScript.Boards.shop:
			case GameScript.Boards.coinsShop:
				PluginManager.SetGameState(PMGameState.store);
				break;
			default:
				PluginManager.SetGameState(PMGameState.main_menu);
				break;
		}		
	}

	/// <summary>
	/// Grants the product, then sets noAds for any purchase, coin packs included, saves GameData
	/// and blocks all ads.
	/// </summary>
	private void SuccessfulBuyProduct (ProductName product, bool logEvent=true)
	{
		if (Logger.DEBUG) {
			Debug.LogWarning("SuccessfulBuyProduct " + product);
		}
		switch (product) {
		case ProductName.SmallCoinsPack:
			GameScript.Instance.AddCoin(1000);
			break;
		case ProductName.MediumCoinPack:
			GameScript.Instance.AddCoin(2000);
			break;
		case ProductName.BigCoinsPack:
			GameScript.Instance.AddCoin(5000);
			break;
		case ProductName.MegaCoinPack:
			GameScript.Instance.AddCoin(10000);
			break;
		case ProductName.UnlockAll:
			GameScript.Instance.shop.UnlockAllCharacters();
			break;
		case ProductName.EasyMode:
			GameScript.Instance.UnlockEasyMode();
			break;
		}
		GameData.Instance.data.noAds = true;
		GameData.Instance.Save();
		if (Logger.DEBUG) {
			Debug.LogWarning("SuccessfulBuyProduct 1");
		}
		BlockAllAds();
		if (logEvent) {
			EventManager.Instance.LogEventPurchaseIAP(EventManager.FlurryEvents.PURCHASE_FINISHED_, product);
		}
		if (Logger.DEBUG) {
			Debug.LogWarning("SuccessfulBuyProduct END");
		}
		// Purchases delivered in the first ten seconds of the app's run do not trigger a cloud
		// save here.
		if (Time.realtimeSinceStartup > 10f) {
			AndroidSaveGame();
		}
	}

	private void PurchaseFailed (string obj)
	{
		// A null, empty or single-space message from the store is replaced by a generic retry
		// text.
		if (string.IsNullOrEmpty(obj) || obj == " ") {
			PluginManager.ShowPopup("Purchase Failed", "You can try again later", "Ok");
		} else {
			PluginManager.ShowPopup("Purchase Failed", obj, "Ok");
		}
		HideIndicator();
	}

	/// <summary>
	/// Undoes the mute and pause set by ShowVideo, then grants the stored bonus: ContinueGame
	/// closes the game-over popup and resumes, FreeCoins adds video coins, None grants nothing.
	/// </summary>
	private void VideoWatchingSuccess (int value)
	{
		AudioListener.volume = 1;
		Time.timeScale = 1f;
		EventManager.Instance.LogEvent(EventManager.FlurryEvents.VIDEO_AD_SUCCESS);
		switch (bonusType) {
			case BonusType.ContinueGame:
				GameScript.Instance.gameOverPopup.Hide();
				GameScript.Instance.ResumeGame(true);
				break;
			case BonusType.FreeCoins:
				GameScript.Instance.AddVideoCoin();
				break;
		}
		// Clears the stored bonus so a later success without a new request grants nothing.
		bonusType = BonusType.None;
		waitForVideoOrOfferWallResponse = false;
		// Ads are blocked again for players with noAds after the video flow ends.
		if (GameData.Instance.data.noAds) {
			PluginManager.BlockAllAds();
		}
	}

	/// <summary>
	/// Same cleanup as a successful video but without a reward; the stored bonusType is left as it
	/// was.
	/// </summary>
	private void VideoWatchingFail ()
	{
		AudioListener.volume = 1;
		Time.timeScale = 1f;
		EventManager.Instance.LogEvent(EventManager.FlurryEvents.VIDEO_AD_FAIL);
		PluginManager.ShowPopup("Sorry", "No video available at the moment.", "Ok");
		waitForVideoOrOfferWallResponse = false;
		if (GameData.Instance.data.noAds) {
			PluginManager.BlockAllAds();
		}
	}

	/// <summary>
	/// Cancelling also leaves bonusType set, so it stays in PlayerPrefs until the next request
	/// overwrites it.
	/// </summary>
	private void VideoWatchingCanceled ()
	{
		AudioListener.volume = 1;
		Time.timeScale = 1f;
		EventManager.Instance.LogEvent(EventManager.FlurryEvents.VIDEO_AD_CANCEL);
		PluginManager.ShowPopup("Sorry", "You need to watch the whole video\nto get a bonus!", "Ok");
		waitForVideoOrOfferWallResponse = false;
		if (GameData.Instance.data.noAds) {
			PluginManager.BlockAllAds();
		}
	}

	private void RateThisAppSuccess ()
	{
		// Banner and icons come back only if the prompt was opened from the main menu; after a
		// successful rating this also requires ads to be enabled.
		if (showIconsAfterRate && !GameData.Instance.data.noAds) {
			ShowBanner();
			showIconsAfterRate = false;
			ShowIconAds(1f);
		}
		GameScript.Instance.Rated();
		waitingForPurchase = false;
		DimmerAnim.Instance.Hide();
		EventManager.Instance.LogEvent(EventManager.FlurryEvents.RATE_THIS_APP_SUCCESS);
	}

	private void RateThisAppFail ()
	{
		if (showIconsAfterRate) {
			ShowBanner();
			showIconsAfterRate = false;
			ShowIconAds(1f);
		}
		waitingForPurchase = false;
		DimmerAnim.Instance.Hide();
	}

	private void RateThisAppOpened ()
	{
		DimmerAnim.Instance.Show();
	}

	/// <summary>
	/// The plugin sets and clears its own disable flag; the other two flags in DisabledButtons are
	/// left alone.
	/// </summary>
	private void PluginManagerDisableTouches ()
	{
		pmDisableButtons = true;
	}

	private void PluginManagerEnableTouches ()
	{
		pmDisableButtons = false;
	}

	/// <summary>
	/// Blocks ads for the whole purchase. On a device named as one of the two prefixes, a space and
	/// testDeviceSuffix, the product is granted at once and not logged; elsewhere the store is
	/// asked with the matching id and consumable flag.
	/// </summary>
	public void BuyProduct (ProductName product)
	{
		BlockAllAds();
		if (SystemInfo.deviceName == phoneDevicePrefix + " " + testDeviceSuffix || SystemInfo.deviceName == tabletDevicePrefix + " " + testDeviceSuffix) {
			SuccessfulBuyProduct(product, false);
		} else {
			// Pauses time until the store answers; PurchaseSuccessful, PurchaseFailed or a restore
			// handler ends the pause through HideIndicator.
			ShowIndicator();

			PluginManager.BuyInapp(inAppId[(int)product], isInAppConsumable[(int)product]);
			EventManager.Instance.LogEventPurchaseIAP(EventManager.FlurryEvents.PURCHASE_STARTED_, product);
		}
	}

	/// <summary>
	/// waitingForPurchase is reused as the busy flag while the prompt is open; both rating handlers
	/// clear it.
	/// </summary>
	public void ShowRateThisApp ()
	{
		PluginManager.ShowRateThisApp();
		waitingForPurchase = true;
		if (GameScript.Instance.currentBoard == GameScript.Boards.mainMenu) {
			showIconsAfterRate = true;
		}
		HideAllIconAds();
		HideBanner();
		EventManager.Instance.LogEvent(EventManager.FlurryEvents.RATE_THIS_APP);
	}

	/// <summary>
	/// Returns false for players with noAds or while in review; otherwise returns the plugin's
	/// answer.
	/// </summary>
	public bool ShowAidemPrompt ()
	{
		if (GameData.Instance.data.noAds) {
			return false;
		}
		bool ret = false;
		if (PluginManager.IsInReview()) {
			ret = false;
		} else {
			ret = PluginManager.ShowAidemPrompt();
		}
		return ret;
	}
	
	public bool ShowAidemPrompt (bool now)
	{
		if (GameData.Instance.data.noAds) {
			return false;
		}
		bool ret = false;
		if (PluginManager.IsInReview()) {
			ret = false;
		} else {
			ret = PluginManager.ShowAidemPrompt(now);
		}
		return ret;
	}

	public void ShowMoreGames ()
	{
		PluginManager.ShowMoreGames();
	}

	public void ShowLeaderboard (LeaderboardName leaderboard)
	{
		// The leaderboard enum value picks the name from leaderboardsNames, and the all-time scope
		// is always used.
		PluginManager.ShowLeaderboard(leaderboardsNames[(int)leaderboard], LeaderboardTimeScope.all);
		AndroidButtonsManager.Instance.FixGCLogin();
	}

	public void ShowLeaderboards ()
	{
		PluginManager.ShowLeaderboards(LeaderboardTimeScope.all);
		AndroidButtonsManager.Instance.FixGCLogin();
	}

	public void ShowAchievements ()
	{
		PluginManager.ShowAchievements();
		AndroidButtonsManager.Instance.FixGCLogin();
	}

	public void ReportScore (int score, LeaderboardName leaderboard)
	{
		PluginManager.ReportScore(score, leaderboardsNames[(int)leaderboard]);
	}

	/// <summary>
	/// Restarts the coroutine so only one background-ad attempt is pending at a time.
	/// </summary>
	private void ShowBackgroundAd ()
	{
		if (GameData.Instance.data.noAds) {
			return;
		}
		StopCoroutine("InvokedShowBackgroundAd");
		StartCoroutine("InvokedShowBackgroundAd");
	}

	private IEnumerator InvokedShowBackgroundAd ()
	{
		if (Logger.DEBUG) {
			Debug.LogWarning("InvokedShowBackgroundAd BACKGROUND_AD; GameScript.Instance.currentBoard = " + GameScript.Instance.currentBoard + ", GameScript.Instance.paused = " + GameScript.Instance.paused);
		}
		// The ad shows only outside the game board or while the game is paused, so active play is
		// not interrupted.
		if (GameScript.Instance.currentBoard != GameScript.Boards.game 
		    || (GameScript.Instance.currentBoard == GameScript.Boards.game && GameScript.Instance.paused)
		    ) {
			if (!Application.isEditor) {
				PluginManager.ShowAdWithVariant("BACKGROUND_AD");
			}
		}
		// A second later the same variant is cached again for the next return from background; the
		// editor skips both steps.
		if (!Application.isEditor) {
			yield return new WaitForSeconds(1f);
			PluginManager.CacheAdWithVariant("BACKGROUND_AD");
		}
	}


	public void ShowMainMenuAd (float delay = 0f)
	{
		if (Logger.DEBUG) {
			Debug.LogWarning("ShowAd MAIN_MENU_AD " + delay + " ");
		}
		if (GameData.Instance.data.noAds) {
			return;
		}
		// Restarting the coroutine by name means repeated calls give one ad, 0.75 seconds after
		// the last call.
		StopCoroutine("InvokeShowMainMenuAd");
		StartCoroutine("InvokeShowMainMenuAd");
	}

	private IEnumerator InvokeShowMainMenuAd ()
	{
		yield return new WaitForSeconds(0.75f);
		if (Logger.DEBUG) {
			Debug.LogWarning("InvokeShowMainMenuAd MAIN_MENU_AD; GameScript.Instance.currentBoard = " + GameScript.Instance.currentBoard);
		}
		// noAds is checked again after the wait, since a purchase may complete during it.
		if (GameData.Instance.data.noAds) {
			yield break;
		}
		if (GameScript.Instance.currentBoard != GameScript.Boards.game) {
			if (!Application.isEditor) {
				PluginManager.ShowCachedAdWithVariant("MAIN_MENU_AD");
			}
		}
		if (!Application.isEditor) {
			yield return new WaitForSeconds(1f);
			PluginManager.CacheAdWithVariant("MAIN_MENU_AD");
		}
	}

	public void ShowAd ()
	{
		if (GameData.Instance.data.noAds) {
			return;
		}
		PluginManager.ShowAdIfPossible();
	}

	/// <summary>
	/// With delay 0 the app-start ad shows at once if the player is not in active play; otherwise
	/// InvokeShowAppStartAd runs after the delay, replacing any pending call.
	/// </summary>
	private void ShowAppStartAd (float delay = 0f)
	{
		if (Logger.DEBUG) {
			Debug.LogWarning("ShowAppStartAd");
		}
		if (GameData.Instance.data.noAds) {
			return;
		}
		if (delay == 0f) {
			if (GameScript.Instance.currentBoard != GameScript.Boards.game 
			    || (GameScript.Instance.currentBoard == GameScript.Boards.game && GameScript.Instance.paused)
			    ) {
				PluginManager.ShowAdWithVariant("APP_START_AD");
			}
		} else {
			CancelInvoke("InvokeShowAppStartAd");
			Invoke("InvokeShowAppStartAd", delay);
		}
	}

	private void InvokeShowAppStartAd ()
	{
		if (Logger.DEBUG) {
			Debug.LogWarning("ShowAppStartAd: GameScript.Instance.currentBoard!=GameScript.Boards.game = " + (GameScript.Instance.currentBoard != GameScript.Boards.game) + ", GameScript.Instance.paused = " + GameScript.Instance.paused);
		}
		if (GameData.Instance.data.noAds) {
			return;
		}
		if (GameScript.Instance.currentBoard != GameScript.Boards.game 
		    || (GameScript.Instance.currentBoard == GameScript.Boards.game && GameScript.Instance.paused)
		    ) {
			if (!Application.isEditor) {
				PluginManager.ShowCachedAdWithVariant("APP_START_AD");
			}
		}
		if (!Application.isEditor) {
			PluginManager.CacheAdWithVariant("APP_START_AD");
		}
	}

	public void ShowGameEndAd (float delay)
	{
		if (Logger.DEBUG) {
			Debug.LogWarning("ShowGameEndAd");
		}
		if (GameData.Instance.data.noAds) {
			return;
		}
		// An interval of 0 disables game-end ads. Otherwise the counter is compared before it is
		// incremented, so with interval 4 attempts 0, 4, 8 show ads and 1 to 3 do not; the first
		// attempt always shows one.
		bool showAd = EndGameAdInterval == 0 ? false : counterOfAttemptsToShowGameEndAds++ % EndGameAdInterval == 0;
		
		if (showAd) {
			StopCoroutine("InvokeShowGameEndAd");
			StartCoroutine("InvokeShowGameEndAd");
		}
	}

	/// <summary>
	/// Waits 0.85 seconds, checks noAds again, shows the cached game-over ad, then caches the next
	/// one a second later.
	/// </summary>
	private IEnumerator InvokeShowGameEndAd ()
	{
		yield return new WaitForSeconds(0.85f);
		if (Logger.DEBUG) {
			Debug.LogWarning("InvokeShowGameEndAd");
		}
		if (GameData.Instance.data.noAds) {
			yield break;
		}
		if (!Application.isEditor) {
			PluginManager.ShowCachedAdWithVariant("GAMEOVER_AD");
			yield return new WaitForSeconds(1f);
			PluginManager.CacheAdWithVariant("GAMEOVER_AD");
		}
	}
	
	public void CancelShowAd ()
	{
		StopCoroutine("InvokeShowGameEndAd");
		StopCoroutine("InvokeShowMainMenuAd");
		StopCoroutine("InvokeShowAppStartAd");
	}

	/// <summary>
	/// Cancels a banner still waiting in ShowBannerInvoke as well as hiding the current one.
	/// </summary>
	public void HideBanner ()
	{
		if (Logger.DEBUG) {
			Debug.LogWarning("PluginsBinding: HideBanner");
		}
		CancelInvoke("ShowBannerInvoke");
		if (PluginManager.IsPluginManagerReady) {
			PluginManager.HideBanner();
		}
	}

	/// <summary>
	/// Hides the current banner and shows the new one 0.75 seconds later, so a quick series of
	/// calls results in one banner.
	/// </summary>
	public void ShowBanner ()
	{
		if (Logger.DEBUG) {
			Debug.LogWarning("PluginsBinding: ShowBanner");
		}
		if (PluginManager.IsPluginManagerReady) {
			PluginManager.HideBanner();
		}
		CancelInvoke("ShowBannerInvoke");
		Invoke("ShowBannerInvoke", 0.75f);
	}

	/// <summary>
	/// Picks the variant at show time: "GAME" on the game board, but only when remote settings
	/// allow in-game banners; "MULTIPLAYER" while the multiplayer handler holds the touch lock;
	/// "MENU" otherwise.
	/// </summary>
	private void ShowBannerInvoke ()
	{
		if (Logger.DEBUG) {
			Debug.Log("PluginsBinding: ShowBannerInvoke, GameData.Instance.data.noAds = " + GameData.Instance.data.noAds);
		}
		if (GameData.Instance.data.noAds) {
			return;
		}
		BannerPosition pos = BannerPosition.bottom_center;
		string AdMobVariant = "MENU";
		if (GameScript.Instance.currentBoard == GameScript.Boards.game) {
			if (!showBannerInGame) {
				return;
			}
			AdMobVariant = "GAME";
		} else if (ampwfDisableButtons == true) {
			AdMobVariant = "MULTIPLAYER";
		}
		if (Logger.DEBUG) {
			Debug.LogWarning("PluginsBinding: RZECZYWISTY Show banner, variant: " + AdMobVariant + ", GameScript.Instance.currentBoard = " + GameScript.Instance.currentBoard + ", ampwfDisableButtons = " + ampwfDisableButtons + ", showBannerInGame = " + showBannerInGame);
		}
		if (PluginManager.IsPluginManagerReady) {
			PluginManager.ShowBannerWithVariant(AdMobVariant);
		}
	}

	public void BlockAllAds ()
	{
		PluginManager.BlockAllAds();
	}

	/// <summary>
	/// Ads stay blocked for players with noAds no matter who calls this.
	/// </summary>
	public void UnlockAllAds ()
	{
		if (GameData.Instance.data.noAds) {
			return;
		}
		PluginManager.UnlockAllAds();
	}

	public void ShowPopup (string title, string message, string button)
	{
		PluginManager.ShowPopup(title, message, button);
	}
	
	public void ShowPopup (string title, string message, string[] buttons)
	{
		PluginManager.ShowPopup(title, message, buttons);
	}
	
	private void EmulateEditorVideoWatchedWithSuccess ()
	{
		VideoWatchingSuccess(0);
	}
	
	/// <summary>
	/// In the editor the video is treated as watched at once and the bonus is granted without any
	/// ad.
	/// </summary>
	public void ShowVideo (BonusType type)
	{
		if (Application.isEditor) {
			bonusType = type;
			AudioListener.volume = 0;
			Time.timeScale = 0f;
			EmulateEditorVideoWatchedWithSuccess();
			return;
		}
		// While a video or offer wall is pending, further requests are dropped. ContinueGame uses
		// the "GAME" placement and every other bonus uses "COINS"; audio is muted and time stopped
		// until a result handler restores them.
		if (!waitForVideoOrOfferWallResponse) {
			string placement = "COINS";
			if (type == BonusType.ContinueGame) {
				placement = "GAME";
			}
			EventManager.Instance.LogEvent(EventManager.FlurryEvents.VIDEO_AD_REQUESTED);
			AudioListener.volume = 0;
			Time.timeScale = 0f;
			waitForVideoOrOfferWallResponse = true;
			bonusType = type;
			PluginManager.ShowVideoForCoin(placement, true);
		}
	}
	
	/// <summary>
	/// Shares the pending flag with ShowVideo, so an open video blocks the offer wall and the other
	/// way round.
	/// </summary>
	public void ShowOfferWall (BonusType type)
	{
		if (!waitForVideoOrOfferWallResponse) {
			waitForVideoOrOfferWallResponse = true;
			bonusType = type;
			PluginManager.ShowOfferWall("GAME");
		}
	}
	
	public void DisplayThisAppInStore ()
	{
		if (PluginManager.IsPluginManagerReady) {
			PluginManager.DisplayAppInStore(PluginManager.GetLocalParameter("appId"));
		}
	}
	
	public void DisplayAppInStore (string appID)
	{
		PluginManager.DisplayAppInStore(appID);
	}

	public void RestoreInapps ()
	{
		ShowIndicator();
		PluginManager.RestoreInapps();
	}

	/// <summary>
	/// Schedules ShowIconAds after the delay, replacing any pending schedule; nothing is scheduled
	/// for noAds players or in review.
	/// </summary>
	public void ShowIconAds (float delay)
	{
		CancelInvoke("ShowIconAds");
		if (GameData.Instance.data.noAds) {
			return;
		}
		if (PluginManager.IsInReview()) {
			return;
		}
		Invoke("ShowIconAds", delay);
	}
	
	/// <summary>
	/// The dark backdrop appears only once the plugin reports a shown icon.
	/// </summary>
	private void InteractiveIconWasShow(int x, int y)
	{
		if (iconAdsBg) {
			iconAdsBg.SetActive(true);
		}
	}
	
	/// <summary>
	/// Registers icon slots 0 to 3 with the plugin, but only when ads are enabled, review mode is
	/// off and the icon feature is turned on.
	/// </summary>
	public void ShowIconAds ()
	{
		if (GameData.Instance.data.noAds) {
			return;
		}
		if (PluginManager.IsInReview()) {
			return;
		}
		if (!PluginManager.IsFunctionalityEnable(PMFunctionality.interactive_icons)) {
			return;
		}
		for (int i = 0; i < 4; i++) {
			PluginManager.RegisterSceneInteractiveIcon(i);
		}
	}

	/// <summary>
	/// Cancels any delayed ShowIconAds first, so an icon show that was already scheduled cannot
	/// bring the icons back.
	/// </summary>
	public void HideAllIconAds (float timeToHide = 0.2f)
	{
		CancelInvoke("ShowIconAds");
		if (iconAdsBg) {
			iconAdsBg.SetActive(false);
		}
		PluginManager.UnregisterAllInteractiveIconPlaces(timeToHide);
	}

	public string GetAppLink ()
	{
		string link = string.Empty;
		link = PluginManager.GetAppLink();
		return link;
	}
	
	/// <summary>
	/// Returns a two-element array, price then currency symbol; both are empty strings until the
	/// plugin is ready.
	/// </summary>
	public string[] GetInAppPriceAndSymbol(ProductName product)
	{
		string price = string.Empty;
		string symbol = string.Empty;
		if (pluginManagerIsReady) {
			price = PluginManager.GetInappPrice(inAppId[(int)product], out symbol);
		}
		return new string[] {
			price,
			symbol
		};
	}
	
	public string GetInAppPriceAndCurrencyCode(ProductName product)
	{
		return PluginManager.GetInappPriceWithoutSpecialCharacters(inAppId[(int)product]);
	}

	public string GetInAppFormattedPrice (ProductName product)
	{
		string price = string.Empty;
		if (pluginManagerIsReady) {
			price = PluginManager.GetInappFormattedPrice(inAppId[(int)product]);
		}
		return price;
	}

	/// <summary>
	/// The editor always reports a video, and no network always reports none; otherwise the plugin
	/// is asked once it is ready.
	/// </summary>
	public bool IsAnyVideoAdAvaileable (string variant = "GAME")
	{
		if (Application.isEditor) {
			return true;
		}
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			return false;
		}
		bool ret = false;
		if (pluginManagerIsReady) {
			ret = PluginManager.IsAnyVideoAdAvaileable(variant);
		}
		return ret;
	}

	/// <summary>
	/// Pauses time and marks a purchase in progress; the editor skips this, so its purchases never
	/// pause the game.
	/// </summary>
	public void ShowIndicator ()
	{
		if (Application.isEditor) {
			return;
		}
		Time.timeScale = 0;
		waitingForPurchase = true;
	}
	
	public void HideIndicator ()
	{
		if (Application.isEditor) {
			return;
		}
		// Resumes time and, 0.1 seconds later, unlocks ads unless the player has noAds.
		Time.timeScale = 1;
		waitingForPurchase = false;
		Invoke("EndHideIndicator", 0.1f);
	}
	
	private void EndHideIndicator ()
	{
		UnlockAllAds();
	}


	public void ShowShare (int score)
	{
		StartCoroutine(OpenSharingMenu(score));
	}
	
	/// <summary>
	/// Renders screenShotCamera into a 1024 by 512 texture, writes it as a PNG under
	/// persistentDataPath and returns once the file stops changing size. The resulting texture
	/// stays in the screenshot field for the share panel.
	/// </summary>
	private IEnumerator TakingScreenshot (string screenshotName)
	{
		screenShotCamera.gameObject.SetActive(true);
		
		GameScript.Instance.screenshotPlayer.EnableHero((Player.Hero)GameScript.Instance.currentCharacterId);
		
		if (string.IsNullOrEmpty(screenshotName)) {
			screenshotName = "screenshot.png";
		}
		
		string pathToImage = Application.persistentDataPath + "/" + screenshotName;
		
		int width = 1024;
		int height = 512;
		
		// An old file is deleted first, and the coroutine waits frame by frame until it is gone
		// before writing the new one.
		if (File.Exists(pathToImage)) {
			File.Delete(pathToImage);
			do {
				yield return new WaitForEndOfFrame();
			} while (File.Exists(pathToImage));
		}

		// Frees the previous screenshot texture before a new one is created for this capture.
		Destroy(screenshot);
		
		yield return new WaitForEndOfFrame();
		
		screenShotCamera.gameObject.SetActive(true);
		RenderTexture rt = new RenderTexture(width, height, 24);
		screenShotCamera.targetTexture = rt;
		screenshot = new Texture2D(width, height, TextureFormat.RGB24, false);
		screenShotCamera.Render();
		
		yield return new WaitForEndOfFrame();
		
		// ReadPixels copies from the active render texture, so rt must be active here; active and
		// targetTexture are reset right after so later rendering is not redirected.
		RenderTexture.active = rt;
		screenshot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		screenshot.Apply();
		
		screenShotCamera.targetTexture = null;
		RenderTexture.active = null;
		
		Destroy(rt);
		screenShotCamera.gameObject.SetActive(false);
		
		byte[] bytes = screenshot.EncodeToPNG();
		File.WriteAllBytes(pathToImage, bytes);
		
		do {
			yield return new WaitForEndOfFrame();
		} while (!File.Exists(pathToImage));
		
		// The write counts as finished once two checks one frame apart see the same length, for
		// example 48000 then 48000; the first check only records the size because it starts at -1.
		long size = -1;
		bool fileIsSaved = false;
		while (!fileIsSaved) {
			FileInfo fileInfo = new FileInfo(pathToImage);

			if (fileInfo.Exists) {
				if (size == fileInfo.Length) {
					fileIsSaved = true;
				}
				size = fileInfo.Length;
			}
			yield return new WaitForEndOfFrame();
		}
		yield break;
	}
	
	/// <summary>
	/// Ads are blocked while the share panel is prepared and unlocked again once it has been
	/// opened, outside the editor only.
	/// </summary>
	private IEnumerator OpenSharingMenu (int score)
	{
		if (!Application.isEditor) {
			BlockAllAds();
		}
		string pathToImage = string.Empty;
		string[] shareItems = new string[2];
		pathToImage = Application.persistentDataPath + "/screenshot.png";
		
		// Waits for the whole screenshot coroutine, file write included, before building the
		// message.
		yield return StartCoroutine(TakingScreenshot("screenshot.png"));
		
		shareItems[1] = pathToImage;
		// $SCORE is replaced by the score with group separators from the "N0" format (12345
		// becomes "12,345" where commas group digits), and $GAME by the game name from remote
		// settings.
		shareItems[0] = shareString.Replace("$SCORE", score.ToString("N0")).Replace("$GAME", shareGameName);
		
		PluginManager.OpenSharePanel(shareItems[0], screenshot, shareTitleString);
		
		if (!Application.isEditor) {
			UnlockAllAds();
		}
		yield break;
	}
}
