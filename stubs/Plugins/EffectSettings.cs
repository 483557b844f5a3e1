// Stand-in for the effect pack's EffectSettings: not the pack. While homing it moves toward its
// Target each frame and raises EffectDeactivated when it arrives.
using System;
using UnityEngine;

public class EffectSettings : MonoBehaviour
{
	public GameObject Target;
	public bool IsHomingMove = false;
	public float MoveSpeed = 10f;

	public event EventHandler EffectDeactivated;

	void Update()
	{
		if(!IsHomingMove || Target == null)
		{
			return;
		}
		transform.position = Vector3.MoveTowards(transform.position, Target.transform.position, MoveSpeed * Time.deltaTime);
		if(transform.position == Target.transform.position)
		{
			IsHomingMove = false;
			if(EffectDeactivated != null) EffectDeactivated(this, EventArgs.Empty);
		}
	}
}
