/*
 * Animates brightness and grayscale shader floats on this object's material, taken from a
 * SpriteRenderer or else a MeshRenderer. Awake caches that material, then Start sets grayscale to
 * 0 and brightness to 1 and launches a repeating shine that ramps brightness from 1 to 3 and back.
 */
using UnityEngine;
using System.Collections;

public class SpriteFXCtrl : MonoBehaviour {

	[SerializeField, HideInInspector]	private Material spriteMaterial;	//	!< Material Ref

	void Awake () {
		SpriteRenderer sr = GetComponent<SpriteRenderer> ();
		if(sr != null){
			spriteMaterial = sr.material;

			return;
		}
		
		MeshRenderer mr = GetComponent<MeshRenderer> ();
		if (mr != null) {
			spriteMaterial = mr.material;

			return;
		}
	}

	public float spriteMaterialGrayscale{
		get { 
			if(spriteMaterial != null)
				return spriteMaterial.GetFloat ("_EffectAmount");
			
			return 0;
		}
		set { 
			if(spriteMaterial != null)
				spriteMaterial.SetFloat ("_EffectAmount", value);
		}
	}

	public float spriteMaterialBright {
		get { 
			if(spriteMaterial != null)
				return spriteMaterial.GetFloat ("_Intensity");

			return 0;
		}
		set { 
			if(spriteMaterial != null)
				spriteMaterial.SetFloat ("_Intensity", value);
		}
	}

	IEnumerator LerpThat(float from, float to, float speed){
		spriteMaterialBright = from;
		
		float ratio = 0;
		while(ratio < 1)	{
			ratio += Time.deltaTime * speed;
			
			// Lerps from the current value toward the target, so each frame closes a growing share
			// of the remaining gap; at speed 0.5 and 60 fps the first step moves under 1%.
			spriteMaterialBright = Mathf.Lerp (spriteMaterialBright, to, ratio);

			if(spriteMaterialBright == to){
				// 효과가 완료되면 종료 시킨다.		
				yield break;
			}
			
			yield return null;
		}
	}
	
	public IEnumerator ShineSprite(bool IsLoop){
		// Shine Test Codes
		// from shadowGrey 1 to 3
		IEnumerator e = LerpThat (1f, 3f, 0.5f);
		while(e.MoveNext())
			yield return e.Current;

		e = LerpThat (3f, 1, 1f);
		while(e.MoveNext())
			yield return e.Current;
		
		if(IsLoop){
			yield return new WaitForSeconds (3f);
			
			// Each repeat starts as a new coroutine, and this one then ends.
			StartCoroutine (ShineSprite(IsLoop));
		}
	}

	void Start () {
		spriteMaterialGrayscale = 0;
		spriteMaterialBright = 1f; 

		StartCoroutine(ShineSprite(true));
	}
}
