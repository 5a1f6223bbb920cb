/*
 * Declares the callback signatures shared across the program: touch handlers, plain and typed
 * actions, challenge start, resource and XML load results, and coroutine stop requests. The usings
 * supply Dictionary and Sprite.
 */
using System.Collections.Generic;
using UnityEngine;

public delegate void MultiTouchDelegate(ObserverMultiTouch touch);

public delegate void MultiTouchDispatchDelegate();

public delegate void ObserverColliderTouchEventHandler(ObserverTouch touch);

public delegate void OpponentChosen();

public delegate void PMAction();

public delegate void PMActionInt(int value);

public delegate void PMActionString(string value);

public delegate void PMActionStrings(string[] value);

/// <summary>
/// PMAction and PMAction&lt;T&gt; coexist because generic arity makes them different types.
/// </summary>
public delegate void PMAction<T>(T t);

public delegate void PMAction<T, K>(T t, K k);

/// <summary>
/// PMNAction&lt;T&gt; has the same shape as PMAction&lt;T&gt; but is a separate type, so an
/// instance of one must be wrapped to be assigned to the other.
/// </summary>
public delegate void PMNAction<T>(T t);

public delegate void PMNAction<T, K>(T t, K k);

/// <summary>
/// Only isChallenged and category are required. The nullable score keeps "no score" apart from
/// zero.
/// </summary>
public delegate void PlayChallenge(bool isChallenged, string category, string primaryData = null, string additionalData = null, float? score = null, string opponentName = null, Sprite profilePicture = null);

public delegate void ResourceLoaded(PMResourceType type, string tag);

public delegate void StopAnimMasterCoroutine(int ID);

public delegate void XmlLoadDelegate(Dictionary<string, PMXmlValue> xmlParams);

public delegate void XmlLoadFailDelegate(string xmlPath);
