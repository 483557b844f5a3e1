using UnityEngine;

/// <summary>
/// Singleton base. Instance is the active T in the scene (subclasses count), found on first use and
/// kept until it is destroyed. T need not derive from this class.
/// </summary>
public class iGoSingleTone<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T s_instance = null;

	public static T Instance
	{
		get
		{
			if(s_instance == null)
			{
				s_instance = (T)FindObjectOfType(typeof(T));
			}
			return s_instance;
		}
	}
}
