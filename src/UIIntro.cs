/*
 * Runs the intro screen: a chest that pays a bonus every two hours, and five characters unlocked
 * by player level. The chest countdown is MaxCollectTime minus the seconds since the saved
 * CollectTimer. It is recomputed in Start, in Update and on chest clicks. At zero or below, the
 * chest idles and can be collected, which resets the timer, adds the bonus to credits and writes
 * the save file. Character clicks play that character's run animation and store the choice in the
 * record in memory; the Play button writes the file.
 */
using UnityEngine;
using System;

public class UIIntro : GUIEventManager
{
	public GameObject goChest;
	public GameObject fxHit;
	public UILabel  label_bonus;
	public UILabel  label_collectionTime;
	public UILabel	label_credits;
	public UILabel	label_creditsTitle;
	public UILabel	label_collectTitle;
	public UILabel	label_nextTitle;
	public GameObject[] CharButtons;
	public iAnimatorEventMng[] CharAnis;
	/// <summary>
	/// Chest cooldown in seconds: 7200 is two hours.
	/// </summary>
	private static float MaxCollectTime = 7200;
	private static int bonus;

	void SetCharAnis(int select)
	{
		// Exactly five animators are expected; the selected one plays Run from its start and the
		// rest play Idle.
		if(CharAnis.Length != 5)
		{
			Debug.LogError("Not Define CharAnis");
			return;
		}

		for(int i = 0; i < CharAnis.Length; i++)
		{
			if(i == select)
			{
				CharAnis[i].anim.Play("Run",0,0.0f);
			}
			else
			{
				CharAnis[i].anim.Play("Idle",0,0.0f);
			}
		}
	}

	void OpenCharButtons()
	{
		SaveUserInfo _data = SaveUserTable.GetData();
		if(_data == null)
		{
			Debug.LogError("Not Define SaveUserTable");
			return;
		}

		if(CharButtons.Length != 5)
		{
			Debug.LogError("Not Define CharButtons");
			return;
		}

		// Each threshold reached unlocks one more button by enabling its collider and hiding the
		// UISprite found under it; any level of zero or more unlocks the first button.
		if(_data.Level >= 0)
		{
			CharButtons[0].GetComponent<BoxCollider2D>().enabled = true;
			CharButtons[0].GetComponentInChildren<UISprite>().gameObject.SetActive(false);
		}

		if(_data.Level >= GlobalUserDefine.LEVEL_JUMP01)
		{
			CharButtons[1].GetComponent<BoxCollider2D>().enabled = true;
			CharButtons[1].GetComponentInChildren<UISprite>().gameObject.SetActive(false);
		}

		if(_data.Level >= GlobalUserDefine.LEVEL_JUMP02)
		{
			CharButtons[2].GetComponent<BoxCollider2D>().enabled = true;
			CharButtons[2].GetComponentInChildren<UISprite>().gameObject.SetActive(false);
		}

		if(_data.Level >= GlobalUserDefine.LEVEL_JUMP03)
		{
			CharButtons[3].GetComponent<BoxCollider2D>().enabled = true;
			CharButtons[3].GetComponentInChildren<UISprite>().gameObject.SetActive(false);
		}

		if(_data.Level >= GlobalUserDefine.LEVEL_JUMP04)
		{
			CharButtons[4].GetComponent<BoxCollider2D>().enabled = true;
			CharButtons[4].GetComponentInChildren<UISprite>().gameObject.SetActive(false);
		}
	}

	void Start()
	{
		if(iGoSingleTone<AudioToolkitEx>.Instance != null)
		{
			iGoSingleTone<AudioToolkitEx>.Instance.StopAll();
			iGoSingleTone<AudioToolkitEx>.Instance.Play("BGM_Intro");
		}

		// E.g. a collection 1800 seconds ago leaves 7200 - 1800 = 5400 seconds, so the chest
		// starts stopped with the countdown shown.
		float _time = MaxCollectTime - ( iUtil.GetClientTime() - SaveUserTable.GetData().CollectTimer );
		if(_time <= 0.0f)
		{
			EventChest("idle");
		}
		else
		{
			EventChest("stop");
		}
	
		OpenCharButtons();
		SetCharAnis(SaveUserTable.GetData().SelectCharacter);
	}

	public override void OnClick(GameObject gui)
	{
		if(gui.name.Equals("Button(Play)")){

			Debug.Log("[LOG] Select Char:" + SaveUserTable.GetData().SelectCharacter);

			// Writes the save file, including the character chosen on this screen.
			XMLTable<int, SaveUserInfo>.Instance.SaveData();
		}
		else if(gui.name.Equals("chest_large")){
			float _time = MaxCollectTime - ( iUtil.GetClientTime() - SaveUserTable.GetData().CollectTimer );
			// Clicks before the cooldown ends are ignored; a collection resets CollectTimer to
			// now, which restarts the two-hour wait.
			if(_time <= 0.0f) {

				SaveUserTable.GetData().CollectTimer = iUtil.GetClientTime();
				SaveUserTable.GetData().TotalCredits += bonus;
				XMLTable<int, SaveUserInfo>.Instance.SaveData();

				EventChest("open");
			}
		}

		// This is a separate if-chain, so it is checked on every click, after the Play and chest
		// branches; the choice stays in memory until the next SaveData.
		if(gui.name.Equals("Button(Char01)")){
			SetCharAnis(0);
			SaveUserTable.GetData().SelectCharacter = 0;
		}
		else if(gui.name.Equals("Button(Char02)")) {
			SetCharAnis(1);
			SaveUserTable.GetData().SelectCharacter = 1;
		}
		else if(gui.name.Equals("Button(Char03)")) {
			SetCharAnis(2);
			SaveUserTable.GetData().SelectCharacter = 2;
		}
		else if(gui.name.Equals("Button(Char04)")) {
			SetCharAnis(3);
			SaveUserTable.GetData().SelectCharacter = 3;
		}
		else if(gui.name.Equals("Button(Char05)")) {
			SetCharAnis(4);
			SaveUserTable.GetData().SelectCharacter = 4;
		}
	}

	/// <summary>
	/// Clip names act as commands: idle and restart hide the countdown, open and stop show it, and
	/// stop changes no animation.
	/// </summary>
	public void EventChest(string clipName)
	{
		if(goChest == null)
		{
			return ;
		}

		Animation ani = goChest.GetComponent<Animation>();
		if(ani == null)
		{
			return;
		}
		
		if(clipName.Equals("idle")) {
			SetActiveLabelCollect(false);
			ani.Play("idle");
		}
		else if(clipName.Equals("restart")) {
			// Update calls restart every frame once the cooldown has ended, so idle is started
			// only when it isn't already playing.
			if(ani.IsPlaying("idle") == false) {
				SetActiveLabelCollect(false);
				ani.Play("idle");
			}
		}
		else if(clipName.Equals("open")) {
			// A second open while the clip is playing is ignored, so the sound and hit effect fire
			// once per opening.
			if(ani.IsPlaying("open")) {
				return;
			}

			SetActiveLabelCollect(true);

			if(iGoSingleTone<AudioToolkitEx>.Instance != null){
				iGoSingleTone<AudioToolkitEx>.Instance.Play("FXOpenBox");
			}

			if(iGoSingleTone<EventCharCtrl>.Instance != null)
			{
				iGoSingleTone<EventCharCtrl>.Instance.Play(EventCharCtrl.EventType.Hit);
			}
			
			if(fxHit != null) {
				// The hit effect is placed at the chest's origin and removed after 5 seconds.
				var obj = Instantiate(fxHit) as GameObject;
				obj.transform.parent = goChest.transform;
				obj.transform.localPosition = Vector3.zero;
				Destroy(obj, 5.0f);
			}

			ani.Play("open");
		}
		else if(clipName.Equals("stop")) {
			SetActiveLabelCollect(true);
		}
	}

	void SetActiveLabelCollect(bool bActive)
	{
		if(label_collectionTime == null || label_collectTitle == null) 
		{
			return;
		}

		// The two label parents are shown one at a time: the countdown while active, the collect
		// title otherwise.
		if(bActive) {
			label_collectionTime.transform.parent.gameObject.SetActive(true);
			label_collectTitle.transform.parent.gameObject.SetActive(false);
		} else {
			label_collectionTime.transform.parent.gameObject.SetActive(false);
			label_collectTitle.transform.parent.gameObject.SetActive(true);
		}
	}

	void Update()
	{
		if(label_credits != null)
		{
			label_credits.text = SaveUserTable.GetData().TotalCreditsToString;
			
		}

		float _time = MaxCollectTime - ( iUtil.GetClientTime() - SaveUserTable.GetData().CollectTimer );
		if(_time <= 0.0f)
		{
			EventChest("restart");
		}
		else
		{
			// TimeSpan.ToString gives hh:mm:ss, with a fractional part when one is present; e.g.
			// 5400 seconds shows 01:30:00.
			TimeSpan t = TimeSpan.FromSeconds(_time);
			if(label_collectionTime != null) {
				label_collectionTime.text = t.ToString();
			}		
		}
	}
}
