/*
 * Drives the slot game's heads-up display. Start finds the slot by the SlotMachine tag, fills
 * localized titles and loads saved machine settings into it. Each LateUpdate then refreshes the
 * credit, bet, win and spin labels and the double-experience badge. Pressing the spin button spins
 * once and starts a hold timer that LateUpdate advances: releasing before one second cancels it,
 * and holding past it turns on auto spin. A repeating coroutine sometimes spawns a squirrel whose
 * tap offers double experience for watching an ad, and the bet buttons change the bet and update
 * the saved record in memory.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class UIEventHUD : GUIEventManagerSingleTone<UIEventHUD> 
{
	private Slot slot;

	public UISprite sprite_progress_exp;
	public UILabel		label_credits;
	public UILabel		label_creditsTitle;
	public UILabel		label_bet;
	public UILabel		label_betTitle;
	public UILabel		label_win;
	public UILabel		label_winTitle;
	public UILabel		label_expNext;
	public UILabel		label_exp;
	public UILabel		label_expTitle;
	public UILabel		label_level;
	public UILabel		label_levelTitle;
	public UILabel		label_spin;
	public UILabel		label_spin_help;
	public UILabel		label_center_help;
	public GameObject	goShop;
	public GameObject	goLevelPanel;
	public GameObject	goSquirrelPrefab;
	public GameObject	goDoubleExp;
	/// <summary>
	/// Time of the last frame that had double experience active; the badge stays up for 1.8 seconds
	/// after it.
	/// </summary>
	private float		TimerDoubleExp;

	/// <summary>
	/// Seconds the spin button has been held; any negative value means no hold is being timed.
	/// OnPress sets it to 0, LateUpdate adds frame time, and OnRelease or reaching one second sets
	/// it to -1.
	/// </summary>
	private float fTimeSpinPress = -2.0f;

	void Start()
	{
		if(slot != null)
		{
			Debug.LogError("Already Define Slot");
			Debug.Break();
		}

		// LateUpdate returns at once until a slot has been found here.
		var _go = GameObject.FindGameObjectWithTag("SlotMachine");
		if(_go == null)
		{
			Debug.LogError("Not Define Slot");
			return;
		}

		slot = _go.GetComponent<Slot>();

		if(label_credits != null)
		{
			// The first text comes from the saved record; LateUpdate then replaces it with the
			// slot's live credits.
			label_credits.text = SaveUserTable.GetData().TotalCreditsToString;
		}

		// load localization text.
		if(label_levelTitle != null)
		{
			label_levelTitle.text = LocalizationTable.text("Label_006");
		}

		if(label_expTitle != null)
		{
			label_expTitle.text = LocalizationTable.text("Label_007");
		}

		if(label_winTitle != null)
		{
			label_winTitle.text = LocalizationTable.text("Label_008");
		}

		if(label_creditsTitle != null)
		{
			label_creditsTitle.text = LocalizationTable.text("Label_009");
		}

		if(label_betTitle != null)
		{
			label_betTitle.text = LocalizationTable.text("Label_010");
		}

		// Loads the saved credits and bet index into the slot's credits component before the HUD
		// starts reading them.
		SaveUserTable.LoadMachine(slot);

		StartCoroutine(CreateSquirrelPrefab());
	}

	public IEnumerator CreateSquirrelPrefab()
	{
		if(goSquirrelPrefab == null)
		{
			yield break;
		}

		// Random.Range with int arguments excludes the maximum, so the wait is a whole number of
		// seconds from 60 to 179.
		yield return new WaitForSeconds(Random.Range(60,180));

		Debug.Log("CreateSquirrelPrefab");

		// The squirrel appears only in Normal mode with no double experience left; it is destroyed
		// after 30 seconds, and the coroutine waits those same 30 seconds.
		if(GlobalUserDefine.s_DoubleExp <= 0  && GlobalUserDefine.s_GameMode == GlobalUserDefine.GameMode.Normal)
		{
			var go = Instantiate(goSquirrelPrefab) as GameObject;
			go.transform.parent = transform;
			Destroy(go,30.0f);
			yield return new WaitForSeconds(30.0f);		
		}

		// Each pass starts a fresh coroutine and then ends, so spawning repeats for as long as the
		// HUD keeps running coroutines.
		StartCoroutine(CreateSquirrelPrefab());
		yield break;
	}

	#region InputSpin
	public override void OnRelease(GameObject gui)
	{
		if(gui.name.Equals("Button(Spin)")) {
			// Only a running hold timer is cancelled; a hold that passed one second has already
			// set auto spin and left the timer at -1.
			if( fTimeSpinPress >= 0.0f ) {
				fTimeSpinPress = -1.0f;
			}

			// Springs the button back to unit scale with a 0.3-second elastic tween whenever its
			// scale was changed.
			if( gui.transform.localScale != Vector3.one )
				gui.transform.DOScale( Vector3.one, 0.3f ).SetEase(Ease.OutElastic);
		}
	}

	void UserInputSpin()
	{
		// not autospin
		if(GlobalUserDefine.s_GameMode == GlobalUserDefine.GameMode.Normal &&
			GlobalUserDefine.s_DisableSpinInput == false)
		{
			// Spin presses are counted in the save record only when the table instance exists.
			if(XMLTable<int,SaveUserInfo>.Instance != null)
			{
				SaveUserTable.GetData().Debug_TotalSpinButtonDown++;
			}

			iGoSingleTone<SlotCallback>.Instance.ClickSpinButton();
		}
	}

	public override void OnPress(GameObject gui)
	{
		if(gui.name.Equals("Button(Spin)")) {

			UserInputSpin();

			// A tap spins once; holding the press is timed in LateUpdate and turns on auto spin.
			fTimeSpinPress = 0.0f;
		}
		else if(gui.name.Contains("squirrelPrefab")){
			// Hiding the squirrel first stops it from receiving more presses while the prompt is
			// open.
			gui.gameObject.SetActive(false);
			OnTouchSquirrel();
		}
	}

	public void OnTouchSquirrel()
	{
		if(iSystemUI.Instance != null)
		{
			iSystemUI.Instance.SetButtonText(LocalizationTable.text("MSG_005"),null);
			// OnButtonWatchingAds is passed to the message box as its callback.
			iSystemUI.Instance.OpenMessageBox(LocalizationTable.text("MSG_004"),true, OnButtonWatchingAds, null );

			if( iGoSingleTone<AudioToolkitEx>.Instance != null )
			{
				iGoSingleTone<AudioToolkitEx>.Instance.Play("Animal_squirrel");
			}
		}
	}

	public void OnButtonWatchingAds()
	{
		if(iGoSingleTone<UnityAds>.Instance != null)
		{
			// Double experience is set to its maximum as soon as the UnityAds instance exists,
			// before ViewAD runs.
			GlobalUserDefine.s_DoubleExp = GlobalUserDefine.s_MaxDoubleExp;
			iGoSingleTone<UnityAds>.Instance.ViewAD();
		}
	}
	#endregion

	public override void OnClick(GameObject gui)
	{
		if(gui.name.Equals("LevelBox(Button)")) {
		}
		else if(gui.name.Equals("Button(TotalBetUp)")) {
			// Bet changes apply only in Normal mode and update the saved record in memory without
			// writing the file.
			if(GlobalUserDefine.s_GameMode == GlobalUserDefine.GameMode.Normal){
				iGoSingleTone<SlotCallback>.Instance.GetCredits().incBetPerLine();
				SaveUserTable.SaveMachine(slot, false);
				if(iGoSingleTone<AudioToolkitEx>.Instance != null) {
					iGoSingleTone<AudioToolkitEx>.Instance.Play("Button");
				}
			}
		}
		else if(gui.name.Equals("Button(TotalBetDown)")) {
			if(GlobalUserDefine.s_GameMode == GlobalUserDefine.GameMode.Normal){
				iGoSingleTone<SlotCallback>.Instance.GetCredits().decBetPerLine();
				SaveUserTable.SaveMachine(slot, false);
				if(iGoSingleTone<AudioToolkitEx>.Instance != null) {
					iGoSingleTone<AudioToolkitEx>.Instance.Play("Button");
				}
			}
		}
	}

	public void SetActiveLabelColor_Totalbet(bool bActive)
	{
		if(label_bet == null) {
			return;
		}

		if(bActive) {		
			label_bet.color = new Color32(141, 217, 255, 255);
		} else {
			label_bet.color = new Color32(198, 198, 198, 255);
		}
	}
	
	public void EventShakeLevel()
	{
		if(goLevelPanel == null)
		{
			return;
		}

		// Killing running tweens first stops repeated shakes from stacking; the completion handler
		// then sets the scale back to one.
		goLevelPanel.transform.DOKill();
		goLevelPanel.transform.DOShakeScale(0.5f, 0.1f, 10 ,90.0f).OnComplete( CompleteShakeLevel ); 	
	}

	public void CompleteShakeLevel() 
	{
		if(goLevelPanel != null)
		{
			goLevelPanel.transform.localScale = Vector3.one;
		}
	}

	void LateUpdate()
	{
		if(slot == null)
			return;

		if(goDoubleExp != null)
		{
			// The timer is refreshed on every frame that double experience is active, so once it
			// runs out the badge stays up for 1.8 more seconds; e.g. if it ends at 100.0 s, the
			// badge is hidden on the first frame after 101.8 s.
			if( GlobalUserDefine.s_DoubleExp > 0 )
			{
				TimerDoubleExp = Time.time;
				goDoubleExp.SetActive(true);
			}
			else
			{
				if(goDoubleExp.activeSelf)
				{					
					if(Time.time > TimerDoubleExp + 1.8f)
					{
						goDoubleExp.SetActive(false);
					}
				}
			}
		}

		// Held for a second, the spin button turns on auto spin.
		if(fTimeSpinPress >= 0.0f)
		{
			fTimeSpinPress += Time.deltaTime;
			// E.g. at 60 fps the threshold is crossed about 60 frames after the press; auto spin
			// is then set once and the timer stops.
			if(fTimeSpinPress >= 1.0f)
			{
				GlobalUserDefine.s_IsAutoSpin = true;
				fTimeSpinPress = -1.0f;
			}
		}

		if(label_spin != null && label_spin_help != null)
		{
			if(GlobalUserDefine.s_GameMode == GlobalUserDefine.GameMode.FreeSpin)
			{
				// Free spins show the remaining count; otherwise the text depends on whether auto
				// spin is on.
				label_spin.text = GlobalUserDefine.FreeSpinCount.ToString();
				label_spin_help.text = LocalizationTable.text("Label_001");
			}
			else
			{
				if(!GlobalUserDefine.s_IsAutoSpin)
				{
					label_spin.text = LocalizationTable.text("Label_002");
					label_spin_help.text = LocalizationTable.text("Label_004");
				}
				else	
				{
					label_spin.text = LocalizationTable.text("Label_003");
					label_spin_help.text = LocalizationTable.text("Label_005");
				}
			}
		}

		if(label_credits != null)
		{
			label_credits.text = SaveUserTable.TotalCreditsToString(slot);
		}

		if(label_bet != null)
		{
			label_bet.text = SaveUserTable.TotalBetToString();			
			// The bet label is grey by default and turns bright only in Normal mode while the slot
			// is ready or playing wins.
			SetActiveLabelColor_Totalbet(false);

			if(GlobalUserDefine.s_GameMode == GlobalUserDefine.GameMode.Normal &&
				iGoSingleTone<SlotCallback>.Instance != null)
			{
				SlotState _state = iGoSingleTone<SlotCallback>.Instance.GetSlotState() ;
				if(_state == SlotState.ready ||
					_state == SlotState.playingwins)
				{
					SetActiveLabelColor_Totalbet(true);
				}
			}
		}

		if(label_win != null)
		{
			// The win amount shows only while the slot is playing wins; at other times the label
			// is cleared.
			if(slot.state != SlotState.playingwins)
			{
				label_win.text = string.Empty;
			}		
			else
			{
				label_win.text = SaveUserTable.TotalWonToString(slot);
			}

			old_labelwin = label_win.text;
		}
	}

	static string old_labelwin = string.Empty;
}
