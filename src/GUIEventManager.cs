using UnityEngine;

/// <summary>
/// Receives NGUI's touches on the objects under its own transform while it is enabled, including
/// objects parented there later.
/// </summary>
public class GUIEventManager : MonoBehaviour
{
	void OnEnable()
	{
		UICamera.onClick += OnClickEvent;
		UICamera.onPress += OnPressEvent;
	}

	void OnDisable()
	{
		UICamera.onClick -= OnClickEvent;
		UICamera.onPress -= OnPressEvent;
	}

	bool IsMine(GameObject gui)
	{
		return gui != null && gui.transform.IsChildOf(transform);
	}

	void OnClickEvent(GameObject gui)
	{
		if(IsMine(gui))
		{
			OnClick(gui);
		}
	}

	void OnPressEvent(GameObject gui, bool isPressed)
	{
		if(!IsMine(gui))
		{
			return;
		}

		if(isPressed)
		{
			OnPress(gui);
		}
		else
		{
			OnRelease(gui);
		}
	}

	public virtual void OnClick(GameObject gui)
	{
	}

	public virtual void OnPress(GameObject gui)
	{
	}

	public virtual void OnRelease(GameObject gui)
	{
	}
}
