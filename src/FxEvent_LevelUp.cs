/*
 * Hides the star, then shows it 1.4 seconds later; does nothing if goStar is unset.
 */
using UnityEngine;
using System.Collections;

public class FxEvent_LevelUp : MonoBehaviour
{
	public GameObject goStar;

	IEnumerator Start () 
	{
		if(goStar==null)
		{
			yield break;
		}
		
		goStar.gameObject.SetActive(false);
		yield return new WaitForSeconds(1.4f);
		goStar.gameObject.SetActive(true);
	}
}
