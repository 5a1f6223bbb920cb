/*
 * Names for game-controller analog axes and buttons, numbered implicitly from zero in declaration
 * order.
 */
using UnityEngine;

public enum ControllerAnalogs {
	LEFTX,
	LEFTY,
	RIGHTX,
	RIGHTY,
	LEFTTRIGGER,
	RIGHTTRIGGER
}
public enum ControllerButtons {
	LAS_BUTTON,
	RAS_BUTTON,
	BUTX,
	BUTY,
	BUTA,
	BUTB,
	UP,
	DOWN,
	LEFT,
	RIGHT,
	LEFTTOP,
	RIGHTTOP,
	PAUSE
}
