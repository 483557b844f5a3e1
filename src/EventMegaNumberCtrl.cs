/*
 * Shows a mega-win number roll. The coroutine reveals _Root and flashes ten random numbers 0.02
 * seconds apart. It then shows the real amount with an elastic grow and hides _Root 2 seconds
 * later. Start calls Restart so the overlay begins hidden.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class EventMegaNumberCtrl : iGoSingleTone<EventMegaNumberCtrl>
{
	public GameObject _Root;
	public UILabel labelNumber;
	public GameObject fxPunch;
	void Start () 
	{
		Restart();
	}

	public void Restart()
	{
		StopCoroutine("_StartMegaNumber");
		
		if(_Root!=null)
		{
			_Root.SetActive(false);
		}
	}
	public void StartMegaNumber(int won)
	{
		StopCoroutine("_StartMegaNumber");
		// Started by string name because StopCoroutine with a string only stops coroutines started
		// that way.
		StartCoroutine("_StartMegaNumber",won);
	}
	public IEnumerator _StartMegaNumber(int won)
	{
		_Root.SetActive(true);
		
		// Undoes the 1.2 scale left by a previous run, so each grow starts from 1.
		labelNumber.transform.localScale = Vector3.one;
		
		if(AudioToolkitEx.Instance!=null)
		{
			AudioToolkitEx.Instance.Play("EventMegaCoin1");
		}
		
		int nCount = 10;
		while(nCount>0)
		{
			labelNumber.text = Random.Range(1000,9999).ToString();
			
			nCount--;
			yield return new WaitForSeconds(0.02f);
		}
	
		if(fxPunch!=null)
		{
			GameObject go = Instantiate(fxPunch) as GameObject;
			Destroy(go,2f);
		}
		
		if(AudioToolkitEx.Instance!=null)
		{
			AudioToolkitEx.Instance.Stop("EventMegaCoin1");
			AudioToolkitEx.Instance.Play("EventMegaCoin2");
		}
		
		labelNumber.text = won.ToString();
		
		labelNumber.transform.DOScale(new Vector3(1.2f,1.2f,1),1f).SetEase(Ease.OutElastic);
		
		yield return new WaitForSeconds(2f);
		
		_Root.SetActive(false);
	}
}
