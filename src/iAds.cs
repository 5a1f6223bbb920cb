/*
 * Shared enums and callback delegates for ad display, banner placement and bubble corners, plus
 * two layout enums for direction and alignment.
 */
using UnityEngine;

public enum AdType{
    fullscreen,
    small
}

public enum AdVariant{
	standard,
	background,
	main_menu
}

/// <summary>
/// Increasing and Decreasing are +1 and -1, so casting to int yields a sign that can serve as a
/// step multiplier.
/// </summary>
public enum DirectionPMGUI{Increasing=1, Decreasing=-1}
public enum AlignmentPMGUI{Horizontal, Vertical}

public delegate void AdAction ();
public delegate void AdAction<T> (T t);
public delegate void AdAction<T, K> (T t, K k);
public delegate void AdActionInt (int value);
public delegate void AdActionString (string value);
public delegate void AdActionStrings (string[] value);
public delegate void AdActionDoubleString (string value1, string value2);
public delegate void AdActionTripleString (string value1, string value2, string value3);
public delegate void BackFromBattlesScreen();
public delegate void BubbleAction(BubbleAd bubble);


public enum BubbleCorner {
	left_top,
	left_bottom,
	right_top,
	right_bottom,
}

public enum BannerPosition {
	bottom_left,
	bottom_center,
	bottom_right,
	up_left,
	up_center,
	up_right
}
