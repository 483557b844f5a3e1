/*
 * Shakes the object this is attached to. Start saves its position and scale. Each OnShakeCamera
 * method starts a named coroutine that waits a delay and then punches the position for 0.1
 * seconds: X by -1 sideways, Y by -0.1 down with a sound. The saved values are restored when the
 * punch completes. Stop cancels pending shakes, restores the transform and kills its tweens.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class EventUICameraCtrl : iGoSingleTone<EventUICameraCtrl>
{
	Vector3 SavePos = Vector3.zero;
	Vector3 SaveScale = Vector3.one;
	
	void Start () 
	{
		SavePos = transform.position;
		SaveScale = transform.localScale;
	}

	public void Stop()
	{
		// A shake still waiting out its delay is cancelled too.
		StopCoroutine("_OnShakeCameraX");
		StopCoroutine("_OnShakeCameraY");
		ResetTransform();
		
		transform.DOKill();
	}
	
	private void ResetTransform()
	{
		transform.position = SavePos;
		transform.localScale = SaveScale; 
	}
	
	public void OnShakeCameraX(float delay)
	{
		StartCoroutine("_OnShakeCameraX",delay);
	}

	IEnumerator _OnShakeCameraX(float delay)
	{
		yield return new WaitForSeconds(delay);
		
		transform.DOPunchPosition(new Vector3(-1f,0f,0),0.1f,10,1f).OnComplete(ResetTransform);
	}
	
	public void OnShakeCameraY(float delay)
	{
		StartCoroutine("_OnShakeCameraY",delay);
	}
	
	IEnumerator _OnShakeCameraY(float delay)
	{
		yield return new WaitForSeconds(delay);
		
		transform.DOPunchPosition(new Vector3(0,-0.1f,0),0.1f,10,1f).OnComplete(ResetTransform);
		
		
		if(AudioToolkitEx.Instance!=null)
		{
			AudioToolkitEx.Instance.Play("SnapSpin");
		}
	}
	
	public void OnShakeRunCamera()
	{
	}
}
