using UnityEngine;

public class EffectSingleton : iGoSingleTone<EffectSingleton>
{
	/// <summary>
	/// A copy of the prefab at the dummy (else the parent) plus the offset, kept under it for Local
	/// and in the world for World, destroyed after lifeTime.
	/// </summary>
	public void EffectPlay(GameObject prefab, GameObject dummy, Vector3 offset, float lifeTime, float scaler,
		SimulationSpace space, Vector3 rotate, float fireSpeed, Transform parent)
	{
		if(prefab == null)
		{
			return;
		}

		Transform at = dummy != null ? dummy.transform : parent;
		GameObject go = Instantiate(prefab) as GameObject;
		if(space == SimulationSpace.Local && at != null)
		{
			go.transform.parent = at;
		}

		go.transform.position = (at != null ? at.position : Vector3.zero) + offset;
		go.transform.rotation = (at != null ? at.rotation : Quaternion.identity) * Quaternion.Euler(rotate);
		go.transform.localScale = go.transform.localScale * scaler;

		Animator animator = go.GetComponentInChildren<Animator>();
		if(animator != null)
		{
			animator.speed = fireSpeed;
		}

		Destroy(go, lifeTime);
	}
}
