using UnityEngine;

/// <summary>
/// The machine's credits and bet. With no save loaded it starts from its own settings.
/// </summary>
public class SlotCredits : MonoBehaviour
{
	public int norrivel_credits = 0;
	public int betPerLineDefaultIndex = 0;
	public int betPerLineIndex = 0;
	public int betPerLine = 0;
	public int linesPlayed = 0;
	public int lastWin = 0;

	private Slot slot;

	void Awake()
	{
		slot = GetComponent<Slot>();
		if(linesPlayed == 0)
		{
			linesPlayed = slot.lines.Count;
		}
		createBetPerLine();
	}

	/// <summary>
	/// Starts from the default index, kept within betPerLineMin..betPerLineMax.
	/// </summary>
	public void createBetPerLine()
	{
		betPerLineIndex = Mathf.Clamp(betPerLineDefaultIndex, slot.betPerLineMin, slot.betPerLineMax);
		updateBetPerLine();
	}

	public void updateBetPerLine()
	{
		betPerLine = slot.betsPerLine[betPerLineIndex].value;
	}

	/// <summary>
	/// Moves to the next bet that can be taken, up to betPerLineMax.
	/// </summary>
	public void incBetPerLine()
	{
		for(int i = betPerLineIndex + 1; i <= slot.betPerLineMax; i++)
		{
			if(slot.betsPerLine[i].canBet)
			{
				betPerLineIndex = i;
				break;
			}
		}
		updateBetPerLine();
	}

	public void decBetPerLine()
	{
		for(int i = betPerLineIndex - 1; i >= slot.betPerLineMin; i--)
		{
			if(slot.betsPerLine[i].canBet)
			{
				betPerLineIndex = i;
				break;
			}
		}
		updateBetPerLine();
	}

	public int totalCredits()
	{
		return norrivel_credits;
	}

	public int totalCreditsReadout()
	{
		return norrivel_credits;
	}

	public int totalBet()
	{
		return betPerLine * linesPlayed;
	}

	public void depositCredits(int amount)
	{
		norrivel_credits += amount;
	}
}
