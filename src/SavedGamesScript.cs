/*
 * Syncs game progress with Google Play Games saved games under the fixed name "save1". A save
 * starts on game over, and a load starts after a pick in the select UI. Both open the file with
 * automatic conflict resolution, and the isSaving flag, set just before the open, decides whether
 * OnSavedGameOpened commits or reads. Progress travels as a string dictionary built from GameData
 * and written with BinaryFormatter. Reads pass through SaveDataBinder, which rejects any other
 * type, and the loaded values are copied back into GameData before the game refreshes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Runtime.Serialization;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public class SavedGamesScript : MonoBehaviour {

	/// <summary>
	/// Holds progress as strings: numbers through ToString, flags as "1" or "0", and one
	/// "charactersN" key per character.
	/// </summary>
	private Dictionary<string, string> Dict = new Dictionary<string, string>();
	/// <summary>
	/// Read only in OnSavedGameOpened, so a second save or load started before the first open
	/// returns changes which branch that callback takes.
	/// </summary>
	private bool isSaving = true;
    /// <summary>
    /// Playtime carried over from earlier sessions, read once in Awake so that each save adds only
    /// this session's Time.time to it.
    /// </summary>
    private float previousTimePlayed = 0.0F;
	private string[] intPrefsKeys = new string[] { "points", "gamesPlayed", "bestFloorReached", "AdsRemoved", "lastReachedFloor" };
	private string[] stringPrefsKeys = new string[0];

    public static SavedGamesScript instance { get; private set; }

    private sealed class SaveDataBinder : SerializationBinder
    {
        /// <summary>
        /// Type.GetType yields null if the comparer name does not resolve; BindToType checks for
        /// null first, so that entry then matches nothing.
        /// </summary>
        private static readonly Type[] allowedTypes = new Type[]
        {
            typeof(Dictionary<string, string>),
            typeof(KeyValuePair<string, string>),
            typeof(KeyValuePair<string, string>[]),
            typeof(string),
            Type.GetType("System.Collections.Generic.GenericEqualityComparer`1[System.String]")
        };

        /// <summary>
        /// Runs for every type name in the stream; because it returns normally only for the listed
        /// types, any other type makes Deserialize throw SerializationException.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName, false);
            if (type != null && Array.IndexOf(allowedTypes, type) >= 0)
                return type;
            throw new SerializationException("Unexpected type in saved game: " + typeName);
        }
    }

    void Awake()
    {
        instance = this; 
        previousTimePlayed = PlayerPrefs.GetFloat("totalTime");
    }

    void Start()
    {
        // Needs GameScript.Instance to exist by Start; from then on, every game over triggers a
        // save.
        GameScript.Instance.OnGameOver += SavePlayerPrefsToCloud;
    }

    public void SavePlayerPrefsToCloud()
    {
        if (Logger.DEBUG)
            Debug.LogWarning("SavePlayerPrefsToCloud START");


        if (!PluginsBinding.Instance.IsGameCenterSignedIn())
        {
            if (Logger.DEBUG)
                Debug.LogWarning("SavePlayerPrefsToCloud: !PluginsBinding.Instance.IsGameCenterSignedIn()");
            return;
        }

        // Example: 300 seconds from earlier sessions and a Time.time of 120 store 420. A later
        // save in the same session recomputes from 300, so no time is counted twice.
        PlayerPrefs.SetFloat("totalTime", previousTimePlayed + Time.time);

        if (Logger.DEBUG)
            Debug.LogWarning("this.OpenSavedGame(\"save1\");");
        isSaving = true;
        try
        {
            // Only errors thrown while starting the open are caught here; the result arrives later
            // in OnSavedGameOpened.
            this.OpenSavedGame("save1");
        }
        catch (Exception ex)
        {
            Debug.LogError("SavePlayerPrefsToCloud: ex.Message = " + ex.Message);
        }

        if (Logger.DEBUG)
            Debug.LogWarning("SavePlayerPrefsToCloud END");
    }

    private void LoadPlayerPrefsFromCloud()
    {
        isSaving = false;
        // Opens the fixed name whichever entry was picked in the select UI.
        this.OpenSavedGame("save1");
    }

	private byte[] Serialize(Dictionary<string, string> data) {
		MemoryStream memoryStream = new MemoryStream();
		BinaryFormatter binaryFormatter = new BinaryFormatter();
		binaryFormatter.Serialize(memoryStream, data);
		return memoryStream.ToArray();
	}


	private Dictionary<string, string> Deserialize(byte[] data) {
		MemoryStream memoryStream = new MemoryStream(data);
		BinaryFormatter binaryFormatter = new BinaryFormatter();
		// The binder must be in place before Deserialize so that every type in the stream is
		// checked.
		binaryFormatter.Binder = new SaveDataBinder();
		return (Dictionary<string, string>)binaryFormatter.Deserialize(memoryStream);
	}

	public void ShowSelectUI() {
		uint maxNumToDisplay = 5;
		bool allowCreateNew = false;
		bool allowDelete = false;
        ISavedGameClient savedGame = PlayGamesPlatform.Instance.SavedGame;

        try
        {
		// Shows up to five saves, with no create or delete option; only a selection leads to a
		// load.
		savedGame.ShowSelectSavedGameUI("Select saved game",
			maxNumToDisplay,
			allowCreateNew,
			allowDelete,
			OnSavedGameSelected);
        }
        catch (Exception ex)
        {
            Debug.LogError("ShowSelectUI: ex.Message = " + ex.Message);
        }
	}

	public void OnSavedGameSelected (SelectUIStatus status, ISavedGameMetadata game) {
		if (status == SelectUIStatus.SavedGameSelected) {
            LoadPlayerPrefsFromCloud();
		} else {
		}
	}

	private void OpenSavedGame(string filename) {

        if (Logger.DEBUG)
            Debug.LogWarning("OpenSavedGame 0");

		ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

        if (Logger.DEBUG)
            Debug.LogWarning("OpenSavedGame 1");

		// When versions conflict, the one with the longest played time is kept before the callback
		// runs.
		savedGameClient.OpenWithAutomaticConflictResolution (filename,
			DataSource.ReadCacheOrNetwork,
			ConflictResolutionStrategy.UseLongestPlaytime,
			OnSavedGameOpened);

        if (Logger.DEBUG)
            Debug.LogWarning("OpenSavedGame 2");
	}


	public void OnSavedGameOpened (SavedGameRequestStatus status, ISavedGameMetadata game) {
		if (status == SavedGameRequestStatus.Success) {
			// The dictionary is refilled from the current GameData on every successful open, loads
			// included; on a load, the read data then replaces it.
			Dict["best"] = GameData.Instance.data.best.ToString();
			if (GameData.Instance.data.easyModeUnlocked) {
				Dict ["easyModeUnlocked"] = "1";
			} else {
				Dict ["easyModeUnlocked"] = "0";
			}
			if (GameData.Instance.data.easyMode) {
				Dict ["easyMode"] = "1";
			} else {
				Dict ["easyMode"] = "0";
			} 
			Dict["coins"] = GameData.Instance.data.coins.ToString();
			Dict ["gamesPlayed"] = GameData.Instance.data.gamesPlayed.ToString();
			Dict ["last"] = GameData.Instance.data.last.ToString();

			// Example: three characters give the keys characters0, characters1 and characters2.
			for (int i = 0; i < GameData.Instance.data.characters.Length; i++) {
				if (GameData.Instance.data.characters [i]) {
					Dict ["characters" + i] = "1";
				} else {
					Dict ["characters" + i] = "0";
				}
			}


            if (Logger.DEBUG)
                Debug.Log("OnSavedGameOpened: Dict.Count = " + Dict.Count);

			byte[] savedData = this.Serialize(Dict);

			if (isSaving) {
                // The played time is the totalTime that SavePlayerPrefsToCloud stored just before
                // the open.
                SaveGame(game, savedData, TimeSpan.FromSeconds(PlayerPrefs.GetFloat("totalTime")));	
			}else{
                LoadGameData(game);
			}

		} else {
		}
	}

	private void SaveGame(ISavedGameMetadata game, byte[] savedData, TimeSpan totalPlaytime) {
		savedImage = getScreenshot ();

		ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

		SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
		builder = builder
            .WithUpdatedPlayedTime(totalPlaytime)
            .WithUpdatedDescription("Saved game at " + DateTime.Now);
			
		// A cover image is attached only if savedImage has been assigned, since getScreenshot
		// returns that same field.
		if (savedImage != null) {
			byte[] pngData = savedImage.EncodeToPNG();
			builder = builder.WithUpdatedPngCoverImage(pngData);
		}

		SavedGameMetadataUpdate updatedMetadata = builder.Build();
		savedGameClient.CommitUpdate(game, updatedMetadata, savedData, OnSavedGameWritten);
	}

	public void OnSavedGameWritten (SavedGameRequestStatus status, ISavedGameMetadata game) {
		if (status == SavedGameRequestStatus.Success) {
			Debug.Log("create game success");
		} else {
			Debug.Log("createwrite game success");
		}
	}

	public Texture2D savedImage;
	public Texture2D getScreenshot() {
		return savedImage;
	}

	private void LoadGameData (ISavedGameMetadata game) {
		ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
		savedGameClient.ReadBinaryData(game, OnSavedGameDataRead);
	}
	private byte[] imageData;
	public void OnSavedGameDataRead (SavedGameRequestStatus status, byte[] data) {
		if (status == SavedGameRequestStatus.Success) {
			//set new Dictionary
			Dict = this.Deserialize (data);

			//getting data from saved game
			GameData.Instance.data.best = System.Convert.ToInt32 (Dict ["best"]);
			// A flag counts as set only for the exact value 1; any other number reads as false,
			// and a non-numeric string makes Convert throw FormatException.
			GameData.Instance.data.easyModeUnlocked = System.Convert.ToInt32 (Dict ["easyModeUnlocked"]) == 1;
			GameData.Instance.data.easyMode = System.Convert.ToInt32 (Dict ["easyMode"]) == 1;
			GameData.Instance.data.coins = System.Convert.ToInt32 (Dict ["coins"]);
			GameData.Instance.data.gamesPlayed = System.Convert.ToInt32 (Dict ["gamesPlayed"]);
			GameData.Instance.data.last = System.Convert.ToInt32 (Dict ["last"]);

			// Reads one key per current character slot, so a save holding fewer characters than
			// GameData.characters makes the dictionary indexer throw KeyNotFoundException.
			for (int i = 0; i < GameData.Instance.data.characters.Length; i++) {
				GameData.Instance.data.characters [i] = System.Convert.ToInt32 (Dict ["characters" + i]) == 1;
			}

            // Called only after every field has been copied into GameData.
            GameScript.Instance.RefreshLoadGame();
            PluginManager.ShowPopup("Info", "Debug: Game loaded from cloud.", "Ok");
		} else {
			Debug.Log ("read game error");
		}
	}

    public void LoadGameAfterUserSwitch()
    {
        // Only logs; no reload happens here.
        Debug.LogWarning("LoadGameAfterUserSwitch");
    }
}
