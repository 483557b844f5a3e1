/// <summary>
/// Defines global enums for how audio sub-items are picked, what a sub-item is, fade timing around
/// collisions, the axes used for random movement and the simulation space; they hold no logic.
/// </summary>
public enum AudioPickSubItemMode
{
	Disabled,
	Random,
	RandomNotSameTwice,
	Sequence,
	SequenceWithRandomStart,
	AllSimultaneously,
	TwoSimultaneously,
	StartLoopSequenceWithFirst,
	RandomNotSameTwiceOddsEvens,
}

public enum AudioSubItemType
{
	Clip,
	Item,
}

public enum FadeInOutStatus
{
	In,
	Out,
	InOut,
	In_OutAfterCollision,
	InAfterCollision,
	OutAfterCollision,
	InOutAfterCollision,
}

public enum RandomMoveCoordinates
{
	None,
	XY,
	XZ,
	YZ,
	XYZ,
}

public enum SimulationSpace
{
	Local,
	World,
}
