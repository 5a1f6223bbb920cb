/*
 * Serializable pair of an element type index and a coin flag.
 */
using UnityEngine;

[System.Serializable]
public class GameDataStructure
{
	public int elementTypeIndex;
	public bool coin;

	public GameDataStructure()
	{
	}

	public GameDataStructure(int index)
	{
		elementTypeIndex = index;
		coin = false;
	}
}
