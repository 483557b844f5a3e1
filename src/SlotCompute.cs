using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The result of the last spin: the line pays in bet-per-line units (totalWon), the credits won
/// (totalWonAdjusted) and a SlotWinData for each paying line.
/// </summary>
public class SlotCompute : MonoBehaviour
{
	public SlotWinSpin slotWinSpin;
	public List<SlotWinData> lineResultData;

	/// <summary>
	/// Each payline pays for the run of one normal set counted from reel 1.
	/// </summary>
	public void compute(Slot slot)
	{
		slotWinSpin = new SlotWinSpin();
		lineResultData = new List<SlotWinData>();
		int betPerLine = slot.refs.credits.betPerLine;

		for(int l = 0; l < slot.lines.Count; l++)
		{
			List<int> positions = slot.lines[l].positions;
			SlotSymbolSet set = slot.FindSet(slot.result[0, slot.reelIndent + positions[0]], SetsType.normal);
			if(set == null)
			{
				continue;
			}

			SlotWinData data = new SlotWinData();
			data.lineNumber = l + 1;
			for(int r = 0; r < slot.numberOfReels; r++)
			{
				int row = slot.reelIndent + positions[r];
				if(!set.symbols.Contains(slot.result[r, row]))
				{
					break;
				}
				data.symbols.Add(slot.reels[r].symbols[row]);
				data.matches++;
			}

			int pay = data.matches <= set.pays.pays.Count ? set.pays.pays[data.matches - 1] : 0;
			if(pay <= 0)
			{
				continue;
			}

			data.amount = pay * betPerLine;
			lineResultData.Add(data);
			slotWinSpin.totalWon += pay;
			slotWinSpin.totalWonAdjusted += data.amount;
		}
	}
}
