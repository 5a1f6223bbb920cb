/*
 * Lists achievement kinds and tracked interface or game events. Neither enum sets explicit values,
 * so inserting a member shifts the integer of every later member.
 */
using UnityEngine;

public enum AMPWFAchievementType {
	RandomBattlesOpened,
	RoundsPlayedWithFriends,
	RoundsWon,
	InvitedFriends,
	FacebookLogin,
	PlayWithYourself,
	PlayInvitedGame
}
public enum AMPWFTrackingType {
	PlayBattle,
	PokeBattle,
	CancelBattle,
	StartNewGame,
	Ranking,
	Profile,
	Refresh,
	LoginToFB,
	ShareOnFB,
	StartWithFriend,
	StartWithRandom,
	StartWithInvite,
	InviteTweet,
	InviteFB,
	IviteWhatsapp,
	InviteSMS,
	InviteMail,
	InviteCopy,
	EditName,
	LoginFBProfile,
	LogoutFBProfile,
	ResultScreenRematch,
	ResultScreenNotNow,
	NotificationTappedInGame
	
}
