/*
 * Shared slot-machine types: a spin's win totals, the bundle of components a slot refers to, the
 * slot states, set kinds, random-generator choices and two small interfaces.
 */
using UnityEngine;


public struct SlotWinSpin
{
	public int totalWon;
	public int totalWonAdjusted;
}

public interface IRegisteredComponent
{
	System.Type GetRegisteredComponentBaseClassType();
}

internal	interface ISingletonMonoBehaviour
{
	bool isSingletonObject{
		get;
	}

}
public struct SlotComponents
{
	public SlotCredits credits;
	public SlotWins wins;
	public SlotCompute compute;
	public SlotLines lines;

}
public enum SlotState
{
	ready,
	spinning,
	snapping,
	playingwins,
	dirty
}

public enum SetsType
{
	normal,
	scatter,
}
public enum pRNGs
{
	RngNativeDotNet, 
	RngMersenneTwister,
	RngCryptoServiceProvider,

}
internal enum PlayingWinsState
{
	starting,
	playing,
	between,
	suspended
}
