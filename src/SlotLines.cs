using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One line object per payline, made hidden when the machine starts.
/// </summary>
public class SlotLines : MonoBehaviour
{
	public List<GameObject> lineObjects;

	void Awake()
	{
		Slot slot = GetComponent<Slot>();
		for(int i = lineObjects.Count; i < slot.lines.Count; i++)
		{
			GameObject line = new GameObject("Line" + (i + 1));
			line.transform.parent = transform;
			line.SetActive(false);
			lineObjects.Add(line);
		}
	}

	public void hideLines()
	{
		foreach(GameObject line in lineObjects)
		{
			line.SetActive(false);
		}
	}

	/// <summary>
	/// Shows line n (from 1) beside those already shown.
	/// </summary>
	public void displayLineMulti(int n)
	{
		lineObjects[n - 1].SetActive(true);
	}

	/// <summary>
	/// Shows line n (from 1) alone.
	/// </summary>
	public void displayLineSingle(int n)
	{
		hideLines();
		lineObjects[n - 1].SetActive(true);
	}
}
