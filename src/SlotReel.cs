using System.Collections.Generic;
using UnityEngine;

public class SlotReel : MonoBehaviour
{
	// One symbol object per row, reelHeight in all.
	public List<GameObject> symbols;
}
