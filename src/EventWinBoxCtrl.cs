/*
 * Hides the attached sprite each time the object is enabled, then shows it one second later
 * through a coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EventWinBoxCtrl : MonoBehaviour {
	
	SpriteRenderer sprite;
	
	void Awake () {
		sprite = GetComponent<SpriteRenderer>();
		if (sprite == null) {
			Debug.LogError("Not Find SpriteRenderer");
			Debug.Break ();
		}
		sprite.enabled = false;
	}

	void OnEnable () {
		sprite.enabled = false;
		StartCoroutine (ShowWinBox ());
	}

	public IEnumerator ShowWinBox () {
		// WaitForSeconds follows scaled time, so a zero timeScale holds the sprite hidden.
		yield return new WaitForSeconds (1.0f);
		sprite.enabled = true;
	}
}
