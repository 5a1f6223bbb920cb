// Stands in for the multiplayer game framework (AMPWF) and its server: a local guest player whose
// battles are kept by AMPWFManager in a file; the battles screen stays open a second, then picks a
// battle.
using System.Collections;
using UnityEngine;

/// <summary>
/// No server here, so no error is ever reported.
/// </summary>
public enum ErrorType { }

public static class AMPWFUtil
{
	// The stand-in logs in as a guest only.
	public static bool IsLoggedInToFB() { return false; }
}

public class AMPWFHandler
{
	public delegate void PlayChallenge(bool isChallenged, string category, string primaryData = null, string additionalData = null, float? score = default(float?), string opponentName = null, Sprite profilePicture = null);
	public delegate void BackFromBattlesScreen();

	public static event AMPWFAction AMPWFInitializedEvent;
	public static event AMPWFAction DisableTouchesInGame;
	public static event AMPWFAction EnableTouchesInGame;

	private static PlayChallenge playChallenge;
	private static BackFromBattlesScreen backFromBattlesScreen;
	private static bool initialized;

	public static void StartAMPWFManager(PlayChallenge play, BackFromBattlesScreen back)
	{
		playChallenge = play;
		backFromBattlesScreen = back;
		// The framework's manager lives on the object of the script that starts it.
		AMPWFManager.Instance = ((Component)play.Target).gameObject.AddComponent<AMPWFManager>();
		AMPWFManager.Instance.LogInAsGuest();
		initialized = true;
		if (AMPWFInitializedEvent != null) AMPWFInitializedEvent();
	}

	public static bool IsInitialized() { return initialized; }

	public static bool IsLoggedIn() { return initialized && AMPWFManager.Instance.isLoggedInAsGuest; }

	// No pushes arrive here.
	public static void AllowPushStartsGame(bool allow) { }

	public static void ShowMultiplayerScreen() { AMPWFManager.Instance.StartCoroutine(BattlesScreen()); }

	public static void ChallangeAFriend() { AMPWFManager.Instance.StartCoroutine(BattlesScreen()); }

	// The battles screen, open a second of real time, plays the first challenge left by an earlier
	// run, else a new battle.
	private static IEnumerator BattlesScreen()
	{
		Debug.Log("AMPWF: battles screen");
		if (DisableTouchesInGame != null) DisableTouchesInGame();
		float end = Time.realtimeSinceStartup + 1f;
		while (Time.realtimeSinceStartup < end) yield return null;
		AMPWFManager.Battle b = AMPWFManager.Instance.TakeChallenge();
		if (EnableTouchesInGame != null) EnableTouchesInGame();
		if (b == null) {
			Debug.Log("AMPWF: new battle");
			playChallenge(false, "open");
		} else {
			Debug.Log("AMPWF: challenge from " + b.name + ", score " + b.score);
			playChallenge(true, "open", b.primaryData, b.ghost, b.score, b.name, null);
		}
	}

	public static void ReportDuelScore(int score, string scoreText, string category, string primaryData = null, string additionalData = null)
	{
		AMPWFManager.Instance.ReportDuel(score, primaryData, additionalData);
		// The battles screen shows the result, then returns on the next frame.
		if (DisableTouchesInGame != null) DisableTouchesInGame();
		AMPWFManager.Instance.StartCoroutine(ReturnFromBattlesScreen());
	}

	public static void ReportHighscore(int score, string scoreText, string category, string primaryData, string additionalData)
	{
		AMPWFManager.Instance.ReportHighscore(score, primaryData, additionalData);
	}

	private static IEnumerator ReturnFromBattlesScreen()
	{
		yield return null;
		Debug.Log("AMPWF: back from the battles screen");
		if (EnableTouchesInGame != null) EnableTouchesInGame();
		backFromBattlesScreen();
	}
}
