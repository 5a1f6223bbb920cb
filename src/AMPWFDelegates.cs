/*
 * Declares the callback types through which results and errors are handed back to callers: generic
 * actions with zero, one or two arguments, one success delegate per operation, and a shared error
 * delegate. Success callbacks carry their payloads as server URLs, ids or Dictionary<string,
 * object> records, with arrays of such dictionaries for lists such as highscores or battles.
 */
using UnityEngine;
using System.Collections.Generic;


public delegate void AMPWFAction ();
public delegate void AMPWFAction<T> (T t);
public delegate void AMPWFAction<T, K> (T t, K k);
public delegate void AMPWFCancelBattleSuccesful();
public delegate void AMPWFPlayInvitedBattleSuccesful(Dictionary<string, object> battleInfo);
public delegate void AMPWFPlayRandomBattleSuccesful(bool battleExisted, Dictionary<string, object> battleInfo);
/// <summary>
/// battleInfo defaults to null, so handlers must cope with a missing battle record when an error is
/// not tied to a battle.
/// </summary>
public delegate void AMPWFErrorDelegate(ErrorType errorType, string msg, Dictionary<string, object> battleInfo = null);
public delegate void AMPWFGetAdditionalDataSuccesful(string serverUrl);
public delegate void AMPWFGetAdditionalDataFromGhostServerSuccessful(string additionalData);
public delegate void AMPWFGetApplicationInfoSuccessful();
public delegate void AMPWFGetGuestIdSuccesful(string guestId, string pub);
/// <summary>
/// Carries both the list of current battle records and a separate count of opened battles.
/// </summary>
public delegate void AMPWFGetBattlesInfoSuccessful(Dictionary<string, object>[] currentBattles, int openedBattlesCount);
/// <summary>
/// The four highscore and ranking delegates share one shape: a list of entries plus the user's own
/// entry as a separate record.
/// </summary>
public delegate void AMPWFGetFriendsHighscoresSuccesful(Dictionary<string, object>[] highscores, Dictionary<string, object> userHighscore);
public delegate void AMPWFGetFriendsRankingsSuccesful(Dictionary<string, object>[] highscores, Dictionary<string, object> userHighscore);
public delegate void AMPWFGetHighscoresSuccesful(Dictionary<string, object>[] highscores, Dictionary<string, object> userHighscore);
public delegate void AMPWFGetRankingsSuccesful(Dictionary<string, object>[] highscores, Dictionary<string, object> userHighscore);
public delegate void AMPWFInitBattleSuccessful(string serverUrl);
public delegate void AMPWFIsBattleStartedSuccesful(bool isBattleStarted);
public delegate void AMPWFMergePlayerSuccesful();
public delegate void AMPWFOvertakeGuestSuccesful(string guestId);
public delegate void AMPWFPokeSuccesful();
public delegate void AMPWFRegisterDeviceSuccesful();
public delegate void AMPWFReportDuelScoreSuccessful(Dictionary<string, object> currentBattle);
public delegate void AMPWFReportHighscoreSuccesful(string serverUrl);
public delegate void AMPWFReportRandomBattleSuccesful(string serverUrl);
public delegate void AMPWFSetBattleDataOnGhostServerSuccessful();
public delegate void AMPWFSetBattleDataSuccessful(string serverUrl);
public delegate void AMPWFSetPlayerDataSuccesful(string pub);
public delegate void AMPWFUnregisterDeviceSuccesful();
