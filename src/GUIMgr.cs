/*
 * Awake stores each GUIMgr that wakes in ins, and getButton returns the first child Button with
 * that exact name, or null.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIMgr : MonoBehaviour
{
	public static GUIMgr ins = null;

	void Awake()
	{
		ins = this;
	}

	public Button getButton(string name)
	{
		foreach(Button button in GetComponentsInChildren<Button>())
		{
			if(button.name == name)
			{
				return button;
			}
		}
		return null;
	}
}
