/*
 * Holds one user's saved record, with every numeric value stored as a string. The typed properties
 * parse that string on each read and format the new value on each write, so a field holding
 * non-numeric text makes its getter throw a FormatException. The Debug_ counters are plain ints
 * hidden in the Inspector.
 */
using UnityEngine;

public class SaveUserInfo
{    
    public int index = 0;//유저 고유 번호
    public string id = string.Empty;
    public string pw = string.Empty;
    public string nickname = string.Empty;

    /// <summary>
    /// These two start from the install values in GlobalUserDefine, while the other numeric fields
    /// start at "0".
    /// </summary>
    public string level = GlobalUserDefine.InstallLevel;
    public string exp = "0";
    public string total_credits = GlobalUserDefine.InstallBonus;
    public string betPerLineIndex = "1";
    public string totalBet = "0";
    public string collectTimer = "0";//[일일보너스]//UNIX Timestamp (ms) converted to Int

    public string boosterLevel = "0";//부스터 레벨(Ex: "1", "2", "3")
    public string boosterCount = "0";//부스터 갯수/ 미니콤보(Ex: "1")
    public string curStage = "0";
    public string selectCharacter = "0";
    public string selectItem = "0";
    
	public string extension01 = "0";
    public string extension02 = "0";
    public string extension03 = "0";
    public string extension04 = "0"; 
    public string extension05 = "0";
    public string extension06 = "0";
    public string extension07 = "0";
    public string extension08 = "0";
    public string extension09 = "0";
    public string extension10 = "0";

	[HideInInspector] public int Debug_TotalShopTryCash = 0;//현금 상점 오픈 횟수
    [HideInInspector] public int Debug_TotalShopBuyCash = 0;//현금 상점 구매 횟수
    [HideInInspector] public int Debug_TotalTryFreeCash = 0;//현금 무료 획득 시도 횟수
    [HideInInspector] public int Debug_TotalTouchRewardCoinSymbol = 0;//코인심볼 터치 횟수
    
    [HideInInspector] public int Debug_TotalTryNormalSpin = 0;//일반스핀 시도(주화사용)
    [HideInInspector] public int Debug_TotalTryFreeSpin = 0;//프리스핀 시도(주화미사용)
    [HideInInspector] public int Debug_TotalSpinButtonDown = 0;//스핀버튼 터치

    /// <summary>
    /// Like the other typed properties, each read parses the string again and each write replaces
    /// it, so the string field is the only stored value.
    /// </summary>
    public int SelectCharacter
	{
		get{ return int.Parse(this.selectCharacter);}
		set{ this.selectCharacter = value.ToString(); }
	}


    public long CollectTimer
    {
        get { return long.Parse(this.collectTimer); }
        set { this.collectTimer = value.ToString(); }
    }

    public int TotalBet
    {
        get { return int.Parse(this.totalBet); }
        set { this.totalBet = value.ToString(); }
    }

    public int BetPerLineIndex
    {
        get { return int.Parse(this.betPerLineIndex); }
        set { this.betPerLineIndex = value.ToString(); }
    }

    public int TotalCredits
    {
        get { return int.Parse(this.total_credits); }
        set
        {
            // Any negative value, such as an int sum that wrapped past int.MaxValue, is stored as
            // int.MaxValue and logs an error.
            if (value < 0)
            {
                value = int.MaxValue;
                Debug.LogError("TotalCredits Max");
            }

            this.total_credits = value.ToString();
        }
    }

    public string TotalCreditsToString
    {
        get { return iUtil.ConvertIntToSlotString(TotalCredits); }
    }

    public int Level
    {
        get { return int.Parse(this.level); }
        set { this.level = value.ToString(); }
    }
    public string LevelToString
    {
        get
        {
            // Level 7 gives "07" and 123 gives "123", since D2 only pads to two digits. Zero or a
            // negative level gives an empty string.
            if (Level <= 0)
            {
                return string.Empty;
            }
            return string.Format("{0:D2}", Level);
        }
    }
    public int CurExp
    {
        get { return int.Parse(this.exp); }
        set { this.exp = value.ToString(); }
    }
    public string CurExpToString
    {
        get
        {
            // CurExp is an int, so F1 always adds one zero decimal. For example, 5 becomes "5.0",
            // using the current culture's decimal separator.
            return string.Format("{0:F1}", this.CurExp);
        }
    }
}
