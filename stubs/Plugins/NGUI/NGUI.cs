// Stand-in for the NGUI plug-in (UILabel, UISprite, UICamera): not NGUI. Nothing is drawn; a label
// keeps its text and colour, and UICamera.Touch is the touch the host performs on an object.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = string.Empty;
	public Color color = Color.white;
}

public class UISprite : MonoBehaviour
{
}

public class UICamera : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	public static VoidDelegate onClick;
	public static BoolDelegate onPress;

	/// <summary>
	/// Only an active object whose collider is enabled is hit. Sends press, release and click in
	/// that order, to the delegates and as the OnPress/OnClick messages.
	/// </summary>
	public static bool Touch(GameObject go, bool press = true, bool release = true)
	{
		BoxCollider2D box = go == null ? null : go.GetComponent<BoxCollider2D>();
		if(go == null || !go.activeInHierarchy || box == null || !box.enabled)
		{
			return false;
		}
		if(press)
		{
			if(onPress != null) onPress(go, true);
			go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		}
		if(release)
		{
			if(onPress != null) onPress(go, false);
			go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			if(onClick != null) onClick(go);
			go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		}
		return true;
	}
}
