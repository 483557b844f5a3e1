/*
 * Serializable holder for a list of integer pays and a list of boolean anticipate flags.
 */
using System.Collections.Generic;

[System.Serializable]
public class PaysWrapper
{
	public List<int> pays;
	public List<bool> anticipate;
}
