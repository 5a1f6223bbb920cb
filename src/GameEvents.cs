/*
 * Generic event delegate types taking zero, one or two typed arguments.
 */
using UnityEngine;


public delegate void CAEvent ();
public delegate void CAEvent<T> (T item);
public delegate void CAEvent<T, K> (T item1, K item2);
