/*
 * Static helpers over the save table that move the player's record between the save file and the
 * slot machine's SlotCredits component. LoadMachine copies saved credits and bet index into that
 * component, rebuilds its bet list, clamps the index to the slot's limits and recomputes the total
 * bet. SaveMachine copies the live credits, index and total bet back, and writes the file only
 * when asked. The other helpers read win, credit and bet values and format them with
 * iUtil.ConvertIntToSlotString; the slot-based ones return 0 or an empty string for a null slot.
 */
using System.Xml.Serialization;
using System.IO;
using UnityEngine;
using DG.Tweening;

public class SaveUserTable : XMLTable<int,SaveUserInfo>
{
	/// <summary>
	/// The player's single record is kept at key 0, and SaveMachine and LoadMachine change that
	/// instance in place.
	/// </summary>
	public static SaveUserInfo GetData()
	{
		return Instance.FindData(0);
	}

	public static int TotalWon(Slot slot)
	{
		if(slot == null)
		{
			return 0;
		}

		return slot.refs.credits.lastWin;
	}

	public static string TotalWonToString(Slot slot)
	{
		if(slot == null)
		{
			return string.Empty;
		}

		int _number = slot.refs.credits.lastWin;

		return iUtil.ConvertIntToSlotString(_number);
	}

	public static string TotalCreditsToString(Slot slot)
	{
		if(slot == null)
		{
			return string.Empty;
		}

		int _number = slot.GetComponent<SlotCredits>().totalCreditsReadout();
		
		return iUtil.ConvertIntToSlotString(_number);
	}

	public static int TotalBet()
	{
		return GetData().TotalBet;
	}
	
	public static string TotalBetToString()
	{
		return iUtil.ConvertIntToSlotString(GetData().TotalBet);
	}

	/// <summary>
	/// With bOverwriteFile false, the record is only changed in memory, as the HUD bet buttons do;
	/// a later SaveData call writes it out.
	/// </summary>
	public static void SaveMachine(Slot slot, bool bOverwriteFile = true)
	{
		SlotCredits _credit =slot.GetComponent<SlotCredits>();	
		SaveUserInfo _data = GetData();
		_data.TotalCredits = _credit.totalCredits();
		_data.BetPerLineIndex = _credit.betPerLineIndex;

		// An index at or above the bet list count is only logged, not clamped; only negative indices
		// are corrected below.
		if(_data.BetPerLineIndex >= slot.betsPerLine.Count)
		{
			Debug.LogError("Your machine default bet per line index is greater than the actual bets per line");
		}

		if(_data.BetPerLineIndex < 0)
		{
			_data.BetPerLineIndex = 0;
		}

		_data.TotalBet = slot.GetComponent<SlotCredits>().totalBet();
		
		if(bOverwriteFile)
		{
			XMLTable<int,SaveUserInfo>.Instance.SaveData();
			Debug.LogWarning("[Norrivel] File SaveMachine:"+_data.TotalCredits);
		}
		else
		{
			Debug.Log("[Norrivel] Udate SaveMachine:"+_data.TotalCredits);
		}
	}

	public static void LoadMachine(Slot slot)
	{
		SlotCredits _credit = slot.GetComponent<SlotCredits>();
		SaveUserInfo _data = GetData();
		_credit.norrivel_credits = _data.TotalCredits;
		_credit.betPerLineDefaultIndex = _data.BetPerLineIndex;

		// linesPlayed is set before createBetPerLine, and the index is clamped to
		// betPerLineMin..betPerLineMax before updateBetPerLine uses it; e.g. a saved index of 12
		// with a max of 9 becomes 9, and that value is written back into the record.
		_credit.linesPlayed = slot.lines.Count;
		_credit.createBetPerLine();

		if(_data.BetPerLineIndex > slot.betPerLineMax)
		{
			Debug.LogWarning("Reset bets per line");
			_data.BetPerLineIndex = slot.betPerLineMax;
		}
		else if(_data.BetPerLineIndex < slot.betPerLineMin)
		{
			Debug.LogWarning("Reset bets per line");
			_data.BetPerLineIndex = slot.betPerLineMin;
		}

		_credit.betPerLineIndex = _data.BetPerLineIndex;
		_credit.updateBetPerLine();
		
		// The total bet is recomputed last, so the record matches the clamped index.
		_data.TotalBet = slot.GetComponent<SlotCredits>().totalBet();
	}

}
