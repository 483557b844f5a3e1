/*
 * Keeps one scene-wide iNGUICommon reachable through Instance: Awake destroys any later copy's
 * GameObject and otherwise stores the one found in the scene. It is not kept across scene loads,
 * and quitting clears the reference.
 */
using UnityEngine;

public class iNGUICommon : MonoBehaviour
{
	private static iNGUICommon s_instance = null;

	public static iNGUICommon Instance
	{
		get
		{
			return s_instance;
		}
	}

	void Awake()
	{
        if (s_instance != null && Instance != this)
        {
            UnityEngine.Object.Destroy(gameObject);

            return;
        }

		s_instance = (iNGUICommon)UnityEngine.Object.FindObjectOfType(typeof(iNGUICommon));
        if (s_instance == null)
        {
            Debug.LogError("an instance of is need in the scene, but ther is none.");
        }
	}

	void OnApplicationQuit()
	{
		s_instance = null;
	}
}
