/*
 * Loads one scene from an asset bundle and tracks its root object. CreateScene queues the bundle
 * "scenes/<name>" with iDownloadMaster, and OnCompleteDownload receives the finished handle. On
 * success it calls Break and starts LoadLevel, which loads the level, reports progress from 0.5 up
 * to 1, and waits for the root object before calling UnBreak and the caller's callback.
 * DestroyScene releases the bundle by key unless its download failed, then destroys the root and
 * this object.
 */
using UnityEngine;
using System.Collections;

public class iScene : MonoBehaviour 
{
	public GameObject _Root;

public string RootName = string.Empty;
	public string SceneName = string.Empty;

	/// <summary>
	/// Stays null until the download callback arrives, and IsDownloadingScene counts a null handle
	/// as still downloading.
	/// </summary>
	iDownload_AssetBundle iDownload = null;

	public bool IsDownloadingScene()
	{
		// Unity's overloaded == makes a destroyed component equal null, so a destroyed scene also
		// reads as still downloading.
		if (this == null)
		{
			return true;
		}
		if (iDownload == null)
		{
			return true;
		}
		return iDownload.IsDownloading();
	}

	public bool IsCompleteDownload()
	{
		return iDownload != null && iDownload.m_eStateDownload == iDownload_AssetBundle.STATE.DOWNLOAD_COMPLETE;
	}

	public bool IsFailedDownload()
	{
		return iDownload.m_eStateDownload == iDownload_AssetBundle.STATE.DOWNLOAD_FAILED;
	}
	
	public delegate void CALLBACK(iScene scene);
	/// <summary>
	/// The handle is kept even on failure so IsFailedDownload can read its state; the caller is
	/// told of a failure too, so nobody waits for it.
	/// </summary>
	void OnCompleteDownload(iDownload_AssetBundle idown,object callback)
	{
		iDownload = idown;
		if(idown.m_eStateDownload != iDownload_AssetBundle.STATE.DOWNLOAD_COMPLETE)
		{
			if(callback != null)
			{
				((CALLBACK)callback)(this);
			}
			return;
		}
		
		if(gameObject == null)
		{
			Debug.LogError("Already Destroy gameObject");
			return;
		}

		// Break is paired with UnBreak in LoadLevel, on both the root-found path and the timeout
		// path.
		iDownload.Break();
		StartCoroutine(LoadLevel((CALLBACK)callback));
	}
	public void CreateScene(string str,CALLBACK OnCompleteAddScene)
	{
		if(iDownloadMaster.Instance == null)
		{
			return;
		}
		RootName = str;
		// For "town", RootName and the level name are "town" and the bundle key is "scenes/town".
		SceneName = "scenes/" + str;
		iDownloadMaster.Instance.Add(null,SceneName,OnCompleteDownload,OnCompleteAddScene);
	}

	public GameObject GetRootObject()
	{
		return _Root;
	}
	
	public void ActiveRootObject(bool bActive)
	{
		// 씬의 Root 오브젝트를 찾아서 활성화/비활성화 처리하도록합니다.
		GameObject obj = GetRootObject();
		if(obj != null)
		{
			iUtil.SetActive (obj, bActive);
		}
		else
		{
			Debug.LogError("Not Find Root :" + RootName);
		}
	}
	
	public void DestroyScene()
	{
		if(iDownloadMaster.Instance != null && iDownload != null)
		{
			// Downloads in every state except failed are released from the master by SceneName.
			if(iDownload.m_eStateDownload != iDownload_AssetBundle.STATE.DOWNLOAD_FAILED)
			{
				iDownloadMaster.Instance.Cut(SceneName);
			}
		}

		GameObject obj = GetRootObject();
		if(obj != null)
		{
			Destroy(obj);
		}
		
		// Destroy takes effect later in the frame, which is why iSceneMaster.Cut polls
		// GameObject.Find after this call.
		Destroy(gameObject);
		
		iDownload = null;
	}

IEnumerator LoadLevel(CALLBACK OnCompleteAddScene)
	{
		_Root = null;
		bool LoadingNavMesh = false;
		// Keys containing "navmesh" use the non-additive LoadLevel, which replaces loaded levels
		// and reports no progress in between.
		if(SceneName.Contains("navmesh"))
		{
			LoadingNavMesh = true;
		}

		if(LoadingNavMesh == false)
		{
			AsyncOperation async = Application.LoadLevelAdditiveAsync(RootName);
			if(async == null)
			{
				Debug.LogError("Faild LoadLevel:" + SceneName);
				yield break;
			}
			while(async.isDone == false)
			{
				// The download fills the first half of the bar, so a level progress of 0.4 gives
				// 0.5 + 0.2 = 0.7.
				iDownload.PROGRESS = 0.5f + (async.progress*0.5f);
				yield return new WaitForSeconds(iUtil.yieldTime);
			} 
		}
		else
		{
			Application.LoadLevel(RootName);
		}
				iDownload.PROGRESS = 1.0f;


		// The root is polled for up to 3 seconds; on timeout the download is released and the
		// caller told, as when it is found.
		float delayTimer = 3.0f;
		while(_Root == null)
		{
			delayTimer -= Time.deltaTime;
			if(delayTimer <= 0)
			{
				Debug.LogError("[Failed] LoadLevel:Time Out Find Root");
				iDownload.UnBreak();
				if(OnCompleteAddScene != null)
				{
					OnCompleteAddScene(this);
				}
				yield break;
			}
			// GameObject.Find finds only active objects, so the loaded level needs an active
			// object named exactly RootName.
			_Root = GameObject.Find(RootName);
			yield return new WaitForEndOfFrame();
		}
		
		if(iDownload == null)
		{
			Debug.LogError("Failed Pointer:LoadLevel");
			yield break;
		}
		iDownload.UnBreak();
		
		if(OnCompleteAddScene != null)
		{		
			OnCompleteAddScene(this);
		}
	}
}
