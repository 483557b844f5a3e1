/*
 * Keeps one iScene per loaded scene key, each on a child object named "iScene_" plus the key, and
 * drives their loading and unloading through coroutines. Add creates the child, starts its
 * download, records it in the table, and cuts it again if the download failed. Cut waits for
 * downloads to finish, destroys the scene, waits until its root object can no longer be found,
 * then drops the key and asks iDownloadMaster to release the bundles. ChangeScene stops audio,
 * cuts every scene, waits for an empty table, unloads unused assets, collects garbage and then
 * adds the new scene. OnGUI draws a debug menu from the SceneName list.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class iSceneMaster : MonoBehaviour
{
	/// <summary>
	/// Maps scene key to its iScene; a key is added when its download starts and removed only after
	/// its root object is gone.
	/// </summary>
	Hashtable m_SceneArray = null;
	
	/// <summary>
	/// Listed keys feed CutScene(int) and the debug menu buttons.
	/// </summary>
	public string[] SceneName;
	
	private static iSceneMaster s_instance = null;
	public static iSceneMaster Instance
	{
		get 
		{
			if(s_instance == null) 
			{
				Debug.LogError("Failed Pointer");
			}
			return s_instance;
		}
	}
	
	void Awake()
	{
		// Later copies destroy their whole GameObject, so the first registered instance is kept.
		if((s_instance != null) && (iSceneMaster.Instance != this))
		{
			Destroy (this.gameObject);
			return;
		}
		
		s_instance = (iSceneMaster)FindObjectOfType(typeof(iSceneMaster));
		if (s_instance == null) 
		{
			Debug.LogError ("an instance of is need in the scene, but ther is none.");
		}
		
		m_SceneArray = new Hashtable();
	}
	void OnApplicationQuit()
	{
		// Cleared on quit, so Instance logs an error and returns null for scripts that run during
		// shutdown.
		s_instance = null;
	}
	
	public static Transform FindRootScene(Transform t)
	{
		if(t == null)
		{
			return null;
		}
		if(t.parent == null)
		{
			return t;
		}
		// For Root/scene_town/Hero, passing Hero returns scene_town; with no ancestor whose name
		// contains "scene_" without "GUI@", the topmost transform is returned.
		if((t.parent.name.Contains("GUI@") == false) && (t.parent.name.Contains("scene_")))
		{
			return t.parent;
		}
		return FindRootScene(t.parent);
	}
	
	public static string FindRootSceneName(Transform t)
	{
		// t must not be null, since FindRootScene returns null for it.
		return FindRootScene(t).name;		
	}
	
	public int GetSceneTotal()
	{
		return SceneName.Length;
	}
	
	public string GetSceneName(int n)
	{
		// n must lie in 0 to GetSceneTotal() - 1.
		return SceneName[n];
	}
	
	public iScene GetScene(string key)
	{
		if (m_SceneArray.ContainsKey(key) == false)
		{
			return null;
		}
		
		return (iScene)m_SceneArray[key];
	}

	bool IsCutAllScene()
	{
		return (m_SceneArray.Count == 0);
	}
	public void CutAllScene()
	{
		// A copy of the keys: a cut whose root is already gone removes its key before it yields.
		foreach(string key in new ArrayList(m_SceneArray.Keys))
		{
			StartCoroutine(Cut(key));
		}
	}
	public void CutScene(int n)
	{
		StartCoroutine(Cut(GetSceneName(n)));
	}
	
	public void CutScene(string key)
	{
		StartCoroutine(Cut(key));
	}
	
	IEnumerator Cut(string key)
	{
		if(iDownloadMaster.Instance == null)
		{
			Debug.LogError("Not Define iDownloadMaster");
			yield break;
		}

		// Waits first for the master's IsDownloadComplete, then for this scene's own download,
		// before destroying anything.
		while(iDownloadMaster.Instance.IsDownloadComplete == false)
		{
			yield return new WaitForSeconds(iUtil.yieldTime);
		}


		if (m_SceneArray.ContainsKey(key) == true)
		{
			iScene scene = (iScene)m_SceneArray[key];
			while(scene.IsDownloadingScene() == true)
			{
				yield return new WaitForSeconds(iUtil.yieldTime);
			}
			scene.DestroyScene();
						// Destroy Waiting
			while(true)
			{
				// The root object carries the key as its name; an inactive root is not found by
				// Find and ends this wait at once.
				if(GameObject.Find(key) == null)
				{
					break;
				}
				yield return new WaitForSeconds(iUtil.yieldTime);
			}

			// The key leaves the table only here, and this is what Change polls for through
			// IsCutAllScene.
			m_SceneArray.Remove(key);
			Debug.Log("[GoFrameWork] Cut Scene:" + key);
			
			if(iDownloadMaster.Instance != null)
			{
				// Bundle release runs only after the root object is gone and the key has been
				// removed.
				StartCoroutine (iDownloadMaster.Instance.CutInBundlesScene(key));
			}
			
			yield break;
		}
	}

	public void AddScene(string key,iScene.CALLBACK OnCompleteAddScene,bool bProgress)
	{
		StartCoroutine(Add(key,OnCompleteAddScene,bProgress));
	}

	IEnumerator Add(string key,iScene.CALLBACK OnCompleteAddScene,bool bProgress)
	{
		if(iDownloadMaster.Instance == null)
		{
			Debug.LogError("Failed iDownloadMaster.Instance");
			yield break;
		}
		// An existing entry gets a single wait of iUtil.yieldTime; if it is still there after
		// that, the add is skipped with a warning.
		if(GetScene(key) != null)
		{
			Debug.Log("Is Cutting Scene:" + key);
			yield return new WaitForSeconds(iUtil.yieldTime);
		}

		// 새로운 씬 생성부분
		if (m_SceneArray.ContainsKey(key) == false)
		{
			GameObject node = new GameObject("iScene_" + key);
			node.transform.parent = 	this.transform;

			iScene scene = node.AddComponent("iScene") as iScene;
			if(bProgress == true)
			{
				// BeginProgress and EndProgress bracket only the CreateScene call.
				iDownloadMaster.Instance.BeginProgress();
				scene.CreateScene(key,OnCompleteAddScene);
				iDownloadMaster.Instance.EndProgress();
			}
			else
			{
				scene.CreateScene(key,OnCompleteAddScene);
			}

			
			// Recorded at once, so a later Add or Cut of the same key finds the scene while it is
			// still downloading.
			m_SceneArray.Add(key,scene);
			Debug.Log("[GoFrameWork] Add Scene:" + key);

			while(scene.IsDownloadingScene() == true)
			{
				yield return new WaitForSeconds(iUtil.yieldTime);
			}
			// The callback has already received the failed scene; it is then removed through the
			// normal cut path, and its RootName equals the key.
			if(scene.IsFailedDownload() == true)
			{
				CutScene(scene.RootName);
			}
		}else{
			Debug.LogWarning("Already Define Scene :" + key);
		}
	}
	
	IEnumerator Change(string key,iScene.CALLBACK OnCompleteAddScene,bool bProgress)
	{
		// Starts one Cut per loaded scene; with no scenes loaded, the loop below ends at once.
		Instance.CutAllScene();

		while(IsCutAllScene() == false)
		{
			yield return new WaitForSeconds(iUtil.yieldTime);
		}
		
		// 사용하지 않는 에셋을 언로드 시킵니다.
		// 명시적으로 호출 되어야 합니다.
		AsyncOperation op = Resources.UnloadUnusedAssets();

		// Unloading runs only once the table is empty, so the cut scenes' assets can be freed
		// before the next scene is added.
		while(op.isDone == false)
		{
			yield return null;
		}
		
		System.GC.Collect(); 
		Debug.LogWarning("[GoFrameWork] GC.Collect");

		AddScene(key,OnCompleteAddScene,bProgress);
	}
	
	public void ActiveScene(string key,iScene.CALLBACK OnCompleteAddScene,bool bActive)
	{
		if (m_SceneArray.ContainsKey(key) == false)
		{
			return;
		}
		iScene scene = (iScene)m_SceneArray[key];
		scene.ActiveRootObject(bActive);
		if(OnCompleteAddScene != null)
		{
			OnCompleteAddScene(scene);
		}
	}
	
	public void ChangeScene(string key,iScene.CALLBACK OnCompleteAddScene,bool bProgress)
	{
		if(iGoSingleTone<AudioToolkitEx>.Instance != null)
		{
			// Audio is stopped before any scene is cut.
			iGoSingleTone<AudioToolkitEx>.Instance.StopAll();
		}
		StartCoroutine(Change(key,OnCompleteAddScene,bProgress));
	}

	// ◆ OnGUI - 디버깅 구성설정 출력 부분 
	#region debugging info GUI

	bool bActiveDebugMenu = false;
	void OnGUI()
	{
		// SetChangeScreen runs on every OnGUI call, before the early returns.
		iUtil.Instance.SetChangeScreen();
		
		if(iDownloadMaster.Instance == null)
		{
			return;
		}
		
		if(Instance.GetSceneTotal() == 0)
		{
			return;
		}
		
		// --[ Label/Button GUI 크기 및 출력 영역을 설정합니다. (BeginArea) ]
		float width = 230;
		// A 230-wide column on the right edge: with MAX_SCREENSIZE.x at 1280, it starts at x =
		// 1050 and spans the full height.
		GUILayout.BeginArea(new Rect( iUtil.Instance.MAX_SCREENSIZE.x - width, 0,width, iUtil.Instance.MAX_SCREENSIZE.y));
				// 버튼을 토글에 의해 작동시키도록설정, Debugging Menu 텍스트 출력
			bActiveDebugMenu = GUILayout.Toggle(bActiveDebugMenu,"  ---------- Debugging Menu ---------- ");
			// 해당 버튼(Debugging Menu)이 동작되었을시,
			if(bActiveDebugMenu == true)
			{
				// OnPopupDebugMenu()출력 부분
				OnPopupDebugMenu();
			}
	
		// --[ 출력 영역 닫기 (EndArea) ]
		GUILayout.EndArea();	
	}

	// - 디버깅 메뉴 목록 출력
	void OnPopupDebugMenu()
	{
				TimeSpan timeSpan = TimeSpan.FromSeconds(iUtil.GetClientTime());
				GUILayout.Label("[Timer]" + timeSpan.ToString());	//  - 시간형식으로 변환	

		GUILayout.Space(5.0f);
				GUILayout.Label("[Select Scene]");
				// - [ 씬 선택 버튼 생성 ]
				int n = Instance.GetSceneTotal();
				for (int i = 0 ; i < n; ++ i)
				{
					string sceneKey = Instance.GetSceneName(i);
					GUILayout.Space(5.0f);
					if(GUILayout.Button(sceneKey))
					{
						// Each button changes scene with progress on and no callback, so every
						// loaded scene is cut first.
						Instance.ChangeScene(sceneKey,null,true);
					}
				}
		// - [ "Update Patch" 다운로드 버튼 생성 ]
		if(GUILayout.Button("Update Patch"))
		{
			// The download coroutine runs on this component and stops if this object is destroyed.
			StartCoroutine(iDownloadMaster.Instance.BackgroundDownload(null));
		}
		// - [ "Clean Cache" 캐시 정리 버튼 생성 ]
		if(GUILayout.Button("Clean Cache"))
		{	
			// Clears Unity's asset bundle cache without cutting the loaded scenes first.
			Caching.CleanCache();
		}
	}

	#endregion
}
