using UnityEngine;
using System;
using System.Globalization;

public class iUtil : iGoSingleTone<iUtil>
{
	// Design resolution the IMGUI layouts are written for.
	public Vector2 MAX_SCREENSIZE = new Vector2(1280, 720);

	// Poll interval of every loader.
	public static float yieldTime = 0.1f;

	public void SetChangeScreen()
	{
		GUI.matrix = Matrix4x4.Scale(new Vector3(Screen.width / MAX_SCREENSIZE.x, Screen.height / MAX_SCREENSIZE.y, 1f));
	}

	/// <summary>
	/// Seconds since the Unix epoch, UTC.
	/// </summary>
	public static long GetClientTime()
	{
		return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}

	/// <summary>
	/// 1234567 gives "1,234,567".
	/// </summary>
	public static string ConvertIntToSlotString(int number)
	{
		return number.ToString("#,##0", CultureInfo.InvariantCulture);
	}

	public static void SetActive(GameObject go, bool bActive)
	{
		if(go != null)
		{
			go.SetActive(bActive);
		}
	}

	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}
}
