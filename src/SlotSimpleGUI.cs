using UnityEngine;

/// <summary>
/// The machine's own Spin button.
/// </summary>
public class SlotSimpleGUI : MonoBehaviour
{
	void OnGUI()
	{
		if(GUI.Button(new Rect(10, 10, 120, 40), "Spin"))
		{
			GetComponent<Slot>().spin(true);
		}
	}
}
