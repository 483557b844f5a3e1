/*
 * Drives scene switching through one object kept across loads. Update loads whatever scene the
 * static s_gotoScene names when it differs from CurScene, so other code can set it to request a
 * change. Escape or Backspace, after downloads finish, closes an open message box, asks to quit in
 * play_001, or goes back to the previous scene.
 */
using UnityEngine;

public class iUIManager : iGoSingleTone<iUIManager>
{

	public enum SceneList
	{
		none = -1,
		play_001,
	}


	public SceneList OldScene = SceneList.none;
	public SceneList CurScene = SceneList.none;
	public SceneList Debug_gotoScene = SceneList.none;
	public static SceneList s_gotoScene = SceneList.none;

	void Start()
	{
		DontDestroyOnLoad(gameObject);
		OldScene = SceneList.none;
		Debug_gotoScene = CurScene = SceneList.none;
		// This differs from CurScene, so the first Update loads play_001.
		s_gotoScene = SceneList.play_001;
	}

	void OnButtonExitGame()
	{
		OnExitMenu();
		Application.Quit();
		return;
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Backspace))
		{
			if (!iDownloadMaster.Instance.IsDownloadComplete)
			{
				return;
			}
			if (iSystemUI.Instance != null && iSystemUI.Instance.IsOpenMessageBox())
			{
				iSystemUI.Instance.CloseMessageBox();
			}
			else if (CurScene == SceneList.play_001)
			{
				if (iSystemUI.Instance != null)
				{
					iSystemUI.Instance.SetButtonText( "OK", null);
					iSystemUI.Instance.OpenMessageBox( "Exit Game?",
						true,
						OnButtonExitGame,
						null);
				}
				return;
			}
			else
			{
				// Picked up by the check below in the same frame. OldScene is overwritten with the
				// scene being left, so another press swaps back.
				s_gotoScene = OldScene;
			}
		}

		if (CurScene != s_gotoScene)
		{
			ChangeScene(s_gotoScene);
			return;
		}
	}
	public virtual void ChangeScene(SceneList scene)
	{
		// All fields are updated before the none check, so passing none clears the current scene
		// without loading anything.
		OldScene = CurScene;
		Debug_gotoScene = s_gotoScene = CurScene = scene;
		if (scene == SceneList.none)
		{
			return;
		}
		// The enum member's name is used as the scene name to load.
		string name = scene.ToString();
		if (!string.IsNullOrEmpty(name))
		{
			iCameraFade.StartAlphaFade(Color.black, true, 1.0f);
			iSceneMaster.Instance.ChangeScene(name, OnCompleteChangeScene, true);
		}
		else
		{
			Debug.LogError("Failed Scene Name is NULL");
		}
	}

	public virtual void OnExitMenu()
	{
	}

	public virtual void OnCompleteChangeScene(iScene scene)
	{
	}
}
