using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One paying line: its number from 1, the matches counted from reel 1, the symbols of the run and
/// the credits it pays.
/// </summary>
public class SlotWinData
{
	public int lineNumber;
	public int matches;
	public List<GameObject> symbols = new List<GameObject>();
	public int amount;
}
