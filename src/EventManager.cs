/*
 * Sends analytics events through PluginManager.LogEvent, building event names from FlurryEvents
 * values and attaching parameter dictionaries read from the GameScript and GameData singletons.
 * Other code reaches it through the static Instance set in Awake, so calls made before that Awake
 * runs find Instance null. Purchase, big-button and achievement events go through their own
 * methods, which append an id, product, mode or achievement to the event name.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventManager : MonoBehaviour 
{
	/// <summary>
	/// Assigned in Awake; if several instances exist, the last one to wake overwrites it.
	/// </summary>
	public static EventManager Instance;
	
	public enum FlurryEvents
	{
		GAME_STARTED,
		GAME_FINISHED,
		MORE_GAMES,
		SHARE,
		VIDEO_AD_REQUESTED,
		VIDEO_AD_CANCEL,
		VIDEO_AD_SUCCESS,
		VIDEO_AD_FAIL,
		SAVE_ME_VIDEO_AD,
		VIDEO_AD_COINS,
		RATE_THIS_APP,
		RATE_THIS_APP_SUCCESS,
		SAVE_ME,
		PURCHASE_FOR_COINS_BIRD_,
		PURCHASE_STARTED_,
		PURCHASE_FINISHED_,
		MAIN_MENU_VIDEO_FOR_COINS,
		MAIN_MENU_BIG_BUTTON,
		ACHIEVEMENT,
	}
	
	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Concatenating the enum with the id yields names such as PURCHASE_FOR_COINS_BIRD_3 for
	/// character 3, with the id and price also sent as parameters.
	/// </summary>
	public void LogEventPurchaseCharacter(int characterId, int price)
	{
		FlurryEvents type = FlurryEvents.PURCHASE_FOR_COINS_BIRD_;
		Dictionary<string,string> dict = new Dictionary<string,string>();
		dict.Add ("bird ID", characterId.ToString ());
		dict.Add ("price", price.ToString ());
		PluginManager.LogEvent (type + "" + characterId, dict);
	}
	
	public void LogEventPurchaseIAP(FlurryEvents type, ProductName productName)
	{
		// Only the two purchase-stage types are accepted; any other type logs an error and sends
		// nothing.
		if(type != FlurryEvents.PURCHASE_STARTED_ && type != FlurryEvents.PURCHASE_FINISHED_)
		{
			Debug.LogError("LogEventPurchaseIAp assertion error, type = " + type + productName);
			return;
		}
		// The event name is the type name directly followed by the product name, for example
		// PURCHASE_FINISHED_ then the product's text.
		PluginManager.LogEvent (type + "" + productName);
	}
	
	public void LogEvent(FlurryEvents type)
	{
		// Types without a case here send nothing.
		switch(type)
		{
		case FlurryEvents.MORE_GAMES:
		case FlurryEvents.SHARE:
		case FlurryEvents.VIDEO_AD_REQUESTED:
		case FlurryEvents.VIDEO_AD_CANCEL:
		case FlurryEvents.VIDEO_AD_SUCCESS:
		case FlurryEvents.VIDEO_AD_FAIL:
		case FlurryEvents.VIDEO_AD_COINS:
		case FlurryEvents.RATE_THIS_APP:
		case FlurryEvents.RATE_THIS_APP_SUCCESS:
			PluginManager.LogEvent (type.ToString());
			break;
		case FlurryEvents.GAME_STARTED:
			// Each case declares a differently named dictionary because all switch sections share
			// one scope in C#. Points come from the on-screen text, not from a numeric score.
			Dictionary<string,string> dict = new Dictionary<string,string>();
			dict.Add ("character ID", GameScript.Instance.currentCharacterId.ToString());
			dict.Add ("games played", GameData.Instance.data.gamesPlayed.ToString());
			dict.Add ("game mode", GameScript.Instance.gameMode.ToString());
			PluginManager.LogEvent(type.ToString(), dict);
			break;
		case FlurryEvents.GAME_FINISHED:
			Dictionary<string,string> dict1 = new Dictionary<string,string>();
			dict1.Add ("character ID", GameScript.Instance.currentCharacterId.ToString());
			dict1.Add ("points", GameScript.Instance.pointsTxt.text);
			dict1.Add ("game mode", GameScript.Instance.gameMode.ToString());
			PluginManager.LogEvent(type.ToString(), dict1);
			break;
		case FlurryEvents.SAVE_ME:
			Dictionary<string,string> dict2 = new Dictionary<string,string>();
			dict2.Add ("character ID", GameScript.Instance.currentCharacterId.ToString());
			dict2.Add ("price", GameScript.Instance.saveMePriceTxt.text);
			dict2.Add ("points", GameScript.Instance.pointsTxt.text);
			dict2.Add ("game mode", GameScript.Instance.gameMode.ToString());
			PluginManager.LogEvent(type.ToString(), dict2);
			break;
		case FlurryEvents.SAVE_ME_VIDEO_AD:
			Dictionary<string,string> dict3 = new Dictionary<string,string>();
			dict3.Add ("character ID", GameScript.Instance.currentCharacterId.ToString());
			dict3.Add ("points", GameScript.Instance.pointsTxt.text);
			dict3.Add ("game mode", GameScript.Instance.gameMode.ToString());
			PluginManager.LogEvent(type.ToString(), dict3);
			break;
		}
	}
	
	public void LogEventMainMenuBigButton()
	{
		// Produces MAIN_MENU_BIG_BUTTON_ followed by the current game mode name.
		PluginManager.LogEvent(FlurryEvents.MAIN_MENU_BIG_BUTTON + "_" + GameScript.Instance.gameMode);
	}

	public void LogEvemnAchievement(AchievementsManager.AchievementType achievement)
	{
		PluginManager.LogEvent("ACHIEVEMENT_"+achievement);
	}
}
