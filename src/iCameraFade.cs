using UnityEngine;

/// <summary>
/// A full-screen overlay of one colour: alpha 1 to 0 over the time when fading in, 0 to 1
/// otherwise. It is gone when a fade-in ends.
/// </summary>
public class iCameraFade : MonoBehaviour
{
	private static iCameraFade s_instance = null;

	private Color fadeColor;
	private bool fadeIn;
	private float fadeTime;
	private float startTime;
	private Texture2D texture;

	public static void StartAlphaFade(Color color, bool isFadeIn, float time)
	{
		if(s_instance == null)
		{
			GameObject go = new GameObject("iCameraFade");
			DontDestroyOnLoad(go);
			s_instance = go.AddComponent<iCameraFade>();
			s_instance.texture = new Texture2D(1, 1);
			s_instance.texture.name = "fade";
		}

		s_instance.fadeColor = color;
		s_instance.fadeIn = isFadeIn;
		s_instance.fadeTime = time;
		s_instance.startTime = Time.time;
		s_instance.enabled = true;
	}

	void OnGUI()
	{
		float t = fadeTime <= 0f ? 1f : Mathf.Clamp01((Time.time - startTime) / fadeTime);
		if(fadeIn && t >= 1f)
		{
			enabled = false;
			return;
		}

		GUI.color = new Color(fadeColor.r, fadeColor.g, fadeColor.b, fadeIn ? 1f - t : t);
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), texture);
		GUI.color = Color.white;
	}
}
