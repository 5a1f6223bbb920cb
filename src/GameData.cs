/*
 * Persists the player's progress record as a Base64 string of BinaryFormatter output, in one file
 * under Application.persistentDataPath. The first read of GameData.Instance creates the singleton
 * and loads the file, falling back to a freshly defaulted GameDataRecord when the file is missing
 * or cannot be decoded. Callers change data in memory and call Save to write it back.
 * Deserialization goes through a binder that resolves only the record's own field types.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization;

[System.Serializable]
public class GameDataRecord
{
	public int selectedIndex;
	public Player.Hero currentHero;
	public Player.Hero heroEnabledInMainMenu;
	public bool sfx;
	public bool unlockedAllCharacters;
	public bool[] characters;
	public int coins;
	public int best;
	public int last;
	public int gamesPlayed;
	public bool noAds;
	public bool liked;
	public bool followed;
	public bool rated;
	public bool easyMode;
	public bool easyModeUnlocked;
	public bool notFirstGame;
	public bool playedMP;
	public bool firstAppRun = true;
	public string lastGCPlayerName = string.Empty;

	public void InitDefault()
	{
		Debug.Log("GameDataRecord: InitDefault");
		sfx = true;
		// Holds 100 unlock flags indexed by character; only index 1, which is also the selected
		// index, starts unlocked.
		characters = new bool[100];
		characters[1] = true;
		selectedIndex = 1;
		currentHero = Player.Hero.duck;
		heroEnabledInMainMenu = Player.Hero.duck;
		
		coins = 0;
		best = 0;
		last = 0;
		gamesPlayed = 0;
		noAds = false;
		liked = false;
		followed = false;
		rated = false;
		easyMode = false;
		easyModeUnlocked = false;
		notFirstGame = false;
		playedMP = false;
		firstAppRun = true;
		unlockedAllCharacters = false;
	}
}

public class GameData
{
	private static GameData instance;
	
	public GameDataRecord data;
	
	/// <summary>
	/// Evaluated once when the class is first used; the save path is this folder plus filename and
	/// the .bin suffix.
	/// </summary>
	private static string docsPath = Application.persistentDataPath + Path.DirectorySeparatorChar;
	private static string filename = "DontTouchThis";
		
	public static GameData Instance
	{
		get
		{
			if(instance == null)
			{
				instance = new GameData();
				instance.InitData();
			}
			
			
			return instance;
		}
	}
	
	private void InitData()
	{
		data = LoadFromFile();
	}

	public void Save()
	{
		SaveToFile();
	}

	private void SaveToFile()
	{
		Debug.Log("CreateFile: " + docsPath+filename +".bin");
		// CreateText sits outside the try, so a failure to open the file propagates to the caller;
		// an existing file is overwritten.
		StreamWriter sw = File.CreateText(docsPath+filename +".bin"); 
		try
		{
			// WriteLine appends a line break, which loading tolerates because FromBase64String
			// skips whitespace.
			sw.WriteLine(BinnarySerializeObject(data));
			sw.Close();
		}
		catch(System.Exception e)
	    {
			Debug.LogError("GalmeLor (SaveToFile), exception = " + e);
			sw.Close();
	    }
	}
	
	/// <summary>
	/// Returns the same Base64 text that Save writes, without touching the file.
	/// </summary>
	public string GetStringData()
	{
		return BinnarySerializeObject(data);
	}
		
	public static GameDataRecord LoadFromFile()
    {
		Debug.Log("Load File: " + docsPath+filename +".bin" );
		if(!File.Exists(docsPath+filename +".bin"))
		{
			Debug.Log("File: "  + docsPath+filename +".bin" +" not exist!");
			GameDataRecord tmpData = new GameDataRecord();
			tmpData.InitDefault();
			return tmpData;
		}
		
		StreamReader sr = File.OpenText(docsPath+filename +".bin"); 
        try
        {
			// The cast is inside the try, so a file holding another type is treated like a corrupt
			// one and replaced by defaults.
			object deserialized = BinnaryDeSerializeObject(sr.ReadToEnd());
			sr.Close();
			
			return (GameDataRecord)deserialized;
        }
        catch(System.Exception e1)
        {
			Debug.Log("Deserialize(), exception = " + e1);
			sr.Close();
			GameDataRecord tmpData = new GameDataRecord();
			tmpData.InitDefault();
			return tmpData;
        }
		
		
    }
	
	private static string BinnarySerializeObject(object data)
	{
        using (MemoryStream memoryStream = new MemoryStream())
        {
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf =
                new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			
			bf.Serialize(memoryStream, data);
            return System.Convert.ToBase64String(memoryStream.ToArray());
        }
    }
	
	private static object BinnaryDeSerializeObject(string data)
	{
		byte[] bytes = System.Convert.FromBase64String(data);
	
    	using (MemoryStream memoryStream = new MemoryStream(bytes))
    	{
        	System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf =
            	new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			bf.Binder = new GameDataBinder();
        	return bf.Deserialize(memoryStream);
    	}
	}

	private sealed class GameDataBinder : SerializationBinder
	{
		/// <summary>
		/// The assembly name is ignored and only these four type names resolve; any other name
		/// throws SerializationException, which LoadFromFile catches and turns into a default
		/// record. Nested and array names follow CLR form, such as Player+Hero and
		/// System.Boolean[].
		/// </summary>
		public override System.Type BindToType(string assemblyName, string typeName)
		{
			if(typeName == typeof(GameDataRecord).FullName) { return typeof(GameDataRecord); }
			if(typeName == typeof(Player.Hero).FullName) { return typeof(Player.Hero); }
			if(typeName == typeof(bool[]).FullName) { return typeof(bool[]); }
			if(typeName == typeof(string).FullName) { return typeof(string); }
			throw new SerializationException("Unexpected type in save data: " + typeName);
		}
	}
}
