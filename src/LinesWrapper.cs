/*
 * Serializable holder for a single public list of integer positions.
 */
using System.Collections.Generic;

[System.Serializable]
public class LinesWrapper
{
	public List<int> positions;
}
