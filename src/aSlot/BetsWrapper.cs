/*
 * Serializable entry pairing an integer value with a boolean canBet flag.
 */
namespace aSlot
{
	[System.Serializable]
	public class BetsWrapper{
		public int value;
		public bool canBet;
	}
}
