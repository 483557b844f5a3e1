/*
 * Gives a GUIEventManager subclass an Instance property that returns iGoSingleTone<T>.Instance.
 */
using UnityEngine;

public class GUIEventManagerSingleTone<T> : GUIEventManager where T : MonoBehaviour
{
	public static T Instance
	{
		get { return iGoSingleTone<T>.Instance; }
	}
}
