/*
 * Holds static settings and shared game state: level thresholds, install defaults, free-spin and
 * double-exp counters, and the current mode, which Reset restores.
 */
using UnityEngine;
using DG.Tweening;

public class GlobalUserDefine : MonoBehaviour{
	/// <summary>
	/// Starts as Normal, the enum's zero value, and keeps its value across scenes until Reset.
	/// </summary>
	public static GameMode s_GameMode;

    /// <summary>
    /// 레벨에 따라서 점프스핀이 발생할 수 있는 레벨
    /// </summary>
    public static int LEVEL_JUMP01 = 4;
    public static int LEVEL_JUMP02 = 8;
    public static int LEVEL_JUMP03 = 16;
    public static int LEVEL_JUMP04 = 38;

    public static int LEVEL_LIKE01 = 6;
    public static int LEVEL_LIKE02 = 10;
    public static int LEVEL_LIKE03 = 17;

    public static float AccelExp = 1.8f;

    public static string InstallBonus = "0";
    public static string InstallLevel = "1";
    public static string InstallMaxLevel = "60";

	public static int FreeSpinCount = -1;
	public static int FreeSpinWon = 0;
	
	public static bool s_IsAutoSpin = false;
	public static bool s_DisableSpinInput = false;
	
	public static int s_DoubleExp = 0;
	public static int s_MaxDoubleExp = 5;

    public static string url_market_google = "market://details?id=com.norlefen.zdragonslot";
    public static string url_market_ios = "???";

	public enum GameMode{
		Normal = 0,
		FreeSpin_Ready = 1,
		FreeSpin = 2,
		FreeSpin_End_SnapHold = 3,
		FreeSpin_End = 4,
		Bonus = 5,
	}

	/// <summary>
	/// Leaves s_IsAutoSpin and the threshold and install values unchanged.
	/// </summary>
	public static void Reset(){
		s_GameMode = GameMode.Normal;
		FreeSpinCount = -1;
		FreeSpinWon = 0;
		s_DisableSpinInput = false;
		s_DoubleExp = 0;
	}
}
